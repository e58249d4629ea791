/*
 * Extracts a zip archive, read through the injected file system, into a target folder one entry at
 * a time, creating each entry's directory and copying its bytes through a 2 KB buffer. Both the
 * directory and the file path of every entry are checked with isInsideFolder before anything is
 * created or written. Any exception ends extraction, is logged and yields false, and files written
 * before it are left in place.
 */
using System;
using System.IO;
using Engine.FileSystem;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;

public class ZIP
{
    private readonly IFileSystem _fileSystem;
    
    public ZIP(IFileSystem fileSystem)
    {
        _fileSystem = fileSystem;
    }
    
    public bool decompressArchive(string zipFile, string decompressPath)
    {
        try
        {
			
			using (Stream stream = _fileSystem.openRead(zipFile)) {
				using (ZipInputStream inputStream = new ZipInputStream(stream)) {
					int sourceBytes;
					byte[] data = new byte[2048];
					
					ZipEntry entry;
					while ((entry = inputStream.GetNextEntry()) != null) {
						
						string zipFileName = Path.Combine(decompressPath, Path.GetDirectoryName(entry.Name));
						string zipFilePath = Path.GetFileName(entry.Name);
						
						if (!isInsideFolder(decompressPath, zipFileName)) {
							throw new IOException("Entry is outside of the target directory: " + entry.Name);
						}
						
						// create file directory
						if (zipFileName.Length > 0 && !_fileSystem.directoryExists(zipFileName)) {
							_fileSystem.createDirectory(zipFileName);
						}
						
						// An entry whose name ends in a separator, such as "maps/", has an empty
						// file name, so only its directory is created.
						if (zipFilePath != string.Empty) {
							
							string destinationPath = Path.Combine(zipFileName, zipFilePath);
							if (!isInsideFolder(decompressPath, destinationPath)) {
								throw new IOException("Entry is outside of the target directory: " + entry.Name);
							}
							
							using (Stream outstream = _fileSystem.openWrite(destinationPath)) {
								// Read returns only the current entry's bytes and then 0 at its
								// end, so this loop copies exactly one entry.
								while (true) {
									
									sourceBytes = inputStream.Read(data, 0, data.Length);
									if (sourceBytes > 0) {
										outstream.Write(data, 0, sourceBytes);
									} else {
										break;
									}
								}
								
								_fileSystem.closeWrite(outstream);
							}
						}
					}
				}
			}
			
			return true;
		}
		catch ( Exception e )
		{
            Debug.LogException( e );
		}
		
		return false;
    }
	
	/// <summary>
	/// Resolves both paths to full form and drops trailing separators; adding a separator to the
	/// base keeps "/out2/x" from matching base "/out".
	/// </summary>
	private static bool isInsideFolder(string basePath, string path) {
		string baseFull = Path.GetFullPath(string.IsNullOrEmpty(basePath) ? "." : basePath)
			.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
		string full = Path.GetFullPath(string.IsNullOrEmpty(path) ? "." : path)
			.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
		if (string.Equals(full, baseFull, StringComparison.Ordinal)) {
			return true;
		}
		return full.StartsWith(baseFull + Path.DirectorySeparatorChar, StringComparison.Ordinal);
	}
	
	public static string createFolderNameForArchive(string archiveFile) {
		// Drops the last four characters, so "maps.zip" becomes "maps"; a name shorter than four
		// characters throws.
		return archiveFile.Substring(0, archiveFile.Length - 4);
	}
}

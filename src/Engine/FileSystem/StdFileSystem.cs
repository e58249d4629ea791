/*
 * Passes each file and directory operation straight to System.IO's File and Directory, adding no
 * checks of its own, so their exceptions reach the caller.
 */
using System.IO;

namespace Engine.FileSystem
{
	/// <summary>
	/// IFileSystem on System.IO.
	/// </summary>
	public class StdFileSystem : IFileSystem
	{
		public bool directoryExists(string path)
		{
			return Directory.Exists(path);
		}

		public bool fileExists(string path)
		{
			return File.Exists(path);
		}

		public void createDirectory(string path)
		{
			Directory.CreateDirectory(path);
		}

		public void deleteDirectory(string path)
		{
			// The true argument also deletes the directory's files and subdirectories; without it
			// a non-empty directory would throw.
			Directory.Delete(path, true);
		}

		public string[] getFiles(string path, string pattern)
		{
			return Directory.GetFiles(path, pattern);
		}

		public void deleteFile(string path)
		{
			File.Delete(path);
		}

		public void writeAllBytes(string path, byte[] data)
		{
			File.WriteAllBytes(path, data);
		}

		public void writeAllText(string path, string data)
		{
			File.WriteAllText(path, data);
		}

		public byte[] readAllBytes(string path)
		{
			return File.ReadAllBytes(path);
		}

		public string readAllText(string path)
		{
			return File.ReadAllText(path);
		}

		public void copyFile(string pathFrom, string pathTo, bool overwrite)
		{
			File.Copy(pathFrom, pathTo, overwrite);
		}

		public Stream openRead(string file)
		{
			return File.OpenRead(file);
		}

		public Stream openWrite(string file)
		{
			// FileMode.Create truncates an existing file or makes a new one, so a shorter write
			// leaves no old trailing bytes.
			return File.Open(file, FileMode.Create, FileAccess.Write);
		}

		public void closeWrite(Stream stream)
		{
			stream.Close();
		}
	}
}

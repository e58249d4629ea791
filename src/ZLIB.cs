/*
 * Compresses and decompresses byte arrays and UTF-8 strings in memory with SharpZipLib's Deflater
 * and Inflater. Each method drains output through a 1 KB buffer into a MemoryStream until a call
 * yields no bytes. A hex dump helper logs byte arrays for inspection.
 */
using System.IO;
using System.Text;
using UnityEngine;
using ICSharpCode.SharpZipLib.Zip.Compression;

public static class ZLIB
{
	public static byte[] compress(byte[] data)
	{
		using (MemoryStream memoryStream = new MemoryStream()) {
			
			byte[] buffer = new byte[1024];
			
			Deflater def = new Deflater();
			def.SetInput(data);
			// Finish comes before the loop, so Deflate flushes everything and returns 0 only once
			// all output has been produced.
			def.Finish();
			while (true) {
				
				int sourceBytes = def.Deflate(buffer);
				if (sourceBytes > 0) {
					memoryStream.Write(buffer, 0, sourceBytes);
					
				} else {
					break;
				}
			}
			
			def.Reset();
			
			return memoryStream.ToArray();
		}
	}
	
	public static byte[] compressString(string text)
	{
		byte[] data = Encoding.UTF8.GetBytes(text);
		return compress(data);
	}
	
	/// <summary>
	/// Compresses the first length strings of text as one stream, the same as compressing their
	/// concatenation; length 0 returns an empty array rather than a compressed stream.
	/// </summary>
	public static byte[] compressStrings(string[] text, int length)
	{
		if (length == 0) {
			return new byte[0];
		}
		
		
		byte[] buffer = new byte[1024];
		
		Deflater def = new Deflater();
		
		int index = 0;
		def.SetInput(Encoding.UTF8.GetBytes(text[index++]));
		if (index == length) {
			def.Finish();
		}
		
		int sourceBytes;
		using (MemoryStream memoryStream = new MemoryStream()) {
			
			while (true) {
				
				sourceBytes = def.Deflate(buffer);
				if (sourceBytes > 0) {
					memoryStream.Write(buffer, 0, sourceBytes);
					
				} else if (def.IsNeedingInput && index < length) {
					def.SetInput(Encoding.UTF8.GetBytes(text[index++]));
					if (index == length) {
						def.Finish();
					}
					
				} else {
					break;
				}
			}
			
			
			def.Reset();
			
			return memoryStream.ToArray();
		}
	}
	
	public static byte[] decompress(byte[] data)
	{
		using (MemoryStream memoryStream = new MemoryStream()) {
			
			byte[] buffer = new byte[1024];
			
			Inflater inf = new Inflater();
			inf.SetInput(data);
			while (true) {
				
				int sourceBytes = inf.Inflate(buffer);
				if (sourceBytes > 0) {
					
					memoryStream.Write(buffer, 0, sourceBytes);
					
				} else {
					break;
				}
			}
			
			return memoryStream.ToArray();
		}
	}
	
	public static string decompressString(byte[] data)
	{
		byte[] dataDecompress = decompress(data);
		return Encoding.UTF8.GetString(dataDecompress);
	}
	
	public static void dumpBytes(string title, byte[] data)
	{
		StringBuilder sb = new StringBuilder();
		sb.AppendFormat("{0} ({1} bytes): ", title, data.Length);
        for (int i = 0; i < data.Length; i++) {
			if (i != 0) {
            	sb.Append( ", " );
			}
			
            // Each byte becomes two uppercase hex digits, giving output like "t (2 bytes): 0A,
            // FF".
            sb.Append( data[ i ].ToString( "X2" ) );
        }
		
        Debug.Log( sb.ToString() );
	}
}

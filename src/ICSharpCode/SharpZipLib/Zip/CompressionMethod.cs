namespace ICSharpCode.SharpZipLib.Zip
{
	/// <summary>
	/// The kind of compression used for an entry in an archive
	/// </summary>
	/// <remarks>
	/// As of Dec 2009 Only Stored and Deflated are generally supported.
	///
	/// Deflate64 (also called Enhanced Deflate) support
	/// is present but Deflate64 DLL's aren't freely available.
	///
	/// BZip2 is supported by .NET 2.0 zip classes but is not supported in archives.
	/// Regardless support is not currently present in #Zip.
	///
	/// Compression using Lzma is currently unsupported but
	/// decompression of Lzma is supported in archives.
	///
	/// WinZip AES decryption is supported, however a Password must be supplied for extraction.
	/// </remarks>
	public enum CompressionMethod
	{
		/// <summary>
		/// The entry is stored (no compression)
		/// </summary>
		Stored = 0,

		/// <summary>
		/// The entry is Deflated
		/// </summary>
		Deflated = 8,

		/// <summary>
		/// Deflate64 compression is mentioned by PkZip but not supported by #Zip
		/// Support is available however via a `DLL`
		/// See [#ZipLibSharpDevelop Deflate64](http://sharpdevelop.net/OpenSource/SharpZipLib/Download.aspx)
		/// </summary>
		Deflate64 = 9,

		/// <summary>
		/// The entry was compressed with BZip2
		/// Caption mentions BZip2 but BZip2 routines are not supported or currently available via ziplib
		/// Support is available via DLL from [#ZipLibSharpDevelop](http://sharpdevelop.net/OpenSource/SharpZipLib/Download.aspx)
		/// </summary>
		/// <remarks>
		/// Bzip2 is supported by .NET 2.0 zip classes but is not supported in archives.
		/// </remarks>
		BZip2 = 11,

		/// <summary>
		/// WinZip special for AES encryption.
		/// Now defined by WinZip 12 and Pkware as an official standard
		/// </summary>
		WinZipAES = 99,
	}
}

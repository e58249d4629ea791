namespace ICSharpCode.SharpZipLib.Zip.Compression
{
	/// <summary>
	/// This enum contains the compression strategy.
	/// </summary>
	/// <remarks>
	/// DEFAULT_STRATEGY is used for normal data</br>
	/// FILTERED is used for data produced by a filter (or predictor)</br>
	/// HUFFMAN_ONLY strategy is used to force Huffman encoding only (no string match)</br>
	/// </remarks>
	public enum DeflateStrategy
	{
		/// <summary>
		/// The default strategy
		/// </summary>
		Default = 0,

		/// <summary>
		/// This strategy should be used when the data to be compressed has been
		/// pre-processed or filtered.
		/// </summary>
		Filtered = 1,

		/// <summary>
		/// This strategy forces Huffman encoding only (no string match)
		/// </summary>
		HuffmanOnly = 2,
	}
}

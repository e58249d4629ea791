using System.IO;

namespace ICSharpCode.SharpZipLib.Zip
{
	/// <summary>
	/// Defines facilities for data sources that are determined by name.
	/// </summary>
	public interface IDynamicDataSource
	{
		/// <summary>
		/// Get a <see cref="Stream"/> providing data for an <see cref="ZipEntry"/>.
		/// </summary>
		/// <param name="entry">The <see cref="ZipEntry"/> to provide data for.</param>
		/// <param name="name">The name of the file to open.</param>
		/// <returns>Returns a <see cref="Stream"/> suitable for reading from.</returns>
		Stream GetSource(ZipEntry entry, string name);
	}
}

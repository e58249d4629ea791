using System.IO;

namespace ICSharpCode.SharpZipLib.Zip
{
	/// <summary>
	/// Represents a source of data that can be evaluated multiple times.
	/// </summary>
	public interface IStaticDataSource
	{
		/// <summary>
		/// Get a <see cref="Stream"/> for this instance.
		/// </summary>
		/// <returns>Returns a <see cref="Stream"/> for this instance.</returns>
		Stream GetSource();
	}
}

using System.IO;

namespace ICSharpCode.SharpZipLib.Zip
{
	/// <summary>
	/// How to update a zip archive
	/// </summary>
	public enum FileUpdateMode
	{
		/// <summary>
		/// This is the selected default update mode.
		/// A temporary archive is created, with the new file wrtten to it.
		/// Then the old archive and new archive are left on the disk with the old renamed .BAK and the new .ZIP.
		/// </summary>
		Safe,

		/// <summary>
		/// An update is made in-place with no temporary archive. If there are problems adding/updating the archive data an exception
		/// will be raised and the archive will need repair.
		/// </summary>
		Direct,
	}

	/// <summary>
	/// The IArchiveStorage interface is used by the ZipFile class to complete
	/// the final requirements of an IArchiveStorage class once it is determined
	/// that one is needed.  Notable, in memory streaming short-circuits the interface
	/// by assigning itself before the ZipFile constructor returns.  However,
	/// by using the interface, this allows the ZipFile class to be almost entirely
	/// disconnected from any specific storage method.
	/// </summary>
	public interface IArchiveStorage
	{
		/// <summary>
		/// Gets a value indicating the FileUpdateMode applicable to this instance.
		/// </summary>
		FileUpdateMode UpdateMode { get; }

		/// <summary>
		/// Gets a temporary output <see cref="Stream"/> for performing updates on.
		/// </summary>
		/// <returns>The temporary output stream.</returns>
		Stream GetTemporaryOutput();

		/// <summary>
		/// Converts a temporary <see cref="Stream"/> to its final form.
		/// </summary>
		/// <returns>A <see cref="Stream"/> that can be used to read the final storage for the archive.</returns>
		Stream ConvertTemporaryToFinal();

		/// <summary>
		/// Make a temporary copy of the original archive.
		/// </summary>
		/// <returns>A <see cref="Stream"/> that can be used to read the final storage for the archive.</returns>
		Stream MakeTemporaryCopy(Stream stream);

		/// <summary>
		/// Return a <see cref="Stream"/> suitable for performing direct updates on the original source.
		/// </summary>
		/// <returns>The <see cref="Stream"/> suitable for direct updating.</returns>
		/// <remarks>If direct updating isn't possible a temporary stream will be created.</remarks>
		Stream OpenForDirectUpdate(Stream stream);

		/// <summary>
		/// Disposes this instance.
		/// </summary>
		void Dispose();
	}
}

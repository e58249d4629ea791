namespace ICSharpCode.SharpZipLib.Zip
{
	/// <summary>
	/// Test archive result delegate.
	/// Results reported during testing.
	/// </summary>
	/// <seealso cref="ZipFile.TestArchive(bool, TestStrategy, ZipTestResultHandler)"/>
	public delegate void ZipTestResultHandler(TestStatus status, string message);
}

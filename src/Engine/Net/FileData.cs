namespace Engine.Net
{
	/// <summary>
	/// A named file sent as one request parameter.
	/// </summary>
	public class FileData
	{
		public readonly string name;
		public readonly byte[] data;

		public FileData(string name, byte[] data)
		{
			this.name = name;
			this.data = data;
		}
	}
}

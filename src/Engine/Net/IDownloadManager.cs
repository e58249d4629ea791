using System;

namespace Engine.Net
{
	/// <summary>
	/// type defaults to text. requestAttempts sets how many tries are made; the default is one.
	/// </summary>
	public interface IDownloadManager
	{
		/// <summary>
		/// Use <see cref="Engine.FileSystem.IFileSystem.copyFile"/> to read data from requestCallback.
		/// </summary>
		/// <param name="completeHandler"></param>
		/// <param name="errorHandler"></param>
		/// <param name="url"></param>
		/// <param name="type"></param>
		/// <param name="requestAttempts"></param>
		void load(Action<object> completeHandler, Action<string> errorHandler, string url, string type = "text", int requestAttempts = 1);
	}
}

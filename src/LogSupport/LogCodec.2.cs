namespace LogSupport
{
	/// <summary>
	/// Every call names its log file, so one codec can serve several logs.
	/// </summary>
	public interface LogCodec
	{
		void init (string file);
		void write (string file,string text);
		void flush (string file);
		string getContent (string file);
		void deleteLog (string fileName);
	}
}

namespace LogSupport
{
    /// <summary>
    /// Storage format for one log file; callers pass the same full path to init, write and flush.
    /// Every call names its log file, so one codec can serve several logs.
    /// </summary>
    public interface LogCodec
    {
        void init(string file);
        
        string getContent(string file);
        void flush(string file);
        void write(string file, string text);
        void deleteLog(string fileName);
    }
}

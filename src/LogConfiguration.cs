/*
 * Keeps a list of log file names queued for upload and persists it as a JSON array in
 * logConfig.json inside the given logs folder. load must run before addLog or removeLog, because
 * load creates logsToSend; every change is written back at once through save.
 */
using System.Collections.Generic;
using System.IO;
using Engine.FileSystem;
using LitJson;

public class LogConfiguration
{
    private string _configFile;
    public List<string> logsToSend;

    private const string CONFIG_FILE = "logConfig.json";
    private readonly IFileSystem _fileSystem;

    public LogConfiguration(string logsFolder, IFileSystem fileSystem)
    {
        _fileSystem = fileSystem;
        _configFile = Path.Combine(logsFolder, CONFIG_FILE);
    }

    public void addLog(string file)
    {
        // A name already in the list is ignored, so each file appears once and the JSON is
        // rewritten only when the list really changes.
        if (!logsToSend.Contains(file))
        {
            logsToSend.Add(file);
            save();
        }
    }

    public void removeLog(string file)
    {
        int index = logsToSend.IndexOf(file);
        if (index >= 0)
        {
            logsToSend.RemoveAt(index);
            save();
        }
    }

    public void load()
    {
        if (_fileSystem.fileExists(_configFile))
        {
            string s = _fileSystem.readAllText(_configFile);
            logsToSend = JsonMapper.ToObject<List<string>>(s);
        }
        else
        {
            logsToSend = new List<string>();
        }
    }
    
    private void save()
    {
        string s = JsonMapper.ToJson(logsToSend);
        _fileSystem.writeAllText(_configFile, s);
    }
}

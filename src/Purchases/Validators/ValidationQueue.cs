/*
 * Keeps pending entries as files in one directory. Each file is named by a zero-padded counter, so
 * string order follows creation order. init creates the directory and seeds the counter from the
 * greatest existing name, so new entries sort after any that survived. getFirstCommand gives the
 * oldest name, which a consumer reads with getCommandContent and deletes with removeElement.
 */
using UnityEngine;
using Engine.FileSystem;
using System.IO;
using System.Threading;

namespace Purchases.Validators
{
	public class ValidationQueue : IValidationQueue
	{
        private int _freeCommandIndex;

	    public ValidationQueue(string baseDirectory,IFileSystem fileSystem)
	    {
            if (string.IsNullOrEmpty(baseDirectory))
            {
                // With no directory given, entries go to "vlq/" under Unity's temporaryCachePath.
                baseDirectory = Path.Combine(Application.temporaryCachePath, "vlq/");
            }

            _baseDirectory = baseDirectory;
            _fileSystem = fileSystem;

            // -1 means "not yet initialised". init does its work only while the counter is below
            // zero.
            _freeCommandIndex = -1;
        }

        private string _baseDirectory;
        private readonly IFileSystem _fileSystem;

        public void init()
        {
            if (_freeCommandIndex >= 0)
            {
                return;
            }

            checkDirectory();

            string lastCommand = getLastCommand();

            if (string.IsNullOrEmpty(lastCommand))
            {
                lastCommand = "0";
            }

            // Example: files "0003" and "0007" seed the counter to 7, so the next addElement
            // writes "0008". An empty directory seeds 0, so the first file is "0001".
            _freeCommandIndex = int.Parse(lastCommand);
        }

        public void removeElement(string fileName)
        {
            _fileSystem.deleteFile(Path.Combine(_baseDirectory, fileName));
        }

        public void addElement(string content)
        {
            // The counter is incremented before it is used, and Interlocked gives concurrent
            // callers distinct numbers.
            int currentCommandIndex = Interlocked.Increment(ref _freeCommandIndex);

			// The name is padded to at least four digits: 12 becomes "0012".
			string fileName = currentCommandIndex.ToString("0000");
            
            _fileSystem.writeAllText(Path.Combine(_baseDirectory, fileName), content);
        }
        
        public string getCommandContent(string fileName)
        {
			return _fileSystem.readAllText(Path.Combine(_baseDirectory,fileName));
        }

        /// <summary>
        /// Linear scan that keeps the smallest file name by string comparison. It returns an empty
        /// string when the directory has no files.
        /// </summary>
        public string getFirstCommand()
        {
            string command = string.Empty;

			string[] files = _fileSystem.getFiles(_baseDirectory,"*");
			foreach(string origFilePath in files)
			{
				string currentKey = Path.GetFileName(origFilePath);
				if (string.IsNullOrEmpty(command))
				{
					command = currentKey;
				}
				else if (command.CompareTo(currentKey) > 0)
				{
					command = currentKey;
				}
			}
			
            return command;
        }

        /// <summary>
        /// Same scan as getFirstCommand but keeps the greatest name. init uses it to find where
        /// numbering resumes.
        /// </summary>
        public string getLastCommand()
        {
            string command = string.Empty;

			string[] files = _fileSystem.getFiles(_baseDirectory,"*");
			foreach(string origFilePath in files)
			{
				string currentKey = Path.GetFileName(origFilePath);
				if (string.IsNullOrEmpty(command))
				{
					command = currentKey;
				}
				else if (command.CompareTo(currentKey) < 0)
				{
					command = currentKey;
				}
			}

            return command;
        }

        private void checkDirectory()
        {
            if (!_fileSystem.directoryExists(_baseDirectory))
            {
                _fileSystem.createDirectory(_baseDirectory);
            }
        }
	}
}

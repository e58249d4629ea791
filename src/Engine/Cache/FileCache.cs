/*
 * Stores text or binary files under a base directory, each beside a .version file holding its
 * version string, and can copy both into a backup folder and back again. All public paths are
 * relative to the base directory, which defaults to a cache folder inside
 * Application.temporaryCachePath. Reads and writes go through the injected IFileSystem, while the
 * two clean-up methods act on the disk directly.
 */
using System.IO;
using Engine.FileSystem;
using UnityEngine;

namespace Engine.Cache
{
    public class FileCache : IFileCache
    {
        private IFileSystem _fileSystem;
        private string _baseDirectory;
        private string _backupDirectory;

        public FileCache(string baseDirectory, IFileSystem fileSystem)
        {
            if (string.IsNullOrEmpty(baseDirectory))
            {
                baseDirectory = Path.Combine(Application.temporaryCachePath, "cache/");
            }
            _baseDirectory = baseDirectory;

            _fileSystem = fileSystem;

            // Backups mirror the relative file layout under base/backup.
            _backupDirectory = Path.Combine(_baseDirectory, "backup");
        }

        /// <summary>
        /// Example: addFile("a/b.json", data, "3") creates base/a if needed, writes base/a/b.json,
        /// and writes "3" to base/a/b.json.version.
        /// </summary>
        public void addFile(string path, string data, string version)
        {
            var fullPath = Path.Combine(_baseDirectory, path);
            checkDirectoryForFile(fullPath);
            _fileSystem.writeAllText(fullPath, data);
            _fileSystem.writeAllText(makeVersionFileName(fullPath), version);
        }

        public void addFile(string path, byte[] data, string version)
        {
            var fullPath = Path.Combine(_baseDirectory, path);
            checkDirectoryForFile(fullPath);
            _fileSystem.writeAllBytes(fullPath, data);
            _fileSystem.writeAllText(makeVersionFileName(fullPath), version);
        }

        public string getText(string path)
        {
            var fullPath = Path.Combine(_baseDirectory, path);
            return _fileSystem.readAllText(fullPath);
        }

        public string getFullPath(string path){
            return Path.Combine(_baseDirectory, path);
        }

        public byte[] getBytes(string path)
        {
            var fullPath = Path.Combine(_baseDirectory, path);
            return _fileSystem.readAllBytes(fullPath);
        }

        public string getVersion(string path)
        {
            var fullPath = Path.Combine(_baseDirectory, path);
            var version = _fileSystem.readAllText(makeVersionFileName(fullPath));
            return version;
        }

        /// <summary>
        /// Checks only the data file; the .version file is not looked at.
        /// </summary>
        public bool containsFile(string path)
        {
            var fullPath = Path.Combine(_baseDirectory, path);
            return _fileSystem.fileExists(fullPath);
        }

        /// <summary>
        /// Copies the file and its version file, overwriting any earlier backup; parent folders are
        /// created on the target side.
        /// </summary>
        public void backupFile(string path)
        {
            copyFile(path, _baseDirectory, _backupDirectory);
            copyFile(makeVersionFileName(path), _baseDirectory, _backupDirectory);
        }

        /// <summary>
        /// Overwrites the live copy and its version file with the backed-up pair.
        /// </summary>
        public void restoreFile(string path)
        {
            copyFile(path, _backupDirectory, _baseDirectory);
            copyFile(makeVersionFileName(path), _backupDirectory, _baseDirectory);
        }

        private void checkDirectoryForFile(string path)
        {
            var directory = Path.GetDirectoryName(path);
            if (!_fileSystem.directoryExists(directory))
            {
                _fileSystem.createDirectory(directory);
            }
        }

        private void copyFile(string path, string folderFrom, string folderTo)
        {
            var from = Path.Combine(folderFrom, path);
            var to = Path.Combine(folderTo, path);
            checkDirectoryForFile(to);
            _fileSystem.copyFile(from, to, true);
        }

        private static string makeVersionFileName(string path)
        {
            return path + ".version";
        }

        /// <summary>
        /// Empties Application.temporaryCachePath itself, files and subfolders alike, whatever base
        /// directory was passed to the constructor; with the default base this also removes the
        /// cache and its backups.
        /// </summary>
        public void cleanUpCache()
        {
            string tmpCacheFolder = Application.temporaryCachePath;
            System.IO.DirectoryInfo di = new DirectoryInfo(tmpCacheFolder);

            foreach (System.IO.FileInfo file in di.GetFiles())
            {
                file.Delete();
            }
            foreach (System.IO.DirectoryInfo subDirectory in di.GetDirectories())
            {
                subDirectory.Delete(true);
            }
        }

        /// <summary>
        /// Deletes only the files directly in Application.temporaryCachePath; subfolders, including
        /// the default cache folder, stay.
        /// </summary>
        public void cleanUpCacheDirectory()
        {
            string tmpCacheFolder = Application.temporaryCachePath;
            System.IO.DirectoryInfo di = new DirectoryInfo(tmpCacheFolder);

            foreach (System.IO.FileInfo file in di.GetFiles())
            {
                file.Delete();
            }
        }
    }
}

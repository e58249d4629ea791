/*
 * Declares a file cache keyed by path in which text or byte data is added together with a version
 * string. The cached files can then be checked for, read back, resolved to a full path, backed up,
 * restored, or cleared.
 */
using System.Security.Cryptography;

namespace Engine.Cache
{
	public interface IFileCache
	{
		void addFile(string path, string data, string version);

		void addFile(string path, byte[] data, string version);

		string getVersion(string path);

		bool containsFile(string path);

		string getText(string path);
		
		string getFullPath(string path);

		byte[] getBytes(string path);

		void cleanUpCache();
		
		void cleanUpCacheDirectory();

		void backupFile(string path);
		
		void restoreFile(string path);
	}
}

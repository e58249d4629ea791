/*
 * Puts file and directory operations behind one interface: existence checks, creating and
 * deleting, reading and writing whole files as bytes or text, copying with an overwrite flag,
 * listing files by pattern, and stream access, where a stream from openWrite has its own
 * closeWrite call.
 */
using System.IO;

namespace Engine.FileSystem
{
	public interface IFileSystem
	{
		bool directoryExists(string path);

		bool fileExists(string path);

		void createDirectory(string path);

		void deleteDirectory(string path);

		string[] getFiles(string path, string pattern);
		
		void deleteFile(string path);

		void writeAllBytes(string path, byte[] data);

		void writeAllText(string path, string data);

		byte[] readAllBytes(string path);

		string readAllText(string path);

		void copyFile(string pathFrom, string pathTo, bool overwrite);

		Stream openRead(string file);

		Stream openWrite(string file);

		void closeWrite(Stream stream);
	}
}

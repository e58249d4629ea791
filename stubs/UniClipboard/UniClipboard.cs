// Stands in for UniClipboard, the outside plugin that reads and writes the device's system clipboard.
// Its text is kept in the file the host is given (--clipboard FILE), so a later run with another data
// folder (another device) reads what an earlier run copied; with no file it is kept in memory and each
// run starts empty.
using System.IO;

public static class UniClipboard
{
	/// <summary>The clipboard's file (the host's --clipboard); null keeps the text in memory.</summary>
	public static string file;

	private static string _text = string.Empty;

	public static void SetText(string text)
	{
		if (file != null)
			File.WriteAllText(file, text);
		else
			_text = text;
	}

	public static string GetText()
	{
		if (file != null)
			return File.Exists(file) ? File.ReadAllText(file) : string.Empty;
		return _text;
	}
}

/*
 * Copies a fixed set of preference entries to the clipboard as text and restores them from it.
 * getProgress writes one line per key through addRecord, in the form key, colon, space, value.
 * tryRestoreProgress checks every clipboard line against each key and lets writeProgressRecord
 * store the text after that prefix.
 */
using System.Text;
using System.IO;
using UnityEngine;

using Server;

/// <summary>
/// Перенос прогресса между устройствами и соцсетями.
/// </summary>
public class ProgressTransfer
{
	private string[] _progressKeys = { "AI_KEY", "FV_KEY", "PROGRESS_KEY" };


	public ProgressTransfer()
	{
	}

	// для передачи прогресса в чат/другие соцсети/другие устройства
	public string getProgress()
	{
		StringBuilder sb = new StringBuilder(4096);
		for( int i = 0; i < _progressKeys.Length; i++ )
		{
			addRecord(sb, _progressKeys[i]);
		}

		return sb.ToString();
	}

	// copy in clipbord
	public void copyProgressToClipboard()
	{
		string progress = getProgress();
		UniClipboard.SetText(progress);
	}

	// check text contains key words 
	public void tryRestoreProgress()
	{
		string text = UniClipboard.GetText();
		if( string.IsNullOrEmpty(text) )
		{
			return;
		}

		using( var sr = new StringReader(text) )
		{
			string line;
			while((line = sr.ReadLine()) != null) 
			{
				for( int i = 0; i < _progressKeys.Length; i++ )
				{
					string ppKey = _progressKeys[i];
					if( line.StartsWith(ppKey) )
					{
						writeProgressRecord(line, ppKey);
					}
				}
			}
		}
	}
	 
	private void writeProgressRecord(string line, string ppKey)
	{
		// Skips the key and the ": " separator written by addRecord. For "FV_KEY: 5" the index is
		// 8 and "5" is stored; a line that is only the key stores an empty string.
		int index = ppKey.Length + 2;
		string valueStr = (index >= line.Length) ? string.Empty : line.Substring(index);
		PlayerPrefsModifyHelper.SetString(ppKey, valueStr);
	}

	private static void addRecord(StringBuilder sb, string ppKey)
	{
		sb.Append(ppKey).Append(": ").Append(PlayerPrefsModifyHelper.GetString(ppKey, string.Empty)).AppendLine();
	}

}

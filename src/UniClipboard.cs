/// <summary>
/// The system clipboard. Here it is the game's own: text set is kept for GetText in the same run.
/// </summary>
public static class UniClipboard
{
	private static string _text = string.Empty;

	public static void SetText(string text)
	{
		_text = text;
	}

	public static string GetText()
	{
		return _text;
	}
}

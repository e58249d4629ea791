/// <summary>
/// Scene name constants, so callers avoid repeating raw scene strings.
/// </summary>
public class Scenes
{
	public const string app = "app";

	public const string menu = "menu";

	public const string game = "game";

	public const string intro = "intro";
}

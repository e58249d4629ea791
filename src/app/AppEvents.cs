/*
 * String identifiers for app-wide events; each value equals its constant's name, so the constants
 * and raw strings match.
 */
namespace app
{
	public class AppEvents
	{
		public const string CHECK_SHOP_BUTTON_ANIMATION = "CHECK_SHOP_BUTTON_ANIMATION";

		public const string INGAME_START = "INGAME_START";

		public const string INGAME_END = "INGAME_END";

		public const string MAP_NAVIGATOR_SHOW_PAGE = "MAP_NAVIGATOR_SHOW_PAGE";

		public const string STOP_ALL_SOUNDS = "STOP_ALL_SOUNDS";

		public const string RETRY_RECIPE = "RETRY_RECIPE";

		public const string EXIT_TRAINING_MODE = "EXIT_TRAINING_MODE";
	}
}

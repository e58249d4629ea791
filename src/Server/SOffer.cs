/*
 * Holds the JSON key names for an offer's items and name.
 */
using LitJson;

namespace Server
{
	public class SOffer
	{
		public const string KEY_ITEMS = "s";
		public const string KEY_NAME = "o";
		
		public SOffer ()
		{

		}
	}
}

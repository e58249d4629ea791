using UnityEngine;

namespace Engine.Net
{
	/// <summary>
	/// The platform the client tells the server it runs on.
	/// </summary>
	public static class Platform
	{
		/// <summary>
		/// "ios" on an iPhone, "android" on Android, otherwise the RuntimePlatform's own name in
		/// lower case (e.g. "windowseditor").
		/// </summary>
		public static string name
		{
			get
			{
				switch(Application.platform)
				{
					case RuntimePlatform.IPhonePlayer:
						return "ios";
					case RuntimePlatform.Android:
						return "android";
					default:
						return Application.platform.ToString().ToLowerInvariant();
				}
			}
		}
	}
}

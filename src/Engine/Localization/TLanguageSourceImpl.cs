using System;
using UnityEngine;

namespace Engine.Localization
{
	/// <summary>
	/// The active language code ("en", "ru"...), kept in PlayerPrefs; until one is chosen, Russian
	/// for a Russian system language and English otherwise. Setting a new one raises OnChanged
	/// with field_activeLanguage, the old and the new code.
	/// </summary>
	public class TLanguageSourceImpl : ILanguageSource
	{
		public const string field_activeLanguage = "activeLanguage";

		private const string LANGUAGE_KEY = "activeLanguage";

		public Action<string, object, object> OnChanged { get; set; }

		public string activeLanguage
		{
			get
			{
				return PlayerPrefs.GetString(LANGUAGE_KEY, Application.systemLanguage == SystemLanguage.Russian ? "ru" : "en");
			}
			set
			{
				string old = activeLanguage;
				if (old == value)
					return;
				PlayerPrefs.SetString(LANGUAGE_KEY, value);
				PlayerPrefs.Save();
				WindowModelHelper.safeCall(OnChanged, field_activeLanguage, old, value);
			}
		}
	}
}

using System.Collections.Generic;

namespace Engine.Localization
{
	/// <summary>
	/// Texts of the active language, read from "&lt;folder&gt;&lt;language&gt;.json" (a JSON object of
	/// key -> text, e.g. config/en.json) and read again when the language changes. A key with no
	/// text gives the key itself.
	/// </summary>
	public class Localization : ILocalization
	{
		private readonly string _folder;
		private readonly IResourceManager _resourceManager;
		private readonly ILanguageSource _languageSource;
		private Dictionary<string, string> _texts;

		public Localization(string folder, IResourceManager resourceManager, ILanguageSource languageSource)
		{
			_folder = folder;
			_resourceManager = resourceManager;
			_languageSource = languageSource;
			_languageSource.OnChanged += (field, oldValue, newValue) =>
			{
				if (field == TLanguageSourceImpl.field_activeLanguage && isLoaded)
					load();
			};
		}

		public void load()
		{
			_texts = Utils.loadObjectFromJson<Dictionary<string, string>>(_folder + _languageSource.activeLanguage + ".json", _resourceManager);
		}

		public bool isLoaded
		{
			get { return _texts != null; }
		}

		public string this[string key]
		{
			get
			{
				string text;
				return _texts.TryGetValue(key, out text) ? text : key;
			}
		}

		public bool containsString(string key)
		{
			return _texts.ContainsKey(key);
		}
	}
}

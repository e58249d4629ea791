using System.Collections.Generic;

namespace Engine.Net
{
	/// <summary>
	/// Network settings read from a JSON config: a map of setting names to values.
	/// </summary>
	public class NetConfig
	{
		private readonly Dictionary<string, string> _values;

		public NetConfig(string configName, IResourceManager resourceManager)
		{
			_values = Utils.loadObjectFromJson<Dictionary<string, string>>(configName, resourceManager);
		}

		/// <summary>
		/// The setting's value, or null when the config does not name it.
		/// </summary>
		public string this[string name]
		{
			get
			{
				string value;
				return _values.TryGetValue(name, out value) ? value : null;
			}
		}
	}
}

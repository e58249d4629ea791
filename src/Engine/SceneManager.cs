using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace Engine
{
	/// <summary>
	/// Loads the game's scenes by name; the config maps each name the game uses to the scene to load.
	/// </summary>
	public class SceneManager : ISceneManager
	{
		private readonly Dictionary<string, string> _scenes;
		private readonly ISceneLoader _sceneLoader;

		public SceneManager(string configName, IResourceManager resourceManager, ISceneLoader sceneLoader)
		{
			_scenes = Utils.loadObjectFromJson<Dictionary<string, string>>(configName, resourceManager);
			_sceneLoader = sceneLoader;
		}

		public AsyncProcess loadScene(string name, LoadSceneMode mode = LoadSceneMode.Single)
		{
			return _sceneLoader.loadScene(_scenes[name], mode);
		}
	}
}

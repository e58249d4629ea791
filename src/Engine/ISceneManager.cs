/*
 * Loads a scene as an AsyncProcess. The mode defaults to LoadSceneMode.Single, which replaces the
 * scenes already loaded.
 */
using UnityEngine.SceneManagement;

namespace Engine
{
	public interface ISceneManager
	{
		AsyncProcess loadScene(string name, LoadSceneMode mode = LoadSceneMode.Single);
	}
}

/*
 * Loads a scene by name and mode, returning an AsyncProcess that tracks the load.
 */
using UnityEngine.SceneManagement;

namespace Engine
{
	public interface ISceneLoader
	{
		AsyncProcess loadScene(string name, LoadSceneMode mode);
	}
}

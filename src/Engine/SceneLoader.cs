using UnityEngine;
using UnityEngine.SceneManagement;

namespace Engine
{
	/// <summary>
	/// Loads a scene with Unity's SceneManager.LoadSceneAsync; the process follows the operation.
	/// </summary>
	public class SceneLoader : ISceneLoader
	{
		private readonly ICoroutineHost _coroutineHost;

		public SceneLoader(ICoroutineHost coroutineHost)
		{
			_coroutineHost = coroutineHost;
		}

		public AsyncProcess loadScene(string name, LoadSceneMode mode)
		{
			var res = new AsyncProcess();
			AsyncOperation operation = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(name, mode);
			_coroutineHost.StartCoroutine(Utils.waitForAsyncOperation(operation, res, null));
			return res;
		}
	}
}

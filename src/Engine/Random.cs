/*
 * Delegates both overloads to Unity's shared global generator.
 */
namespace Engine
{
	/// <summary>
	/// IRandom on UnityEngine.Random.
	/// </summary>
	public class Random : IRandom
	{
		public float Range(float from, float to)
		{
			return UnityEngine.Random.Range(from, to);
		}

		/// <summary>
		/// Unity's int overload excludes to, unlike the float one.
		/// </summary>
		public int Range(int from, int to)
		{
			return UnityEngine.Random.Range(from, to);
		}
	}
}

namespace Engine
{
	/// <summary>
	/// Interface for UnityEngine.Random.
	/// </summary>
	public interface IRandom
	{
		/// <summary>
		/// <see cref="UnityEngine.Random.Range(Single,Single)"/>
		/// </summary>
		/// <param name="from"></param>
		/// <param name="to"></param>
		/// <returns></returns>
		float Range(float from, float to);

		/// <summary>
		/// <see cref="UnityEngine.Random.Range(Int32,Int32)"/>
		/// </summary>
		/// <param name="from"></param>
		/// <param name="to"></param>
		/// <returns></returns>
		int Range(int from, int to);
	}
}

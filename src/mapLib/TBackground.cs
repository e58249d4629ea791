using UnityEngine;

namespace mapLib
{
	/// <summary>
	/// Background behind the building map; the map navigator keeps a reference to it.
	/// </summary>
	public class TBackground : MonoBehaviour
	{
	}
}

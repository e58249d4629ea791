/*
 * Nested prefab view whose instanceUpdated hook does nothing.
 */
using UnityEngine;

public class FriendIconRenderView : NestedPrefab
{
	protected override void instanceUpdated()
	{

	}
}

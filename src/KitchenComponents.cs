/*
 * Holds inspector-assigned references to the kitchen scene's item, guest, character, shadow and
 * reward layers and two decor objects.
 */
using UnityEngine;

public class KitchenComponents : MonoBehaviour
{
	public Transform[] ItemLayers;
	public RectTransform GuestsLayer;
	public RectTransform PersLayer;
	public RectTransform ShadowLayer;
	public RectTransform RewardsLayer;
	public GameObject Decor0;
	public GameObject Decor1;
}

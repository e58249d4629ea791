/*
 * Shop button component that exposes one GameObject reference, new_item.
 */
using UnityEngine;

public class ShopItemButton : MonoBehaviour
{
    public GameObject new_item;
}

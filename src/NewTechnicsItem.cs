/*
 * Collection cell for the new-equipment window. init treats its data as an item XML node and loads
 * the icon named by its pic attribute through the owner's library. The owner must be a
 * NewTechnicsView.
 */
using System.Xml;
using UnityEngine;
using Engine.Bindings;
using UnityEngine.UI;

public class NewTechnicsItem : MonoBehaviour, ICollectionItem
{
    public Image itemImage;
    
    public void init(object data, MonoBehaviour owner)
    {
        XmlNode item = (XmlNode)data;
        itemImage.sprite = kitchenLib.uiLib.ItemIcon.getIcon(
            ((Kitchen.NewTechnicsView)owner).library.createObject<Sprite>(utils.XmlDataAdapter.attrAsString(item, "pic"))
        );
    }
}

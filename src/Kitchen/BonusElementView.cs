/*
 * Fills one bonus entry of a collection from an XML node. If the owner's library has an animation
 * for the id, it shows that clip. Otherwise it shows a static icon and takes one of that item from
 * the user's stock.
 */
using Engine.Bindings;
using Zenject;
using UnityEngine;
using UnityEngine.UI;
using System.Xml;
using kitchenLib.uiLib;
using utils;

namespace Kitchen
{
    public class BonusElementView : MonoBehaviour, ICollectionItem
    {
        BonusElementAnimationView _boosterAnimationView;

        public void init(object data, MonoBehaviour owner)
        {
            var _data = data as XmlNode;
            Image pic = GetComponent<Image>();
            // The owner must be a BonusElementAnimationView, whose library supplies both the clip
            // and the sprite.
            _boosterAnimationView = owner as BonusElementAnimationView;

            if (_boosterAnimationView.library.isPathAvailable("anim" + _data.attrAsString("id")))
            {
                pic.enabled = false;
                // A two-argument Vector3 sets z to 0.
                transform.localScale = new Vector3(100, 100);

                GameObject booster = _boosterAnimationView.library.createMovieClip("anim" + _data.attrAsString("id")).gameObject;
                transform.addChild(booster.transform, true);
            }
            else
            {
                pic.sprite = ItemIcon.getIcon(_boosterAnimationView.library.createObject<Sprite>(_data.attrAsString("pic")));
                Models.MItem item = app.Game.instance.user.items.find(_data.attrAsInt("id"));
                item.count--;
            }
        }
    }
}

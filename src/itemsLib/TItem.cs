/*
 * Wraps one game item described by an entry of the shared game XML. init clones that entry,
 * attaches either a view found in the kitchen scene or a standalone picture, and sets a premium
 * bonus from the kitchen's premium list. The static services are shared by every instance:
 * _gameXML has to be set before init or findDataItems, and _container before clone. movieClip
 * resolves to whichever visual was attached, and the click, selection and premium effects are
 * created on it lazily and reused. free destroys both visuals.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using Zenject;
using DigitalRuby.Tween;
using Tween = DigitalRuby.Tween;
using app;
using Engine;
using Kitchen;
using kitchenLib;
using utils;

namespace itemsLib
{
    public class TItem : TInteractiveObject
    {
        /// <summary>
        /// Filled by Zenject injection and needed by init when no kitchen view is given, so
        /// instances have to come from the container, as clone does.
        /// </summary>
        [Inject]
        private mwUtils _mwutils;
        static public Xmls.GameXmlWrapper _gameXML;
        static public ILibrary _library;
        static public ILog _log;
        static public TSounds tSounds;
        static public DiContainer _container;
        static public IUIManager _uiManager;

        private ItemView _clip;
        public int itemId;
        public XmlNode itemXML;
        public float premium = 0;
        private Transform pic;
        
        /// <summary>
        /// Prefers the kitchen view and falls back to the standalone picture, which init only loads
        /// when no kitchen view was passed.
        /// </summary>
        public override Transform movieClip => _clip != null ? _clip.transform : pic;

        public ItemView view => _clip;
        virtual public List<TItem> subitems => null;

        /// <summary>
        /// The XML entry is cloned, a deep copy, so later edits to itemXML leave the shared game
        /// data untouched. The view name comes from the type attribute, or from id when type is 0:
        /// id 5 with no type gives "item5", and _double 2 gives "item5double2". A kitchen without
        /// that child leaves _clip null.
        /// </summary>
        public virtual void init(int id, MainGameView clipKitchen = null, Action<object> onPress = null, int _double = 0)
        {
            itemId = id;
            itemXML = _gameXML.getItem(id).Clone();
            
            _onPress = onPress;

            if (clipKitchen == null)
                pic = _mwutils.findMovieClip(itemXML.attrAsString("pic"));

            int type = itemXML.attrAsInt("type");
            if (type == 0)
                type = (int)id;

            if (clipKitchen != null && clipKitchen.items_getChild("item" + type) != null)
            {
                if (_double == 0)
                {
                    Transform el = clipKitchen.findItem("item" + type);
                    _clip = el.GetComponent<ItemView>();

                    int shadIndex = itemXML.attrAsInt("shadow");
                    // The shadow is named after the item id, so this lookup stops a second
                    // instance with the same id from adding a duplicate shadow; double views never
                    // get one.
                    if (shadIndex != 0 && clipKitchen.shadowLayer != null && clipKitchen.shadowLayer.Find(id.ToString()) == null)
                    {
                        Transform tShadow = _mwutils.findMovieClip("shadow" + shadIndex);
                        clipKitchen.shadowLayer.addChild(tShadow, false);
                        tShadow.transform.position = el.position;
                        tShadow.name = id.ToString();
                    }
                }
                else
                {
                    Transform el = clipKitchen.findItem("item" + type + "double" + _double);
                    _clip = el.GetComponent<ItemView>();
                }

                _clip.mouseEnabled = true;
                _clip.gameObject.SetActive(true);
            }
            
            if (_clip != null)
                _clip.connect(this);
            
            // Premium applies when any premium list node has the same id attribute as this item;
            // the value comes from the item's own premium attribute, and the loop stops at the
            // first match.
            if (TKitchen.instance != null && TKitchen.instance.listPremium != null && TKitchen.instance.listPremium.Length > 0)
            {
                for (int _i = 0; _i < TKitchen.instance.listPremium.Length; _i++)
                {
                    XmlNode premiumItem = TKitchen.instance.listPremium[_i];
                    int idProduct2 = premiumItem.attrAsInt("id");
                    
                    if (idProduct2 == itemXML.attrAsInt("id"))
                    {
                        premium = itemXML.attrAsFloat("premium");
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// The copy is initialised without a kitchen, so it shows a standalone picture, and premium
        /// is copied over whatever init computed.
        /// </summary>
        public TItem clone()
        {
            TItem item = _container.Resolve<TItem>();
            item.init(itemId, null, _onPress);
            item.premium = premium;
            return item;
        }

        /// <summary>
        /// Created once and only for premium items; later calls reuse the existing effect.
        /// </summary>
        public void showEffect()
        {
            if (_shiningEffect == null && isPremium())
            {
                _shiningEffect = _library.createMovieClip("premiumShiningEffect");
                _shiningEffect.name = "shineEffect";
                movieClip.addChild(_shiningEffect, true);
            }
        }

        public virtual void free()
        {
            if (_clip != null)
                UnityEngine.Object.Destroy(_clip.gameObject);

            if (pic != null)
                UnityEngine.Object.Destroy(pic.gameObject);
        }

        private Tween.FloatTween _scaleTween;
        protected override void showClickState()
        {
            if (movieClip == null)
                return;

            if (_clickEffect == null)
            {
                _clickEffect = _library.createMovieClip("clickeffect");
                movieClip.addChild(_clickEffect, true);
            }
            // Turning the effect off and on restarts it on every click. The clip then scales from
            // 1 to 1.6 and back over 0.1 per leg; _scaleTween holds the running leg and is cleared
            // when the return leg ends.
            _clickEffect.gameObject.SetActive(false);
            _clickEffect.gameObject.SetActive(true);
            
            _scaleTween = movieClip.gameObject.Tween("movieClip", 1, 1.6f, 0.1f, Tween.TweenScaleFunctions.Linear, (t) =>
            {
                movieClip.transform.localScale = new Vector3(t.CurrentValue, t.CurrentValue);
            }, (t) =>
            {
                _scaleTween = movieClip.gameObject.Tween("movieClip", 1.6f, 1, 0.1f, Tween.TweenScaleFunctions.Linear, (q) =>
                {
                    movieClip.transform.localScale = new Vector3(q.CurrentValue, q.CurrentValue);
                }, (q) =>
                {
                    _scaleTween = null;
                });
            });
        }

        protected override void OnSelect(bool selected)
        {
            if (_checkMark == null)
            {
                _checkMark = _library.createMovieClip("checkmark");
                movieClip.addChild(_checkMark, true);
            }
            _checkMark.gameObject.SetActive(selected);
        }

        /// <summary>
        /// Returns cloned game XML entries for the id attributes of the given nodes, skipping ids
        /// the game XML does not know; an empty list gives an empty result.
        /// </summary>
        public static List<XmlNode> findDataItems(XmlNodeList xmlItemsList)
        {
            List<XmlNode> res = new List<XmlNode>();
            for (int i = 0; i < xmlItemsList.Count; i++)
            {
                XmlNode ingr = xmlItemsList[i];
                int idGoods = ingr.attrAsInt("id");
                XmlNode item = _gameXML.getItem(idGoods);
                if (item != null)
                    res.Add(item.Clone());
            }

            return res;
        }

        /// <summary>
        /// An item counts as a dish when its XML has a recipes child.
        /// </summary>
        public bool itsDish()
        {
            return itemXML["recipes"] != null;
        }

        public bool isPremium()
        {
            return this.premium > 0;
        }
    }
}

/*
 * Runs the shop scene on top of the kitchen view. init hides the gameplay panels, clones the
 * current location's xml, gathers the devices to show into an <items> node, adds the sale panel
 * and creates the TShopDevice objects. listForBuy keeps a list of still-purchasable items, which
 * each device uses for its upgrade marker. A purchase from a device window or from the sale panel
 * leads to comleteBuiyng: the old device fades out, an effect plays, the device is freed and one
 * for the new item fades in. setClips must run before init, and free tears everything down,
 * possibly showing an unlock window first.
 */
namespace shop
{
    using kitchenLib.uiLib;
    using Engine;
    using System;
    using System.Collections.Generic;
    using System.Xml;
    using UnityEngine;
    using UnityEngine.UI;
    using utils;
    using Zenject;

    public class TNewShop
    {
        private readonly DiContainer _container;
        private readonly ILog _log;
        private readonly app.ILibrary _library;
        private readonly Models.IMUser _user;
        private readonly Xmls.GameXmlWrapper _gameXML;
        private readonly mapLib.IUnlocksAll _unlocksAll;
        private readonly mapLib.IPosts _posts;
        private readonly IUIManager _uiManager;
        private readonly ICoroutineHost _coroutineProvider;

        private static Action ts;

        /// <summary>
        /// Set in init and cleared in free; TSalePanel reaches the open shop through it.
        /// </summary>
        public static TNewShop instance;
        public Kitchen.MainGameView clip;
        private List<itemsLib.TItem> _itemsList;
        public XmlNode locXML;
        private List<ShopItemInfo> items;
        private TShopDevice _currentShopItem;
        private GameObject _salePanel;
        private static Action<Window, object> tt;
        /// <summary>
        /// -1 means init got no location; free considers the unlock window only when one was given.
        /// </summary>
        private int _afterLocID = -1;

        public TNewShop(DiContainer container)
        {
            _container = container;
            _log = _container.Resolve<ILog>();
            _library = _container.Resolve<app.ILibrary>();
            _user = _container.Resolve<Models.IMUser>();
            _gameXML = _container.Resolve<Xmls.GameXmlWrapper>();
            _unlocksAll = _container.Resolve<mapLib.IUnlocksAll>();
            _posts = _container.Resolve<mapLib.IPosts>();
            _uiManager = _container.Resolve<IUIManager>();
            _coroutineProvider = _container.Resolve<ICoroutineHost>();
        }

        public void setClips(Kitchen.MainGameView view)
        {
            clip = view;
        }

        public void init(int afterLocID = -1)
        {
            _afterLocID = afterLocID;
            instance = this;
            // This value also keys the sale panel; 0 hides both decor objects.
            int checkNeedKitchen = ShopHelper.checkNeedKitchen(_gameXML, _user.currentLevelId);
            if (checkNeedKitchen == 0)
            {
                clip.decor0.SetActive(false);
            }
            if (checkNeedKitchen == 0)
            {
                clip.decor1.SetActive(false);
            }
            clip.trainingText.gameObject.SetActive(false);
            clip.trainingButton.gameObject.SetActive(false);
            clip.pauseButton.SetActive(false);
            clip.boostersPanel.SetActive(false);
            clip.gamePanels.gameObject.SetActive(false);

            // The shop works on a clone, so appending <items> and special nodes leaves the game's
            // location xml unchanged.
            locXML = app.Game.instance.getLocation(_user.currentLevelId.ToString(), false).Clone();
            _log.log("SHOP LEVEL: " + _user.currentLevelId);

            XmlDataAdapter.AppendExternalChild(locXML, XmlDataAdapter.nodeFromText("<items/>"));
            for (int i = 0; i < clip.itemsCount(); i++)
            {
                Transform item = clip.items_getChild(i);
                // Every item child except flower_mc is hidden; TShopDevice.init reactivates the
                // views it uses.
                if (item.name != "flower_mc")
                {
                    item.gameObject.SetActive(false);
                }
            }

            if (locXML["special"] != null)
            {
                XmlNode passSpecials = locXML["special"].Clone();
                // AppendChild moves each node out of the cloned specials, so walking from the end
                // keeps the remaining indices valid. Only technic items are moved.
                for (int i = passSpecials.ChildNodes.Count - 1; i >= 0; i--)
                {
                    XmlNode item = passSpecials.ChildNodes[i];
                    Models.MItem mItem = _user.items.find(XmlDataAdapter.attrAsInt(item, "id"));
                    if (mItem.isTechnic)
                    {
                        locXML["items"].AppendChild(item);
                    }
                }
            }
            //    Portable pantry    //
            Models.MItem pantry = _user.items.find(20057);
            // The pantry is offered only while the user owns none and has reached its level.
            if (pantry.count <= 0 && XmlDataAdapter.attrAsInt(pantry.xml, "level") <= _user.level)
            {
                locXML["items"].AppendChild(pantry.xml.Clone());
            }

            // таблица акции  //
            Transform saleShopPanel = _library.createMovieClip("salePanel");
            _salePanel = saleShopPanel.gameObject;
            _salePanel.transform.SetParent(clip.persLayer.transform);
            _salePanel.transform.localScale = Vector3.one;
            // The sale panel looks up its offer by the checkNeedKitchen value as a string.
            _salePanel.GetComponent<TSalePanel>().setData(checkNeedKitchen.ToString());
            // Инициализация
           
            listForBuy();
            // listForBuy has to run first, because each device created here receives the items
            // list for its upgrade check.
            createItemsInShop();
        }

        private void createItemsInShop()
        {
            // A recipe id below 50 adds that item itself; larger ids add the children of the
            // item's recipes node, which addItems expands recursively.
            List<XmlNode> recipes = XmlDataAdapter.getChildrenOfType(locXML["recipes"], "prod");
            for (int i = 0; i < recipes.Count; i++)
            {
                XmlNode recipe = recipes[i];
                int id = XmlDataAdapter.attrAsInt(recipe, "id");
                XmlNode item = _gameXML.getItem(id);
                if (id < 50)
                {
                    addItems(locXML["items"], new List<XmlNode>() { item });
                }
                else
                {
                    XmlElement itemRecipes = item["recipes"];
                    if (itemRecipes != null)
                    {
                        addItems(locXML["items"], XmlDataAdapter.getChildrenAsList(itemRecipes));
                    }
                }
            }

            _itemsList = new List<itemsLib.TItem>();
            XmlElement items = locXML["items"];
            List<int> itemIds = new List<int>();
            for (int i = 0; i < items.ChildNodes.Count; i++)
            {
                XmlNode itemNode = items.ChildNodes[i];
                int itemId = XmlDataAdapter.attrAsInt(itemNode, "id");
                Models.MItem mItem = _user.items.find(itemId);
                itemsLib.TItem itemAnimation = null;
                // itemIds makes sure at most one device set is built per item code, even when
                // several nodes resolve to it.
                if (itemIds.Contains(mItem.code))
                {
                    continue;
                }
                itemIds.Add(mItem.code);
                // Only <item> nodes become devices; other names, such as prod leaves from
                // addItems, are skipped once their code is recorded.
                if (itemNode.Name == "item")
                {
                    if (mItem.code == 20057 && mItem.count > 0)
                        continue;

                    // A doubled item gets two devices, copy numbers 1 and 2. The second is saved
                    // with forceAdd because it shares the first one's itemId.
                    if (mItem.isDouble)
                    {
                        int doubleCounter = 0;
                        itemAnimation = newTShopDevice(mItem.code, mItem.type, this.items, clip, pressItem, ++doubleCounter);
                        saveItem(itemAnimation);
                        itemAnimation = newTShopDevice(mItem.code, mItem.type, this.items, clip, pressItem, ++doubleCounter);
                        saveItem(itemAnimation, true);
                    }
                    else if (mItem.code != 20000)
                    {
                        itemAnimation = newTShopDevice(mItem.code, mItem.type, this.items, clip, pressItem);
                        saveItem(itemAnimation);
                    }
                }
            }
        }

        private void saveItem(itemsLib.TItem item, bool forceAdd = false)
        {
            if (item.itemId == 20000) //Не отображаем контейнер пиноккио
                return;
            if (!forceAdd)
            {
                // Without forceAdd, a device whose itemId is already listed is not added.
                for (int i = 0; i < _itemsList.Count; i++)
                {
                    if (_itemsList[i].itemId == item.itemId)
                    {
                        return;
                    }
                }
            }
            _itemsList.Add(item);
        }

        private void listForBuy()
        {
            // The list is rebuilt from scratch on each call, and comleteBuiyng calls it again
            // after every purchase.
            items = new List<ShopItemInfo>();
            List<XmlNode> itemsGripool = _gameXML.getItemsOfType("item", false);
            for (int i = 0; i < itemsGripool.Count; i++)
            {
                XmlNode itemXML = itemsGripool[i];
                // An item priced in money or gold and within the user's level is listed unless the
                // user holds it. It is still listed when find returns nothing, a lower code (e.g.
                // 103 for id 105), a count under 1, or a code from 200 to 9999.
                if (XmlDataAdapter.attrAsInt(itemXML, "money") > 0 || XmlDataAdapter.attrAsInt(itemXML, "gold") > 0)
                {
                    if (XmlDataAdapter.attrAsInt(itemXML, "level") <= _user.level)
                    {
                        int itemId = XmlDataAdapter.attrAsInt(itemXML, "id");
                        Models.MItem mItem = _user.items.find(itemId);
                        if (mItem != null)
                        {
                            if (mItem.code < itemId)
                            {
                                mItem = null; 
                            }
                            else if (mItem.count < 1)
                            {
                                mItem = null;
                            }
                            else if (mItem.code > 199 && mItem.code < 10000) //Шоколад не показываем
                            {
                                mItem = null;
                            }
                        }

                        if (mItem == null)
                        {
                            items.Add(new ShopItemInfo() { id = itemId, type = XmlDataAdapter.attrAsInt(itemXML, "type") });
                        }
                    }
                }
            }
        }

        private void pressItem(object e = null)
        {
            // Presses without a device are ignored.
            if (e == null)
            {
                return;
            }
            TShopDevice currentTarget = (TShopDevice)e;
            currentTarget.select = false;
            if (currentTarget.type == 20057) //Если тип кладовая
            {
                // The carry window counts any non-null result as a purchase. Other devices open
                // TBuyInShop and count a purchase only on RESULT_BUY, passing the bought item's
                // code.
                _uiManager.showWindow(typeof(Kitchen.TBuyThreeItemCarry), -1, (sender, result) =>
                {
                    if (result != null)
                    {
                        // The back button stays disabled until animationWithDelay finishes
                        // swapping the device.
                        setShopButtonStatus(false);
                        comleteBuiyng(currentTarget.itemId);
                    }
                }).setData(currentTarget);
                // Stored so comleteBuiyng fades and replaces the device that was pressed.
                _currentShopItem = currentTarget;
            }
            else
            {
                _uiManager.showWindow(typeof(Kitchen.TBuyInShop), -1, (sender, result) =>
                {
                    Kitchen.BuyInShopModel.Result buyResult = (Kitchen.BuyInShopModel.Result)result;
                    if (buyResult.type == "RESULT_BUY")
                    {
                        setShopButtonStatus(false);
                        comleteBuiyng(buyResult.item.code);
                    }
                }).setData(currentTarget.itemId);
                _currentShopItem = currentTarget;
            }
        }

        private void comleteBuiyng(int itemId)
        {
            // The buy list is rebuilt before the new device is created, so its upgrade check sees
            // the purchase.
            listForBuy();
            _currentShopItem.animateItem(TShopDevice.TweenAlphaType.Hide, () =>
            {
                _coroutineProvider.StartCoroutine(animationWithDelay(itemId));
            });
        }

        System.Collections.IEnumerator animationWithDelay(int id)
        {
            Transform upgradeEffect = _library.createMovieClip("upgradeEffect");
            _currentShopItem.clip.addItemToContainer(upgradeEffect);
            // Turning the effect off and then on fires its disable and enable callbacks.
            upgradeEffect.gameObject.SetActive(false);
            upgradeEffect.gameObject.SetActive(true);
            // After 0.3 seconds the old device is freed and the effect destroyed. updateShop then
            // fades in the new device, and the back button works again.
            yield return new WaitForSeconds(0.3f);
            _currentShopItem.free();
            UnityEngine.Object.Destroy(upgradeEffect.gameObject);
            updateShop(id);
            setShopButtonStatus(true);
        }

        private void setShopButtonStatus(bool status)
        {
            clip.backShopButton.interactable = status;
        }

        private void updateShop(int itemId)
        {
            Models.MItem newItem = _user.items.find(itemId);
            // No new device replaces the pantry after it is bought.
            if (newItem.code == 20057)
                return;

            if (newItem.isDouble)
            {
                int doubleCounter = 0;
                _currentShopItem = newTShopDevice(newItem.code, newItem.type, items, clip, pressItem, ++doubleCounter);
                saveItem(_currentShopItem);
                _currentShopItem = newTShopDevice(newItem.code, newItem.type, items, clip, pressItem, ++doubleCounter);
                saveItem(_currentShopItem, true);
            }
            else if(newItem.code != 20000)
            {
                _currentShopItem = newTShopDevice(newItem.code, newItem.type, items, clip, pressItem);
                saveItem(_currentShopItem);
            }
            // For a doubled item only the second copy, assigned last, is set to alpha 0 and faded
            // in.
            _currentShopItem.setVisability(0);
            _currentShopItem.animateItem(TShopDevice.TweenAlphaType.Show, () =>
            {
            });
        }

        private TShopDevice newTShopDevice(int id, int type, List<ShopItemInfo> itemsForBuying, Kitchen.MainGameView clipKitchen = null, Action<object> onPress = null, int _double = 0)
        {
            // The device is resolved from the DI container and only then initialised.
            TShopDevice device = _container.Resolve<TShopDevice>();
            device.init(id, type, itemsForBuying, clipKitchen, onPress, _double);
            return device;
        }

        private bool checkMaxItem(TShopDevice value)
        {
            // Returns true when some item of the device's type has a higher code, or the same code
            // with none owned.
            List<XmlNode> itemsGripool = _gameXML.getItemsOfType("item", false);
            for (int i = 0; i < itemsGripool.Count; i++)
            {
                XmlNode itemXML = itemsGripool[i];
                Models.MItem mItem = _user.items.find(XmlDataAdapter.attrAsInt(itemXML, "id"));
                if (mItem.type == value.type)
                {
                    if (mItem.code > value.itemId)
                    {
                        return true;
                    }
                    else if (mItem.code == value.itemId && mItem.count < 1)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private void addItems(XmlNode parentXML, List<XmlNode> itemsXMLList)
        {
            for (int i = 0; i < itemsXMLList.Count; i++)
            {
                XmlNode item = itemsXMLList[i];
                // A prod whose item has its own recipes is expanded recursively; prod leaves and
                // all other nodes are appended as clones. For example, recipes {item 7, prod 60}
                // append item 7, then 60's recipes or 60 itself.
                if (item.Name == "prod")
                {
                    int attrID = XmlDataAdapter.attrAsInt(item, "id");
                    XmlElement itemRecipes = _gameXML.getItem(attrID)["recipes"];
                    if (itemRecipes != null)
                    {
                        addItems(parentXML, XmlDataAdapter.getChildrenAsList(itemRecipes));
                    }
                    else
                    {
                        XmlDataAdapter.AppendExternalChild(parentXML, item.Clone());
                    }
                }
                else
                {
                    XmlDataAdapter.AppendExternalChild(parentXML, item.Clone());
                }
            }
        }

        public void free()
        {
            // The unlock window appears only if init got a location, no post is active, an unlock
            // is active, and that location is the user's highest open level. The unlocks are then
            // updated for the user's level.
            if (_afterLocID != -1 && _posts.activePost == null && _unlocksAll.activedUnlock != null && _afterLocID == _user.maxOpenLevelId)
            {
                _uiManager.showWindow(typeof(Kitchen.UnlockEpisodeWindow), -1, (sender, result) =>
                {
                }).setData(_unlocksAll.activedUnlock.id, _user.maxOpenLevelId);
                _unlocksAll.updateUnlocks(_user.level);
            }
            for (int i = 0; i < _itemsList.Count; i++)
            {
                itemsLib.TItem item = _itemsList[i];

                if (item != null)
                {
                    item.free();
                }
            }
            _itemsList.Clear();
            // Devices are freed before the new-item cleanup, and instance is cleared last.
            checkDontShowedNewItem();
            instance = null;
        }

        private void checkDontShowedNewItem()
        {
            // Removes from new_item every node badged during this visit, so it is not flagged
            // again; new_item must be non-null here. After RemoveAt, i1-- with break re-checks the
            // entry that moved into the same index.
            for (int i1 = 0; i1 < Kitchen.NewTechnicsWindow.new_item.Count; i1++)
            {
                for (int i2 = 0; i2 < TShopDevice.saveShowedNewItem.Count; i2++)
                {
                    if (Kitchen.NewTechnicsWindow.new_item[i1] == TShopDevice.saveShowedNewItem[i2])
                    {
                        Kitchen.NewTechnicsWindow.new_item.RemoveAt(i1);
                        TShopDevice.saveShowedNewItem.RemoveAt(i2);
                        i1--;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Called from TSalePanel after a sale purchase. If a shown device has the bought item's
        /// type, that device becomes current and goes through comleteBuiyng; otherwise nothing
        /// changes.
        /// </summary>
        public void buySaleItem(int id)
        {
            Models.MItem mItem = _user.items.find(id);
            bool foundShopItem = false;
            for (int i = 0; i < _itemsList.Count; i++)
            {
                if (XmlDataAdapter.attrAsInt(_itemsList[i].itemXML, "type") == mItem.type)
                {
                    foundShopItem = true;
                }
            }
            if (!foundShopItem)
                return;

            for (int i = 0; i < _itemsList.Count; i++)
            {
                itemsLib.TItem item = _itemsList[i];

                if (item != null)
                {
                    TShopDevice tShopDevice = item as TShopDevice;
                    if (tShopDevice.type == mItem.type)
                    {
                        _currentShopItem = tShopDevice;
                        break;
                    }
                }
            }
            comleteBuiyng(id);
        }
    }

    /// <summary>
    /// Id and type of an item that listForBuy found still purchasable.
    /// </summary>
    public class ShopItemInfo
    {
        public int id;
        public int type;
    }
}

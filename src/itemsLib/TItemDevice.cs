/*
 * Turns a kitchen device into a small cooking state machine. setItem takes items from the player
 * and, for most device types, accepts one only while some level recipe for this device still
 * contains every held ingredient; start then launches cooking through startCooking, possibly after
 * a shape popup. A coroutine ticks onEnterFrame, which fills the progress bar until completeRes
 * produces a dish or fills cups, then, when burning is enabled, runs a second timer that ends in
 * fireRes. getItem hands out dishes, cups or ingredients, and busy blocks both setItem and getItem
 * while cooking or while the shape popup is open.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;
using System.Xml;
using System;

using app;

using Kitchen;
using kitchenLib;
using sound;
using utils;
using DigitalRuby.Tween;
using Tween = DigitalRuby.Tween;

namespace itemsLib
{
    public class TItemDevice : TItem
    {
        /// <summary>
        /// Millisecond timer source and coroutine host used by the cooking loop; both come through
        /// the constructor.
        /// </summary>
        private readonly Engine.Time.ITime _time;
        private readonly Engine.ICoroutineHost _coroutineHost;

        /// <summary>
        /// Device view found in init by its prefix; movieClip returns its transform, so effects and
        /// attached items go under it.
        /// </summary>
        public ItemDeviceView clip { get; private set; }
        /// <summary>
        /// Finished dish, or burned replacement, sitting on the device; while it is set,
        /// onEnterFrame runs the burn timer instead of the cooking timer.
        /// </summary>
        public TItem selectItem;
        public List<TItem> selectItems;
        public override List<TItem> subitems => selectItems;
        /// <summary>
        /// Set by startCooking or by opening the shape popup, cleared by completeRes.
        /// </summary>
        public bool busy;
        
        private Tween.FloatTween _scaleTween;
        /// <summary>
        /// Cooking duration and burn window in milliseconds, compared against timer differences.
        /// </summary>
        private float maxProcTime = 0;
        private float maxOutTime = 0;
        /// <summary>
        /// startTime marks the start of the current phase and lastTime the last handled tick, both
        /// in timer milliseconds.
        /// </summary>
        private int startTime = 0;
        private int lastTime = 0;
        /// <summary>
        /// Type attribute, or the item id when that is 0; the device-specific branches test this
        /// rather than itemId.
        /// </summary>
        public int itemType { get; private set; }
        private bool _paused = false;
        private CoockingProgressBar progressBar;
        /// <summary>
        /// Ready portions in cup-style devices; the view frame shown for them is _cupsCount + 1.
        /// </summary>
        private int _cupsCount = 0;
        private XmlNode recipiesXML;
        /// <summary>
        /// Id of the chosen recipe's first child, set only for devices with a cups attribute and
        /// handed out by getItem for type 10110.
        /// </summary>
        private int _dishVariants = 0;
        private bool _isDishBurns;

        /// <summary>
        /// Static switches shared by every device: instantCook makes the cooking time and burn
        /// window zero, oneCupOnly makes finished cup devices hold a single portion.
        /// </summary>
        public static bool instantCook = false;
        public static bool oneCupOnly = false;
        public static bool instantCookShowTutorial = false;
        
        public TItemDevice(Engine.Time.ITime time, Engine.ICoroutineHost coroutineHost)
        {
            _time = time;
            _coroutineHost = coroutineHost;
        }

        public override Transform movieClip => clip != null ? clip.transform : null;

        /// <summary>
        /// Needs a non-null clipKitchen, since the device view is looked up through it by a prefix
        /// built from the id attribute plus the double index when given: id 301 with _double 2
        /// gives "_301_2_". The progress bar is created hidden under the view's progressBar child,
        /// and the view starts on frame 0 with no cups shown.
        /// </summary>
        public override void init(int id, MainGameView clipKitchen = null, Action<object> onPress = null, int _double = 0)
        {
            base.init(id, clipKitchen, onPress, _double);

            string prefixRow  = "_" + itemXML.attrAsString("id") + "_";
            if (_double != 0) 
                prefixRow += _double + "_";

            clip = clipKitchen.findDevice(prefixRow).GetComponent<ItemDeviceView>();
            clip.activate();
            clip.stop();
            clip.gameObject.SetActive(true);
            clip.mouseEnabled = true;
            // When the view reports its destruction, the handler unsubscribes and frees the
            // device.
            clip.OnDeviceItemDestroyAction += OnDeviceItemDestroyAction;
            if (clip != null)
                clip.connect(this);

            selectItems = new List<TItem>();

            itemType = itemXML.attrAsInt("type");
            if (itemType == 0)
                itemType = (int) itemId;

            progressBar = TItem._library.createMovieClip("PicProgressBar").GetComponent<CoockingProgressBar>();
            progressBar.gameObject.SetActive(false);

            Transform holder = clip.instance.transform.FindChildRecursive("progressBar");
            holder.addChild(progressBar.transform, true);
            
            startAndStopAnimation(false);
            clip.gotoAndStop(0);
            clip.showCups(_cupsCount);
        }

        private void OnDeviceItemDestroyAction()
        {
            clip.OnDeviceItemDestroyAction -= OnDeviceItemDestroyAction;
            free();
        }

        /// <summary>
        /// Stops any running cooking loop before clearing the view, then empties the cover holder
        /// and the progress bar holder, which includes the bar created by init, and drops all
        /// ingredients.
        /// </summary>
        public override void Reset()
        {
            if (_cookingProcessor != null)
            {
                stopCooking();
                _coroutineHost.StopCoroutine(_cookingProcessor);
                _cookingProcessor = null;
            }
            if (clip != null)
            {
                clip.ClearItems();
                Transform cuupsHolder = clip.instance.transform.FindChildRecursive("coverHolder");
                if (cuupsHolder != null)
                    utils.UnityAdapter.RemoveChildren(cuupsHolder);

                cuupsHolder = clip.instance.transform.FindChildRecursive("progressBar");
                if (cuupsHolder != null)
                    utils.UnityAdapter.RemoveChildren(cuupsHolder);
            }
            if (selectItems != null)
                selectItems.Clear();

        }

        /// <summary>
        /// Destroys the base visuals, then ends the cooking loop both by clearing its flag and by
        /// stopping the coroutine.
        /// </summary>
        public override void free()
        {
            base.free();
            
            stopCooking(); 

            if (_cookingProcessor != null)
            {
                _coroutineHost.StopCoroutine(_cookingProcessor);
                _cookingProcessor = null;
            }
        }

        /// <summary>
        /// Returns what the player should hold afterwards: the offered item when the device refuses
        /// it, a dish or item taken off the device, or null. A busy device refuses everything.
        /// </summary>
        public TItem setItem(TItem item)
        {
            if (busy) return item;

            //специальный девайс - выбрасывалка.
            if (itemId == 20000)
            {
                // Device 20000 frees whatever it is given, keeps nothing and returns null, so the
                // player ends with an empty hand.
                if (item != null)
                    item.free();
                
                TItem.tSounds.PlaySound("audioSwf_snd_intotrash", 0, true);
                return null;
            }

            // Type 10110 refuses new items while any cup is still ready.
            if (itemType == 10110 && _cupsCount > 0)
            {
                return item;
            }
            TMyPers myPers = TKitchen.instance.myPers;
            // For devices in the restart group a player with both hands full cannot add anything;
            // getItem is called instead when no cups are ready, which for special devices restarts
            // cooking.
            if (CheckItemDeviceId.enableRestartDevices(itemType))
            {
                
                if (myPers.item1 != null && myPers.item2 != null)
                {
                    if (_cupsCount == 0)
                        getItem();
                    
                    return item;
                }
            }

            if (CheckItemDeviceId.disableRestartDevices(itemType))
            {
                //запрет установки 3-го предмета в КФ, если в header уже загружены 2 предмета
                if (myPers.enable3ItemCarry && myPers.item1 != null && myPers.item2 != null)
                    return item;
            }

            // The finished dish is detached first; if the new item is refused later, returnDish
            // puts it back.
            TItem oldItem = selectItem;
            selectItem = null;
            if (oldItem != null && selectItems.Count > 0)
                selectItems.Remove(oldItem);

            oldItem = getDish(oldItem);
            // A null item means the player is only taking: the old dish is returned, and the
            // recipe is cleared when there was one.
            if (item == null)
            {
                if (oldItem != null)
                    this.recipiesXML = null;
                return oldItem;
            }

            // An item whose id is already among the ingredients is refused.
            for (int i = 0; i < selectItems.Count; i++)
            {
                TItem _item = (TItem)selectItems[i];
                if (item.itemId == _item.itemId)
                {
                    if (oldItem != null)
                        return oldItem;
                    else
                        return item;
                }
            }

            // For type 20059 with ingredients already inside, the item is refused while the player
            // still has a free slot; otherwise one ingredient is taken out through getItem to go
            // back to the player.
            if (itemType == 20059 && selectItems.Count > 0)
            {
                if (myPers.item1 == null || myPers.item2 == null || (myPers.enable3ItemCarry && myPers.item3 == null))
                    return item;
                
                oldItem = getItem(selectItems[0]);
            }
            
            // Added on trial only to test the recipe lookup; this entry is popped again on both
            // paths below.
            selectItems.Add(item);

            XmlNode recipiesXML = getRecipies(selectItems, TKitchen.instance.prodIds, app.Game.instance.products);
            // With no matching recipe, type 20059 excepted, the trial entry is removed, any dish
            // taken off is restored, and the offered item goes back.
            if (recipiesXML == null && itemType != 20059)
            {
                CollectionsAdapter.pop(selectItems);
                if (oldItem != null) 
                    returnDish(oldItem);

                return item;
            }

            this.recipiesXML = recipiesXML;
            // Clears the local variable only; the field keeps the recipe.
            recipiesXML = null;

            CollectionsAdapter.pop(selectItems);

            // Devices with a cups attribute remember the id of the recipe's first child for
            // getItem.
            if (itemXML.attrAsInt("cups") > 0)
            {
                _dishVariants = this.recipiesXML.ChildNodes[0].attrAsInt("id");
            }
            TItem.tSounds.PlaySound("audioSwf_snd_swapitems", 0, true);
            
            // The device stores its own new instance with the same id and premium instead of the
            // offered one, then tries to start cooking.
            if (item != null)
            {
                TItem clon = newTItem((int)item.itemId);
                clon.premium = item.premium;

                selectItems.Add(clon);
                productOperation(clon.movieClip, true);
            }

            start();

            return oldItem;
        }

        /// <summary>
        /// Puts a detached dish back on the device; oldItem must be non-null.
        /// </summary>
        private void returnDish(TItem oldItem = null)
        {
            selectItem = oldItem;
            productOperation(oldItem.movieClip);
        }

        /// <summary>
        /// Without an argument it takes the current dish and clears the recipe; with one it only
        /// detaches that item. Items without a parent are not detached again, and the view returns
        /// to frame 0 once no ingredients remain.
        /// </summary>
        private TItem getDish(TItem oldItem = null)
        {
            if (oldItem == null)
            {
                oldItem = selectItem;
                selectItem = null;
            
                recipiesXML = null;
            }

            if (oldItem != null && oldItem.movieClip.parent != null)
                productOperation(oldItem.movieClip, false);

            if (selectItems.Count == 0)
                clip.gotoAndStop(0);

            return oldItem;
        }

        /// <summary>
        /// Scales only to 1.4, shows no click overlay, and keys the tween by the object name so
        /// each device runs its own tween.
        /// </summary>
        protected override void showClickState()
        {
            _scaleTween = movieClip.gameObject.Tween("movieClip" + movieClip.gameObject.name, 1, 1.4f, 0.1f, Tween.TweenScaleFunctions.Linear, (t) =>
            {
                movieClip.transform.localScale = new Vector3(t.CurrentValue, t.CurrentValue);
            }, (t) =>
            {
                _scaleTween = movieClip.gameObject.Tween("movieClip" + movieClip.gameObject.name, 1.4f, 1, 0.1f, Tween.TweenScaleFunctions.Linear, (q) =>
                {
                    movieClip.transform.localScale = new Vector3(q.CurrentValue, q.CurrentValue);
                }, (q) =>
                {
                    _scaleTween = null;
                });
            });
        }

        /// <summary>
        /// The checkmark goes under a Canvas child when there is one, otherwise under the first
        /// child of the view.
        /// </summary>
        protected override void OnSelect(bool selected)
        {
            if (_checkMark == null)
            {
                _checkMark = TItem._library.createMovieClip("checkmark");
                Transform holder = movieClip.FindChildRecursive("Canvas");
                if (holder == null)
                    holder = movieClip.GetChild(0);

                holder.addChild(_checkMark, true);
            }
            _checkMark.gameObject.SetActive(selected);
        }

        //взять блюдо из девайса
        public TItem getItem(TItem oldItem = null)
        {
            // Returns the item for the player, or oldItem unchanged when there is nothing to give.
            if (busy) return oldItem;

            // Type 10105 hands out a new dishId item on every call without using anything up.
            if (itemType == 10105)
                return newTItem((int)XmlDataAdapter.attrAsInt(itemXML, "dishId"));

            if (CheckItemDeviceId.allSpecialDevices(itemType))
            {
                // Taking a cup lowers the count and the frame: with 3 cups the player gets one, 2
                // remain and frame 3 is shown. Type 10110 gives the recipe variant, other devices
                // the dishId item.
                if (_cupsCount > 0)
                {
                    _cupsCount--;
                    clip.gotoAndStop(_cupsCount + 1);
                    clip.showCups(_cupsCount);
                    if (itemType == 10110)
                        return newTItem(_dishVariants);
                    else
                        return newTItem((int)XmlDataAdapter.attrAsInt(itemXML, "dishId"));
                }

                //Запрет автоматического перезапуска девайса
                if (CheckItemDeviceId.disableRestartDevices(itemType))
                {
                    TMyPers myPers = TKitchen.instance.myPers;
                    if (myPers.item1 != null && myPers.item2 != null)
                        return oldItem;
                }

                // With no cups left the device restarts itself: apart from type 10110 a dishId
                // item becomes the ingredient, and start cooks it when a recipe is found.
                clip.gotoAndStop(_cupsCount + 1);
                clip.showCups(_cupsCount);
                if (itemType != 10110)
                    selectItems.Add((newTItem((int)XmlDataAdapter.attrAsInt(itemXML, "dishId"))));
                
                start();
                return oldItem;
            }

            // Ordinary devices give back the most recently added ingredient and detach its view.
            if (selectItems != null && selectItems.Count > 0)
            {
                oldItem = CollectionsAdapter.pop(selectItems);
                if (oldItem != null && oldItem.movieClip.parent != null)
                    productOperation(oldItem.movieClip, false);
            }

            return oldItem;
        }

        private void start()
        {
            // Clears the selection, then needs a recipe whose prod count does not exceed the
            // ingredients held; a recipe with more prods is dropped and nothing starts.
            // Single-recipe devices take their recipe from the user's item matching dishId.
            select = false;

            if (selectItems.Count == 0)
                return;

            //найдем рецепт
            if (recipiesXML == null && CheckItemDeviceId.singleRecipeDevices(itemType))
                recipiesXML = app.Game.instance.user.items.find(itemXML.attrAsInt("dishId")).xml;

            if (recipiesXML == null)
                return;

            if (recipiesXML["recipes"].countChildrenOfType("prod") > selectItems.Count)
            {
                recipiesXML = null;
                return;
            }

            //если для рецепта возможно изготовить несколько видов блюд - работает масштабатор
            if (XmlDataAdapter.attrAsString(itemXML, "multishape") == "true")
            {
                // The device stays busy while the shape popup is open; the chosen shape comes back
                // in multiShapeRecipe.
                busy = true;
                TItem._uiManager.showWindow(typeof(CookiesShapePopup), -1, multiShapeRecipe).setData(recipiesXML);
            }
            else
            {
                // A procClip node supplies the sound played as cooking starts.
                if (itemXML["procClip"] != null)
                {
                    string sFile = itemXML["procClip"].attrAsString("sound");
                    TItem.tSounds.PlaySound(sFile, 0);
                }

                startCooking();
            }
        }

        //multishape
        private void multiShapeRecipe(Engine.Window sender, System.Object result)
        {
            // The popup result is a recipe id; only a positive id loads that recipe from the game
            // XML and starts cooking.
            int id = (int)result;
            if (id > 0)
            {
                recipiesXML = app.Game.instance.gameXML.getItem(id);
                startCooking();
            }
        }

        /// <summary>
        /// Handle of the running loop; _isCooking is the flag the loop checks on each tick.
        /// </summary>
        private Coroutine _cookingProcessor;
        private bool _isCooking = false;
        
        /// <summary>
        /// Consumes the contents: any dish on the device and every ingredient are freed, and the
        /// ingredients' premiums are summed into the device premium, which completeRes passes to
        /// the new dish.
        /// </summary>
        private void startCooking()
        {
            if (recipiesXML == null)
                return;

            if(selectItem != null)
            {
                selectItem.free();
                selectItem = null;
            }

            premium = 0;
            for (int i = 0; i < selectItems.Count; i++)
            {
                TItem itm = (TItem)selectItems[i];
                premium += itm.premium;
                itm.free();
            }
            selectItems.Clear();
            
            // Views with more than one frame show a cooking frame: 5 or 4 for the three- and
            // two-dish groups, 2 otherwise.
            if (clip.totalFrames > 1)
            {
                if (CheckItemDeviceId.threeDishesDevices(itemType))
                    clip.gotoAndStop(5);
                else if (CheckItemDeviceId.twoDishesDevices(itemType))
                    clip.gotoAndStop(4);
                else
                    clip.gotoAndStop(2);

                startAndStopAnimation(true);
            }

            progress(0, true);
            // Cooking time in ms is cookingFactor times cookingTime times 1000: 1.5 and 4 give
            // 6000, and a kitchen factor of 0.5 then makes it 3000. instantCook gives 0.
            maxProcTime = instantCook ? 0 : itemXML.attrAsFloat("cookingFactor") * recipiesXML.attrAsFloat("cookingTime") * 1000;

            if (TKitchen.instance.cookingFactor > 0)
            {
                maxProcTime *= TKitchen.instance.cookingFactor;
            }

            // This is tutorial factor value applying
            if (TKitchen.instance.cookingFactorFromTutorial > 0)
            {
                // The tutorial value replaces the computed time outright rather than scaling it,
                // and is reset so that it applies to one cook only.
                maxProcTime = TKitchen.instance.cookingFactorFromTutorial;
                TKitchen.instance.cookingFactorFromTutorial = 0f;
            }
            
            // Setting isDishBurns computes maxOutTime from the recipe chosen above.
            isDishBurns = true;
            startTime = _time.getTimer();
            lastTime = startTime;
            busy = true;
            _cookingProcessor = _coroutineHost.StartCoroutine(coockingProcessor());
        }

        /// <summary>
        /// Ticks every 0.05 s until stopCooking clears the flag; the loop notices on its next tick
        /// and then drops the handle.
        /// </summary>
        private IEnumerator coockingProcessor()
        {
            _isCooking = true;
            WaitForSeconds delay = new WaitForSeconds(0.05f);
            while (_isCooking)
            {
                yield return delay;
                onEnterFrame();
            }
            _cookingProcessor = null;
        }
        
        private void stopCooking()
        {
            _isCooking = false;
        }
        
        private void onEnterFrame()
        {
            // Acts only when more than 50 ms have passed since the last handled tick. Without a
            // dish on the device it runs the cooking timer toward completeRes; with one, the burn
            // timer toward fireRes, both measured from startTime.
            if (_time.getTimer() - lastTime > 50)
            {
                int procTime = _time.getTimer() - startTime;
                // Pausing shifts startTime forward by the elapsed time so it is not counted:
                // startTime 1000, lastTime 4000 and a tick at 4060 give startTime 1060.
                if (_paused)
                {
                    startTime += _time.getTimer() - lastTime;
                    lastTime = _time.getTimer();
                    return;
                }

                // Losing the recipe stops the loop and hides the bar.
                if (recipiesXML == null)
                {
                    stopCooking();
                    ((Component)progressBar).gameObject.SetActive(false);
                }
                else if (selectItem == null)
                {
                    // With instantCook maxProcTime is 0, so the first handled tick, more than 50
                    // ms in, completes at once.
                    if (procTime <= maxProcTime)
                    {
                        progress(procTime / maxProcTime * 100);
                    }
                    else
                    {
                        completeRes();
                    }
                }
                else
                {
                    if (procTime <= maxOutTime)
                    {
                        progress(procTime / maxOutTime * 100, false);
                    }
                    else
                    {
                        fireRes();
                    }
                }
                
                lastTime = _time.getTimer();
            }
        }

        /// <summary>
        /// Ends the burn window: remembers this device as the kitchen's last device, stops the
        /// loop, hides the bar, shows frame 3 when the view has it, and replaces any dish with a
        /// new item of id 10000 after reporting the burn to the kitchen.
        /// </summary>
        public void fireRes()
        {
			if (TKitchen.instance != null) 
			{
				TKitchen.instance.lastItemDev = this;
			}

            startAndStopAnimation(false);

            if (clip != null && clip.totalFrames > 2) 
                clip.gotoAndStop(3);

            TItem.tSounds.PlaySound(SoundConstants.CATCHFIRE);
            stopCooking();
            ((Component)progressBar).gameObject.SetActive(false);

            if (selectItem != null)
            {
                TKitchen.instance.dishBurned();

                productOperation(selectItem.movieClip, false);
                selectItem.free();
                selectItem = newTItem(10000);
                productOperation(selectItem.movieClip, true);
            }
        }

        public void completeRes()
        {
            // An idle device returns early, except type 20052.
            if (!busy)
                if (itemType != 20052)
                    return;

            TItem.tSounds.PlaySound("audioSwf_snd_dish_finished");
            busy = false;

            startAndStopAnimation(false);

            // Cup devices get their cups, 1 when oneCupOnly, and stop the loop; other devices put
            // the recipe's dish on the device with the summed premium and restart startTime, so
            // the loop continues as the burn timer unless maxOutTime is 0.
            if (CheckItemDeviceId.allSpecialDevices(itemType))
            {
                _cupsCount = oneCupOnly ? 1 : itemXML.attrAsInt("cups");
                clip.gotoAndStop(_cupsCount + 1);
                clip.showCups(_cupsCount);
                startTime = _time.getTimer();
                stopCooking();
                ((Component)progressBar).gameObject.SetActive(false);
            }
            else
            {
                clip.gotoAndStop(1);
                selectItem = newTItem(recipiesXML.attrAsInt("id"));
                selectItem.premium = premium;
                productOperation(selectItem.movieClip);
                startTime = _time.getTimer();

                if (maxOutTime == 0)
                {
                    stopCooking();
                    ((Component)progressBar).gameObject.SetActive(false);
                }
            }
        }

        private void progress(float percent, bool firstBar = true)
        {
            // Caps the value at 100 and shows the bar; firstBar false is passed during the burn
            // phase.
            if (percent > 100) percent = 100;

            if (progressBar != null)
            {
                progressBar.gameObject.SetActive(true);
                progressBar.setProgress(percent, firstBar);
            }
        }

        /// <summary>
        /// Only freezes timing; onEnterFrame moves startTime forward while this is set.
        /// </summary>
        public void pause(bool paused)
        {
            _paused = paused;
        }

        public bool isDishBurns
        {
            get => _isDishBurns;
            // Setting true computes the burn window as dishBurnFactor times burnTime times the
            // kitchen factor times 1000, truncated to int: 2, 5 and 1.0 give 10000 ms. It is 0,
            // meaning no burning, when the value is false, instantCook is on, the device factor is
            // 0, or no recipe is set.
            set
            {
                _isDishBurns = value;
                if (value && !instantCook)
                    maxOutTime =
                        (itemXML.attrAsInt("dishBurnFactor") != 0 && recipiesXML != null) ? 
                            ((int)(itemXML.attrAsInt("dishBurnFactor") * recipiesXML.attrAsInt("burnTime") * TKitchen.instance.dishBurnFactor * 1000)) : 0;
                else
                    maxOutTime = 0;
            }
        }

        // try to find recipe with specific ingredients and selected device from lvl data 
        // list of ingredients stored in ORDERED "selectItems" list 
        private XmlNode getRecipies(List<TItem> items, List<int> lvlProductsIds, Dictionary<string, XmlNode> listAllProducts)
        {
            // Collects level products whose recipes list this device type as an item and contain a
            // prod for every selected ingredient id; a level id missing from listAllProducts
            // throws KeyNotFoundException. Among several matches the first whose prod count equals
            // the ingredient count wins, else the first match: with flour and egg held, a
            // flour-egg recipe beats a flour-egg-milk one, and the latter found alone is returned
            // but then dropped by start.
            int prodNum = lvlProductsIds.Count;
            int äictItemCount = items.Count;
            bool flag;
            List<XmlNode> list = new List<XmlNode>();
            for (int i = 0; i < prodNum; i++)
            {
                XmlNode _item = listAllProducts[lvlProductsIds[i].ToString()];
                if (_item != null && _item["recipes"] != null)
                { 
                    XmlElement recipe_xml = _item["recipes"]; // root_node = <recipes>
                    if (recipe_xml.findChild((XmlNode x) => x.Name == "item" && x.attrAsInt("id") == itemType) != null)
                    {
                        flag = true;
                        for (int j = 0; j < äictItemCount; j++)
                        {
                            if (recipe_xml.findChild((XmlNode x) => x.Name == "prod" && x.attrAsInt("id") == items[j].itemId) == null)
                                flag = false;
                        }
                        if (flag)
                            list.Add(_item);
                    }
                }
            }
            int count = list.Count;
            if (count < 1)
            {
                return null;
            }
            if (count > 1)
            {
                for (int i = 0; i < count; i++)
                {
                    if (list[i]["recipes"].countChildrenOfType("prod") == items.Count)
                    {
                        return list[i];
                    }
                }
            }
            return list[0];
        }
        
        private void productOperation(Transform item, bool add = true)
        {
            // Attaching goes through the view container, while detaching only unparents the
            // transform; either way the remaining subitems are realigned.
            if (add)
                clip.addItemToContainer(item);
            else
                item.SetParent(null);
            
            clip.allignSubitems();

        }

        private void startAndStopAnimation(bool animationStart)
        {
        }
        public void turnOnAnimation()
        {
            TItem._log.logWarning("NOT IMPLEMENTED");
        }
        
        private TItem newTItem (int id)
        {
            // Creates a plain item without a kitchen view, so its visual is the standalone
            // picture.
            TItem item = TItem._container.Resolve<TItem>();
            item.init((int)id, null, null);
            return item;
        }
    }
}

/*
 * Spawns a clickable reward chest of one of three types. The guest type adds guests, the time type
 * adds to TTimeCounter.win.time and the gold type adds kitchen gold. The gold type replaces the
 * given value with a random entry from the game XML "scroll" rewards list. A timer makes the clip
 * blink at tick 7 and frees the chest at tick 10 if nobody clicks it. A click stops the timer,
 * shows the quantity and plays "open". When that animation ends, finish applies the reward and
 * free tears everything down and removes the chest from TGuest.rewardChests.
 */
using System;
using Engine.Time;
using kitchenLib;
using utils;
using UnityEngine;

namespace rewardLib
{
    public class TRewardChest
    {
        private readonly Zenject.DiContainer _container;
        private readonly Engine.IRandom _random;

        public const string ChestGoldType = "gold";
        public const string ChestTimeType = "time";
        public const string ChestGuestType = "guest";

        /// <summary>
        /// Tick counts compared with timer.currentCount in onTimer.
        /// </summary>
        private const int TIMER_DURATION = 10;
        private const int TIMER_START_BLINK = 7;

        private int _quantity;
        private string _addGuest = ChestGuestType;
        private TRewardChestView _chestClip;
        private Timer timer;

        public TRewardChest(int value, string addGuest, Zenject.DiContainer container)
        {
            _container = container;
            _random = _container.Resolve<Engine.IRandom>();
            _quantity = value;
            _addGuest = addGuest;
            ITimersManager timersManager = container.Resolve<ITimersManager>();
            // Created with 1000 and TIMER_DURATION, and each tick calls onTimer.
            timer = timersManager.createTimer(1000, TIMER_DURATION);
            timer.onTimer += onTimer;
            timer.start();

            app.ILibrary library = container.Resolve<app.ILibrary>();
            // The type picks the clip: "touristChestGuests", "touristChestTime" or
            // "chineseScroll".
            switch (_addGuest)
            {
                case ChestGuestType:
                    _chestClip = library.createMovieClip("touristChestGuests").GetComponent<TRewardChestView>();
                    break;
                case ChestTimeType:
                    _chestClip = library.createMovieClip("touristChestTime").GetComponent<TRewardChestView>();
                    break;
                case ChestGoldType:
                    _chestClip = library.createMovieClip("chineseScroll").GetComponent<TRewardChestView>();

                    // scrollRewards is static, so the comma-separated list is parsed once and
                    // shared by every chest. Example: "5,10,20" splits into three entries, and one
                    // picked index is parsed as the gold quantity.
                    if (scrollRewards == null)
                    {
                        scrollRewards = app.Game.instance.gameXML["scroll"].attrAsString("rewards").Split(',');
                    }

                    int random = _random.Range(0, scrollRewards.Length);
                    _quantity = int.Parse(scrollRewards[random]);
                    break;
            }

            _chestClip.onClick += onClick;
            _chestClip.gotoAndPlay("show");
        }

        public Transform movieClip
        {
            get { return _chestClip.transform; }
        }

        public void free()
        {
            int index = TGuest.rewardChests.IndexOf(this, 0);
            if (index != -1)
            {
                // Removes only this chest; the others stay in the list.
                TGuest.rewardChests.RemoveAt(index);
            }

            if (timer != null)
            {
                timer.onTimer -= onTimer;
                timer.stop();
                timer = null;
            }

            if (_chestClip != null)
            {
                _chestClip.onClick -= onClick;
                UnityEngine.Object.Destroy(_chestClip.gameObject);
                _chestClip = null;
            }
        }

        private void onTimer(TimerEvent evt)
        {
            // While the kitchen is paused, the timer is reset and restarted, so the countdown
            // begins again from zero after the pause.
            if (TKitchen.instance != null && TKitchen.instance.paused)
            {
                timer.reset();
                timer.start();
                return;
            }

            // Tested with equality, so the blink state is entered once, at tick 7.
            if (timer.currentCount == TIMER_START_BLINK)
            {
                _chestClip.gotoAndStop("blink");
            }

            if (timer.currentCount >= TIMER_DURATION)
            {
                free();
            }
        }
        
        private void onClick()
        {
            // Clicks during a pause are ignored and the chest stays open to a later click.
            if (TKitchen.instance != null && TKitchen.instance.paused)
            {
                return;
            }

            // Stopped but kept. free later unhooks it and drops it.
            if (timer != null)
            {
                timer.stop();
            }

            // Unhooked so that a second click cannot restart the opening animation.
            _chestClip.onClick -= onClick;
            _chestClip.quantity = _quantity;
            // finish is passed as the completion callback, which TRewardChestView runs when it
            // sees "open_end".
            _chestClip.gotoAndPlay("open", finish);
        }

        private void finish()
        {
            _chestClip.stop();
            switch (_addGuest)
            {
                case ChestGuestType:
                    // Adds one guest for each unit of quantity.
                    for (int i = 0; i < _quantity; i++)
                    {
                        newGuest();
                    }
                    break;
                case ChestTimeType:
                    TTimeCounter.win.time += _quantity;
                    break;
                case ChestGoldType:
                    // Reads TKitchen.instance with no null check, unlike the pause checks above.
                    TKitchen.instance.gold += _quantity;
                    break;
            }

            free();
        }

        static string[] scrollRewards;

        /// <summary>
        /// Picks a random child of the location's "mans" node. If that child is a "monster" or
        /// "unknown" node, a clone of such a node is appended, and a later guest position,
        /// TGuest.count plus a random offset of at least 1, is recorded in monsterAt or unknownAt.
        /// A random "man" child is then cloned and appended, and both client counters are
        /// incremented.
        /// </summary>
        private void newGuest()
        {
            int rnd = _random.Range(0, TKitchen.instance.xmlClientCount - 1);
            System.Xml.XmlElement xmlLoc = TKitchen.instance.locXML["mans"];

            var node = xmlLoc.ChildNodes[rnd].Clone();

            if (node.Name == "monster")
            {
                var xml = xmlLoc.findChild((x) => x.Name == "monster").Clone();
                xmlLoc.AppendChild(xml);

                rnd = _random.Range(0, xmlLoc.attrAsInt("count")) + 1;
                TKitchen.instance.monsterAt.Add(TGuest.count + rnd);
            }
            else if (node.Name == "unknown")
            {
                var xml = xmlLoc.findChild((x) => x.Name == "unknown").Clone();
                xmlLoc.AppendChild(xml);

                rnd = _random.Range(0, xmlLoc.attrAsInt("count")) + 1;
                TKitchen.instance.unknownAt.Add(TGuest.count + rnd);
            }

            rnd = _random.Range(0, TKitchen.instance.xmlClientCount - 1);
            var xmlClient = xmlLoc.getChildrenOfType("man")[rnd].Clone();
            xmlLoc.AppendChild(xmlClient);

            TKitchen.instance.xmlClientCount++;
            TKitchen.instance.mansCount++;
        }
    }
}

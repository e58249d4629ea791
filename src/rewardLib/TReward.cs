/*
 * Shows a reward pickup for a list of items and credits it when it finishes. The constructor sums
 * each item's gold and premium and builds a GameObject holding a gold picture and an optional
 * extra clip. It also starts a _ANIMATION_WAIT_TIME timer when autoHideEnable is set. Pressing
 * either clip, or the timer firing, calls finish. finish adds the totals to TKitchen progress and
 * gold, plays a sound, stops the timer, opens a TRewardInf popup and hides the object. When that
 * popup completes, free destroys the object and reports through the completion callback.
 */
using System;
using Engine.Localization;
using Engine.Time;
using externalLib;
using itemsLib;
using kitchenLib;
using ui;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using utils;

namespace rewardLib
{
    public class TReward
    {
        public struct CompleteResult
        {
            public System.Xml.XmlNode target;
            public int money;
        }

        private const int _ANIMATION_WAIT_TIME = 2000;


        /// <summary>
        /// Static, so it affects every reward. When false, the timer is created but never started,
        /// and only a press finishes the reward.
        /// </summary>
        public static bool autoHideEnable = true;

        private readonly Zenject.DiContainer _container;
        private readonly Engine.ILog _log;
        private readonly TSounds _tSounds;
        private readonly mwUtils _mwutils;

        private System.Collections.Generic.List<TItem> _items;
        private System.Action<CompleteResult> _onComplete;

        private int _gold;
        private int _tips;


        private float _premium;
        /// <summary>
        /// Set to null by stopEvents, which marks the reward as already handled.
        /// </summary>
        private Timer timer;
        private TRewardInf rewInf;
        private GameObject _gameObject;

        public TReward(System.Collections.Generic.List<TItem> items, int tips, System.Action<CompleteResult> onComplete, Zenject.DiContainer container, string addedMovieName = "")
        {
            _log = container.Resolve<Engine.ILog>();
            _tSounds = container.Resolve<TSounds>();
            _mwutils = container.Resolve<mwUtils>();
            ITimersManager timersManager = container.Resolve<ITimersManager>();

            _gameObject = new GameObject("TReward");

            _items = items;
            _onComplete = onComplete;
            _container = container;

            _tips = tips;
            timer = timersManager.createTimer(_ANIMATION_WAIT_TIME);
            timer.onTimer += finish;
            if (autoHideEnable)
            {
                timer.start();
            }

            int i;
            TItem item;

            for (i = 0; i < _items.Count; i++)
            {
                item = _items[i];

                // A positive "ingame" value is used in place of "gold". Example: ingame 30 and
                // gold 50 gives 30, while ingame 0 and gold 50 gives 50.
                _gold += item.itemXML.attrAsInt("ingame") > 0 ? item.itemXML.attrAsInt("ingame") : item.itemXML.attrAsInt("gold");
                _premium += item.premium;
            }

            Transform addedMovie;
            if (!string.IsNullOrEmpty(addedMovieName))
            {
                addedMovie = _mwutils.findMovieClip(addedMovieName);
                // The extra clip is placed under movieClip, shifted by +25 on x and -5 on y, and a
                // press on it finishes the reward.
                addedMovie.SetParent(movieClip);
                addedMovie.localPosition = new Vector3(addedMovie.localPosition.x + 25, addedMovie.localPosition.y - 5);
                ClickReciever reciever = addedMovie.gameObject.AddComponent<ClickReciever>();
                reciever.onClick.AddListener((bool down, PointerEventData data, object obj) =>
                {
                    if (down)
                        finish();
                });
            }

            Transform additionalInf;
            // The big gold picture is used when the summed premium of all items is above zero.
            if (_premium > 0)
                additionalInf = _mwutils.findMovieClip("PicGoldBig");
            else
                additionalInf = _mwutils.findMovieClip("PicGoldSmall");
            additionalInf.gameObject.tag = "TutorObject";
            additionalInf.SetParent(movieClip);
            // Placed at (-width/3, -height/6) and moved to the start of movieClip's child order.
            additionalInf.localPosition = new Vector3(-additionalInf.GetWidth() / 3, -additionalInf.GetHeight() / 6);
            additionalInf.SetAsFirstSibling();
            ClickReciever labelReciever = additionalInf.gameObject.AddComponent<ClickReciever>();
            labelReciever.onClick.AddListener((bool down, PointerEventData data, object obj) =>
            {
                if (down)
                    finish();
            });
        }

        public Transform movieClip { get { return _gameObject.transform; } }

        /// <summary>
        /// Runs when the TRewardInf popup completes. It reports _items[0].itemXML as the target and
        /// the tips as the money, so the list needs at least one item.
        /// </summary>
        public void free()
        {
            stopEvents();

            UnityEngine.Object.Destroy(_gameObject);

            if (_onComplete != null)
            {
                _onComplete(new CompleteResult
                {
                    target = _items[0].itemXML,
                    money = _tips
                });
            }
        }

        /// <summary>
        /// Unhooks finish, stops the timer and drops it, and repeat calls do nothing.
        /// </summary>
        private void stopEvents()
        {
            if (timer != null)
            {
                timer.onTimer -= finish;
                timer.stop();
                timer = null;
            }
        }

        private void finish(TimerEvent type = TimerEvent.TIMER)
        {
            // While the game is paused, the timer is restarted instead of paying out, so the
            // reward waits for the pause to end.
            if (app.Game.instance.paused)
            {
                timer.stop();
                timer.start();
                return;
            }

            int goldWithTips = _gold;
            // Premium multiplies the summed item gold. Example: _gold 100, _premium 0.5 and _tips
            // 20 give goldWithPremium 50 and goldCollected 170. progress.g then grows by 170, t by
            // 20, p by 50 and c by 1.
            int goldWithPremium = (int)(_premium * goldWithTips);
            int goldCollected = _tips + goldWithTips + goldWithPremium;
            TKitchen.progress.g += goldCollected;
            TKitchen.progress.t += _tips;
            TKitchen.progress.p += goldWithPremium;
            TKitchen.progress.c++;

            for (int i = 0; i < _items.Count; i++)
            {
                TItem item = _items[i];
                string key = item.itemId.ToString();
                // Counts each item by its itemId string, starting a new key at 1.
                if (TKitchen.progress.i.ContainsKey(key))
                {
                    ++TKitchen.progress.i[key];
                } else
                {
                    TKitchen.progress.i[key] = 1;
                }
            }

            _tSounds.PlaySound(sound.SoundConstants.MONEY_PICKUP);

            stopEvents();

            if (TKitchen.instance != null)
            {
                TKitchen.instance.gold += goldCollected;
            }
            rewInf = new TRewardInf(this, goldWithTips, _tips, goldWithPremium, _container.Resolve<app.ILibrary>(), _container.Resolve<ILocalization>());
            // free waits for the info popup to finish, so destruction and onComplete happen after
            // it closes.
            rewInf.onCompleted += free;

            if (TKitchen.instance != null)
            {
                TAddAnimation.addAnimations(_mwutils, "picMoneyOne", movieClip, TKitchen.instance.clip.heart_progress_gold_mc, 5, TKitchen.instance.clip.UI);

                if (TTournamentLobby.active)
                {
                    TKitchen.instance.tournamentKitchenCounter += goldWithPremium;
                }
            }

            // Only hidden here. The GameObject is destroyed later in free.
            _gameObject.SetActive(false);
        }

    }
}

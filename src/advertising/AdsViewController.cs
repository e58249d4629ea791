/*
 * Turns advertising reward events into popup windows through the injected UI manager. A tag either
 * opens the fortune wheel or a chief reward popup. Each reward popup gets a RewardDataVO flagged
 * as an ad reward, wrapped in an MCharacter and handed to the window's model through setData once
 * showWindow returns. Amounts come directly for offer-wall and lobby-icon rewards, otherwise from
 * an XML node looked up by tag.
 */
using UnityEngine;
using Engine;
using Zenject;
using System.Xml;
using Kitchen;
using Models;
using System;
using Xmls;

namespace advertising{

    public class AdsViewController
    {

        [Inject]
        private readonly AdvertismentXmlWrapper _advertismentXml;

        private IUIManager _uiManager;

        [Inject]
        public void Construct(DiContainer container, ILog log, IUIManager uiManager){
            _uiManager = uiManager;
        }

        public void showRaward(string tag, int value = 0){
            Debug.LogFormat("showRaward = {0}", tag);
            // Tags other than these three show no window.
            switch(tag){
                case "level_complete" :
                    showChiefRewardWindow(tag);
                    break;
                case "lobby_icon" :
                    showFortuneWheel();
                    break;
                case "restore_products" :
                    showChiefRewardWindow(tag);
                    break;
            }
        }

        private void showFortuneWheel(){
            _uiManager.showWindow(typeof(FortuneWheelPopupWindow), -1, null);
        }

        /// <summary>
        /// Builds a money-only reward marked as both ad and offer-wall reward; the callback runs
        /// from the handler passed to showWindow.
        /// </summary>
        public void showOfferWallReward(int value, Action callback){
            RewardDataVO rewardVo = new RewardDataVO();
            rewardVo.adReward = true;
            rewardVo.offerWallReward = true;
            rewardVo.money = value; 
            MCharacter character = new MCharacter(rewardVo);
            // The model is filled after the window is created, so showWindow must return a window
            // whose model implements IChiefRewardPopupModel.
            Window win = _uiManager.showWindow(typeof(ChiefRewardPopup), -1, (window, o) =>
                {
                    callback();
                });
                            
            ((IChiefRewardPopupModel)win.model).setData(character);
        }

        public void showChiefRewardWindow(string tag, bool gold = false, int value = 0){
            Debug.LogFormat("showChiefRewardWindow tag = {0}, isGold = {1}, value = {2}", tag, gold, value);
            RewardDataVO rewardVo = new RewardDataVO();
            rewardVo.adReward = true;
            // For lobby_icon the value goes to one currency, e.g. gold true with value 50 gives
            // gold 50 and money 0; other tags take their reward from XML.
            if(tag == "lobby_icon"){
                rewardVo.gold = gold ? value : 0;
                rewardVo.money = !gold ? value : 0;
            }else{
                rewardVo.nodeXml = getRewardNodeByTag(tag); 
            }
            MCharacter character = new MCharacter(rewardVo);
            Window win = _uiManager.showWindow(typeof(ChiefRewardPopup), -1, null);
            ((IChiefRewardPopupModel)win.model).setData(character);
        }

        /// <summary>
        /// Returns whatever node the advertisement XML wrapper holds for the tag.
        /// </summary>
        private XmlNode getRewardNodeByTag(string tag){
            XmlNode rewardNode = _advertismentXml.getAdReward(tag);
            return rewardNode;
        }

        /// <summary>
        /// Opens the offer-wall close popup with no reward data or handler.
        /// </summary>
        public void showDeferredRewardWindow(){
            _uiManager.showWindow(typeof(AdOfferWallClosePopupWindow), -1, null);
        }

    }
} 

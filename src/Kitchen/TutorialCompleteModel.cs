/*
 * Backs the tutorial-complete window. setData stores the finished item, and its id and picture key
 * are read from that item's XML attributes. retry and close both close the window through the UI
 * manager with a Result of RETRY or CANCEL. If the share flag was set before the call, they also
 * post to the social network's wall, and an analytics event is sent once the post callback fires.
 */
using System;
using Engine.Localization;
using Models;
using Social;

using UnityEngine;
using Engine;

using itemsLib;
using utils;
using Zenject;

namespace Kitchen
{
    public class TutorialCompleteModel : ITutorialCompleteModel
    {
        /// <summary>
        /// Handed to closeWindow so whoever opened the window can tell a retry from a cancel. item
        /// stays null in the calls here.
        /// </summary>
        public class Result
        {
            public const string CANCEL = "RESULT_CANCEL";
            public const string RETRY = "RESULT_RETRY";

            public readonly string type;
            public readonly MItem item;

            public Result(string type, MItem item = null)
            {
                this.type = type;
                this.item = item;
            }
        }

        public Action<string, object, object> OnChanged { get; set; }
        /// <summary>
        /// Write-only. The presenter sets it just before retry or close, which read it.
        /// </summary>
        public bool isShare { set { _isShare = value; } }

        /// <summary>
        /// Both read _item, so setData must have run before either is used.
        /// </summary>
        public int itemId
        {
            get { return _item.itemXML.attrAsInt("id"); }
        }

        public string itemImageKey
        {
            get { return _item.itemXML.attrAsString("pic"); }
        }

        private readonly IUIManager _uiManager;
        private readonly ILocalization _localization;
        private readonly ISocialManager _socialManager;
        private readonly FlashVars _flashVars;

        private bool _isShare;
        private TItem _item;

        public TutorialCompleteModel(IUIManager uiManager, ILocalization localization, ISocialManager socialManager, FlashVars flashVars)
        {
            _uiManager = uiManager;
            _localization = localization;
            _socialManager = socialManager;
            _flashVars = flashVars;
        }

        public void init() 
        {
        }

        public void destroy() 
        {
        }

        public void setData(TItem item) 
        {
            _item = item;
        }

        public void retry()
        {
			_uiManager.closeWindow(this, new Result(Result.RETRY));

			if (_isShare)
			{
				postingClose();			
			}
		}

        public void close()
        {
			_uiManager.closeWindow(this, new Result(Result.CANCEL));

			if (_isShare)
			{
				postingClose();
			}
		}

		private void postingClose()
		{
			WallPostData postData = new WallPostData();
			// The link joins the STAT_URL flash variable with a localized path.
			postData.link = _flashVars.getVar(FlashVars.STAT_URL) + _localization["TUTOR_COMPLETE_PUBLISH_HTML_URL_MOBILE"];
			postData.linkDescription = app.Game.instance.getText("TRAINING_PUBLISH_TEXT");
			postData.linkCaption = app.Game.instance.getText("HEAD_TUTOR_POST");
			 _socialManager.socialNetwork.wallPost(postData, wallPostComplete);
		}

		/// <summary>
		/// Sends the event whatever success flag the callback passes.
		/// </summary>
		private void wallPostComplete(bool obj)
		{
			analytics.DevToDevController.postEvent("typeFbPost8");
		}
	}
}

/*
 * Shows the reward summary popup. It creates a PicRewardInf clip in the kitchen's reward layer at
 * the reward's position and fills the money, tips and premium texts. When the clip reports
 * completion, it destroys the clip and then forwards onCompleted.
 */
using System;
using Engine.Localization;
using externalLib;
using kitchenLib;
using ui;
using utils;
using UnityEngine;
using UnityEngine.UI;

namespace rewardLib {
	public class TRewardInf {
		public Transform picRewardInf;
		public Action onCompleted;

        private GameObject _gameObject;

		public TRewardInf(TReward reward, int money, int tips, int premium, app.ILibrary library, ILocalization localization) {
		    // With no kitchen instance nothing is created, and onCompleted is never invoked from
		    // here.
		    if (TKitchen.instance == null)
		        return;

			picRewardInf = library.createMovieClip("PicRewardInf");
		    _gameObject = picRewardInf.gameObject;
			PicRewardInf scriptPicRew = picRewardInf.GetComponent<PicRewardInf>();

			scriptPicRew.onCompleted += free;
			
			// Example: money 150 shows "+150" followed by the localized REWARD_MONEY text.
			scriptPicRew.money.text = "+" + money + localization["REWARD_MONEY"];
			
			// Zero tips shows the NO_TIPS text instead of a count. A zero premium hides the
			// premium label after it has been filled.
			if (tips == 0) {
				scriptPicRew.tips.text = localization["NO_TIPS"];

			} else {
				scriptPicRew.tips.text = "+" + tips + localization["TIPS_COUNT"];
			}
			
			scriptPicRew.premium.text = "+" + premium + localization["PREMIUM_PRODUCT_TIPS"];
			if (premium == 0)
				scriptPicRew.premium.gameObject.SetActive(false);

		    UnityAdapter.addChild(TKitchen.instance.clip.rewardLayer, _gameObject.transform, false);

            _gameObject.transform.position = reward.movieClip.position;
        }

	    private void free() {
		    UnityEngine.Object.Destroy(_gameObject);

			if (onCompleted != null) {
				onCompleted();
			}
		}
	}
}

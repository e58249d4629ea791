/*
 * Presenter exposing its model, a close press, and the same Sprite lookup by key.
 */
using UnityEngine;

namespace Kitchen
{
	public interface IChiefRewardPopupPresenter : Engine.IWindowPresenter
	{
		void closePressed();
        Sprite getImage(string idKey);

		IChiefRewardPopupModel model { get; }
	}

}

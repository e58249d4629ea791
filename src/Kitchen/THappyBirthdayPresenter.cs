/*
 * Drives the shared gift view in birthday mode. init switches the view to its birthday panel. Both
 * buttons close the window, differing only in the cancel flag, and getImage returns null because
 * this mode shows no reward icons.
 */
using UnityEngine;
using Engine;
using kitchenLib.uiLib;

namespace Kitchen
{
	public class THappyBirthdayPresenter : ITHappyBirthdayPresenter, ITourneyGiftGeneralPresenter
	{
    private ITHappyBirthdayModel _model;
    private GiftFromFriendsView _view;

    public THappyBirthdayPresenter()
		{
		}

		public void init(IWindowModel model, IWindowView view)
		{
      _model = (ITHappyBirthdayModel)model;
      _view = (GiftFromFriendsView)view;

			_view.initBirthdayGift ();
		}
    
    public void destroy() 
		{
		}

		public void closePressed() {
			_model.close(true);
		}
		
		public void getPressed() {
			_model.close(false);
		}

    public Sprite getImage(string idKey) {
      return null;
    }
  }
}

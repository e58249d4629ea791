/*
 * Connects the gift window's model and view. init subscribes to the model's OnChanged so that a
 * "characterModel" change fills the view with that character's rewards, and destroy unsubscribes.
 * Icon and button requests from the view go to the model; both buttons close the window, differing
 * only in the cancel flag.
 */
using UnityEngine;
using Engine;
using kitchenLib.uiLib;
using Kitchen;
using Models;

namespace Kitchen
{
	public class GiftFromFriendsPresenter : IGiftFromFriendsPresenter, ITourneyGiftGeneralPresenter
	{
    private IGiftFromFriendsModel _model;
    private GiftFromFriendsView _view;

    public GiftFromFriendsPresenter()
		{
		}

		public void init(IWindowModel model, IWindowView view)
		{
      _model = (IGiftFromFriendsModel)model; 
      _view = (GiftFromFriendsView)view;
      _model.OnChanged += OnChanged;
		}

    private void OnChanged (string field, object arg1, object arg3) {
      switch(field){
        case "characterModel":
          // arg3 carries the character because setData passes it as the third argument.
          _view.initGift( arg3 as MCharacter );
        break;
      }
    }
    
    public void destroy() 
		{
      _model.OnChanged -= OnChanged;
    }


    public Sprite getImage(string idKey) {
       return _model.getImage(idKey);
    }

    public void closePressed() {
      _model.close(true);
    }

    public void getPressed() {
      _model.close(false);
    }
  }
}

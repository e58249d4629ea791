/*
 * Links the chief reward model to its view. init casts both and subscribes to the model's
 * OnChanged, so a later setData on the model reaches the view's initItems. Close and icon requests
 * are forwarded to the model.
 */
using Engine;
using app;
using Models;
using UnityEngine;
using Zenject;

namespace Kitchen {
    public class ChiefRewardPopupPresenter: IChiefRewardPopupPresenter {
		private IChiefRewardPopupModel _model;
		private ChiefRewardPopupView _view;
		
		public IChiefRewardPopupModel model {
			get {
				return _model;
			}
		}

		public void init(IWindowModel model, IWindowView view) {
			_model = (IChiefRewardPopupModel)model;
			_view = (ChiefRewardPopupView)view;
			_model.OnChanged += OnChanged;
		}

		public void closePressed() {
			_model.close();
		}

		private void OnChanged(string field, object oldValue, object newValue) {
			switch (field) {
				case "characterModel": {
					_view.initItems(newValue as MCharacter);
					break;
				}
			}
		}
		
		public void destroy() {
		}
		
		public Sprite getImage(string idKey) {
			return _model.getImage(idKey);
		}
    }
}

/*
 * Passes the continuation view's buy and close presses to the model; init keeps only the model and
 * ignores the view.
 */
using Engine;
using kitchenLib;
using UnityEngine;
using Zenject;
using utils;

namespace Kitchen {
    public class TContinuationPresenter: ITContinuationPresenter {
		private ITContinuationModel _model;
		
		public ITContinuationModel model {
			get {
				return _model;
			}
		}

		public void init(IWindowModel model, IWindowView view) {
			_model = (ITContinuationModel)model;
		}

		public void buyPressed() {
			_model.buy();
		}

      	public void closePressed() {
      		_model.close();
		}

		public void destroy() {
		}
    }
}

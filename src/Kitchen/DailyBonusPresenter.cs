/*
 * Connects the daily bonus model and view: it forwards button presses to the model and relays the
 * model's initDailyBonus change into the view's day panel. It subscribes in init and unsubscribes
 * in destroy.
 */
using System.Collections.Generic;
using Engine;
using app;
using kitchenLib;
using LitJson;
using UnityEngine;

namespace Kitchen
{
	public class DailyBonusPresenter:IDailyBonusPresenter
	{
		private IDailyBonusModel _model;
		private DailyBonusView _view;

		public IDailyBonusModel model {
			get {
				return _model;
			}
		}


		public DailyBonusView view {
			get {
				return _view;
			}
		}

		public DailyBonusPresenter()
		{
		}
		public void init(IWindowModel model, IWindowView view)
		{
			this._model = (IDailyBonusModel)model;
			this._view = (DailyBonusView)view;

			_model.OnChanged += OnChanged;
		}

		/// <summary>
		/// The model raises this event with the bonus JSON as the second argument and the item list
		/// as the third, so the arguments are swapped when passed to initDaysPanel.
		/// </summary>
		private void OnChanged(string fineldname, object dayData, object newVal) {
			switch (fineldname) {
				case "initDailyBonus":
					view.initDaysPanel(newVal as List<DailyBonusItemData>, dayData as JsonData);
					break;
			}
		}



		public void closePressed(){
			_model.close();
		}

		public void receivePressed(bool isShare)
		{
			_model.receive(isShare);
		}

		public void destroy() {
			_model.OnChanged -= OnChanged;
		}
	}
}

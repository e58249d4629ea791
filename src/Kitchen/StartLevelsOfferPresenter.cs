/*
 * Presenter that links the offer model and view. It subscribes to the model's OnChanged in init
 * and unsubscribes in destroy, and it routes "startlevelsOfferData" to the view. Close is reported
 * as a cancel, and buy passes the purchase id to the model. TOfferForStartLvl bundles the three
 * parts as one window.
 */
using System.Xml;
using app;
using Engine;

namespace Kitchen {
	public class StartLevelsOfferPresenter : IStartLevelsOfferPresenter {
		private IStartLevelsOfferModel _model;
		private StartLevelsOfferView _view;
		
		public StartLevelsOfferPresenter() {
		}

		#region IOfferPresenter impl

		public IStartLevelsOfferModel model
		{
			get { return _model; }
		}

		public StartLevelsOfferView view
		{
			get { return _view; }
		}

		public void init(IWindowModel model, IWindowView view)
		{
			_model = (IStartLevelsOfferModel) model;
			_model.OnChanged += OnChanged;
			_view = (StartLevelsOfferView)view;
		}

		void OnChanged (string fieldName, object o2, object data) 
		{
			switch (fieldName) {
				case "startlevelsOfferData":
					_view.initOfferData(data as XmlNode);
					break;
			}
		}

		#endregion

		public void closePressed() {
			_model.close(true);
		}

		public void buyPressed(string purchaseId) {
			_model.buy(purchaseId);
		}

		public void destroy() {
			_model.OnChanged -= OnChanged;
		}
		
	}

	public class TOfferForStartLvl : Window {
		public TOfferForStartLvl(IWindowModel model, IWindowView view, IWindowPresenter presenter)
			: base(model, view, presenter) {

		}
	}
}

/*
 * Presenter for the bonus window: it keeps the model cast to IBankNPayModel for the view to read
 * and passes the close press to the model's close.
 */
using Engine;

namespace Kitchen
{
	public interface IBankNPayPresenter:IWindowPresenter{
		IBankNPayModel model { get; }
		void closePressed();
	}
	
	public class BankNPayPresenter : IBankNPayPresenter
	{
		private IBankNPayModel _model;
		public IBankNPayModel model
		{
			get { return _model; }
		}
		
		public void init(IWindowModel model, IWindowView view)
		{
			_model = (IBankNPayModel)model;
		}

		public void destroy()
		{
		}

		public void closePressed()
		{
			_model.close();
		}
	}
}

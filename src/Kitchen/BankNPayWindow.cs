/*
 * Combines the bonus model, view and presenter into a Window without adding behaviour.
 */
using Engine;
using Zenject;

namespace Kitchen
{
	public class BankNPayWindow : Window
	{
		public BankNPayWindow(IWindowModel model, IWindowView view, IWindowPresenter presenter) : base(model, view, presenter)
		{
		}
	}
}

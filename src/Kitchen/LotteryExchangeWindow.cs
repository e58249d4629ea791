/*
 * Window wrapper that passes the lottery exchange model, view and presenter to the base
 * constructor.
 */
using Engine;

namespace Kitchen
{
    public class LotteryExchangeWindow : Window
    {
		public LotteryExchangeWindow( IWindowModel model, IWindowView view, IWindowPresenter presenter )
            : base( model, view, presenter ) {}
    }
}

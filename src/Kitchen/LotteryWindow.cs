
/*
 * Lottery window that only passes its model, view and presenter to Engine.Window.
 */
namespace Kitchen
{
    public class LotteryWindow : Engine.Window
    {
        public LotteryWindow(Engine.IWindowModel model, Engine.IWindowView view, Engine.IWindowPresenter presenter) : base(model, view, presenter)
        {
        }
    }
}

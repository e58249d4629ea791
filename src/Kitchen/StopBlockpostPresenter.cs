/*
 * Presenter for the blocked-post popup that passes close, buy and earn actions on to the model it
 * casts in init.
 */
using System;
using Engine;

namespace Kitchen
{
    public class StopBlockpostPresenter:IStopBlockpostPresenter
    {
        private IStopBlockpostModel _model;
        public IStopBlockpostModel Model => _model;

        public void init(IWindowModel model, IWindowView view)
        {
            _model = (IStopBlockpostModel) model;
        }

        public void destroy()
        {
        }

        public void closePressed()
        {
            _model.close(true);
        }

        /// <summary>
        /// Once the purchase call reports back, success opens the post and failure closes the
        /// window as canceled. OnResult receives the same result after either branch.
        /// </summary>
        public void buyPressed(Action<bool> OnResult)
        {
            app.Game.instance.byePost(_model.PostData, result =>
            {
                if (result)
                    _model.OpenPost();
                else
                {
                    _model.close(true);
                }
                OnResult.Invoke(result);
            });
           
        }

        public void earnPressed()
        {
            _model.ShowWinTasks();
        }
    }
}

/*
 * Passes the result window's button presses to the model and exposes the model. The view argument
 * is not kept, and destroy forwards to the model's destroy.
 */
using UnityEngine;
using Engine;

namespace Kitchen
{
	public class ResultTourneyPresenter : IResultTourneyPresenter
	{
    private IResultTourneyModel _model;

    public IResultTourneyModel model {
      get { return _model;}
    }

    public ResultTourneyPresenter()
		{
		}

    public void init(IWindowModel model, IWindowView view)
		{
      _model = (IResultTourneyModel)model; 
    }

    public void openInfoWin() {
      _model.openInfo();
    }

    public void closePressed() {
      _model.close();
    }

    public void destroy() 
		{
      _model.destroy();
		}
	}
}

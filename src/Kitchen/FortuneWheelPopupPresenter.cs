/*
 * Presenter for the fortune wheel that reads per-attempt odds and reward XML from the model's
 * advertising wrapper. On showReward it shows the reward, then closes the window. stopPressed does
 * nothing here; the view spins the wheel itself.
 */
using System.Collections.Generic;
using System.Xml;
using Kitchen;
using LitJson;
using utils;

namespace Kitchen
{
    public class FortuneWheelPopupPresenter : IFortuneWheelPopupPresenter
    {   
        private IFortuneWheelPopupModel _model;


        public void init(Engine.IWindowModel model, Engine.IWindowView view)
        {
            _model = (IFortuneWheelPopupModel) model;

        }

        public void closePressed()
        {
            _model.close();
        }

        /// <summary>
        /// Returns sector id to weight pairs for the attempt number; the view expects the weights
        /// to add up to no more than 100.
        /// </summary>
        public Dictionary<int, int> probabilitiesData(int num)
        {
            return _model.advertismentXmlWrapper().getWheelAdsByDay(num);
        }

        public void stopPressed()
        {
           
        }

        public void showReward(bool gold, int awardValue )
        {
            // The reward is requested before close, while this window is still open.
            _model.showReward(gold, awardValue);
            _model.close();
        }

        public XmlNode rewardsData(int attempt)
        {
            return _model.advertismentXmlWrapper().getWheelRewardByAttempt(attempt);
        }
   
        public void destroy()
        {
        }
    }
}

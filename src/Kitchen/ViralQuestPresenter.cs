/*
 * Forwards view button presses to the viral quest model and keeps no other state; init must run
 * first, since each forwarder reads _model.
 */
using System;
using Engine;

namespace Kitchen
{
    public class ViralQuestPresenter : IViralQuestPresenter, IWindowPresenter
    {
        private IViralQuestModel _model;


        public ViralQuestPresenter()
        {
        }

        // проброс методов из вьюхи в модель

        public void init(IWindowModel model, IWindowView view)
        {
            // The cast throws InvalidCastException if the model does not implement
            // IViralQuestModel.
            _model = (IViralQuestModel)model;
        }

        public void destroy()
        {
        }

        public bool isFbConnected { get { return _model.isFbConnected; } }

        public void closePressed()
        {
            // Close counts as a cancel here, unlike missionPressed, which closes with "ok".
            _model.close(true);
        }

        public void getRewardPressed(Action<bool> callback)
        {
            _model.claimReward(callback);
        }

        public void connectPressed(Action<bool> callback)
        {
            _model.fbLogin(callback);
        }

        public void missionPressed()
        {
            _model.close(false);
        }

        public void friendsPressed()
        {
            _model.inviteFriendsPressed();
        }

        public void tellPressed(Action callback)
        {
            _model.tellAboutGame(callback);
        }
    }
}

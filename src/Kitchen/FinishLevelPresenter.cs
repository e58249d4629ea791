/*
 * Forwards the finish-level window's button presses to the model. When the user is not connected,
 * it adds a login step before inviting, and it builds the challenge friend list from user data
 * keyed by the model's level.
 */
using System.Collections.Generic;
using Models;

namespace Kitchen
{
    public class FinishLevelPresenter : IFinishLevelPresenter
    {
        private IFinishLevelModel _model;

        public FinishLevelPresenter()
        {
        }

        public IFinishLevelModel model
        {
            get { return _model; }
        }

        public void init(Engine.IWindowModel model, Engine.IWindowView view)
        {
            _model = (IFinishLevelModel)model;
        }

        public void nextPressed(bool sendPost)
        {
            _model.next(sendPost);
        }

        public void shopPressed()
        {
            _model.shop(-1);
        }

        public void invitePressed()
        {
            if (_model.isFbConnected)
            {
                _model.invite();
            }
            else
            {
                // The invite runs after the login callback whatever the outcome, since b is not
                // checked.
                _model.fbLogin(delegate(bool b) { _model.invite(); });
            }
        }

        public void endLevelCheck()
        {
            _model.endLevelCheck();
        }

        public void closePressed()
        {
            _model.close();
        }

        public void challengeFriendPressed(string uid)
        {
            _model.challengeFriend(uid);
        }

        public void connectPressed()
        {
            // After the login, successful or not, the window closes through model.close, which
            // gives a CANCEL result.
            _model.fbLogin(delegate(bool b) { _model.close(); });
        }

        public List<FriendListData> getFriendsData()
        {
            // model.level holds the played location's id, passed in as a string.
            return app.Game.instance.user.getFriendsDataForChallenge(_model.level.ToString());
        }

        public void destroy()
        {
        }
    }
}

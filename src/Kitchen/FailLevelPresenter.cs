/*
 * Presenter of the fail-level window: it turns view presses into model calls and exposes the model
 * to the view. When the model has no Facebook session, invitePressed logs in first and sends the
 * invite from the login callback.
 */
using System.Collections.Generic;
using System.Xml;
using Engine;
using Models;
using Zenject;

namespace Kitchen {
    public class FailLevelPresenter : IFailLevelPresenter {
        public IFailLevelModel model{
            get { return _model; }
        }

        private IFailLevelModel _model;

        [Inject]
        ILog _log;

        public FailLevelPresenter() {
        }

        public void init(IWindowModel model, IWindowView view) {
            _model = (IFailLevelModel)model;
        }

        public void replayPressed() {
            _model.replay();
        }

        public void shopPressed(){
            _model.shop();
        }

        public void invitePressed() {
            if(_model.isFbConnected){
                _model.invite();
            } else {
                // The invite runs whatever bool the login callback receives.
                _model.fbLogin((b) => {
                    _model.invite();
                });
            }
        }

        public void tryRecipePressed(XmlNode model){
            _model.tryRecipe(model);
        }

        public void challengeFriendPressed(string uid) {
            _model.challengeFriend(uid);
        }

        public void closePressed() {
            _model.close();
        }

        public void connectPressed(){
            // The window closes after the login callback, whatever its result.
            _model.fbLogin((b) => {
                _model.close();
            });
        }

        public List<FriendListData> getFriendsData(){
            // Challenge friend data is looked up by the level id as a string.
            return app.Game.instance.user.getFriendsDataForChallenge(_model.level.ToString());
        }

        public void destroy() {
        }
    }
}

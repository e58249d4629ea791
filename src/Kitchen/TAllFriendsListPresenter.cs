/*
 * Presenter for the friends-list window that passes ask, close and destroy on to the model set in
 * init; init must run first, because every one of them reads that model.
 */
using System.Collections.Generic;
using Engine;
using Kitchen;
using Models;
using Social;
using SocialNetworkType = Social.SocialNetworkType;

namespace Kitchen
{
    public class TAllFriendsListPresenter : ITAllFriendsListPresenter
    {
        private ITAllFriendsListModel _model;

        public ITAllFriendsListModel model
        {
            get { return _model; }
        }

        public void init(IWindowModel model, IWindowView view)
        {
            _model = (ITAllFriendsListModel) model;
        }

        public void askPressed(List<BaseUser> friends)
        {
            _model.ask(friends);
        }

        public void closePressed()
        {
            _model.close();
        }

        public void destroy()
        {
            _model.destroy();
        }
    }
}

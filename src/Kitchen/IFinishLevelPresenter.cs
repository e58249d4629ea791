/*
 * Presenter for the next, shop, invite and close presses; it also runs endLevelCheck and supplies
 * a list of FriendListData.
 */
using System.Collections.Generic;
using Models;

namespace Kitchen
{
    public interface IFinishLevelPresenter : Engine.IWindowPresenter
    {
        void nextPressed(bool sendPost);
        void shopPressed();
        void invitePressed();
        void closePressed();

        void endLevelCheck();
        List<FriendListData> getFriendsData();
    }
}

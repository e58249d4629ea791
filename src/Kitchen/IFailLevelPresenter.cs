/*
 * Presenter for the failed-level presses: replay, shop, invite, trying an XML recipe, challenging
 * a friend by uid, and close.
 */
using System.Xml;
using Models;

namespace Kitchen
{
	public interface IFailLevelPresenter : Engine.IWindowPresenter
	{
		void replayPressed();
		void shopPressed();
		void invitePressed();
        void tryRecipePressed(XmlNode model);
        void challengeFriendPressed(string uid);
        void closePressed();
    }
}

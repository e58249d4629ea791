/*
 * Declares the XML-backed unlock-location collection, which adds and finds unlocks, refreshes them
 * for a user level and handles avatars and blocked buttons.
 */
using Engine.Net;
using LitJson;
using Server;
using System.Xml;

namespace mapLib
{
	public interface IUnlocksAll
    {
		XmlNode xml { get; set; }

		int xmlUnlocksCount { get; }

		XmlNode getUnlockXml (int unlock);

		UnlockLocation activedUnlock { get; }

		void updateUnlocks (int userLevel);

		void checkDataOpensUnlock(int idLevel, int value);

		string giveAvatarLink (string value);

		UnlockLocation addUnlock (int value);

		void updateAvatar(int idUnlock);

		bool checkBtnBlocked(JsonData value);
    }
}

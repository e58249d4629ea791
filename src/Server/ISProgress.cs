/*
 * Declares the player-progress store: started and last levels, map ID, stars, chests, bonus map,
 * block posts and chief help, held in the JsonData progressObject and persisted by save.
 */
using LitJson;
using System.Xml;
using Facebook.Unity;

namespace Server
{
	public interface ISProgress
	{
        int getStartedLevel ();

        void checkLevelOnBlock(int levelId);

        int calculateStartsCount(XmlNode levelData, int gold);

        void setStartedLevel(int id);

        int getLastLevel();

        int getMapId();

        object getChest();

        void setChest(JsonData map);

        void setMapId(int i);

        void setPassLevelStars ();

        void setPassLevelStars (int stars);

        void setLastLevel(int levelId);

        int getPassLevelStars ();

        JsonData progressObject { get; set; }

        int calculateMapId ();

        JsonData getBonusMap();

        /// <summary>
        /// Returns an XmlNode, unlike the other updaters, which return nothing or a bool.
        /// </summary>
        XmlNode updateMap (int levelId, int gold, bool statusLevelPass);

        void setBonusMap(JsonData levels);

        /// <summary>
        /// Both arguments default to -1, so callers may pass neither, one or both.
        /// </summary>
        bool updateChiefshelp(int id = -1, int status = -1);

        JsonData getChestDataFromList(int id = -1);

        void createChest(int id, int stars);

        void updateBlockPost (int id);

        bool updateChest (int id, int status);

        void setChiefHelp(JsonData map);

        JsonData getChiefHelp();

        void save();
	}
}

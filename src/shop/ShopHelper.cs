/*
 * Maps a user level to a map id by scanning the children of the game XML "maps" node in order. The
 * first map whose inclusive locationsfrom–locationsto range contains the level wins, and 0 means
 * no map matched. Example: level 7 against a map with id 2 spanning 5 to 9 returns 2.
 */
using System.Xml;
using kitchenLib;
using ui;
using Engine.Time;
using utils;

namespace shop
{
    public static class ShopHelper
    {
        public static int checkNeedKitchen(Xmls.GameXmlWrapper gameXML, int userLevel)
        {
            XmlNode xmlMaps = gameXML["maps"];
            for (int i = 0; i < xmlMaps.ChildNodes.Count; i++)
            {
                System.Xml.XmlNode xmlMap = xmlMaps.ChildNodes[i];

                if (userLevel >= xmlMap.attrAsInt("locationsfrom") &&
                    userLevel <= xmlMap.attrAsInt("locationsto"))
                {
                    return xmlMap.attrAsInt("id");
                }
            }
            return 0;
        }
    }
}

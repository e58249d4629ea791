/*
 * Calls onBonusLevel for each id from bonusLevelFrom to bonusLevelTo inclusive. A from of -1 skips
 * the loop entirely, and a from greater than to calls nothing.
 */
using System;
using System.Xml;
using utils;

namespace mapLib
{
    public static class TMapHelper
    {
        public static void initBonusLevel(XmlNode mapXML, Action<int> onBonusLevel)
        {
            int from = mapXML.attrAsInt("bonusLevelFrom");
            
            if (from == -1) return;
            
            var to = mapXML.attrAsInt("bonusLevelTo");

            for (int i = from; i <= to; i++)
            {
                onBonusLevel(i);
            }
        }
    }
}

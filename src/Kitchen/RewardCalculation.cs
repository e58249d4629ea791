/*
 * Turns a reward xml node into SavePanelData for the save-progress panel, choosing an icon sprite
 * from the library by the reward's id.
 */
using System.Xml;
using app;
using kitchenLib.uiLib;
using UnityEngine;
using utils;

namespace Kitchen
{
    public class RewardCalculation
    {
        /// <summary>
        /// Shared static slot that setRewardSprite writes and then returns.
        /// </summary>
        private static Sprite resultImage;

        public static SavePanelData CalculateReward(XmlNode rewardNode, ILibrary library)
        {
            var data = new SavePanelData();
            // A null node means the reward was already received; sprite and count are left at
            // their defaults.
            if (rewardNode != null)
            {
                data.isRewardReceived = false;
                // Only the first reward child under the rewards element is used; any further
                // rewards are ignored.
                XmlNode reward = rewardNode["rewards"].getChildrenOfType("reward")[0];
                data.rewardSprite = setRewardSprite(reward.attrAsString("id"), library);
                data.rewardCount = reward.attrAsInt("count");
            }
            else
            {
                data.isRewardReceived = true;
            }

            return data;
        }

        /// <summary>
        /// money and gold load a sprite named after the id, 30900 loads "30900" and 30999 loads
        /// picEnergy.
        /// </summary>
        private static Sprite setRewardSprite(string idKey, ILibrary library)
        {
            switch (idKey)
            {
                case "money":
                    resultImage = ItemIcon.getIcon(library.createObject<Sprite>(idKey));
                    break;
                case "gold":
                    resultImage = ItemIcon.getIcon(library.createObject<Sprite>(idKey));
                    break;
                case "30900":
                    resultImage = ItemIcon.getIcon(library.createObject<Sprite>("30900"));
                    break;
                case "30999":
                    resultImage = ItemIcon.getIcon(library.createObject<Sprite>("picEnergy"));
                    break;
                default:
                    // Any other numeric id is looked up first as a regular item, then as an
                    // in-game item, and the sprite is loaded by that node's pic attribute.
                    int itemId;
                    if (int.TryParse(idKey, out itemId))
                    {
                        XmlNode item = Game.instance.gameXML.getItem(itemId);
                        if (item != null)
                        {
                            resultImage = ItemIcon.getIcon(library.createObject<Sprite>(item.attrAsString("pic")));
                        }
                        else
                        {
                            XmlNode ingameItem = Game.instance.gameXML.getIngameItem(itemId);
                            resultImage = ItemIcon.getIcon(library.createObject<Sprite>(ingameItem.attrAsString("pic")));
                        }
                    }
                    break;
            }

            return resultImage;
        }
    }
}

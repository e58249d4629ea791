/*
 * Turns a chest XML node into display data for the chest window. setData reads the outer id, then
 * builds a ChestData for each child node with its rewards, price and purchase id. It sends the
 * list through OnChanged under the name chestOpenViewData, which the presenter passes to the view.
 * Prices for paid chests come from the purchases manager, using the matching entry in the payments
 * XML.
 */
using Engine;
using System.Xml;

using System;
using Xmls;
using utils;
using System.Collections.Generic;
using Purchases;

namespace Kitchen
{
    public class ChestOpenModel : IChestOpenModel
    {
        private readonly IUIManager _uiManager;
        private readonly PaymentsXmlWrapper _paymentsXml;
        private readonly IPurchasesManager _purchasesManager;

        public System.Action<string, object, object> OnChanged { get; set; }

        public ChestOpenModel(IUIManager uiManager, PaymentsXmlWrapper paymentsXml, IPurchasesManager purchasesManager)
        {
            _uiManager = uiManager;
            _paymentsXml = paymentsXml;
            _purchasesManager = purchasesManager;
        }

        public void init()
        {
        }
        
        public void close()
        {
            _uiManager.closeWindow(this, null);
        }

        public void setData(XmlNode data)
        {
            // The outer id names the chest group; each child's own id picks the chest within that
            // group in the payments XML.
            var chestId = XmlDataAdapter.attrAsInt(data, "id", false);

            var chestDataList = new List<ChestData>();
            
            var chestDataNodes = data.ChildNodes;

            // Every child node is treated as a chest, and only its reward children become rewards.
            foreach (XmlNode chestNode in chestDataNodes)
            {
                var chestRewardList = XmlDataAdapter.getChildrenOfType(chestNode, "reward");

                var subChestRewardList = new List<SubChestRewardData>();
                
                foreach (XmlNode chestReward in chestRewardList)
                {
                    subChestRewardList.Add(new SubChestRewardData()
                    {
                        id = XmlDataAdapter.attrAsInt(chestReward, "id", false),
                        count = XmlDataAdapter.attrAsInt(chestReward, "count", false),
                        rewardType = checkCheckRewardType(chestReward),
                    });
                }

                var chestXML = _paymentsXml.getChestById(chestId.ToString(), XmlDataAdapter.attrAsInt(chestNode, "id", false).ToString());

                // A chest with id 0 shows its priceFB value as text and has no purchase id. Any
                // other id asks the purchases manager for the product price, passing priceFB as a
                // string, and takes purchase_id from the payments entry.
                var chestPrice = XmlDataAdapter.attrAsInt(chestNode, "id", false) == 0 
                    ? XmlDataAdapter.attrAsFloat(chestNode, "priceFB").ToString()
                    : _purchasesManager.GetProductPrice(chestXML, XmlDataAdapter.attrAsFloat(chestNode, "priceFB").ToString());

                var purchaseId = XmlDataAdapter.attrAsInt(chestNode, "id", false) == 0
                    ? null
                    : XmlDataAdapter.attrAsString(chestXML, "purchase_id");

                chestDataList.Add(new ChestData()
                {
                    id = XmlDataAdapter.attrAsInt(chestNode, "id", false),
                    price = chestPrice,
                    purchaseId = purchaseId,
                    rewards = subChestRewardList
                });
            }


            WindowModelHelper.safeCall(OnChanged, "chestOpenViewData", chestId, chestDataList);
    }

        /// <summary>
        /// Maps the reward's id attribute to an icon type. gold, keys, money and energy each get
        /// their own type; any other id is treated as an item.
        /// </summary>
        private RewardImageType checkCheckRewardType(XmlNode xml)
        {
            RewardImageType newType;

            if (XmlDataAdapter.attrAsString(xml, "id") == "gold")
            {
                newType = RewardImageType.Gold;
            }
            else if (XmlDataAdapter.attrAsString(xml, "id") == "keys")
            {
                newType = RewardImageType.Keys;
            }
            else if (XmlDataAdapter.attrAsString(xml, "id") == "money")
            {
                newType = RewardImageType.Money;
            }
            else if (XmlDataAdapter.attrAsString(xml, "id") == "energy")
            {
                newType = RewardImageType.Energy;
            }
            else
            {
                newType = RewardImageType.Item;
            }

            return newType;
        }
        
        public void destroy()
        {
        }
    }

    /// <summary>
    /// Display data for one chest. price is already formatted text, and purchaseId is null for
    /// chest id 0.
    /// </summary>
    public class ChestData
    {
        public int id;
        public string price;
        public string purchaseId;
        public List<SubChestRewardData> rewards;
    }
    
    /// <summary>
    /// One reward: count is shown as x followed by the number, and id is used to find item icons.
    /// </summary>
    public class SubChestRewardData
    {
        public int id;
        public int count;
        public RewardImageType rewardType;
    }
}

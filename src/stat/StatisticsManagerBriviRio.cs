/*
 * Holds purchase records in BuyStat and sorts inventory items into subtype labels for statistics.
 * It reads the current user's items through Game.instance.
 */
using app;
using Engine;
using Models;

namespace stat
{
    public class StatisticsManagerBriviRio
    {
        private readonly ILog _log;

        public StatisticsManagerBriviRio(ILog log)
        {
            _log = log;
        }

        public string getGameGUID()
        {
            _log.logWarning("NOT IMPLEMENTED");
            return "0123";
        }

        public void createGameGUID()
        {
            _log.logWarning("NOT IMPLEMENTED");
        }

        public string addTagPlace { get; set; }

        /// <summary>
        /// Plain data record holding a currency, a type, a subtype and an integer amount.
        /// </summary>
        public class BuyStat
        {
            public string currency;
            public string type;
            public int amount;
            public string subtype;
        }

        public void addBuyingStatistics(BuyStat amount, BuyStat[] received, bool readMoney = false)
        {
            _log.logWarning("NOT IMPLEMENTED");
        }

        public void addLevelStartStatistics()
        {
            _log.logWarning("NOT IMPLEMENTED");
        }

        public void addExpendedItem(BuyStat expendedEnergy)
        {
            _log.logWarning("NOT IMPLEMENTED");
        }

        /// <summary>
        /// Classifies an item by the name of its XML element. "item" gives "technic" or "booster"
        /// depending on isTechnic, "prod" gives "ingredients", and any other name gives null. The
        /// id has to resolve to an item, because the result of find is dereferenced directly.
        /// </summary>
        public string checkItemSubtype(int itemId)
        {
            var item = Game.instance.user.items.find(itemId);
            var xmlName = item.xml.Name;
            if (xmlName == "item")
            {
                if (item.isTechnic) 
                    return "technic";
                return "booster";
            }
            
            if (xmlName == "prod")
            {
                return "ingredients";
            }
            
            return null;
        }
    }
}

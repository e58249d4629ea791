/*
 * Declares the user's resources and profile state held in the JsonData userObject: energy with its
 * timer and maximum, and money, keys and gold through add, dec, get and set methods, along with
 * daily-bonus counters, actions, viral quests, unlocks, tutorial data and lottery and tournament
 * resources, all persisted by save.
 */
using System;
using LitJson;
using System.Xml;


namespace Server
{
    public interface ISUser
    {
        JsonData userObject
        {
            get;
            set;
        }
        void addProductsForNewest(int openLevel );
        void updateEnergy();
        void decEnergy(int value);
        void decMoney(int value);
        void decKeys(int value);
        void decGold(int value);

        void addGold(int value);
        void addKeys(int value);
        void addMoney(int value);
        /// <summary>
        /// addBonus takes an XML node rather than an amount, unlike the other add methods.
        /// </summary>
        void addBonus(XmlNode bonus);
        void addEnergy(int value);

        int getEnergy();
        int getMoney();
        int getKeys();

        int getGold();
        void setGold(int value);
        void setMoney(int value);
        void setKeys(int value);
        void setEnergy(int energy);
        void setEnergyTime(int energyTime);

        int getEnergyTime();

        void setDailyCounter(int d);
        void setDailyReceive(int dr);
        void setDailyReceiveDate(int r);

        int getDailyReceive();
        int getDailyReceiveDate();
        int getDailyCounter();

        int getInfinityEnegryTime();

        int getLastTime();

        void setLastTime(int lastTime);

        JsonData getActiveActionData();

        void setActiveActions(JsonData a);

        void addTournamentResource(int value);

        JsonData getActiveActions();

        void setViralQuest(JsonData a);

        JsonData getViralQuest();

        int getMaxEnergy();
        void setMaxEnergy(int energy);

        void addLotteryTokens(int value);
        /// <summary>
        /// getUnlockLevels returns Object while setUnlockLevels takes JsonData, so callers must
        /// cast what they read.
        /// </summary>
        Object getUnlockLevels();
        void setUnlockLevels(JsonData data);
        void updateTutorialNew(JsonData updated);
        void addInfinityEnegryTime(int count);
        void save();
    }
}

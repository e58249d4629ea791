using System;
using System.Xml;
using kitchenLib;
using mapLib;

namespace Kitchen
{
    /// <summary>
    /// What a kitchen level or the shop is started with, carried from the map through the start
    /// level window to the kitchen.
    /// </summary>
    public class StartKitchenData
    {
        public TMap map;
        public TLocation location;
        public int mapId;
        public XmlNode[] boosters;
        public XmlNode[] premium;
        /// <summary>
        /// The recipe of a training run; null for a normal level.
        /// </summary>
        public XmlNode tryRecipe;
        public bool replay;
        public bool check1010;
        public bool afterLoose;
        public bool isShop;
        /// <summary>
        /// -1 keeps the current level for the shop.
        /// </summary>
        public int shopAfterLocID = -1;
        /// <summary>
        /// Receives the requests the kitchen makes while the level runs.
        /// </summary>
        public Action<KitchenResult> kitchenCallback;
    }
}

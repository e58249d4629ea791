/*
 * Applies a resource grant from a JSON event by adding each granted amount both to the in-game
 * user and to the local server's user. Only the "d" object is read, each short key stands for one
 * resource, and keys that are absent are skipped. Most values are added to the current amount, but
 * "me" and "tr" replace the value on the game user. Items under "i" are keyed by item id, with the
 * amount in a "c" field, and each amount is added to the user's matching item.
 */
using LitJson;
using Server;
using UnityEngine;
using System.Collections;

namespace LogSupport.helpers
{
    public static class ResourcesAccruingHelper
    {

        public static void updateUserResources(JsonData data)
        {
            // Without a "d" object nothing is changed and only a warning is logged.
            if (utils.JsonDataAdapter.hasOwnProperty(data, "d"))
            {
                var eventData = data["d"];
                if (utils.JsonDataAdapter.hasOwnProperty(eventData, "g"))
                {
                    // Each scalar is read with ToString and int.Parse. A non-integer value throws
                    // there, which skips the later keys but leaves the earlier ones applied.
                    var gold = int.Parse(eventData["g"].ToString());
                    app.Game.instance.user.gold += gold;
                    LocalServer.instance.user.addGold(gold);
                }
                if (utils.JsonDataAdapter.hasOwnProperty(eventData, "m"))
                {
                    var money = int.Parse(eventData["m"].ToString());
                    app.Game.instance.user.money += money;
                    LocalServer.instance.user.addMoney(money);
                }
                if (utils.JsonDataAdapter.hasOwnProperty(eventData, "k"))
                {
                    var keys = int.Parse(eventData["k"].ToString());
                    app.Game.instance.user.starKeys += keys;
                    LocalServer.instance.user.addKeys(keys);
                }
                if (utils.JsonDataAdapter.hasOwnProperty(eventData, "e"))
                {
                    var energy = int.Parse(eventData["e"].ToString());
                    app.Game.instance.user.energy += energy;
                    LocalServer.instance.user.addEnergy(energy);
                }
                if (utils.JsonDataAdapter.hasOwnProperty(eventData, "ie"))
                {
                    var infEnergyTime = int.Parse(eventData["ie"].ToString());
                    app.Game.instance.user.unlimitedEnergyTime += infEnergyTime;
                    LocalServer.instance.user.addInfinityEnegryTime(infEnergyTime);
                }
                if (utils.JsonDataAdapter.hasOwnProperty(eventData, "me"))
                {
                    var maxEnergy = int.Parse(eventData["me"].ToString());
                    // Maximum energy is set, not added, on both user copies.
                    app.Game.instance.user.maxEnergy = maxEnergy;
                    LocalServer.instance.user.setMaxEnergy(maxEnergy);
                }
                if (utils.JsonDataAdapter.hasOwnProperty(eventData, "tr"))
                {
                    var tournamentResource = int.Parse(eventData["tr"].ToString());
                    // On the game user the counter is replaced with the received value.
                    app.Game.instance.user.tournamentGameCounter = tournamentResource;
                    LocalServer.instance.user.addTournamentResource(tournamentResource);
                }

                if (utils.JsonDataAdapter.hasOwnProperty(eventData, "i"))
                {
                    var items = new SItem();
                    var jItems = eventData["i"];
                    // The JSON object is enumerated through its IDictionary view to get its keys,
                    // and each key is an item id string.
                    var keys = ((System.Collections.IDictionary)jItems).Keys;
                    foreach (string item in keys)
                    {
                        var itemObject = jItems[item];
                        Debug.LogFormat("item id = {0}, qty = {1}", item, itemObject["c"]);
                        var itemId = item;
                        // "c" is cast directly to int, so it must hold a JSON integer, unlike the
                        // scalar fields above, which are parsed from text.
                        var itemCount = (int)itemObject["c"];
                        // The key must parse as an int to find the user's item. For example
                        // {"i":{"101":{"c":2}}} adds 2 to the count of item 101.
                        var userItem = app.Game.instance.user.items.find(int.Parse(itemId));
                        userItem.count += itemCount;
                        items.addItem(itemId, itemCount);
                    }
                }
            }
            else
            {
                Debug.LogWarning("Wrong user resources adding!");
            }
        }
        
    }

}

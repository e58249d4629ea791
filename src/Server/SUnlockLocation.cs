/*
 * Records the current user in the unlock data for the last reached level. The stored list is an
 * array of one-key objects, each mapping a level number to a three-slot array. take copies that
 * list, then seeds a first entry, fills the first "0" slot of the last entry, or appends an entry
 * for a higher level, and writes the whole array back through setUnlockLevels. STaskLocation
 * checks run when the list is seeded, and when the third slot is filled or no free slot remains.
 */
using System;

namespace Server
{
    public class SUnlockLocation
    {
        public void take(long userId)
        {
            int lastLevel = LocalServer.instance.progress.getLastLevel();

            LitJson.JsonData ar = new LitJson.JsonData();
            ar.SetJsonType(LitJson.JsonType.Array);

            object obj = LocalServer.instance.user.getUnlockLevels();
            LitJson.JsonData data = new LitJson.JsonData();
            LitJson.JsonData tmp = new LitJson.JsonData();

            if (null != obj)
            {
                // Round-trips the stored object through JSON to get a JsonData array, whose
                // elements are copied into ar.
                data = externalLib.Json.ToObject(externalLib.Json.ToJson(obj, false, false));
                foreach (LitJson.JsonData o in data)
                {
                    ar.Add(o);
                }
            }

            if (ar.Count == 0)
            {
                var p = new LitJson.JsonData();
                p.SetJsonType(LitJson.JsonType.Object);

                var arKey = new LitJson.JsonData();
                arKey.SetJsonType(LitJson.JsonType.Array);
                // A new list starts with "1", "1" and the userId, all as strings, under the last
                // level, so it has no "0" slot left to fill.
                arKey.Add(1.ToString());
                arKey.Add(1.ToString());
                arKey.Add(userId.ToString());

                p[lastLevel.ToString()] = arKey;
                ar.Add(p);

                var tl = new STaskLocation();
                tl.CheckUnlock();
                tl.checkForReward();
            }
            else
            {
                var keys = new System.Collections.Generic.List<int>();

                foreach (LitJson.JsonData o in ar)
                {
                    System.Collections.ICollection col = ((System.Collections.IDictionary)o).Keys;
                    foreach (string key in col)
                    {
                        // Each key is parsed as a level number; a non-numeric key makes int.Parse
                        // throw.
                        keys.Add(int.Parse(key));
                    }

                }

                var list = System.Linq.Enumerable.ToList(System.Linq.Enumerable.OrderByDescending(keys, i => i));
                var max = list[0];

                var newAr = ar[ar.Count - 1];
                var newIndexKey = 0;

                var newArCol = ((System.Collections.IDictionary)newAr).Keys;
                // After the loop, newIndexKey holds the last key of the last entry, which is the
                // level this update compares against.
                foreach (string key in newArCol)
                    newIndexKey = int.Parse(key);

                var dataAr = newAr[newIndexKey.ToString()];
                var dataIndexKey = newIndexKey;

                // Changes are made only when the unlocks XML has a node whose level attribute is
                // lastLevel - 1, and only when lastLevel is not below newIndexKey; otherwise ar is
                // saved back unchanged.
                System.Xml.XmlNode node = utils.XmlDataAdapter.findChild(LocalServer.instance.gameXML["unlocks"], x => utils.XmlDataAdapter.attrAsInt(x, "level", false) == (lastLevel - 1));
                int dop = (node != null) ? utils.XmlDataAdapter.attrAsInt(node, "id", false) : -1;

                if (dop != (-1))
                {
                    if (lastLevel == newIndexKey)
                    {
                        int counter = 0;
                        foreach (var item in dataAr)
                        {
                            if (item.ToString() == "0")
                            {
                                dataAr[counter] = userId.ToString();
                                break;
                            }
                            counter++;
                        }

                        // counter is the index of the filled slot, or the slot count when no slot
                        // held "0". For example, ["7","0","0"] gives 1 and runs no check, while
                        // ["7","8","0"] gives 2 and runs the checks.
                        if (counter > 1)
                        {
                            var tl = new STaskLocation();
                            tl.CheckUnlock();
                            tl.checkForReward();
                        }

                        ar[ar.Count - 1][newIndexKey.ToString()] = dataAr;
                    }
                    else if (lastLevel > newIndexKey)
                    {
                        // A level past the last entry gets a new entry with userId first and two
                        // numeric 0 slots, which a later call at the same level fills.
                        LitJson.JsonData ar2 = new LitJson.JsonData();
                        ar2.SetJsonType(LitJson.JsonType.Array);

                        ar2.Add(userId);
                        ar2.Add(0);
                        ar2.Add(0);

                        LitJson.JsonData p = new LitJson.JsonData();
                        p.SetJsonType(LitJson.JsonType.Object);
                        p[lastLevel.ToString()] = ar2;

                        ar.Add(p);
                    }
                }
            }

            LocalServer.instance.user.setUnlockLevels(ar);
        }
    }
}

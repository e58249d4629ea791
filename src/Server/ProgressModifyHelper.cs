/*
 * Applies server data back onto local progress data and returns the progress serialized, reversing
 * most of the reshaping AIModifyHelper performs. modify walks each top-level key of the server
 * data. The "u" and "p" sections are merged field by field, while keys such as ct, oi and g are
 * put back into their progress locations. Some fields come from local sources instead of the
 * server: u.g and u.m are zeroed, lt takes the game's server time, and ni and nn come from
 * ProfileSocial.userData. "vq" data goes through updateVQ or updateVQCopy, which rebuild level
 * lists locally, and "l" goes through updateCommonOffers.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using utils;
using app;
using UnityEngine;
using LitJson;
using Social;

namespace Server
{
    public static class ProgressModifyHelper
    {
        public static string modify(JsonData progressData, JsonData aiData)
        {

            Debug.Log("\n---------------------PROGRESS MODIFICATION START----------------------");
            ICollection keys = ((IDictionary)aiData).Keys;
            foreach (string key in keys)
            {
                JsonData item = aiData[key];
                if (key == "u" || key == "p")
                {
                    ICollection uKeys = ((IDictionary)aiData[key]).Keys;
                    foreach (string uKey in uKeys)
                    {
                        // Sub-keys that progress lacks are only logged; this merge never adds new
                        // fields to "u" or "p".
                        if (JsonDataAdapter.hasOwnProperty(progressData, key) && JsonDataAdapter.hasOwnProperty(progressData[key], uKey))
                        {
                            if (key == "u" && (uKey == "g" || uKey == "m"))
                            {
                                progressData[key][uKey] = 0;
                            }
                            else if (uKey == "lt")
                            {
                                progressData[key][uKey] = Game.instance.serverTime;
                            }
                            else if (uKey == "ni")
                            {
                                progressData[key][uKey] = ProfileSocial.userData.bigImageUrl;
                            }
                            else if (uKey == "nn")
                            {
                                progressData[key][uKey] = ProfileSocial.userData.first_name;
                            }
                            else if(uKey == "dl")
                            {
                                if (JsonDataAdapter.hasOwnProperty(progressData[key][uKey], "e"))
                                {
                                    // Reverses the dl mapping: the server q value goes back into
                                    // progress e.
                                    progressData[key][uKey]["e"] = aiData[key][uKey]["q"];
                                }
                            }
                            else if (uKey == "vq")
                            {
                                // Passes the matching progress section as the target, so the
                                // "vq" lands under the same key it came from.
                                updateVQCopy(progressData[key], aiData, key, uKey);
                            }
                            else
                            {
                                // Any other sub-key is replaced wholesale by the server value.
                                progressData[key][uKey] = aiData[key][uKey];
                            }
                        }
                        else
                        {
                            Debug.Log("\t\t[ * NOT modified field ] [" + key + "] " + uKey);
                        }
                    }
                }
                else if (key == "ct")
                {
                    // Server "ct" returns to progress t.c, but only when t.c already exists.
                    if (JsonDataAdapter.hasOwnProperty(progressData["t"], "c"))
                    {
                        progressData["t"]["c"] = aiData[key];
                    }
                    
                }
                else if (key == "vq")
                {
                    // A top-level server "vq" belongs in progress u.vq.
                    updateVQ(progressData["u"], key, aiData);
                }
                else if (key == "aa")
                {
                    // "aa", like ct, vq and l, is handled without checking that progress has the
                    // key; it always lands in u.aa.
                    progressData["u"]["aa"] = aiData[key];
                }
                else if (key == "l")
                {
                    updateCommonOffers(progressData, aiData, key);
                }
                else if (JsonDataAdapter.hasOwnProperty(progressData, key))
                {
                    // Progress keeps these values one level deeper than the server: g goes to g.g,
                    // t to t.t, ur and pr into their "u" entry, oi to i.e and i to i.i. Keys
                    // missing from progress are skipped without a log.
                    if (key == "t" || key == "g")
                    {
                        progressData[key][key] = aiData[key];
                    }
                    else if (key == "ur" || key == "pr")
                    {
                        progressData[key]["u"] = aiData[key];
                    }
                    else if (key == "oi")
                    {
                        progressData["i"]["e"] = aiData[key];
                    }
                    else if (key == "i")
                    {
                        progressData[key]["i"] = aiData[key];
                    }
                    else
                    {
                        progressData[key] = aiData[key];
                    }
                }
            }
            Debug.Log("---------------------PROGRESS MODIFICATION END----------------------\n\n");
            // Serializes the progressData object passed in, which this method has changed in
            // place.
            var ret = externalLib.Json.ToJson(progressData, false, false);
            return ret;
        }

        /// <summary>
        /// Replaces progress "common" with a new object on every call, dropping anything stored
        /// there before. For key "l" only the "c" field is kept: server l = {c: X, …} yields common
        /// = {l: {c: X}}. Any other key leaves common empty.
        /// </summary>
        private static void updateCommonOffers(JsonData progressData, JsonData aiData, string key)
        {
            progressData["common"] = new JsonData();
            progressData["common"].SetJsonType(JsonType.Object);
            switch (key)
            {
                case "l":
                    progressData["common"][key] = new JsonData();
                    progressData["common"][key].SetJsonType(JsonType.Object);
                    progressData["common"][key]["c"] = aiData[key]["c"];
                    break;
            }
        }

        /// <summary>
        /// Receives the progress "u" or "p" section as its target, so iNkey names the "vq" entry
        /// inside it; modify only calls this when that entry exists. An array-typed server vq is
        /// ignored.
        /// </summary>
        private static void updateVQCopy(JsonData localProgressData, JsonData aiData, string key, string iNkey)
        {
            // Copies "vq" fields into the given local section. Level lists are extended locally
            // rather than taken from the server once they exist.
            if (!aiData[key][iNkey].IsArray)
            {
                
                // An empty-array local vq becomes an object so named fields can be set on it.
                if (localProgressData[iNkey].IsArray && localProgressData[iNkey].Count == 0)
                {
                    localProgressData[iNkey] = new JsonData();
                    localProgressData[iNkey].SetJsonType(JsonType.Object);
                }

                if (JsonDataAdapter.hasOwnProperty(aiData[key][iNkey], "g"))
                {
                    localProgressData[iNkey]["g"] = aiData[key][iNkey]["g"];
                }
                if (JsonDataAdapter.hasOwnProperty(aiData[key][iNkey], "w"))
                {
                    localProgressData[iNkey]["w"] = aiData[key][iNkey]["w"];
                }
                if (JsonDataAdapter.hasOwnProperty(aiData[key][iNkey], "st"))
                {
                    localProgressData[iNkey]["st"] = aiData[key][iNkey]["st"];
                }
                if (JsonDataAdapter.hasOwnProperty(aiData[key][iNkey], "s"))
                {
                    localProgressData[iNkey]["s"] = aiData[key][iNkey]["s"];
                }
                if (JsonDataAdapter.hasOwnProperty(aiData[key][iNkey], "i"))
                {
                    // "i" is copied whole here, while updateVQ keeps only its "h".
                    localProgressData[iNkey]["i"] = aiData[key][iNkey]["i"];
                }
                if (JsonDataAdapter.hasOwnProperty(aiData[key][iNkey], "l"))
                {
                    if (JsonDataAdapter.hasOwnProperty(localProgressData[iNkey], "l"))
                    {
                        var p = JsonDataAdapter.toArray(localProgressData[iNkey]["l"]);
                        var data = p.ToList();
                        int lastLevelId = 0;
                        if (data.Count >= 1)
                        {
                            // The last stored id shows how far the list reaches, and an empty list
                            // counts as 0. Example: local l = [4, 5] with maxOpenLevelId 8 appends
                            // 6, 7 and 8; if the last id is already 8 or more, nothing is added.
                            // int.Parse throws if the last entry does not print as an integer.
                            lastLevelId = int.Parse(data[data.Count - 1].ToString());
                        }
                            
                        if (lastLevelId < Game.instance.user.maxOpenLevelId)
                        {
                            for (int i = lastLevelId + 1; i <= Game.instance.user.maxOpenLevelId; i++)
                            {
                                localProgressData[iNkey]["l"].Add(i);
                            }
                        }
                    }
                    else
                    {
                        localProgressData[iNkey]["l"] = new JsonData();

                        localProgressData[iNkey]["l"].SetJsonType(JsonType.Array);
                        // Without a local list, the server's l is taken as it is.
                        localProgressData[iNkey]["l"] = aiData[key][iNkey]["l"];
                    }
                }

            }
        }        

        /// <summary>
        /// Writes the top-level server "vq" into the progress section it is given; modify passes
        /// progress u. An array-typed server vq is ignored, and an empty-array progress vq becomes
        /// an object before fields are set.
        /// </summary>
        private static void updateVQ(JsonData progressData, string key, JsonData aiData)
        {
            Debug.Log("--- start updateVQ --- ");
            Debug.LogFormat("localProgressData {0}", progressData.ToJson());
            Debug.LogFormat("aiData {0}", aiData.ToJson());
            if (!aiData[key].IsArray)
            {
                if (progressData[key].IsArray && progressData[key].Count == 0)
                {
                    progressData[key] = new JsonData();
                    progressData[key].SetJsonType(JsonType.Object);
                }

                if (JsonDataAdapter.hasOwnProperty(aiData[key], "g"))
                {
                    progressData[key]["g"] = aiData[key]["g"];
                }
                if (JsonDataAdapter.hasOwnProperty(aiData[key], "w"))
                {
                    progressData[key]["w"] = aiData[key]["w"];
                }
                if (JsonDataAdapter.hasOwnProperty(aiData[key], "st"))
                {
                    progressData[key]["st"] = aiData[key]["st"];
                }
                if (JsonDataAdapter.hasOwnProperty(aiData[key], "s"))
                {
                    progressData[key]["s"] = aiData[key]["s"];
                }
                if (JsonDataAdapter.hasOwnProperty(aiData[key], "i"))
                {
                    // Keeps only the "h" of the server's i object, the value AIModifyHelper places
                    // there.
                    progressData[key]["i"] = aiData[key]["i"]["h"];
                }
                if (JsonDataAdapter.hasOwnProperty(aiData[key], "l"))
                {
                    if (JsonDataAdapter.hasOwnProperty(progressData[key], "l"))
                    {
                        // Same extension as in updateVQCopy: the ids after the last stored one, up
                        // to maxOpenLevelId, are appended.
                        var p = JsonDataAdapter.toArray(progressData[key]["l"]);
                        var data = p.ToList();

                        int lastLevelId = 0;
                        if (data.Count >= 1)
                        {
                            lastLevelId = int.Parse( data[data.Count-1].ToString());
                        }
                            
                        if (lastLevelId < Game.instance.user.maxOpenLevelId)
                        {
                            for (int i = lastLevelId + 1; i <= Game.instance.user.maxOpenLevelId; i++)
                            {
                                progressData[key]["l"].Add(i);
                            }
                        }
                    }
                    else
                    {
                        progressData[key]["l"] = new JsonData();
                            progressData[key]["l"].SetJsonType(JsonType.Array);
                        // Without a local list, one is built with server l.m as a cap: ids from
                        // SViralQuestLocation.SHOW_AFTER_LEVEL up to maxOpenLevelId are added
                        // until the list holds m entries. With m = 3 and enough open levels, it
                        // holds SHOW_AFTER_LEVEL and the next two ids. If maxOpenLevelId is below
                        // SHOW_AFTER_LEVEL, it stays empty. The cast needs l.m to be an int-typed
                        // JSON value.
                        var len = (int) aiData[key]["l"]["m"];
                        for (int j = (int)SViralQuestLocation.SHOW_AFTER_LEVEL; j <= Game.instance.user.maxOpenLevelId; j++)
                        {
                            int count = progressData[key]["l"].Count;
                            if (count < len)
                            {
                                progressData[key]["l"].Add(j);
                            }
                            else
                                break;
                        }
                    }
                }
            }
            Debug.Log("--- end updateVQ --- ");
        }

        /// <summary>
        /// Logs each top-level progress key with the nested value modify reads for it: each u or p
        /// field, t.t, the "u" of ur and pr, and i.e and i.i when present.
        /// </summary>
        private static void printOutFields(JsonData progressData)
        {
            Debug.Log("\n---------------------PROGRESS BODY START----------------------");
            ICollection keys = ((IDictionary)progressData).Keys;
            foreach (string key in keys)
            {
                Debug.Log("\t[ p.body ] [" + key + "] " + key);
                JsonData item = progressData[key];
                if (key == "u" || key == "p")
                {
                    ICollection uKeys = ((IDictionary)item).Keys;
                    foreach (string uKey in uKeys)
                    {
                        Debug.Log("\t\t[ p.body ] [" + key + "] " + uKey + " : " + progressData[key][uKey]);
                    }
                }
                else if (key == "t")
                {
                    Debug.Log("\t\t[ p.body ] [" + key + "]  : " + progressData[key][key]);
                }
                else if (key == "ur" || key == "pr")
                {
                    Debug.Log("\t\t[ p.body ] [" + key + "]  : " + progressData[key]["u"]);
                }
                else if (key == "i")
                {
                    if (JsonDataAdapter.hasOwnProperty(progressData[key], "e"))
                    {
                        Debug.Log("\t\t[ p.body ] [" + key + "]['e']  : " + progressData[key]["e"]);
                    }
                    if (JsonDataAdapter.hasOwnProperty(progressData[key], "i"))
                    {
                        Debug.Log("\t\t[ p.body ] [" + key + "]['i']  : " + progressData[key]["i"]);
                    }
                }
                else
                {
                    Debug.Log("\t\t[ p.body ] [" + key + "]  : " + progressData[key]);
                }
            }
            Debug.Log("---------------------PROGRESS BODY END----------------------\n\n");
        }
    }
}

/*
 * Overwrites entries of a property dictionary with values from the stored server reply. The reply
 * is read from local prefs under "AI_KEY", and its "response" object is used. A key with an
 * underscore is split into section and field, so "u_vq" takes response u.vq; any other key takes
 * the response value of the same name. Properties with no matching response value are logged and
 * left unchanged.
 */
using System;
using System.Collections.Generic;
using LitJson;
using utils;
using UnityEngine;
using app;

namespace Server
{
    public class PropModifyHelper
    {
        public PropModifyHelper() {}

        public static void modify(Dictionary<string, object> properties)
        {

            string aiStr = LocalDataManager.getPrefsData("AI_KEY");
		
            JsonData ai =  externalLib.Json.ToObject(aiStr);
            var body = ai["response"];
            // Keys are copied first because properties is written inside the loop.
            List<string> props = new List<string>(properties.Keys);
            foreach (string key in props)
            {
                if (key.IndexOf("_") != -1)
                {
                    // Only the first two parts are used: "p_ab_c" looks up p.ab.
                    string[] parts = key.Split('_');
                    string progressKey = parts[0];
                    string iNkey = parts[1];

                    if (JsonDataAdapter.hasOwnProperty(body, progressKey) && JsonDataAdapter.hasOwnProperty(body[progressKey], iNkey))
                    {
                        // u_g and u_m keep their client values.
                        if (progressKey == "u" && (iNkey == "g" || iNkey == "m"))
                        {
                            //leave client data
                            continue;
                        }
                        properties[key] = body[progressKey][iNkey];
                    }
                    else
                    {
                        Debug.Log("[ PropMdifyHelper field NOT modified ] " + key);
                    }
                }
                else if (JsonDataAdapter.hasOwnProperty(body, key))
                {
                    properties[key] = body[key];
                }
                else
                {
                    Debug.Log("[ PropMdifyHelper field NOT modified ] " + key);
                }
            }
        }
    }
}

/*
 * Keeps the locally served game data as JSON strings in player prefs under three keys, and falls
 * back to built-in defaults when a key is absent. The AI entry holds a "response" object that
 * LocalServer reads on authorization. getDataByKey reads one field of that object, and
 * asyncDataUpdate rewrites one field through modifyLocalData. updateAi and the two progress
 * methods pass the stored JSON through helper modifiers before it is stored or returned. The
 * flash-vars entry supplies the base URL that getRequestPrefix strips from request URLs. Resource
 * changes are parsed into a string and broadcast through a UnityEvent.
 */
using externalLib;
using LitJson;
using Security;
using Server;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using utils;
using Debug = UnityEngine.Debug;

public static class LocalDataManager
{
    /// <summary>
    /// These are prefs keys. getPrefsData maps AI_KEY and FV_KEY to the loaded defaults, and maps
    /// every other key, PROGRESS_KEY included, to a built-in progress literal.
    /// </summary>
    public const string AI_KEY = "AI_KEY";
    public const string FV_KEY = "FV_KEY";
    public const string PROGRESS_KEY = "PROGRESS_KEY";


    /// <summary>
    /// modifyLocalData sets this to true after every write, even one that stores an unchanged
    /// value; nothing in this class clears it.
    /// </summary>
    public static bool progressDataChanged { get; set; }

    /// <summary>
    /// This stays empty until getRequestPrefix first fills it from the flash-vars JSON; reset does
    /// not clear it, so the first base URL read stays cached.
    /// </summary>
    private static string BASE_URL = string.Empty;

    /// <summary>
    /// Static initializers run once, when the class is first used. Each one loads its default from
    /// a Resources text asset or from the inline fallback; reset rebuilds both.
    /// </summary>
    private static string _ai = BuildAIResponce();
    private static string _flashVars = BuildFlashVars();

    /// <summary>
    /// A single parser instance is shared by every logResource call.
    /// </summary>
    private static LogSupport.UserResourcesParser _resourcesParser = new LogSupport.UserResourcesParser();
    
    /// <summary>
    /// Listeners receive the string that the parser produces for each logged operation.
    /// </summary>
    private static UserResourseActionEvent _onUserResourseChanged = new UserResourseActionEvent();
    [Serializable]
    public class UserResourseActionEvent : UnityEvent<string> { }

    public static UserResourseActionEvent onUserResourseChanged
    {
        get { return _onUserResourseChanged; }
    }

    /// <summary>
    /// logResource passes this value through to the parser unchanged; every call in LocalServer
    /// passes NONE.
    /// </summary>
    public enum ResourseType
    {
        NONE = 0,
        MONEY,
        GOLD,
        KEYS,
        ENERGY,
        INFINITY_ENERGY_TIME,
        ENERGY_TIME,
        ENERGY_MAX,
        ITEMS
    }

    /// <summary>
    /// LocalServer passes one of these values per route, so its log entries can be told apart.
    /// </summary>
    public enum OperationType
    {
        ADD = 0,
        SET,
        DEC,
        GET,
        USE,
        LEVEL_START,
        LEVEL_END,
        ITEMS_BUY,
        ITEMS_USE,
        AUTORIZE,
        POST_OPEN,
        BUY_SECOND_OFFER,
        CURRENCY_BALANCE
    }

    /// <summary>
    /// Loads the Resources asset "Config/flashvars/flashvars" and returns its text, or returns the
    /// inline JSON when the asset is missing. The result is served for FV_KEY until the prefs hold
    /// that key.
    /// </summary>
    private static string BuildFlashVars()
    {
        var resFlashVars = Resources.Load<TextAsset>("Config/flashvars/flashvars");
        if (resFlashVars == null)
        {
            return "{\"init\":{\"USER_ID\":\"\",\"AUTH_KEY\":\"\", \"SIGNATURE\":\"\", \"URL_FOR_LOGGING\": \"https://api.game.example/mo/lo\", \"REQUEST_URL\":\"https://api.game.example\",  \"STAT_URL\":\"https://api.game.example/stat/\", \"RESPONSE_MAX_TIME\":0,\"DEFAULT_ATTEMPTS_LOAD\":0,\"REDIRECT_URI\":\"https://apps.facebook.com/example-game/\",    \"PERMS\":\"\",\"VERSION_OFFERS\":\"1.0.0\",\"ACTIVE_CLIENT_VERSION\":\"0.0.0\",\"GAME_LINK\":\"https://apps.facebook.com/example-game/\",    \"STATISTIC_SERVER\":\"https://metrics.example/analytic/event/receivetest/\",\"REGISTER_TIME\":\"\",\"VERSION\":\"1.0.0\",\"TEST_MODE\":0,\"APP_ID\":\"YOUR_FACEBOOK_APP_ID\",\"GROUP_ID\":\"YOUR_FACEBOOK_GROUP_ID\",\"SOCIAL_NETWORK\":\"FB\",\"SESSION\":0,\"HOST\":\"apitest.game.example\",\"IS_REGISTER\":true,\"HTTP_SERVER_UNIXTIME\":1519650084,\"INSIDE_ANALYTIC_VERSION\":\"7\",\"STATISTIC_SERVER_DB\":10,\"REPORT_ERROR_LINK\":\"https://www.facebook.com/example-community\",\"DEV2DEV_KEY\":\"YOUR_DEVTODEV_KEY\",\"GAME_GUID\":\"\",\"ANALYTIC_GAME_NAME\":\"KitchenRestaurant2\",\"ANALYTIC_PLATFORM_NAME\":\"\",\"SOCIAL_USER_ID\":\"\",\"CURRENT_TIME\":\"\",\"CURRENT_TIMESTAMP\":1519657284,\"GROUP_LINK\":\"https://www.facebook.com/example-community\",\"DOMAIN\":\"game.example\",\"SECONDS_TO_MARGE_PROGRESS \":\"30\",\"MERGE_AFTER_LVL_END \":\"1\"},\"auth\":{\"ofl\":{},\"ur\":[],\"vq\":[], \"ap\":{\"rh\":[],\"sh\":[],\"ht\":1519682400,\"rl\":[]},\"a\":{\"a\":[],\"b\":[],\"c\":[],\"d\":0,\"mai\":1,\"ai\":0},\"m\":[]}}";
        }
        return resFlashVars.text;
    }

    /// <summary>
    /// Loads the Resources asset "Config/flashvars/aiResponce" or returns the inline fallback.
    /// Either way the callers in this document index into the top-level "response" object, so a
    /// replacement asset must keep that wrapper.
    /// </summary>
    private static string BuildAIResponce()
    {
        var resAI = Resources.Load<TextAsset>("Config/flashvars/aiResponce");
        if (resAI == null)
        {
            return "{\"response\":{\"ct\":[],\"pl\":[],\"u\":{\"h\":2,\"g\":2200,\"m\":0,\"k\":0,\"e\":50,\"et\":1519724350,\"me\":50,\"rt\":1519724350,\"lt\":1519724359,\"t\":{},\"sg\":[],\"bo\":[],\"ua\":[],\"us\":[],\"ul\":[{\"14\":[1,1,0]}],\"ie\":0,\"x\":0,\"ni\":\"\",\"nn\":\"\",\"tr\":0},\"p\":{\"m\":[],\"bm\":[],\"c\":0,\"b\":0,\"ch\":[{\"s\":1,\"i\":0}],\"ce\":[],\"e\":0,\"d\":-1},\"t\":{},\"g\":[],\"fe\":false,\"pa\":false,\"ur\":[],\"da\":false,\"oi\":[],\"i\":{\"1\":{\"c\":3},\"4\":{\"c\":3},\"5\":{\"c\":3},\"30202\":{\"c\":1}},\"aa\":[],\"of\":{\"1000\":{\"i\":1000,\"pt\":\"hard\",\"t\":\"Superbucks for Special Offer\",\"p\":9.99,\"op\":184,\"r\":{\"1\":{\"money\":212}}},\"1001\":{\"i\":1001,\"pt\":\"hard\",\"t\":\"Superbucks for Special Offer\",\"p\":19.99,\"op\":500,\"r\":{\"1\":{\"money\":575}}},\"1002\":{\"i\":1002,\"pt\":\"hard\",\"t\":\"Superbucks for Special Offer\",\"p\":35.99,\"op\":1040,\"r\":{\"1\":{\"money\":1200}}},\"1003\":{\"i\":1003,\"pt\":\"money\",\"t\":\"A bunch of all at a time!\",\"p\":79,\"d\":75,\"op\":320,\"r\":{\"1\":{\"30999\":80},\"2\":{\"gold\":150000},\"3\":{\"30202\":5}}},\"1004\":{\"i\":1004,\"pt\":\"hard\",\"t\":\"Max Pack of Groceries\",\"p\":0.49,\"d\":0,\"at\":300,\"op\":1,\"r\":[]},\"1008\":{\"i\":1008,\"pt\":\"hard\",\"ls\":14,\"t\":\"Starter Pack\",\"p\":1.99,\"at\":86400,\"op\":70,\"r\":{\"1\":{\"gold\":30000},\"2\":{\"money\":50},\"3\":{\"nt\":3600}}},\"1011\":{\"i\":1011,\"pt\":\"hard\",\"t\":\"Super Pack of 40 Superbucks!\",\"p\":0.99,\"d\":66,\"op\":2.49,\"r\":{\"1\":{\"money\":40}}},\"1012\":{\"i\":1012,\"pt\":\"hard\",\"t\":\"Hot Offer!\",\"p\":2.99,\"d\":60,\"op\":7.49,\"r\":{\"1\":{\"money\":60}}},\"1013\":{\"i\":1013,\"pt\":\"hard\",\"t\":\"Super Pack of 80 Superbucks!\",\"p\":2.99,\"d\":40,\"op\":4.99,\"r\":{\"1\":{\"money\":80}}},\"1014\":{\"i\":1014,\"pt\":\"hard\",\"t\":\"Super Pack of 160 Superbucks!\",\"p\":3.49,\"d\":40,\"op\":8.69,\"r\":{\"1\":{\"money\":160}}}},\"ofl\":{\"l\":[1011,1012,1013,1014,1000],\"s\":1011},\"sm\":false,\"pm\":{\"soft\":{\"30998\":{\"count\":10,\"type\":\"ask\"},\"30999\":{\"price\":0.5,\"count\":2,\"type\":\"\"}},\"hard\":{\"13\":{\"price\":\"2.49\",\"count\":\"100\",\"type\":\"add\",\"title\":\"+100 Groceries\"},\"16\":{\"price\":\"0.49\",\"count\":\"3600\",\"type\":\"infinity\",\"title\":\"+1h Unlimited\"},\"17\":{\"price\":\"1.29\",\"count\":\"10800\",\"type\":\"infinity\",\"title\":\"+3h Unlimited\"}}},\"ap\":{\"rh\":[],\"sh\":[],\"ht\":0,\"rl\":[]},\"su\":-1881859,\"q\":{\"q\":{\"a\":0,\"m\":{\"c\":0,\"g\":0}}},\"a\":{\"a\":[],\"b\":[],\"c\":[],\"d\":0,\"mai\":1,\"ai\":0},\"m\":[],\"vq\":[],\"bk\":{\"c\":1}},\"md5\":\"95864a3125b73aabc8842dcd58a46caf\"}";
        }
        return resAI.text;
    }

    /// <summary>
    /// Serializes the tree and overwrites the key in full; updateProgress stores PROGRESS_KEY
    /// through this method.
    /// </summary>
    public static void updatePrefs(string key, JsonData responce)
    {
        Debug.Log("SET LOCAL DATA :: " + key);
        PlayerPrefsModifyHelper.SetString(key, Json.ToJson(responce));
    }

    /// <summary>
    /// Returns the same AI JSON whatever the request holds: the stored entry if present, otherwise
    /// the default.
    /// </summary>
    public static string getAIResponce(Engine.Net.URLRequest request)
    {
        return getPrefsData(AI_KEY);
    }

    /// <summary>
    /// Deletes the "l" field of the stored response and writes the result back. When that field is
    /// absent, nothing is written, so a default AI string stays unstored.
    /// </summary>
    public static void removeKeyFromAI(string key)
    {
        var aiJsonData = Json.ToObject(getPrefsData(LocalDataManager.AI_KEY));
        if (aiJsonData["response"].hasOwnProperty("l")) {
            aiJsonData["response"].removeProperty("l");
            var str = Json.ToJson(aiJsonData);
            PlayerPrefsModifyHelper.SetString(AI_KEY, str);
        }
    }

    /// <summary>
    /// A stored value takes priority over the defaults. After the first write to a key, its default
    /// is not read again until reset deletes the key.
    /// </summary>
    public static string getPrefsData(string key)
    {
        if (PlayerPrefsModifyHelper.HasKey(key))
        {
            return PlayerPrefsModifyHelper.GetString(key, string.Empty);
        }

        switch (key)
        {
            case AI_KEY:
                return _ai;
            case FV_KEY:
                return _flashVars;
            default:
                // This fallback serves PROGRESS_KEY and every other unknown key, and it is a fresh
                // literal on every call.
                return "{\"u\":{\"h\":2,\"g\":2200,\"m\":0,\"k\":0,\"e\":50,\"et\":1519216276,\"me\":50,\"lt\":1519216273,\"t\":{\"gf1\":[101]},\"vq\":[],\"ua\":[],\"ul\":[],\"sg\":[],\"td\":[],\"ie\":0,\"x\":0,\"ni\":\"\",\"nn\":\"\",\"tr\":0,\"d\":0,\"dr\":0,\"drt\":1519164000,\"v\":[],\"y\":\"1988-03-08\",\"p\":0,\"dl\":[],\"gu\":\"f458c5a8-f856-4f56-8ed1-4fbd5bc91cd8\",\"ggu\":\"\",\"a\":null,\"f\":null,\"c\":[]},\"p\":{\"m\":[],\"bm\":[],\"c\":0,\"b\":0,\"ch\":[{\"s\":1,\"i\":0}],\"ce\":[],\"e\":0,\"d\":0},\"g\":{\"g\":[]},\"t\":{\"t\":{},\"c\":[]},\"i\":{\"e\":[],\"i\":{\"1\":{\"c\":3},\"4\":{\"c\":3},\"5\":{\"c\":3},\"30202\":{\"c\":1}}},\"ur\":{\"u\":[]},\"pr\":{\"u\":[]}}";
        }
    }
    
    /// <summary>
    /// The three keys are deleted before the defaults are rebuilt, so the next getPrefsData calls
    /// fall back to freshly loaded Resources assets.
    /// </summary>
    public static void reset()
    {
        PlayerPrefsModifyHelper.DeleteKey(AI_KEY);
        PlayerPrefsModifyHelper.DeleteKey(FV_KEY);
        PlayerPrefsModifyHelper.DeleteKey(PROGRESS_KEY);

        _ai = BuildAIResponce();
        _flashVars = BuildFlashVars();
    }

    /// <summary>
    /// Strips the base URL from the request URL. With isOrigin false it also removes every slash.
    /// For example, with base B and URL "B/l/s", preUrl is "/l/s" and simpleUrl is "ls".
    /// LocalServer.call passes true and matches the slashed form.
    /// </summary>
    public static string getRequestPrefix(string url, bool isOrigin = false)
    {
        if (string.IsNullOrEmpty(BASE_URL))
        {
            var fvObject = Json.ToObject(getPrefsData(LocalDataManager.FV_KEY));
            BASE_URL = fvObject[FlashVars.BLOCK__INIT][FlashVars.REQUEST_URL].ToString();
        }
        
        // If the URL does not contain the base, Replace leaves it unchanged, and the whole URL
        // becomes the route.
        var preUrl = url.Replace(BASE_URL, string.Empty);
        var simpleUrl = preUrl.Replace("/", string.Empty);
        return !isOrigin ? simpleUrl : preUrl;
    }

    /// <summary>
    /// UnityEvent.Invoke runs every listener synchronously, before logResource returns.
    /// </summary>
    public static void logResource(object data, ResourseType rtype, OperationType otype)
    {
        onUserResourseChanged.Invoke(_resourcesParser.parse(data, rtype, otype));
    }

    #region modified data operations

    /// <summary>
    /// Runs the write synchronously. Because &amp;&amp; binds tighter than ||, the guard rejects a
    /// null dictionary, or the case where both ids are empty; one non-empty id is enough to
    /// proceed.
    /// </summary>
    public static void asyncDataUpdate(string parentId, string childId, Dictionary<string, object> pairs)
    {
        if (pairs == null || string.IsNullOrEmpty(parentId) && string.IsNullOrEmpty(childId))
        {
            Debug.LogWarning("Empty data!");
            return;
        }

        modifyLocalData(parentId, childId, pairs);
    }

    /// <summary>
    /// Parses the stored AI JSON on every call. With a parentId it returns
    /// response[parentId][childId], otherwise response[childId], and it returns null when either
    /// level is missing.
    /// </summary>
    public static object getDataByKey(string parentId = "", string childId = "")
    {
        var dataStr = getPrefsData(LocalDataManager.AI_KEY);

        var data = Json.ToObject(dataStr);

        if (!string.IsNullOrEmpty(parentId))
        {
            if (data["response"].hasOwnProperty(parentId) &&
                data["response"][parentId].hasOwnProperty(childId))
            {
                return data["response"][parentId][childId];
            }
            else
            {
                return null;
            }
        }
        else
        {
            if (data["response"].hasOwnProperty(childId))
            {
                return data["response"][childId];
            }
            else
            {
                return null;
            }
        }
    }

    /// <summary>
    /// Every pair's value is written to the same slot, response[parentId][childId] or
    /// response[childId]; the pair keys choose no path. The value type picks the branch: int,
    /// JsonData, or otherwise string.
    /// </summary>
    private static void modifyLocalData(string parentId, string childId, Dictionary<string, object> pairs)
    {
        var dataStr = getPrefsData(LocalDataManager.AI_KEY);
        var data = Json.ToObject(dataStr);
        // The current slot value, or an empty JsonData when the slot is missing, is only a
        // starting value. It is written back unchanged only when a JsonData pair has an empty key.
        var responseObj = getResponseBody(data, parentId, childId, "response");

        foreach (var pair in pairs)
        {
            if (pair.Value.GetType() == typeof(int))
            {
                // Ints for u.g and u.m are stored as SecureData.EncryptRijndael of their decimal
                // text. For example, childId "g" with 2200 stores the encrypted form of "2200",
                // while other u fields stay plain ints. LocalServer.getData reverses this when it
                // loads the data.
                if (!string.IsNullOrEmpty(parentId) && parentId == "u")
                {
                    if (childId == "g" || childId == "m")
                    {
                        responseObj = SecureData.EncryptRijndael(pair.Value.ToString());
                    }
                    else
                    {
                        responseObj = (int)pair.Value;
                    }
                }
                else
                {
                    responseObj = (int)pair.Value;
                }

            }

            else if (pair.Value.GetType() == typeof(JsonData))
            {
                if (!string.IsNullOrEmpty(pair.Key))
                {
                    responseObj = (pair.Value as JsonData);
                }
                else
                {
                    Debug.LogWarning("File not modified!");
                }
            }
            else
            {
                // A value that is neither int nor JsonData must be a string; the cast throws
                // InvalidCastException for other types, such as long.
                responseObj = (string)pair.Value;
            }

            if (!string.IsNullOrEmpty(parentId))
            {
                // When the child is missing, it is added to the existing parent object, so its
                // other fields are kept.
                if (data["response"][parentId].hasOwnProperty(childId))
                {
                    data["response"][parentId][childId] = responseObj;
                }
                else
                {
                    JsonData dataObj = data["response"][parentId];
                    // LitJson leaves an existing object unchanged here, so adding the string key
                    // keeps the parent's other fields.
                    dataObj.SetJsonType(JsonType.Object);
                    dataObj[childId] = responseObj;
                    data["response"][parentId] = dataObj;
                }
            }
            else
            {
                data["response"][childId] = responseObj;
            }
        }
        progressDataChanged = true;
        // The whole tree is serialized and stored, not just the changed field.
        var str = Json.ToJson(data);
        PlayerPrefsModifyHelper.SetString(LocalDataManager.AI_KEY, str);
    }

    /// <summary>
    /// When bodyId is "response", lookups start at data["response"]; otherwise they start at the
    /// root. A missing slot yields a new JsonData with no type.
    /// </summary>
    private static JsonData getResponseBody(JsonData data, string parentId, string childId, string bodyId = "")
    {
        var responseObj = bodyId == "response" ? data[bodyId] : data;

        if (!string.IsNullOrEmpty(parentId))
        {
            if (responseObj[parentId].hasOwnProperty(childId))
            {
                return responseObj[parentId][childId];
            }
            else
            {
                return new JsonData();
            }
        }
        else
        {
            if (responseObj.hasOwnProperty(childId))
            {
                return responseObj[childId];
            }
            else
            {
                return new JsonData();
            }
        }
    }
        
    /// <summary>
    /// Stores whatever string AIModifyHelper.modify builds from the progress data, the current AI
    /// JSON and the zeroPackage flag.
    /// </summary>
    public static void updateAi(JsonData progressJsonData, bool zeroPackage = false)
    {
        PlayerPrefsModifyHelper.SetString(AI_KEY, AIModifyHelper.modify(progressJsonData, getPrefsData(AI_KEY), zeroPackage));
    }

    /// <summary>
    /// Combines the stored progress JSON with the AI response object through ProgressModifyHelper
    /// and returns the result without storing it, so each call recomputes it from the prefs.
    /// </summary>
    public static string getProgress()
    {
        var progressObj = getPrefsData(PROGRESS_KEY);
        var progressJson = Json.ToObject(progressObj);

        var aiRawData = getPrefsData(AI_KEY);
        var fieldsJsonData = Json.ToObject(aiRawData)["response"];

        var modifiedProgress = ProgressModifyHelper.modify(progressJson, fieldsJsonData);
        return modifiedProgress;
    }

    /// <summary>
    /// Merges the caller's data into the stored progress. The helper returns a string, which is
    /// parsed again so that updatePrefs can serialize and store it.
    /// </summary>
    public static void updateProgress(JsonData jsonData)
    {
        var progressObj = getPrefsData(PROGRESS_KEY);
        var progressJson = Json.ToObject(progressObj);
        var modifiedProgress = ProgressModifyHelper.modify(progressJson, jsonData);
        updatePrefs(PROGRESS_KEY, Json.ToObject(modifiedProgress));
    }

    #endregion

    /// <summary>
    /// Reads response.u.bo and joins the ToString of each element that toArray yields, separated by
    /// commas; if it yields 1008 and 1011, the result is "1008,1011". A missing field gives an
    /// empty string.
    /// </summary>
    public static string getOneTimeOffersIds()
    {
        // getDataByKey returns null when the field is missing, and the cast passes that null
        // through.
        var oftBuyedObj = (JsonData)getDataByKey("u", "bo");

        var oftIts = string.Empty;
        if (oftBuyedObj != null)
        {
            var idArr = oftBuyedObj.toArray();
            var idArrLs = idArr.ToList();
            var strIds = new string[idArrLs.Count];

            for (var i = 0; i < idArrLs.Count; i++)
            {
                strIds[i] = idArrLs[i].ToString();
            }

            oftIts = string.Join(",", strIds.ToArray());
        }

        return oftIts;
    }
}

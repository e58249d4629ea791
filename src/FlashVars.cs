/*
 * Keeps the app's key-value settings as one JSON document with an "init" block of readable values
 * and an optional "auth" block, saved in local prefs under "FV_KEY". The constructor and reset
 * load the saved document, reapply the saved user id, pass it through update and stamp the local
 * time into HTTP_SERVER_UNIXTIME. update replaces the whole document, hands an accepted auth block
 * to LocalDataManager and strips it. getVar and setVar work on the init block. setVar changes
 * memory only, while update and updateHost save the document.
 */
using Engine.Guid;
using Engine.Time;
using LitJson;
using Server;
using UnityEngine;
using utils;
using JsonUtil = externalLib.Json;
using JsonDataAdapter = utils.JsonDataAdapter;

public class FlashVars
{
    public static string REQUEST_URL = "REQUEST_URL";
    public static string STAT_URL = "STAT_URL";
    public static string URL_FOR_LOGGING = "URL_FOR_LOGGING";
    public static string URL_FOR_INSTALLS_DATA_RECEIVE = "URL_FOR_INSTALLS_DATA_RECEIVE";
    public static string DEFAULT_AVATAR_URL = "defaultAvatarUrl";

    public static string USER_ID = "USER_ID";
    public static string SOCIAL_USER_ID = "SOCIAL_USER_ID";

    public static string AUTH_KEY = "AUTH_KEY";
    public static string SESSION = "SESSION";
    public static string SIGNATURE = "SIGNATURE";
    public static string REDIRECT_URI = "REDIRECT_URI";

    public static string TEST_MODE = "TEST_MODE";

    public static string APP_ID = "APP_ID";

    public static string GROUP_ID = "GROUP_ID";
    public static string GROUP_LINK = "GROUP_LINK";

    public static string SOCIAL_NETWORK = "SOCIAL_NETWORK";

    public static string IS_REGISTER = "IS_REGISTER";

    public static string HTTP_SERVER_UNIXTIME = "HTTP_SERVER_UNIXTIME";

    public static string REPORT_ERROR_LINKE = "REPORT_ERROR_LINK";

    public static string GAME_GUIDE = "GAME_GUID";

    public static string CURRENT_TIME = "CURRENT_TIME";

    public static string CURRENT_TIMESTAMP = "CURRENT_TIMESTAMP";

    public static string VERSION_OFFERS = "VERSION_OFFERS";

    public static string SECONDS_TO_MARGE_PROGRESS = "SECONDS_TO_MARGE_PROGRESS";

    public static string MERGE_AFTER_LVL_END = "MERGE_AFTER_LVL_END";

    public static string ACTIVE_CLIENT_VERSION = "ACTIVE_CLIENT_VERSION";
    
    public static string OWNER_ID = "OWNER_ID";

    /// <summary>
    /// These prefs keys live outside the JSON document, so the user and owner ids outlast a
    /// document replaced by update.
    /// </summary>
    private const string KEY_USER_ID = "FV_KEY_USER_ID";
    private const string KEY_OWNER_ID = "FV_KEY_OWNER_ID";
    private const string DL_KEY = "dl";
    public const string KEY_FB_REWARD_CAN_BE_RECEIVED = "KEY_FB_REWARD_CAN_BE_RECEIVED";

    public static string BLOCK__INIT = "init";
    public static string BLOCK__AUTH = "auth";
    
    private LitJson.JsonData _flashVars;

    private readonly ITime _time;
    private readonly IUserGuidProvider _userGuidProvider;
    
    public FlashVars(ITime time, IUserGuidProvider userGuidProvider)
    {
        _time = time;
        _userGuidProvider = userGuidProvider;
        init();
    }

    public void reset()
    {
        // Only the owner id is cleared; the saved user id stays and is reapplied by init.
        PlayerPrefsModifyHelper.DeleteKey(KEY_OWNER_ID);
        init();
    }

    private void init()
    {
        var fvString = LocalDataManager.getPrefsData("FV_KEY");
        Debug.Log("----------------------FLASHVARS----------------------------");
        Debug.Log("FLASHVARS length: " + (fvString == null ? 0 : fvString.Length));
        Debug.Log("-----------------------------------------------------------");
        var fvData = JsonUtil.ToObject(fvString);
        // The saved user id overrides whatever the stored document holds, for both USER_ID and
        // SOCIAL_USER_ID.
        restoreUserId(fvData);
        update(fvData);
        // Must run after update, because update replaces _flashVars. The value comes from the
        // local clock, not from a server.
        initDefaultServerTime();
    }

    private void restoreUserId(LitJson.JsonData fvData)
    {
        var userId = PlayerPrefsModifyHelper.GetString(KEY_USER_ID);
        if (!string.IsNullOrEmpty(userId))
        {
            fvData[BLOCK__INIT][USER_ID] = userId;
            fvData[BLOCK__INIT][SOCIAL_USER_ID] = userId;
        }
    }

    private void initDefaultServerTime()
    {
        Debug.Log(" HTTP_SERVER_UNIXTIME " + _time.unixTimeStamp());
        _flashVars[BLOCK__INIT]["HTTP_SERVER_UNIXTIME"] = _time.unixTimeStamp();
    }

    public bool update(LitJson.JsonData responce)
    {
        if (_flashVars != null)
        {
            // The old document is emptied in place, so any other holder of a reference to it sees
            // it empty.
            _flashVars.Clear();
        }

        string fvString = responce.ToJson();
        _flashVars = JsonUtil.ToObject(fvString);
        
        var hasAuthBlock = JsonDataAdapter.hasOwnProperty(_flashVars, BLOCK__AUTH);
        var contextOfUpload = LocalDataManager.getDataByKey("p", "c");
        var intcontextOfUpload = 0;
        var intcontext = 0;
        // int.Parse throws if the stored value is not an integer.
        intcontextOfUpload = int.Parse(contextOfUpload.ToString());
        if (hasAuthBlock)
        {
            intcontext = JsonDataAdapter.hasOwnProperty(_flashVars[BLOCK__AUTH], "c")
                ? (int)_flashVars[BLOCK__AUTH]["c"]
                : 0;
        }
        
        // The auth block is applied only when the stored counter is not above the block's "c"
        // value, which counts as 0 when absent. A stored 3 with c = 5 applies it, while a stored 6
        // leaves the block in the saved document.
        if (hasAuthBlock && intcontextOfUpload <= intcontext)
        {
            LocalDataManager.updateAi(_flashVars[BLOCK__AUTH], true);
            saveFbRewardPossibility(_flashVars);
            JsonDataAdapter.removeProperty(_flashVars, BLOCK__AUTH);
        }
        
        LocalDataManager.updatePrefs("FV_KEY", _flashVars);
        // True whenever an auth block arrived, whether or not it was applied.
        return hasAuthBlock;
    }

    private void saveFbRewardPossibility(LitJson.JsonData fvData)
    {
        // With no DL_KEY entry the reward counts as receivable; otherwise the nested "s" flag
        // decides, stored as 1 or 0.
        var canBeReceived =
            JsonDataAdapter.hasOwnProperty(fvData[BLOCK__AUTH], DL_KEY)
                ? (bool)fvData["auth"][DL_KEY]["s"]
                : true;

        PlayerPrefsModifyHelper.SetInt(KEY_FB_REWARD_CAN_BE_RECEIVED, canBeReceived ? 1 : 0);
    }

    public object getVar(string key, object defaultValue = null)
    {
        // The init block is checked first. A missing OWNER_ID falls back to prefs with "" as the
        // default, and any other missing key returns defaultValue.
        if (JsonDataAdapter.hasOwnProperty(_flashVars[BLOCK__INIT], key))
        {
            return _flashVars[BLOCK__INIT][key];
        }

        if (key == OWNER_ID)
        {
            return PlayerPrefsModifyHelper.GetString(KEY_OWNER_ID, "");
        }

        return defaultValue;
    }

    public void setVar(string key, object value)
    {
        LitJson.JsonData block = _flashVars[BLOCK__INIT];
        // value must not be null. Ints stay numeric, and any other type is cast to string, which
        // throws for non-strings.
        if (value.GetType() == typeof(int))
        {
            block[key] = (int)value;
        }
        else
        {
            block[key] = (string)value;
        }

        _flashVars[BLOCK__INIT] = block;
        if (key == USER_ID)
        {
            var newUserId = (string)value;
            // An empty id or the local guid never becomes the owner. The first other id is stored
            // as the owner, and later ones leave it unchanged.
            if (string.IsNullOrEmpty(newUserId) || newUserId == _userGuidProvider.getGuid())
            {
                Debug.Log("SET_USER_ID: newUserId is local: " + newUserId);
            }
            else
            {
                var ownerId = PlayerPrefsModifyHelper.GetString(KEY_OWNER_ID);
                if (string.IsNullOrEmpty(ownerId))
                {
                    Debug.Log("SET_USER_ID: no ownerId. set ownerId = " + newUserId);
                    PlayerPrefsModifyHelper.SetString(KEY_OWNER_ID, newUserId);
                }
                else
                {
                    Debug.LogFormat("SET_USER_ID: have ownerId={0}, newId={1}", ownerId, newUserId);
                }
            }

            // Runs for every USER_ID write, including empty ones, which restoreUserId later
            // ignores.
            PlayerPrefsModifyHelper.SetString(KEY_USER_ID, newUserId);
        }
    }

    public void updateHost(string hostUrl)
    {
        Debug.Log("HOST_UPDATED: " + hostUrl);
        // REQUEST_URL, STAT_URL and URL_FOR_LOGGING must be present, since ToString is called on
        // each. The old host is swapped as a substring: with old host H1 and new host H2, a
        // STAT_URL of H1/stat becomes H2/stat.
        var oldHostUrl = getVar(REQUEST_URL).ToString();
        setVar(REQUEST_URL, hostUrl);
        setVar(STAT_URL, getVar(STAT_URL).ToString().Replace(oldHostUrl, hostUrl));
        setVar(URL_FOR_LOGGING, getVar(URL_FOR_LOGGING).ToString().Replace(oldHostUrl, hostUrl));
        LocalDataManager.updatePrefs("FV_KEY", _flashVars);
    }
}

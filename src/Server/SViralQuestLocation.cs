/*
 * Tracks the viral quest for the local server in two shapes. The server view in questData holds
 * flags, an invite count and a list of passed levels; the client view holds g, w, s, r and
 * max-and-have pairs, and it is the shape the user record stores. The constructor loads the stored
 * client view and converts it to the server view. getData first runs isComplete, which fills
 * missing fields and moves the quest to complete status once every condition holds, and then
 * builds the client view. passLevel and postOnWall change questData and save the converted client
 * view after each change.
 */
using app;
using LitJson;
using System;
using UnityEngine;
using utils;

namespace Server
{
    public class SViralQuestLocation
    {
        private const string REWARD_MONEY = "money";

        public const int MAX_NEED_FRIENDS = 3;
        public const int MAX_NEED_LEVELS = 15;
        public static int SET_ALL_NEED_LEVELS_AFTER = 286;
        public static int SHOW_AFTER_LEVEL = 17;
        
        /// <summary>
        /// Set in the constructor when the stored status is above the start status; it makes
        /// isComplete and passLevel return true at once.
        /// </summary>
        private bool questPass;
        private JsonData questData;

        /// <summary>
        /// Cached level at or above SHOW_AFTER_LEVEL, taken from levelIsAccess; -1 means nothing is
        /// cached yet.
        /// </summary>
        private int lastPassLevel = -1;

        public SViralQuestLocation()
        {
            questData = new JsonData();
            questData.SetJsonType(JsonType.Object);

            JsonData currentQuest = LocalServer.instance.user.getViralQuest();
            
            // An array, or nothing stored, leaves questData as an empty object.
            if (currentQuest != null && !currentQuest.IsArray)
                questData = convertToServerView(currentQuest);

            // Only an empty quest primes lastPassLevel here; a non-empty one leaves it at -1 until
            // levelIsAccess runs.
            if (questData == null || questData.Count == 0)
            {
                checkLastPassLevel();    
            }
            else if (JsonDataAdapter.hasOwnProperty(questData, SBaseUser.FIELD_VIRAL_STATUS)
                && (int)questData[SBaseUser.FIELD_VIRAL_STATUS] > SBaseUser.FIELD_VIRAL_STATUS_START)
            {
                questPass = true;
            }
        }

        public void passEnterInGroup()
        {
            enterInGroup(1);
        }

        public void enterInGroup(int flag)
        {
        }
        
        public void postOnWall(int postId)
        {
            UnityEngine.Debug.Log("SViralQuestLocation  postOnWall > ");
            // Only postId 1 sets the wall-post flag to true; any other value sets it to false, and
            // the change is saved at once.
            questData[SBaseUser.FIELD_VIRAL_WALL_POST] = (postId == 1);
            LocalServer.instance.user.setViralQuest(convertToClientView(questData));
        }

        public JsonData getData()
        {
            JsonData res = new JsonData();
            res.SetJsonType(JsonType.Object);

            // Runs first for its side effects: it adds missing fields and can switch the status to
            // complete before the view is built.
            isComplete();

            if(questData != null
                && JsonDataAdapter.hasOwnProperty(questData, SBaseUser.FIELD_VIRAL_STATUS) 
                && (int) questData[SBaseUser.FIELD_VIRAL_STATUS] == SBaseUser.FIELD_VIRAL_STATUS_REWARD_GET)
            {
                // Once the reward is taken, questData itself is returned rather than a copy, so
                // setting s here also writes into questData.
                res = questData;
                res["s"] = (int)questData[SBaseUser.FIELD_VIRAL_STATUS];
                return res;
            }

            if (questData != null)
            {
                // Status == 0 || Status == 1	— it can tell us that player is currently doing a quest.
                res["g"] = 1;
                res["w"] = bool.Parse(questData[SBaseUser.FIELD_VIRAL_WALL_POST].ToString());
                
                res["i"] = new JsonData();
                res["i"]["m"] = MAX_NEED_FRIENDS;
                res["i"]["h"] = questData[SBaseUser.FIELD_VIRAL_INVITE_FRIENDS];
                
                res["l"] = new JsonData();
                res["l"]["m"] = MAX_NEED_LEVELS;
                // h is the number of recorded levels, not their ids; for example, [17, 18, 19]
                // gives 3 of 15.
                res["l"]["h"] = questData[SBaseUser.FIELD_VIRAL_LEVEL_PASS].Count;
                res["s"] = (int) questData[SBaseUser.FIELD_VIRAL_STATUS];
                
                // Player completed the quest, but didn’t get reward
                if (JsonDataAdapter.hasOwnProperty(questData, SBaseUser.FIELD_VIRAL_STATUS)
                    && (int)questData[SBaseUser.FIELD_VIRAL_STATUS] == SBaseUser.FIELD_VIRAL_STATUS_COMPLETE)
                {
                    res["r"] = getReward();
                }
            }
            return res != null && res.Count != 0 ? res :  null;
        }

        public string getReward()
        {
            // Returns text rather than a JsonData object, with a single-quoted key, so r carries
            // the string { 'money': 10}.
            return "{ '" + REWARD_MONEY + "': " + "10}";
        }

        /*
        * Quest complete after:
        * 1) Вступить в группу
        * 2) Пригласить 3 друзей
        * 3) Совершить публикацию на стене
        * 4) пройти 15 уровней после 17-го
        */

        public bool isComplete()
        {
            // A passed quest counts as complete without any check or save.
            if (questPass)
                return true;

            if(questData != null && !JsonDataAdapter.hasOwnProperty(questData, SBaseUser.FIELD_VIRAL_STATUS))
            {
                // A missing status means the quest has no fields yet, so all missing fields get
                // defaults and are saved before the checks below read them.
                initFields();
                LocalServer.instance.user.setViralQuest(convertToClientView(questData));
            }

            if (questData != null)
            {
                int groupConnect = 0;

                // The group flag may be stored as a bool or as a number, so both forms are turned
                // into 0 or 1.
                if (questData[SBaseUser.FIELD_VIRAL_GROUP_CONNECT].IsBoolean)
                {
                    groupConnect = (bool)questData[SBaseUser.FIELD_VIRAL_GROUP_CONNECT] ? 1 : 0;
                }
                else
                {
                    groupConnect = (int)questData[SBaseUser.FIELD_VIRAL_GROUP_CONNECT];
                }

                var statusPlaying = ((JsonDataAdapter.hasOwnProperty(questData, SBaseUser.FIELD_VIRAL_STATUS) &&
                                     (int) questData[SBaseUser.FIELD_VIRAL_STATUS] ==
                                     SBaseUser.FIELD_VIRAL_STATUS_START) ||
                                     !JsonDataAdapter.hasOwnProperty(questData, SBaseUser.FIELD_VIRAL_STATUS));

                // All four conditions must hold together: group 1, wall post true, at least 3
                // invites and at least 15 passed levels. For example, 3 invites with 14 levels
                // still returns false.
                if (statusPlaying && groupConnect == 1
                    && bool.Parse(questData[SBaseUser.FIELD_VIRAL_WALL_POST].ToString())
                    && (int)questData[SBaseUser.FIELD_VIRAL_INVITE_FRIENDS] >= MAX_NEED_FRIENDS
                    && questData[SBaseUser.FIELD_VIRAL_LEVEL_PASS].Count >= MAX_NEED_LEVELS
                    )
                {
                    // Stamps the server time when completion is reached and saves the new status
                    // at once.
                    questData[SBaseUser.FIELD_VIRAL_STATUS_TIME] = Game.instance.serverTime;
                    questData[SBaseUser.FIELD_VIRAL_STATUS] = SBaseUser.FIELD_VIRAL_STATUS_COMPLETE;

                    LocalServer.instance.user.setViralQuest(convertToClientView(questData));

                    return true;
                }
            }

            return false;
        }

        public void initFields()
        {
            // Each default is written only when its field is missing, so existing progress is
            // kept.
            if(!JsonDataAdapter.hasOwnProperty(questData, SBaseUser.FIELD_VIRAL_STATUS_TIME))
                questData[SBaseUser.FIELD_VIRAL_STATUS_TIME] = Game.instance.serverTime;

            if (!JsonDataAdapter.hasOwnProperty(questData, SBaseUser.FIELD_VIRAL_STATUS))
                questData[SBaseUser.FIELD_VIRAL_STATUS] = SBaseUser.FIELD_VIRAL_STATUS_START;

            if (!JsonDataAdapter.hasOwnProperty(questData, SBaseUser.FIELD_VIRAL_GROUP_CONNECT))
                questData[SBaseUser.FIELD_VIRAL_GROUP_CONNECT] = false;

            if (!JsonDataAdapter.hasOwnProperty(questData, SBaseUser.FIELD_VIRAL_WALL_POST))
                questData[SBaseUser.FIELD_VIRAL_WALL_POST] = false;

            if (!JsonDataAdapter.hasOwnProperty(questData, SBaseUser.FIELD_VIRAL_INVITE_FRIENDS))
                questData[SBaseUser.FIELD_VIRAL_INVITE_FRIENDS] = 0;

            if (!JsonDataAdapter.hasOwnProperty(questData,SBaseUser.FIELD_VIRAL_LEVEL_PASS))
            {
                questData[SBaseUser.FIELD_VIRAL_LEVEL_PASS]= new JsonData();
                questData[SBaseUser.FIELD_VIRAL_LEVEL_PASS].SetJsonType(JsonType.Array);
            }
        }

        public void checkLastPassLevel()
        {
            lastPassLevel = levelIsAccess();
        }

        public bool passLevel(int levelId, int lastOpenLevel)
        {
            if (questPass)
                return true;

            // Levels are not recorded until levelIsAccess yields a level at or above
            // SHOW_AFTER_LEVEL. That result is cached, so later calls ignore lastOpenLevel.
            if (levelIsAccess(lastOpenLevel) == -1)
                return false;

            if(JsonDataAdapter.hasOwnProperty(questData, "l") == true)
            {
                var count = questData[SBaseUser.FIELD_VIRAL_LEVEL_PASS].Count;
                var includes = false;
                // Duplicates are found by parsing the text of each entry as an int; int.Parse
                // throws on a non-numeric entry.
                foreach (var levels in questData[SBaseUser.FIELD_VIRAL_LEVEL_PASS])
                {
                    if (int.Parse(levels.ToString()) == levelId)
                    {
                        includes = true;
                        break;
                    }
                }

                // A new level is added only while fewer than 15 are stored. With [17, 18], passing
                // 18 changes nothing, and passing 19 gives [17, 18, 19].
                if (count < MAX_NEED_LEVELS && !includes)
                    questData["l"].Add(levelId);
            }
            else
            {
                questData["l"] = new JsonData();
                questData["l"].SetJsonType(JsonType.Array);
                questData["l"].Add(levelId);
            }

            // Saved every time, even when nothing was added.
            LocalServer.instance.user.setViralQuest(convertToClientView(questData));
            return true;
        }
        
        private JsonData convertToClientView(JsonData jsonData)
        {
            JsonData res = new JsonData();
            res.SetJsonType(JsonType.Object);

            if (JsonDataAdapter.hasOwnProperty(jsonData, SBaseUser.FIELD_VIRAL_STATUS)
                && (int) jsonData[SBaseUser.FIELD_VIRAL_STATUS] == SBaseUser.FIELD_VIRAL_STATUS_REWARD_GET)
            {
                //reward is got!
                res = jsonData;
                // In the reward case the given object itself is returned with s overwritten to 1,
                // so the caller's object changes too.
                res["s"] = 1;
            }
            else
            {
                if (JsonDataAdapter.hasOwnProperty(jsonData, SBaseUser.FIELD_VIRAL_GROUP_CONNECT))
                    res["g"] = true;

                if (JsonDataAdapter.hasOwnProperty(jsonData, SBaseUser.FIELD_VIRAL_WALL_POST))
                    res["w"] = bool.Parse(jsonData[SBaseUser.FIELD_VIRAL_WALL_POST].ToString());

                if (JsonDataAdapter.hasOwnProperty(jsonData, SBaseUser.FIELD_VIRAL_INVITE_FRIENDS))
                {
                    res["i"] = new JsonData();
                    res["i"]["m"] = MAX_NEED_FRIENDS;
                    res["i"]["h"] = jsonData[SBaseUser.FIELD_VIRAL_INVITE_FRIENDS];
                }

                if (JsonDataAdapter.hasOwnProperty(jsonData, SBaseUser.FIELD_VIRAL_LEVEL_PASS))
                {
                    res["l"] = new JsonData();
                    res["l"]["m"] = MAX_NEED_LEVELS;
                    // The client view keeps only the count of passed levels, not the list.
                    res["l"]["h"] = jsonData[SBaseUser.FIELD_VIRAL_LEVEL_PASS].Count;
                }

                if (JsonDataAdapter.hasOwnProperty(jsonData, SBaseUser.FIELD_VIRAL_STATUS))
                    res["s"] = (int) jsonData[SBaseUser.FIELD_VIRAL_STATUS];

                if (JsonDataAdapter.hasOwnProperty(jsonData, SBaseUser.FIELD_VIRAL_STATUS)
                    && (int) jsonData[SBaseUser.FIELD_VIRAL_STATUS] == SBaseUser.FIELD_VIRAL_STATUS_COMPLETE)
                {
                    // Player completed the quest, but didn’t get reward
                    res["r"] = getReward();
                }
            }
            return res;
        }

        private JsonData convertToServerView(JsonData jsonData)
        {
            JsonData res = new JsonData();
            res.SetJsonType(JsonType.Object);

            if (JsonDataAdapter.hasOwnProperty(jsonData, SBaseUser.FIELD_VIRAL_GROUP_CONNECT))
                res["g"] = 1;

            if (JsonDataAdapter.hasOwnProperty(jsonData, SBaseUser.FIELD_VIRAL_WALL_POST))
            {
                if (jsonData[SBaseUser.FIELD_VIRAL_WALL_POST].IsBoolean)
                {
                    res["w"] = (bool) jsonData[SBaseUser.FIELD_VIRAL_WALL_POST];
                }
                else
                {
                    // A wall-post value that is not a bool is read as a number, where 1 means
                    // true; other text makes int.Parse throw.
                    res["w"] = int.Parse(jsonData[SBaseUser.FIELD_VIRAL_WALL_POST].ToString()) == 1;
                }
            }
                
            if (JsonDataAdapter.hasOwnProperty(jsonData, SBaseUser.FIELD_VIRAL_INVITE_FRIENDS))
                res[SBaseUser.FIELD_VIRAL_INVITE_FRIENDS] = (int) jsonData[SBaseUser.FIELD_VIRAL_INVITE_FRIENDS]["h"];

            if (JsonDataAdapter.hasOwnProperty(jsonData, SBaseUser.FIELD_VIRAL_LEVEL_PASS))
            {
                res[SBaseUser.FIELD_VIRAL_LEVEL_PASS] = new JsonData();
                res[SBaseUser.FIELD_VIRAL_LEVEL_PASS].SetJsonType(JsonType.Array);

                // The level list is rebuilt from the level stored under p/c in LocalDataManager,
                // not from the stored count. It runs from SHOW_AFTER_LEVEL upward and holds at
                // most 15 levels: a stored level of 20 gives 17 to 20, and 40 gives 17 to 31.
                var progressData = int.Parse(LocalDataManager.getDataByKey("p", "c").ToString());
                for (var i = SHOW_AFTER_LEVEL; i <= progressData; i++)
                {
                    var count = res[SBaseUser.FIELD_VIRAL_LEVEL_PASS].Count;
                    if (count < MAX_NEED_LEVELS)
                        res[SBaseUser.FIELD_VIRAL_LEVEL_PASS].Add(i);
                    else
                        break;
                }
            }
            
            if (JsonDataAdapter.hasOwnProperty(jsonData, SBaseUser.FIELD_VIRAL_STATUS))
                res["s"] = (int) jsonData[SBaseUser.FIELD_VIRAL_STATUS];

            return res;
        }

        public int levelIsAccess(int lastOpenLevel = -1)
        {
            // Only the first qualifying value is cached; once it is set, both the argument and the
            // current progress are ignored.
            if (lastPassLevel == -1)
            {
                // The default of -1 means the level is taken from the progress manager.
                if (lastOpenLevel == -1)
                    lastOpenLevel = LocalServer.instance.progress.getLastLevel();

                // Below SHOW_AFTER_LEVEL nothing is cached and -1 is returned. For example, last
                // level 10 gives -1, while last level 20 caches and returns 20.
                if (lastOpenLevel < SHOW_AFTER_LEVEL)
                    return -1;

                lastPassLevel = lastOpenLevel;
            }

            return lastPassLevel;
        }
    }
}

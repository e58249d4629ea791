/*
 * Declares the serializable shapes of local server JSON responses, with each field named after its
 * short response key. The wrapper classes carry a payload and a status; the others describe the
 * user, list and quest sections that the local server code builds and reads.
 */
using System;
using System.Collections.Generic;

namespace Server
{
    /*
     * 	{“response”: {
	        “s”: 	0,            <-- status
	        “u”: {                <-- userdata section
		        “e”: 	10251,        <-- energy
		        “et”: 	1410249758    <-- time of next restore e
	        }    
        },
        “status”: 1}
    */
    [Serializable]
    public class WrapperResponse
    {
        public object response;
    }

    [Serializable]
    public class WrapperWithStatusResponse : WrapperResponse
    {
        /// <summary>
        /// Status defaults to the string "1", the same text value that SViralQuestController puts
        /// under status.
        /// </summary>
        public string status = "1";
    }

    [Serializable]
    public class OkResponce
    {
        public string status = "1";
    }

    [Serializable]
    public class UserResponce
    {
        public UserBodyResponce u;
    }

    [Serializable]
    public class UserBodyResponce
    {
        public int e;
        public int et;
    }

    [Serializable]
    public class MResponce
    {
        public List<MBodyResponce> m;
    }

    [Serializable]
    public class MBodyResponce
    {
        public int i;
        public int g;
        public int s;
    }

    [Serializable]
    public class ChestsListResponce
    {
        public List<ChestBodyResponce> ce;
    }

    [Serializable]
    public class ChestBodyResponce
    {
        public int i;
        public int t;
        public int s;
    }

    [Serializable]
    public class AAListResponce
    {
        public List<AABodyResponce> aa;
    }

    [Serializable]
    public class AABodyResponce
    {
        public int le;
        public int ls;
        public int time;
    }

    [Serializable]
    public class ItemBodyResponce
    {
        public int c;
    }

    [Serializable]
    public class ChiefHelpListResponce
    {
        public List<ChiefHelpBodyResponce> ch;
    }

    [Serializable]
    public class ChiefHelpBodyResponce
    {
        public int i;
        public int s;
    }

    [Serializable]
    public class ViralQuestObjectResponce
    {
        public ViralQuestBodyResponce vq;
    }

    /// <summary>
    /// Mirrors the quest object built by SViralQuestLocation.getData: g, w and s, r holding the
    /// reward text from getReward, and l and i as max-and-have pairs.
    /// </summary>
    [Serializable]
    public class ViralQuestBodyResponce
    {
        public int g;
        public bool w;
        public int s;
        public int st;
        public string r;
        public ViralQuestPassLevelBodyResponce l;
        public ViralQuestPassLevelBodyResponce i;
    }

    [Serializable]
    public class ViralQuestPassLevelBodyResponce
    {
        /// <summary>
        /// m is the required amount and h the amount reached. getData fills i with MAX_NEED_FRIENDS
        /// and the invite count, and l with MAX_NEED_LEVELS and the number of passed levels.
        /// </summary>
        public int m;
        public int h;
    }

    [Serializable]
    public class LevelCompleteBodyResponce
    {
        public int s;
        public UserBodyResponce u;
        public ViralQuestBodyResponce vq;
        /// <summary>
        /// aa and of stay untyped JsonData, so their contents are read node by node.
        /// </summary>
        public LitJson.JsonData aa;
        public LitJson.JsonData of;
    }

    [Serializable]
    public class TaskBodyResponce
    {
        public int s;
        public int c;
    }
}

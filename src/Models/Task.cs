/*
 * Holds one task's fixed values read from its XML node and the player's progress from optional
 * server JSON. Without server data, progress stays 0 and the reward counts as not received.
 */
using System.Xml;
using LitJson;
using utils;

namespace Models
{
    public class Task
    {
		public readonly int      id;
		public readonly XmlNode  xml;

		public readonly int      mapId;
		public readonly int      need;
		public readonly int      reward;
		public readonly string   needType;
		public readonly string   pic;

		public int  progress;
		public bool isReceivedReward;

		public Task(int taskId, int mapId, XmlNode xmlData, JsonData serverData)
		{
			id           = taskId;
			this.mapId   = mapId;
			xml          = xmlData;

			need         = xml.attrAsInt("need", false);
			reward       = xml.attrAsInt("reward", false);
			needType     = xml.attrAsString("needType");
			pic          = xml.attrAsString("pic");

			if(serverData != null)
			{
				// "c" may arrive as a string or a number; both end up as an int.
				progress         = serverData["c"].IsString ? int.Parse(serverData["c"].ToString()) : (int)serverData["c"];

				isReceivedReward = (int)serverData["s"] != 0;
			}
		}

        public bool complete => progress >= need;
    }
}

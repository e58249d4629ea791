/*
 * Builds model data from server JSON and game XML: a count taken from nested number lists, a
 * bonus-level table keyed by number, and a task list that pairs each XML task with its optional
 * server entry. Each method is static and keeps no state between calls.
 */
using LitJson;

using System;
using System.Collections.Generic;
using System.Collections;
using System.Xml;
using Xmls;
using utils;

namespace Models
{
    public static class MUserParsingHelper
    {
        /// <summary>
        /// Sets unlock to the current object index for each non-zero entry, and to one less at the
        /// first entry whose text is "0", then stops. So [{"14":[1,1,0]}] gives -1, and an empty
        /// array leaves 0. Each entry must also parse as a 64-bit integer.
        /// </summary>
        public static void unlockCountSet(JsonData[] value, out int unlock)
        {
            unlock = 0;
            for (int i = 0; i < value.Length; i++)
            {
                var item = (IDictionary)value[i];
                var items = item.Keys;
                foreach (string itm in items)
                {
                    var ii = (IList)item[itm];
                    for (int j = 0; j < ii.Count; j++)
                    {
                        JsonData o = value[i][itm][j];
                        string ss = o.ToString();
                        long s = Convert.ToInt64(o.ToString());
                        if (ss == "0")
                        {
                            unlock = i - 1;
                            return;
                        }
                        else unlock = i;
                    }

                }
            }
        }

        /// <summary>
        /// Важна строгая типизация, так как приложение может использовать типы и как void* и как конкретные типы в
        /// структурах времени выполнения иначе говоря в процессе работы могут падать ошибки времени выполнения
        /// </summary>
        /// <returns>The bonus levels.</returns>
        public static Dictionary<int, JsonData> parseBonusLevels(JsonData value)
        {
            string levelKey;
            int levelDisplay;

            Dictionary<int, JsonData> dictionary = new Dictionary<int, JsonData>();

            var dictionaryData = (IDictionary)value;
            if (dictionaryData.Count > 0)
            {
                foreach (string key in dictionaryData.Keys)
                {
                    levelKey = key;
                    levelDisplay = getBonusLevelId(levelKey);

                    // Add throws if two keys yield the same number, as "a1" and "b1" would.
                    dictionary.Add(levelDisplay, value[levelKey]);
                }
            }

            return dictionary;
        }

        static int getBonusLevelId(string levelKey)
        {
            // Drops the first character, so "b12" gives 12; a one-character key leaves nothing to
            // parse.
            return int.Parse(levelKey.Substring(1));
        }

		public static List<Task> parseTasks(JsonData data, GameXmlWrapper gameXML)
		{
			List<Task> result = new List<Task>();

			var mapsXml = gameXML["maps"];
			int xmlChildsCount = mapsXml.ChildNodes.Count;
			for(int i = 0, l = xmlChildsCount; i < l; i++)
			{
				var map = mapsXml.ChildNodes[i];
				// The map's position among the maps children is its id, and the string form of
				// that position keys the server data.
				var mapID = i.ToString();

				var taskIdsCsv  = XmlDataAdapter.attrAsString(map["tasks"], "id");
				var taskIds     = taskIdsCsv.Split(',');

				for(int ii = 0, ll = taskIds.Length; ii < ll; ii++)
				{
					var id = taskIds[ii].Trim();

					// Server data is looked up as data[mapID][id], e.g. data["0"]["3"]; when
					// either level is absent, the task gets null.
					var task = new Task(int.Parse(id), i, getTaskXml(id, gameXML),
						data.hasOwnProperty(mapID)
						&& data[mapID].hasOwnProperty(id) ? data[mapID][id] : null);

					result.Add(task);
				}

			}

			return result;
		}

		static XmlNode getTaskXml(string taskId, GameXmlWrapper gameXML)
		{
			var taskNodes = gameXML["tasks"];
			return taskNodes.findChild(x =>
				   {
					   // Compares the trimmed text exactly, so "03" would not find id="3" even
					   // though both parse to 3.
					   return x.attrAsString("id") == taskId;
				   });
		}
	}
}

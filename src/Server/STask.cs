/*
 * Merges incoming task groups into the stored task list and marks single tasks as passed. The list
 * has two levels: group key, then task id, then task data with status field "s" (0 for open, 1 for
 * passed). Both methods read through getTasks and write through setTasks, so each change reaches
 * the prefs at once; save does nothing.
 */
using LitJson;
using System.Collections;
using utils;
using Debug = UnityEngine.Debug;

namespace Server
{
    public class STask : SBaseTask
    {
        private const string FIELD_TYPE = "y";
        private const string FIELD_STATUS = "s";
        private const string FIELD_COUNT = "c";

        private const int FIELD_STATUS_OPEN = 0;
        private const int FIELD_STATUS_PASS = 1;
        
        /**
         * Обновляет данные по групповым раздвижным шторкам. Как ачивментам, так и случайным
         * Objective, Achiev, ActiveAchiev
         */
        public void updateTasks(JsonData tasksList)
        {
            // Null or empty input returns at once, without any write.
            if (tasksList == null || tasksList.Count == 0)
            {
                return;
            }

            var tasks = getTasks();

            if (tasks == null)
            {
                tasks = new JsonData();
                tasks.SetJsonType(JsonType.Object);
            }

            if (tasks != null)
            {
                //ItemGroup
                var keys = ((IDictionary)tasksList).Keys;

                foreach (string key in keys)
                {
                    //pack
                    var item = tasksList[key];

                    //itemData
                    var pKeys = ((IDictionary)item).Keys;

                    foreach (string pKey in pKeys)
                    {
                        var data = item[pKey];
                        // Every incoming task starts open; only a stored status of passed is
                        // carried over.
                        data[FIELD_STATUS] = FIELD_STATUS_OPEN;

                        if (tasks.hasOwnProperty(key))
                        {
                            if (tasks[key].hasOwnProperty(pKey))
                            {
                                if (tasks[key][pKey].hasOwnProperty(FIELD_STATUS) && (int)tasks[key][pKey][FIELD_STATUS] == FIELD_STATUS_PASS)
                                {
                                    // For example, if stored group g1 has task 5 with s 1, an
                                    // incoming g1/5 is written with s 1. Every other field of the
                                    // entry comes from the incoming data.
                                    data[FIELD_STATUS] = FIELD_STATUS_PASS;
                                }

                                // The whole entry is replaced, so stored fields other than the
                                // status are not kept.
                                tasks[key][pKey] = data;
                            }
                            else
                            {
                                tasks[key][pKey] = data;
                            }
                        }
                        else
                        {
                            // A group missing from the stored list is created and gets this task
                            // as its first entry.
                            tasks[key] = new JsonData();
                            tasks[key][pKey] = data;
                        }
                    }
                }
            }

            // Runs with a new task list when getTasks returned null.
            setTasks(tasks);
        }

        /**
         * Засчитывает таск как выполненный
         * taskData, type == Achiev
         */
        public bool setTaskComplete(int _locationId, int _taskId)
        {
            var tasks = getTasks();

            if (tasks != null)
            {
                //ItemGroup
                var keys = ((IDictionary)tasks).Keys;

                foreach (string key in keys)
                {
                    //pack                   
                    var item = tasks[key];
                    //itemData
                    var pKeys = ((IDictionary)item).Keys;
                    foreach (string pKey in pKeys)
                    {
                        if (_taskId.ToString() == pKey)
                        {
                            var data = item[pKey];

                            if ((int)data[FIELD_STATUS] != FIELD_STATUS_PASS)
                            {
                                data[FIELD_STATUS] = FIELD_STATUS_PASS;
                                setTasks(tasks);
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Has no body; calling it stores nothing.
        /// </summary>
        public void save()
        {

        }
    }
}

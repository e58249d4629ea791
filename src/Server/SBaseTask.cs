/*
 * The task list is kept under key "t" in LocalServer.instance.properties, with LocalServer.tasks
 * as the source on first read. Every write updates that cache and also stores the list as
 * response.t through LocalDataManager. LocalServer must be initialised, and its "/a/i" route must
 * have run, for a non-null list.
 */
using LitJson;
using System.Collections.Generic;
using Debug = UnityEngine.Debug;

namespace Server
{
    public class SBaseTask : ISTask
    {
        protected const string KEY_TASKS = "t";
        protected const string KEY_TASKS_OLD = "to";

        private Dictionary<string, object> pairs;

        /**
         * Возвращает данные по групповым раздвижным шторкам. Как ачивментам, так и случайным
         * Objective, Achiev, ActiveAchiev
         */
        public JsonData getTasks()
        {
            object taskPar;

            // On the first read the cache is seeded from LocalServer.tasks, which may itself be
            // null.
            LocalServer.instance.properties.TryGetValue(KEY_TASKS, out taskPar);
            if (taskPar == null)
            {
                LocalServer.instance.properties[KEY_TASKS] = LocalServer.instance.tasks != null ? LocalServer.instance.tasks : null;
            }

            return LocalServer.instance.properties[KEY_TASKS] as JsonData;
        }

        /**
         * Отпраляет обновленные данные по групповым раздвижным шторкам.
         * Objective, Achiev
         */
        public void setTasks(JsonData tasks)
        {
            // With an empty parent and a non-empty pair key, modifyLocalData stores this JsonData
            // as response["t"] unchanged.
            LocalServer.instance.properties[KEY_TASKS] = tasks;
            pairs = new Dictionary<string, object>();
            pairs.Add(KEY_TASKS, tasks);
            LocalDataManager.asyncDataUpdate(string.Empty, KEY_TASKS, pairs);
        }
    }
}

/*
 * Logs the raw fields, then reads "l" as an int and "i" as text, both through ToString so strings
 * or numbers are accepted. Both are passed to startAction on a new SBonusLevelController.
 */
using UnityEngine;

namespace Server
{
    public static class BonusLevelStartExecuter
    {

        public static void execute(Engine.Net.URLRequest request, System.Action<object, Engine.Net.URLRequest> onComplete)
        {
            Debug.Log("BonusLevelStartExecuter => incoming params " + request.data);
            SUtils.debugParams(request, "blc");

            int level = int.Parse(request.data["l"].ToString());
            string help = request.data["i"].ToString();

            SBonusLevelController serverController = new SBonusLevelController(request, onComplete);
            serverController.startAction(level, help);
        }
    }
}

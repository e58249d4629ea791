/*
 * Reads "l" and "t" as strings, "g" as a string or number, and "s" as true only when it is 1. It
 * logs them, then hands them, the request and the callback to completeAction on a new
 * SBonusLevelController.
 */
using UnityEngine;

namespace Server
{

    public static class BonusLevelCompleteExecuter
    {

        public static void execute(Engine.Net.URLRequest request, System.Action<object, Engine.Net.URLRequest> onComplete)
        {
            Debug.Log("BonusLevelCompleteExecuter => incoming params " + request.data);
            SUtils.debugParams(request, "blc");

			SBonusLevelController serverController = new SBonusLevelController(request, onComplete);
			serverController.completeAction(int.Parse((string)request.data["l"]), int.Parse(request.data["g"].ToString()), (string)request.data["t"], (int)request.data["s"] == 1);
        }
    }
}

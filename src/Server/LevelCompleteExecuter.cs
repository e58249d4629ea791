/*
 * Passes seven request fields to completeAction on a new SLevelController: "l" parsed from a
 * string, "g" from a string or number, "t" and "a" as strings, "s" and "h" as true only when 1,
 * and "f" as an int.
 */
using UnityEngine;

namespace Server
{


    public static class LevelCompleteExecuter
    {

        public static void execute(Engine.Net.URLRequest request, System.Action<object, Engine.Net.URLRequest> onComplete)
        {
            SUtils.debugParams(request, "lc");

            SLevelController serverController = new SLevelController(request, onComplete);
            serverController.completeAction(int.Parse((string)request.data["l"]), int.Parse(request.data["g"].ToString()), (string)request.data["t"], (string)request.data["a"], (int)request.data["s"] == 1, (int)request.data["h"] == 1, (int)request.data["f"]);
        }
    }
}

/*
 * Logs the raw fields, then calls startAction on a new SLevelController. A fixed 0 and false
 * surround the two request values: "l" parsed as an int and "i" cast to a string.
 */
using UnityEngine;

namespace Server
{

    public static class LevelStartExecuter
    {

        public static void execute(Engine.Net.URLRequest request, System.Action<object, Engine.Net.URLRequest> onComplete)
        {
            Debug.Log("LevelStartExecuter => incoming params " + request.data);

            SUtils.debugParams(request, "ls");

            SLevelController serverController = new SLevelController(request, onComplete);
            serverController.startAction(0, int.Parse(request.data["l"].ToString()), (string)request.data["i"], false);
        }
    }
}

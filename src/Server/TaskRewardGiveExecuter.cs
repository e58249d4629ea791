/*
 * Parses "i" as the task id and "t" as the map id, then calls giveBonusAction on a new
 * SRewardController in that order. Its tag "rg" is TASK_REWARD_GIVE's path without slashes.
 */
namespace Server
{
    public static class TaskRewardGiveExecuter
    {

        public static void execute(Engine.Net.URLRequest request, System.Action<object, Engine.Net.URLRequest> onComplete)
        {
            SUtils.debugParams(request, "rg");

            int taskId = int.Parse(request.data["i"].ToString());
            int mapId  = int.Parse(request.data["t"].ToString());

            SRewardController serverController = new SRewardController(request, onComplete);
            serverController.giveBonusAction(taskId, mapId);
        }
    }
}

/*
 * Parses "i" as an int task id and passes it to giveChiefHelpAction on a new SRewardController
 * holding the request and the callback. Its tag "rh" is GET_CHIEF_REWARD's path without slashes.
 */
namespace Server
{
    public static class GetChiefRewardExecuter
    {
        public static void execute(Engine.Net.URLRequest request, System.Action<object, Engine.Net.URLRequest> onComplete)
        {
            SUtils.debugParams(request, "rh");

            int taskId = int.Parse(request.data["i"].ToString());

            SRewardController serverController = new SRewardController(request, onComplete);
            serverController.giveChiefHelpAction(taskId);
        }
    }
}

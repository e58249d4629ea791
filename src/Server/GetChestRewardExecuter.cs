/*
 * Parses "i" as the chest index, accepting a string or a number, and passes it to giveChestAction
 * on a new SRewardController. int.Parse throws on non-numeric text.
 */
namespace Server
{
    public static class GetChestRewardExecuter
    {
        public static void execute(Engine.Net.URLRequest request, System.Action<object, Engine.Net.URLRequest> onComplete)
        {
            SUtils.debugParams(request, "rc");

            int chestIndex = int.Parse(request.data["i"].ToString());

            SRewardController serverController = new SRewardController(request, onComplete);
            serverController.giveChestAction(chestIndex);
        }
    }
}

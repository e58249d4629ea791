/*
 * Parses "i" as an int and passes it to buyBlockPostAction on a new SLevelController. Its tag "lb"
 * is POST_OPEN's path without slashes.
 */
namespace Server
{
    public static class PostOpenExecuter
    {
        public static void execute(Engine.Net.URLRequest request, System.Action<object, Engine.Net.URLRequest> onComplete)
        {
			SUtils.debugParams(request, "lb");

            int level = int.Parse(request.data["i"].ToString());

			SLevelController serverController = new SLevelController(request, onComplete);
			serverController.buyBlockPostAction(level);
        }
    }
}

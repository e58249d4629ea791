/*
 * Parses "i" as an int and passes it to useItemAction on a new SItemController; the buy handler,
 * by contrast, keeps its id as text.
 */
namespace Server
{
    public static class ItemsUseExecuter
    {
        public static void execute(Engine.Net.URLRequest request, System.Action<object, Engine.Net.URLRequest> onComplete)
        {
            SUtils.debugParams(request, "iu");

            int level = int.Parse(request.data["i"].ToString());

            SItemController serverController = new SItemController(request, onComplete);
            serverController.useItemAction(level);
        }
    }
}

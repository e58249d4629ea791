/*
 * Keeps "i" as text but parses "u" as an int, then calls buyItemAction with both on a new
 * SItemController. Its tag "ib" is ITEMS_BUY's path without slashes.
 */
namespace Server
{
    public static class ItemsBuyExecuter
    {
        public static void execute(Engine.Net.URLRequest request, System.Action<object, Engine.Net.URLRequest> onComplete)
        {
            SUtils.debugParams(request, "ib");

            string id = request.data["i"].ToString();
            int useNow = int.Parse(request.data["u"].ToString());

            SItemController serverController = new SItemController(request, onComplete);
            serverController.buyItemAction(id, useNow);
        }
    }
}

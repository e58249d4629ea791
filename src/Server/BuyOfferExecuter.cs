/*
 * Parses "i" as an int and calls buyAction on a new SOfferController built from the request and
 * the callback. The debug tag "ob" is BUY_SECOND_OFFER's path without its slashes.
 */
namespace Server
{
    public class BuyOfferExecuter
    {
        public BuyOfferExecuter()
        {
        }

        public static void execute(Engine.Net.URLRequest request, System.Action<object, Engine.Net.URLRequest> onComplete)
        {
            SUtils.debugParams(request, "ob");

            int level = int.Parse(request.data["i"].ToString());

            SOfferController serverController = new SOfferController(request, onComplete);
            serverController.buyAction(level);
        }
    }
}

/*
 * Parses "i" as an int and passes it to setActionTimeAction on a new SOverallController built from
 * the request and the callback. Its tag "oi" is OFFER_INIT's path without slashes.
 */
namespace Server
{
    public class OfferInitExecuter
    {
        public OfferInitExecuter()
        {
        }

        public static void execute(Engine.Net.URLRequest request, System.Action<object, Engine.Net.URLRequest> onComplete)
        {
            SUtils.debugParams(request, "oi");

            int time = int.Parse(request.data["i"].ToString());

            SOverallController serverController = new SOverallController(request, onComplete);
            serverController.setActionTimeAction(time);
        }
    }
}

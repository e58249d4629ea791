/*
 * Reads no fields. It builds an SOfferController from the request and the callback and calls
 * getActiveAction. Its tag "oa" is REQUEST_TYPE_OFFER's path without slashes.
 */
namespace Server
{
    public class GetActiveOffersExecuter
    {
        public GetActiveOffersExecuter()
        {
        }

        public static void execute(Engine.Net.URLRequest request, System.Action<object, Engine.Net.URLRequest> onComplete)
        {
            SUtils.debugParams(request, "oa");

            SOfferController serverController = new SOfferController(request, onComplete);
            serverController.getActiveAction();
        }
    }
}

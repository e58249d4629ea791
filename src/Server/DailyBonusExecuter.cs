/*
 * Reads no fields itself. It hands the request and the callback to a new SDailyController and
 * calls receiveAction. Its tag "dr" is DAILY_BONUS's path without slashes.
 */
namespace Server
{
    public class DailyBonusExecuter
    {
        public DailyBonusExecuter()
        {
        }

        public static void execute(Engine.Net.URLRequest request, System.Action<object, Engine.Net.URLRequest> onComplete)
        {
            SUtils.debugParams(request, "dr");

            SDailyController serverController = new SDailyController(request, onComplete);
            serverController.receiveAction();
        }
    }
}

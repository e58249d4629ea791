namespace Server
{
    public class ViralQuestControllerExecuter
    {
        public ViralQuestControllerExecuter()
        {
        }

        /// <summary>
        /// "i" must be a JSON string holding an integer, and a numeric value fails at the cast.
        /// </summary>
        public static void execute(Engine.Net.URLRequest request, System.Action<object, Engine.Net.URLRequest> onComplete)
        {
            SUtils.debugParams(request, "vp");

            SViralQuestController vq = new SViralQuestController(request, onComplete);
            vq.setPostIdAction(int.Parse((string)request.data["i"]));
        }
    }
}

namespace Server
{
    public class ViralQuestControllerExecuter
    {
        public ViralQuestControllerExecuter()
        {
        }

        /// <summary>
        /// "i" is the post id, read through ToString, so a string or a number is accepted.
        /// </summary>
        public static void execute(Engine.Net.URLRequest request, System.Action<object, Engine.Net.URLRequest> onComplete)
        {
            SUtils.debugParams(request, "vp");

            SViralQuestController vq = new SViralQuestController(request, onComplete);
            vq.setPostIdAction(int.Parse(request.data["i"].ToString()));
        }
    }
}

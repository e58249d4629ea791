/*
 * Reads "t" as text through ToString, so a number is accepted too, and passes it to
 * updateTutorialAction on a new SProfileController. Its tag "pt" is TUTORIAL_UPDATE's path without
 * slashes.
 */
namespace Server
{
    public class TutorialUpdateExecuter
    {
        public TutorialUpdateExecuter()
        {
        }

        public static void execute(Engine.Net.URLRequest request, System.Action<object, Engine.Net.URLRequest> onComplete)
        {
            SUtils.debugParams(request, "pt");

            string value = request.data["t"].ToString();

            SProfileController sub = new SProfileController(request, onComplete);
            sub.updateTutorialAction(value);
        }
    }

}

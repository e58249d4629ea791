/*
 * Passes "i" as unparsed text to openAction on a new SItemController. Its tag "io" is
 * SAVE_FAKE_OPENING's path without slashes.
 */
namespace Server
{
	public class SaveFakeOpeningExecuter
	{
		public SaveFakeOpeningExecuter()
		{
		}

		public static void execute(Engine.Net.URLRequest request, System.Action<object, Engine.Net.URLRequest> onComplete)
		{
			SUtils.debugParams(request, "io");

			var serverController = new SItemController(request, onComplete);
			serverController.openAction(request.data["i"].ToString());
		}
	}
}

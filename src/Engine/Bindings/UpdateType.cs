/// <summary>
/// If set listenField, subscribe from the PropertyChange notification and run SetTextCommand. Otherwise - run the commnad only once (on Start).
/// </summary>
namespace Engine.Bindings
{
	public enum UpdateType
	{
		/// <summary>
		/// start runs the text command once; listenField runs it again on every change
		/// notification.
		/// </summary>
		start,
		listenField
	}
}

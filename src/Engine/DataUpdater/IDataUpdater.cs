/*
 * Declares an updater that is given a server URL and runs update as an AsyncProcess. It exposes as
 * read-only properties the logs and installs URLs, tester accounts, active client version,
 * signature key, success flag and reward, and resetReward acts on that reward.
 */
namespace Engine.DataUpdater
{
	public interface IDataUpdater
	{
		/// <summary>
		/// Usually called from Awake()
		/// </summary>
		/// <param name="serverUrl"></param>
		void setServerUrl(string serverUrl);

		AsyncProcess update();
		
		void restoreAll();

		string logsUrl { get; }

		string installsUrl { get; }

		string[] testerAccounts { get; }

		string activeClientVersion { get; }

		string signatureKey { get; }

		bool succeeded { get; }

		object userReward { get; }

		void resetReward();
	}
}

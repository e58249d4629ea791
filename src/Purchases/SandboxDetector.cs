/*
 * Declares a sandbox check on a receipt string, plus a tester-account list.
 */
namespace Purchases
{
	public interface SandboxDetector
	{
		bool isSnadbox (string receipt);

		void setTesterAccount (string[] accounts);

		void addTesterAccount (string account);
	}
}

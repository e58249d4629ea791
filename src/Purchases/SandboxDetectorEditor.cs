/*
 * Reports every receipt as sandbox and ignores tester accounts.
 */
using Purchases;

namespace Purchases
{
    public class SandboxDetectorEditor : SandboxDetector
    {
        public bool isSnadbox(string receipt)
        {
            return true;
        }

        public void setTesterAccount(string[] accounts)
        {
        }

        public void addTesterAccount(string account)
        {
        }
    }
}

/*
 * Declares an ad service with a single show call.
 */
using Engine.Net;

namespace advertising
{
    public interface IAdsManager
    {
        void show();
    }
}

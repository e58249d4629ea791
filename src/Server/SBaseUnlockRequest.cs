/*
 * An implementation of ISUnlockRequest that adds no members.
 */
namespace Server
{
    public class SBaseUnlockRequest : ISUnlockRequest
    {
    }
}

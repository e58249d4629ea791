/*
 * Holds fixed status and place codes for unlock requests, with three unlock places at most.
 */
namespace Server
{
  public class SUnlockRequest : SBaseUnlockRequest
  {
    public const int STATUS_UNLOCK_RECEIVE = 0;
    public const int STATUS_UNLOCK_SEND = 1;

    public const int UNLOCK_PLACE_DEFAULT = 0;
    public const int UNLOCK_PLACE_BUY = 1;

    public const int MAX_UNLOCK_PLACES = 3;

    public SUnlockRequest()
      : base()
    {
    }
  }
}

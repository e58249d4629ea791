namespace Server
{
    /// <summary>
    /// Unlock request of the local server; it declares no members.
    /// </summary>
    public interface ISUnlockRequest
    {
    }
}

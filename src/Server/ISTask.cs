namespace Server
{
    /// <summary>
    /// Storage of the player's tasks on the local server.
    /// </summary>
    public interface ISTask
    {
    }
}

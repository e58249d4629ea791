namespace Social
{
    /// <summary>
    /// The base social network as bound in the project context; its calls are those of
    /// ISocialNetwork, which BaseSocialNetwork also implements.
    /// </summary>
    public interface IBaseSocialNetwork
    {
    }
}

/// <summary>
/// Types of the gifts sent to friends, as the server records them in "t".
/// </summary>
public enum GiftType
{
    ADD_GOLD_COUNT_TO_FRIEND = 7
}

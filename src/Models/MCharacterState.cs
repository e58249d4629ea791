namespace Models
{
    /// <summary>
    /// State of a chief helper on the map, with the values of MCharacter.state: its gift can be
    /// taken, it has been taken and the chief leaves, or it is not reached yet and the chief gives
    /// a hint.
    /// </summary>
    public enum MCharacterState
    {
        gift = MCharacter.AVAILABLE,
        free = MCharacter.COMPLETED,
        hint = MCharacter.NOT_COMPLETED
    }
}

namespace Kitchen
{
    /// <summary>
    /// The help tooltips of the start level window: the premium food, then one per star; the
    /// star buttons pass their star number.
    /// </summary>
    public enum BoosterTypes
    {
        None = 0,
        Star1 = 1,
        Star2 = 2,
        Star3 = 3
    }
}

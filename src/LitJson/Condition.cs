#region Header
/**
 * Condition.cs
 *   Convenience enum for the parsing code.
 **/
#endregion


namespace LitJson
{
    /// <summary>
    /// States the parser checks for what may come next.
    /// </summary>
    internal enum Condition
    {
        InArray,
        InObject,
        NotAProperty,
        Property,
        Value
    }
}

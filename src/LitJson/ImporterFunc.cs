#region Header
/**
 * ImporterFunc.cs
 *   Generic delegate for importing JSON data.
 **/
#endregion


namespace LitJson
{
    /// <summary>
    /// Turns a TJson input into TValue; the internal form works on objects.
    /// </summary>
    public delegate TValue ImporterFunc<TJson, TValue>(TJson input);
    internal delegate object ImporterFunc(object input);
}

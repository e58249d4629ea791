#region Header
/**
 * WrapperFactory.cs
 *   Delegate to create a new wrapper instance.
 **/
#endregion


namespace LitJson
{
    /// <summary>
    /// Makes a new empty wrapper to fill while reading.
    /// </summary>
    public delegate IJsonWrapper WrapperFactory();
}

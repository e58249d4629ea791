#region Header
/**
 * ExporterFunc.cs
 *   Delegate for exporting values.
 **/
#endregion


namespace LitJson
{
    /// <summary>
    /// Public generic form typed by the caller; the internal one takes object.
    /// </summary>
    public delegate void ExporterFunc<T>(T obj, JsonWriter writer);
    internal delegate void ExporterFunc(object obj, JsonWriter writer);
}

#region Header
/**
 * JsonType.cs
 *   Json types enumeration.
 **/
#endregion


namespace LitJson
{
    public enum JsonType
    {
        /// <summary>
        /// None comes first and so is 0, which is also the value of default(JsonType).
        /// </summary>
        None,

        Object,
        Array,
        String,
        Int,
        Long,
        Double,
        Boolean
    }
}

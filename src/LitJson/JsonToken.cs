#region Header
/**
 * JsonToken.cs
 *   Internal representation of the tokens used by the lexer and the parser.
 **/
#endregion


namespace LitJson
{
    /// <summary>
    /// Tokens the reader gives out; Int, Long and Double stay apart so numbers keep their width.
    /// </summary>
    public enum JsonToken
    {
        None,

        ObjectStart,
        PropertyName,
        ObjectEnd,
        ArrayStart,
        ArrayEnd,
        Int,
        Long,
        Double,
        String,
        Boolean,
        Null
    }
}

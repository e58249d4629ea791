#region Header
/**
 * ParserToken.cs
 *   Internal representation of the tokens used by the lexer and the parser.
 **/
#endregion


namespace LitJson
{
    /// <summary>
    /// None starts past Char.MaxValue, so these never clash with single chars used as tokens.
    /// </summary>
    internal enum ParserToken
    {
        // Lexer tokens (see section A.1.1. of RFC 4627)
        None = System.Char.MaxValue + 1,

        Number,
        True,
        False,
        Null,
        CharSeq,
        // Single char
        Char,

        // Parser Rules
        Text,
        Object,
        ObjectPrime,
        Pair,
        PairRest,
        Array,
        ArrayPrime,
        Value,
        ValueRest,

        /// <summary>
        /// Comes after the parser rules, not with the lexer tokens.
        /// </summary>
        String,

        End,
        Epsilon
    }
}

#region Header
/**
 * IJsonWrapper.cs
 *   Interface that represents a type capable of handling all kinds of JSON
 *   data.
 **/
#endregion

using System.Collections;
using System.Collections.Specialized;


namespace LitJson
{
    /// <summary>
    /// Combines IList and IOrderedDictionary, so one wrapper can act as a JSON array by index and
    /// as a JSON object by key, with entries kept in order.
    /// </summary>
    public interface IJsonWrapper : IList, IOrderedDictionary
    {

        bool IsArray { get; }
        bool IsBoolean { get; }
        bool IsDouble { get; }
        bool IsInt { get; }
        bool IsLong { get; }
        bool IsObject { get; }
        bool IsString { get; }

        bool GetBoolean ();
        double GetDouble ();
        int GetInt ();
        JsonType GetJsonType ();
        long GetLong ();
        string GetString ();

        void SetBoolean (bool val);
        void SetDouble (double val);
        void SetInt (int val);
        void SetJsonType (JsonType type);
        void SetLong (long val);
        void SetString (string val);

        /// <summary>
        /// Two forms: one returns the JSON text and the other writes into a supplied JsonWriter.
        /// </summary>
        string ToJson ();
        void ToJson (JsonWriter writer);
    }
}

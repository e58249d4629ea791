// Stands in for two static flags of the project's old LitJson copy (JsonMapper.useSoftDictionaryKeys,
// JsonWriter.writeUnicodeAsIs) that the LitJson NuGet package lacks. externalLib.Json sets them around
// each call; every caller leaves both false, which is the package's own behaviour, so they are kept
// and read by nothing.
namespace LitJson
{
    public static class JsonFlags
    {
        private static bool _useSoftDictionaryKeys;
        private static bool _writeUnicodeAsIs;

        extension(JsonMapper)
        {
            public static bool useSoftDictionaryKeys
            {
                get { return _useSoftDictionaryKeys; }
                set { _useSoftDictionaryKeys = value; }
            }
        }

        extension(JsonWriter)
        {
            public static bool writeUnicodeAsIs
            {
                get { return _writeUnicodeAsIs; }
                set { _writeUnicodeAsIs = value; }
            }
        }
    }
}

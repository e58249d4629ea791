/*
 * Parses the flash-vars JSON text, replaces "vq" under its FlashVars.BLOCK__AUTH block with the
 * given progress data, and returns it re-serialized.
 */
using LitJson;

namespace Server
{
    public static class FlashVarsModifyHelper
    {
        public static string modify(JsonData progressJsonData, string fVarsBody)
        {

            JsonData json = externalLib.Json.ToObject(fVarsBody);
            json[FlashVars.BLOCK__AUTH]["vq"] = progressJsonData;
		
            var ret = externalLib.Json.ToJson(json, false, false);
            return ret;
        }
    }
}

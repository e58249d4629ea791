/*
 * Answers a wall-post request for the viral quest. setPostIdAction records the post, takes the
 * quest state from getData, and sends a JSON string with that state under response.vq and status
 * "1" to the callback, together with the original request.
 */
using Engine.Net;
using System;
using UnityEngine;

namespace Server
{
    public class SViralQuestController
    {
        private Action<object, URLRequest> _onComplete;
        private URLRequest _request;
        
        public SViralQuestController(URLRequest request, Action<object, URLRequest> callback)
        {
            _onComplete = callback;
            _request = request;
        }

        public void setPostIdAction(int i)
        {
            SViralQuestLocation sViralQuestLocation = new SViralQuestLocation();
            sViralQuestLocation.postOnWall(i);

            var jsonWrapper = new LitJson.JsonData();
            jsonWrapper.SetJsonType(LitJson.JsonType.Object);

            LitJson.JsonData data = sViralQuestLocation.getData();

            // When getData returns null, the response object stays empty.
            if(data != null)
                jsonWrapper["vq"] = data;

            var statusW = new LitJson.JsonData();
            statusW.SetJsonType(LitJson.JsonType.Object);
            statusW["response"] = jsonWrapper;
            statusW["status"] = "1";

            _onComplete(externalLib.Json.ToJson(statusW, false, false), _request);
        }
    }
}

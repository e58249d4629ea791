/*
 * Serves the daily-bonus request. receiveAction pays today's reward through SDailyLocation and
 * saves the user. It then passes a plain OK JSON reply and the original request to the callback
 * given at construction.
 */
using Engine.Net;
using System;

namespace Server
{
    public class SDailyController : IHaveResponse
    {
        #region [private fields]
        private Action<object, URLRequest> _onComplete;
        private URLRequest _request;
        #endregion

        public SDailyController(URLRequest request, Action<object, URLRequest> callback)
        {
            _onComplete = callback;
            _request = request;
        }

        public void receiveAction()
        {
            SDailyLocation location = new SDailyLocation();
            location.giveBonus();

            // The user is saved after giveBonus so the credited reward and the daily counters are
            // stored before the reply.
            LocalServer.instance.user.save();
            _onComplete(createResponse(), _request);
        }

        public string createResponse()
        {
            WrapperResponse wr = new WrapperResponse();
            OkResponce okResponse = new OkResponce();
            wr.response = okResponse;

            return LitJson.JsonMapper.ToJson(wr);
        }
    }
}

/*
 * Routes item requests to SItemLocation or SItem: buy, use and open. Each action then passes a
 * plain OK JSON reply and the original request to the callback set at construction. No action puts
 * its result into the reply.
 */
using Engine.Net;
using System;
using System.Collections.Generic;

namespace Server
{
    public class SItemController : IHaveResponse
    {
        #region [private fields]
        private Action<object, URLRequest> _onComplete;

        private URLRequest _request;
        private Dictionary <string, object> pairs;
        #endregion 
		
        public SItemController(URLRequest request, Action<object, URLRequest> callback)
        {
            _onComplete = callback;
            _request = request;
        }

        public void buyItemAction(string i, int u)
        {
            SItemLocation location = new SItemLocation();
            location.buy(i, u);

            // Buying may change money, gold, keys or energy, so the user is saved before the
            // reply.
            LocalServer.instance.user.save();
            _onComplete(createResponse(), _request);
        }

        public void useItemAction(int i)
        {
            // Use goes straight to SItem, which takes one of the item unless its tutorial rule
            // blocks it.
            SItem location = new SItem();
            location.useItem(i);
            location.save();
			_onComplete(createResponse(), _request);
        }
		
		public void openAction (string i)
		{
			SItemLocation location = new SItemLocation();
            location.open(i);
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

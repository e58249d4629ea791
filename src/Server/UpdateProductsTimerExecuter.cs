/*
 * Reads no request fields and logs nothing. It only builds an SProductController from the request
 * and the callback and calls energyAction.
 */
using LitJson;

namespace Server
{
    public class UpdateProductsTimerExecuter
    {
        public UpdateProductsTimerExecuter()
        {
        }

        public static void execute(Engine.Net.URLRequest request, System.Action<object, Engine.Net.URLRequest> onComplete)
        {
            SProductController productController = new SProductController(request, onComplete);
            productController.energyAction();
        }
    }
}

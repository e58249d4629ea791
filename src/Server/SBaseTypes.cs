/*
 * An empty class that holds no state.
 */
using LitJson;

namespace Server {
    public class SBaseTypes {

        public SBaseTypes() { }
    }
}

/*
 * Holds progress, completion flag, error and result of an async operation.
 */
namespace Engine
{
    public class AsyncProcess
    {
        public float progress;
        public bool isDone;
        public string error;
        public object result;
    }
}

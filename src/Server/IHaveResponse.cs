/*
 * Declares a single method for types that build a response string.
 */
namespace Server
{
    public interface IHaveResponse
    {
        string createResponse();
    }
}

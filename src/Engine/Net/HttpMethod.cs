/*
 * The two HTTP methods a request can name: GET and POST.
 */
namespace Engine.Net
{
	public enum HttpMethod
	{
		GET,
		POST
	}
}

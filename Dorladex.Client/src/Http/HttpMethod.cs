/*
 * Holds the GET, POST and DELETE verb strings as compile-time constants.
 */
namespace Dorladex.Http
{
	internal static class HttpMethod
	{
		public const string Get = "GET";
		public const string Post = "POST";
		public const string Delete = "DELETE";
	}
}

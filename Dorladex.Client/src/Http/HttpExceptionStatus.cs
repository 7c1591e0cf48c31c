/*
 * Enumerates HTTP failure categories; Error, listed first, is the default zero value.
 */
namespace Dorladex.Http
{
	internal enum HttpExceptionStatus
	{
		Error,
		NetworkUnavailable,
		ResourceNotFound,
		RequestCanceled,
		SecureChannelFailure,
		Timeout
	}
}

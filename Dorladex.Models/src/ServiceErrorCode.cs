/*
 * Holds the generic error codes a service reports as string constants. Each value's text equals
 * its field name, so a code read from a response matches one of these fields by plain string
 * comparison.
 */
#region Imports


#endregion

namespace Dorladex.Models
{
	/// <summary>
	/// Generic service error codes.
	/// </summary>
	public static class ServiceErrorCode
	{
		/// <summary>
		/// Being const, each value is copied into any assembly compiled against it, so changing a
		/// value's text reaches other assemblies only after they are rebuilt.
		/// </summary>
		public const string InputInvalid = "InputInvalid";
		public const string ParameterInvalid = "ParameterInvalid";
		public const string RequestInvalid = "RequestInvalid";
		public const string RequestContentInvalid = "RequestContentInvalid";
		public const string RequestCanceled = "RequestCanceled";
		public const string RequestForbidden = "RequestForbidden";
		public const string RequestTooMany = "RequestTooMany";
		public const string ResourceAlreadyExists = "ResourceAlreadyExists";
		public const string ResourceNotAuthorized = "ResourceNotAuthorized";
		public const string ResourceNotFound = "ResourceNotFound";
		public const string ResourceTooMany = "ResourceTooMany";
		public const string ServerInternalError = "ServerInternalError";
		public const string TokenMissing = "TokenMissing";
		public const string TokenExpired = "TokenExpired";
		public const string TokenInvalid = "TokenInvalid";
		public const string KeyMissing = "KeyMissing";
		public const string KeyInvalid = "KeyInvalid";
		/// <summary>
		/// ClientNetworkUnavailable and NetworkError are separate strings, so a check for one does
		/// not match the other.
		/// </summary>
		public const string ClientNetworkUnavailable = "ClientNetworkUnavailable";
		public const string OperationNotAllowed = "OperationNotAllowed";
		public const string NetworkError = "NetworkError";
		public const string SecurityCodeNeeded = "SecurityCodeNeeded";
		public const string ProfileNeeded = "ProfileNeeded";
		public const string NameVerificationNeeded = "NameVerificationNeeded";
		public const string Timeout = "Timeout";
		public const string ProofInvalid = "ProofInvalid";
		public const string SecureChannelFailure = "SecureChannelFailure";
		public const string Locked = "Locked";
	}
}

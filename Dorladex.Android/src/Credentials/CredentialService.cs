/*
 * Implements the credential service without any stored credentials. GetCredentials and
 * SetCredentials immediately invoke their callback with null, UpdateCredentials never invokes its
 * callback, and IsCredentialManagementEnabled reports false.
 */
using System;

namespace Dorladex.Credentials
{
	public class CredentialService : ICredentialService
	{
		public CredentialService()
		{
		}

		#region ICredentialService implementation

		public void GetCredentials (string url, CredentialOptions options, Action<Credentials> callback)
		{
			callback (null);
		}

		public void SetCredentials (string url, CredentialOptions options, Action<Credentials> callback)
		{
			callback (null);
		}

		public void UpdateCredentials (string url, CredentialOptions options, Action<Credentials> callback)
		{
		}

		public bool IsCredentialManagementEnabled ()
		{
			return false;
		}

		#endregion
	}
}

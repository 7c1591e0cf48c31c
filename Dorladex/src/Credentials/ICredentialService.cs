/*
 * Credential access keyed by url and options. Get, set and update each deliver Credentials through
 * a callback.
 */
using System;

namespace Dorladex.Credentials {
    public interface ICredentialService {
        void GetCredentials(string url, CredentialOptions options, Action<Credentials> callback);
        void SetCredentials(string url, CredentialOptions options, Action<Credentials> callback);
        void UpdateCredentials(string url, CredentialOptions options, Action<Credentials> callback);
        bool IsCredentialManagementEnabled();
    }
}

using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

using Newtonsoft.Json;
using Dorladex.Http;
using Dorladex.Models;
using Dorladex.Models.Requests;
using Dorladex.Serialization;

namespace Dorladex
{
    /// <summary>
    /// Lifecycle states of the client. SigningOut sits between SignedIn and SignedOut while
    /// sign-out is in progress.
    /// </summary>
    public enum DorladexClientStatus
    {
        Uninitialized,
        Initialized,
        SignedIn,
        SignedOut,
        SigningOut
    }
}

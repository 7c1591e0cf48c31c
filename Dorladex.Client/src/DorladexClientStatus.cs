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
    /// sign-out is in progress, and SigningIn while a user is added or signs in. SessionRemoved
    /// follows a session the server no longer knows. Idle and Authenticated are the names some
    /// callers use for Uninitialized and SignedIn.
    /// </summary>
    public enum DorladexClientStatus
    {
        Uninitialized,
        Initialized,
        SignedIn,
        SignedOut,
        SigningOut,
        SigningIn,
        SessionRemoved,
        Idle = Uninitialized,
        Authenticated = SignedIn
    }
}

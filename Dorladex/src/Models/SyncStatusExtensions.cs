/*
 * Decides whether syncing may proceed: seven listed account states that need user action block it,
 * and every other SyncStatus value allows it.
 */
namespace Dorladex.Models
{
    internal static class SyncStatusExtensions
    {
        public static bool IsSyncAllowed(this SyncStatus syncStatus)
        {
            switch (syncStatus)
            {
                case SyncStatus.AccountRequiresPasswordChange:
                case SyncStatus.AccountLocked:
                case SyncStatus.AccountRequiresPasswordUpdate:
                case SyncStatus.AccountRequiresSetSecurityQuestions:
                case SyncStatus.WrongPasswordAttempt:
                case SyncStatus.AccountRequiresEmailVerification:
                case SyncStatus.AccountMobileVerificationNeeded:
                    return false;
                // Any value not listed above, including newly added enum members, allows sync.
                default:
                    return true;
            }
        }
    }
}

/*
 * Names first-run steps from None at 0 to ConfigureNotifications at 8; AddAccount, LinkBillers,
 * Notifications and SyncInfo only alias earlier steps and add no numbers.
 */
namespace Dorladex.Models
{
    public enum FirstRunStep
    {
        None,
        PickBillers,
        AddPayday,
        AddPaymentAccount,
        Demo,
        AddPaymentAccountBalance,
        SyncBillers,
        AskIntent,
        ConfigureNotifications,
        AddAccount = AddPaymentAccount,
        LinkBillers = SyncBillers,
        Notifications = AskIntent,
        SyncInfo = AddPaymentAccountBalance,
    }
}

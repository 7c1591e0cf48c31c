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
        AddAccount = AddPaymentAccount,
        ConfigureNotifications,
        LinkBillers = SyncBillers,
        Notifications = AskIntent,
        SyncInfo = AddPaymentAccountBalance,
    }
}

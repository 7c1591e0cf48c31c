/*
 * Enumerates the home screen's more-menu item kinds, numbered from zero in declared order.
 */
namespace Dorladex.ViewModels.Main
{
    public enum HomeScreenMoreItemType
    {
        Profile,
        Billers,
        Accounts,
        Paydays,
        Help,
        Articles,
        Settings,
        Invites,
        RecentPayments,
        AutoPay
    }
}

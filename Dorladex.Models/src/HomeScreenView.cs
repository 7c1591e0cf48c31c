/*
 * Names home screen views; Bills is 0 and so a field's default value, while the member named
 * Default is 6.
 */
namespace Dorladex.Models
{
    public enum HomeScreenView
    {
        Bills,
        Balances,
        Today,
        Notifications,
        Account,
        Calendar,
        Default,
        Invites,
        Money,
        Payments,
        Timeline,
        Upcoming,
        Home = Bills,
        Pay = Bills,
        PayingBills = Calendar,
        More = Account,
    }
}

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
        Home,
        Invites,
        Money,
        More,
        Pay,
        PayingBills,
        Payments,
        Timeline,
        Upcoming,
    }
}

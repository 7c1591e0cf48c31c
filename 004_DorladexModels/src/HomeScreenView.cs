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
        Pay,
        Payments,
        Timeline,
        Upcoming,
        Home = Bills,
        PayingBills = Calendar,
        More = Account,
    }
}

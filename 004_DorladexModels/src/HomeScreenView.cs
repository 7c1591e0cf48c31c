namespace Dorladex.Models
{
    public enum HomeScreenView
    {
        Bills,
        Balances,
        Today,
        Notifications,
        Account,
        Calendar
    }
}

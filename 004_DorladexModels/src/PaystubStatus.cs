namespace Dorladex.Models
{
    public enum PaystubStatus
    {
        None,
        Unpaid,
        Paid
    }
}

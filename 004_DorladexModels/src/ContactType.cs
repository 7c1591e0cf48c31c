namespace Dorladex.Models
{
    public enum ContactType
    {
        CallCustomerSupport,
        EmailCustomerSupport,
        ViewWebsite,
        ResetPassword,
        CreateAccount,
        Login
    }
}

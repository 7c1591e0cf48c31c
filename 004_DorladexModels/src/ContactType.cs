namespace Dorladex.Models
{
    public enum ContactType
    {
        CallCustomerSupport,
        EmailCustomerSupport,
        ViewWebsite,
        ResetPassword,
        CreateAccount,
        Login,
        About,
        Browser,
        Email,
        Payment,
        Phone,
        Support,
        Url,
        Web,
        Website,
    }
}

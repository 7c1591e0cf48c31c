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
        Payment,
        Support,
        // The views' names for the three kinds they draw (ContactTypeConverter's texts): call, email, website.
        Phone = CallCustomerSupport,
        Email = EmailCustomerSupport,
        Website = ViewWebsite,
        Browser = ViewWebsite,
        Url = ViewWebsite,
        Web = ViewWebsite,
    }
}

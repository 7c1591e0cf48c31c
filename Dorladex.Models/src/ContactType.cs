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
        // The views' names for the three kinds they draw (ContactTypeConverter's texts): call, email, website.
        Phone = CallCustomerSupport,
        Email = EmailCustomerSupport,
        Website = ViewWebsite,
        Browser = ViewWebsite,
        Url = ViewWebsite,
        Web = ViewWebsite,
        // The Service screen's names for the same three (SubServiceContactViewModel): support's phone line, the billing
        // (payment) office's email, the website's about page.
        Support = CallCustomerSupport,
        Payment = EmailCustomerSupport,
        About = ViewWebsite,
    }
}

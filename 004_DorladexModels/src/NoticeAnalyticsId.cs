namespace Dorladex.Models
{
    public enum NoticeAnalyticsId
    {
        None = 0,
        AddPayday,
        Account,
        Tutorial1,
        Tutorial2,
        Payment,
        Service,
        Article,
        ReviewApp,
        RevertHub,
        RegisterNumber,
        VerifyNumber,
        ConnectBillers,
        Facebook,
        Twitter,
        Invite,
        Survey,
        Theme,
        MarketingNotification,
        /// <summary>
        /// Pinned to 20 so its number stays fixed; it already follows MarketingNotification at 19.
        /// </summary>
        PinTouchId = 20,
        AddAccount,
        Emails
    }
}

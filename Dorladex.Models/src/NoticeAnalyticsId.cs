/*
 * Numbers notices for analytics; implicit values run up to Emails at 22, then explicit values
 * continue from 23 to 37, and no two members share a number.
 */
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
        /// <summary>
        /// AddAccount and Emails follow PinTouchId, taking 21 and 22.
        /// </summary>
        AddAccount,
        Emails,
        /// <summary>
        /// Values from here are explicit; a member inserted above this line would push Emails onto
        /// 23 and share AddAccountsNotice's number.
        /// </summary>
        AddAccountsNotice = 23,
        AddEmail = 24,
        AddPaydayNotice = 25,
        FacebookNotice = 26,
        InviteNotice = 27,
        MagazineNotice = 28,
        ManualAccountsNotice = 29,
        NotificationBase = 30,
        PinTouchNotice = 31,
        RegisterNotice = 32,
        ServiceMessage = 33,
        SurveyNotice = 34,
        ThemeNotice = 35,
        TwitterNotice = 36,
        VerifyNotice = 37,
    }
}

/*
 * Names the interstitials, numbered by declaration order from None at 0 to WomanTalkingWithFriends
 * at 27; the members from AccurateBalance on are short aliases and add no numbers.
 */
namespace Dorladex.Models
{
    /// <summary>
    /// Values are implicit, so inserting a member in the middle shifts the numbers of all those
    /// after it.
    /// </summary>
    public enum Interstitial
    {
        /// <summary>
        /// None is 0, the value a field of this type holds until it is set.
        /// </summary>
        None,

        PayBill_PayBills,
        PayBill_PeaceOfMind,
        PayBill_SameDay,
        PayBill_ReadySet,
        PayBill_KeepFree,
        PaymentAccount_AddPaymentAccount,
        SyncBiller_DontMissBills,
        SyncBiller_WorriedAboutSecurity,
        SyncBiller_AccurateBalance,
        PayBill_PayBillOrPayMonthly,

        // lifestyle interstitials
        Lifestyle_WomanPointing,
        Lifestyle_GuyPlayingGuitar,
        Lifestyle_ManOnBus,
        Lifestyle_WomanOnPhone,
        Lifestyle_WomanLaughing,
        /// <summary>
        /// From Netflix on the members drop the group prefix; Netflix is 16, one past
        /// Lifestyle_WomanLaughing at 15.
        /// </summary>
        Netflix,
        Timeline,
        LifestyleNetflix,
        MustPayBillOrPayMonthly,
        Theme,
        ManGettingCoffee,
        OutsmartPenalties,
        PaymentOptions,
        StreamingService,
        StreamingServiceLimited,
        TimelineTabIntro,
        WomanTalkingWithFriends,
        /// <summary>
        /// Each alias takes its target's number, e.g. AccurateBalance is 9 like
        /// SyncBiller_AccurateBalance, so the two compare equal and ToString may print either name.
        /// </summary>
        AccurateBalance = SyncBiller_AccurateBalance,
        AddPaymentAccount = PaymentAccount_AddPaymentAccount,
        DontMissBills = SyncBiller_DontMissBills,
        GuyPlayingGuitar = Lifestyle_GuyPlayingGuitar,
        KeepFree = PayBill_KeepFree,
        PayBills = PayBill_PayBills,
        PeaceOfMind = PayBill_PeaceOfMind,
        ReadySetPay = PayBill_ReadySet,
        SameDay = PayBill_SameDay,
        WomanLaughing = Lifestyle_WomanLaughing,
        WomanPointing = Lifestyle_WomanPointing,
        WorriedAboutSecurity = SyncBiller_WorriedAboutSecurity,
    }
}

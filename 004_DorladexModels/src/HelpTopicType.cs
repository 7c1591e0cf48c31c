namespace Dorladex.Models
{
    public enum HelpTopicType
    {
        None,
        GetStarted,
        CommonQuestions,
        NewFeatures,
        KnownIssues,
        About,
        InApp,
        Other,
        AskPrism,
        Billers,
        Category,
        Faq,
        GettingStarted = GetStarted,
        Help,
        NewFeature = NewFeatures,
        Payments,
        Popular,
    }
}

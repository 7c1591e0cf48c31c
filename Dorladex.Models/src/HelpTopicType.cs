/*
 * Names help topic kinds from None at 0 to Popular at 14; GettingStarted and NewFeature alias
 * GetStarted (1) and NewFeatures (3), so each pair compares equal.
 */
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
        Help,
        Payments,
        Popular,
        GettingStarted = GetStarted,
        NewFeature = NewFeatures,
    }
}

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
        AskPrism
    }
}

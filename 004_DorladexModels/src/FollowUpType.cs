namespace Dorladex.Models
{
    public enum FollowUpType
    {
        None,
        Message,
        Confirmation,
        Error,
        Dismiss,
        PrismPlus,
        InputNumeric,
        InputText,
        SearchResults,
        HelpTopic,
        Profile,
        EmailAddress,
        Input,
        NumericInput,
        ProfileInformation,
        Rebar,
        Syncing,
        TextPhoneNumber,
    }
}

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
        Rebar,
        Syncing,
        TextPhoneNumber,
        ProfileInformation = Profile,
        // The view's names for the input kinds the view models ask for.
        Input = InputText,
        NumericInput = InputNumeric,
    }
}

namespace Dorladex.Models
{
    public enum MessageType
    {
        None,
        Text,
        System,
        Support,
        Feedback,
        User,
        Note,
        MissingService,
        Automated,
        Voice,
        UserText,
        Screenshot,
        Agent,
        Incoming,
        Outgoing,
    }
}

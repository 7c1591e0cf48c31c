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
        // The support screens' names: an agent's message comes in, the user's goes out.
        Agent = Support,
        Incoming = Support,
        Outgoing = User,
    }
}

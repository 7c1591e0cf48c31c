namespace Dorladex.Models
{
    public enum NoticeDismissal
    {
        /// <summary>
        /// Each dismissal mode compares new notifications or articles against a stored timestamp.
        /// </summary>
        Notification = 0, // dismisses if notifications have been received after this timestamp
        Article = 1,      // dismisses if an article has been published after this timestamp
        Custom = 2
    }
}

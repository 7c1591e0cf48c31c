/*
 * Event data that carries a message string, supplied when the event is raised for a removed
 * session.
 */
namespace Dorladex
{
    using System;

    public class SessionRemovedEventArgs : EventArgs
    {
        private readonly String message;

        public SessionRemovedEventArgs(String message)
        {
            this.message = message;
        }

        public String Message
        {
            get { return message; }
        }
    }
}

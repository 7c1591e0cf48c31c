/*
 * Carries a username plus current and previous password, raising PropertyChanged whenever one of
 * the three values actually changes.
 */
using Dorladex.Credentials;
using System.ComponentModel;

namespace Dorladex.Credentials
{
    /// <summary>
    /// Holds user login info.
    /// </summary>
    public class Credentials : INotifyPropertyChanged
    {
        private string username;
        private string password;
        /// <summary>
        /// Held separately from password; setting one never alters the other.
        /// </summary>
        private string oldPassword;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The username.
        /// </summary>
        public string Username
        {
            get => username;
            set
            {
                if (username != value)
                {
                    username = value;
                    OnPropertyChanged(nameof(Username));
                }
            }
        }

        /// <summary>
        /// Gets the old password of the user.
        /// </summary>
        public string OldPassword
        {
            get => oldPassword;
            set
            {
                // Comparison is by string contents, so assigning the same text again raises no
                // event.
                if (oldPassword != value)
                {
                    oldPassword = value;
                    OnPropertyChanged(nameof(OldPassword));
                }
            }
        }

        /// <summary>
        /// Gets the password of the user.
        /// </summary>
        public string Password
        {
            get => password;
            set
            {
                if (password != value)
                {
                    password = value;
                    OnPropertyChanged(nameof(Password));
                }
            }
        }

        /// <summary>
        /// Raises with the nameof name of the changed property; with no subscribers the
        /// null-conditional call does nothing, and an override must call base to keep notifications
        /// flowing.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

/*
 * Holds password rules (length bounds, digit and symbol requirements, forbidden symbols) alongside
 * name, username, password and social security number, and raises PropertyChanged for each
 * property that changes so bound views can refresh. Every setter writes and notifies only when the
 * new value differs from the stored one, so reassigning an equal value is silent. Values are
 * stored as given: nothing here compares MinLength with MaxLength or checks the text fields
 * against the rules.
 */
using System.ComponentModel;

namespace Dorladex.Credentials
{
    public class CredentialOptions : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private int minLength;
        private int maxLength;
        private bool requiresDigit;
        private bool requiresSymbol;
        private string forbiddenSymbols;

        private string name;
        private string username;
        private string password;
        private string socialSecurityNumber;

        /// <summary>
        /// Notifies only for MinLength; a listener that depends on both bounds must also handle the
        /// MaxLength notification.
        /// </summary>
        public int MinLength
        {
            get => minLength;
            set
            {
                if (minLength != value)
                {
                    minLength = value;
                    OnPropertyChanged(nameof(MinLength));
                }
            }
        }

        public int MaxLength
        {
            get => maxLength;
            set
            {
                if (maxLength != value)
                {
                    maxLength = value;
                    OnPropertyChanged(nameof(MaxLength));
                }
            }
        }

        public bool RequiresDigit
        {
            get => requiresDigit;
            set
            {
                if (requiresDigit != value)
                {
                    requiresDigit = value;
                    OnPropertyChanged(nameof(RequiresDigit));
                }
            }
        }
        public bool RequiresSymbol
        {
            get => requiresSymbol;
            set
            {
                if (requiresSymbol != value)
                {
                    requiresSymbol = value;
                    OnPropertyChanged(nameof(RequiresSymbol));
                }
            }
        }

        public string ForbiddenSymbols
        {
            get => forbiddenSymbols;
            set
            {
                // String != compares contents, so an equal string from another instance raises no
                // event, while switching between null and an empty string does raise one.
                if (forbiddenSymbols != value)
                {
                    forbiddenSymbols = value;
                    OnPropertyChanged(nameof(ForbiddenSymbols));
                }
            }
        }

        public string Name
        {
            get => name;
            set
            {
                if (name != value)
                {
                    name = value;
                    OnPropertyChanged(nameof(Name));
                }
            }
        }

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

        public string Password
        {
            get => password;
            set
            {
                // Listeners receive only the name Password in the event args and must read the
                // property to get the value.
                if (password != value)
                {
                    password = value;
                    OnPropertyChanged(nameof(Password));
                }
            }
        }

        public string SocialSecurityNumber
        {
            get => socialSecurityNumber;
            set
            {
                if (socialSecurityNumber != value)
                {
                    socialSecurityNumber = value;
                    OnPropertyChanged(nameof(SocialSecurityNumber));
                }
            }
        }

        /// <summary>
        /// The null-conditional call raises nothing when no handler is attached; an override that
        /// skips this base call stops notifications for every property.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

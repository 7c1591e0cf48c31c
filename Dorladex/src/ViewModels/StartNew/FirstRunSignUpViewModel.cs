namespace Dorladex.ViewModels.StartNew
{
    using System;
    using Models;

    /// <summary>
    /// Represents the content view model associated with the user sign up content for the start
    /// new view.
    /// </summary>
    public class FirstRunSignUpViewModel : ViewModel
    {
        #region Fields
        private readonly ICommand commandNext;
        private readonly ICommand commandPrivacy;
        private readonly ICommand commandSkip;
        private readonly ICommand commandTerms;

        private String email;
        private String phone;
        private String password;
        private String socialSecurityNumber;
        #endregion

        #region Initialization
        /// <summary>
        /// Initializes a new instance of the <see cref="FirstRunSignUpViewModel"/> class.
        /// </summary>
        public FirstRunSignUpViewModel()
        {
            this.commandNext = new Command(this.Next);
            this.commandPrivacy = new Command(this.PrivacyPolicy);
            this.commandSkip = new Command(this.Skip);
            this.commandTerms = new Command(this.TermsOfService);
        }
        #endregion

        #region Bindings
        /// <summary>
        /// Gets the command object that is invoked when the user wants to advance to the next view.
        /// </summary>
        /// <value>The next command.</value>
        public ICommand NextCommand
        {
            get { return this.commandNext; }
        }

        /// <summary>
        /// Gets the command object that is invoked when the user wants to view the privacy
        /// policy.
        /// </summary>
        /// <value>The privacy command.</value>
        public ICommand PrivacyCommand
        {
            get { return this.commandPrivacy; }
        }

        /// <summary>
        /// Gets the command object that is invoked when the user wants to view the terms of
        /// service.
        /// </summary>
        /// <value>The terms command.</value>
        public ICommand TermsCommand
        {
            get { return this.commandTerms; }
        }

        /// <summary>
        /// Gets the maximum allowed length for the email address, in characters.
        /// </summary>
        /// <value>An integer representing the maximum allowed email address length.</value>
        public Int32 MaxEmailAddressLength
        {
            get { return User.MaxEmailAddressLength; }
        }

        /// <summary>
        /// Gets or sets the email address.
        /// </summary>
        /// <value>A string representing the email address being entered by the user.</value>
        public String EmailAddress
        {
            get
            {
                return this.email;
            }
            set
            {
                if (this.email != value)
                {
                    this.email = value;

                    this.OnPropertyChanged("EmailAddress");
                    this.OnPropertyChanged("IsEmailAddressHintVisible");
                    this.OnPropertyChanged("IsEmailAddressValid");
                }
            }
        }

        /// <summary>
        /// Gets whether or not the submitted email address is valid.
        /// </summary>
        /// <value>
        /// A boolean; true if the submitted email address is a valid email address, false
        /// otherwise.
        /// </value>
        public Boolean IsEmailAddressValid
        {
            get
            {
                if (String.IsNullOrEmpty(this.email))
                {
                    return false;
                }

                String message;
                return User.IsEmailAddressValid(this.email.Trim(), out message);
            }
        }

        /// <summary>
        /// Gets whether or not the email address hint is visible.
        /// </summary>
        /// <value>A boolean; true if the email address hint is visible, false otherwise.</value>
        public Boolean IsEmailAddressHintVisible
        {
            // The hint stays hidden on an empty field so a fresh form shows no error.
            get { return !String.IsNullOrEmpty(this.email) && !this.IsEmailAddressValid; }
        }

        /// <summary>
        /// Gets the auto corrected email address.
        /// </summary>
        /// <value>
        /// A string representing the corrected email address; otherwise,
        /// <c>null</c> if auto correct did not make any changes.
        /// </value>
        public String AutoCorrectedEmailAddress
        {
            get
            {
                if (!String.IsNullOrEmpty(this.email))
                {
                    var corrected = Dorladex.Models.EmailAddress.CorrectEmailAddress(this.email);
                    // Compared with the trimmed input so surrounding whitespace alone never
                    // triggers a suggestion.
                    if (corrected != this.email.Trim())
                    {
                        return corrected;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the maximum allowed length for the password, in characters.
        /// </summary>
        /// <value>An integer representing the maximum allowed password length.</value>
        public Int32 MaxPasswordLength
        {
            get { return User.MaxPasswordLength; }
        }

        /// <summary>
        /// Gets or sets the password.
        /// </summary>
        /// <value>A string representing the password being entered by the user.</value>
        public String Password
        {
            get
            {
                return this.password;
            }
            set
            {
                if (this.password != value)
                {
                    this.password = value;

                    this.OnPropertyChanged("Password");
                    this.OnPropertyChanged("IsPasswordValid");
                    this.OnPropertyChanged("IsPasswordLengthCompleted");
                    this.OnPropertyChanged("IsPasswordLowercaseCompleted");
                    this.OnPropertyChanged("IsPasswordUppercaseCompleted");
                    this.OnPropertyChanged("IsPasswordNumberOrSymbolCompleted");
                    this.OnPropertyChanged("IsPasswordHintsVisible");
                }
            }
        }

        /// <summary>
        /// Gets whether or not the submitted password is valid.
        /// </summary>
        /// <value>
        /// A boolean; true if the submitted password is a valid password, false otherwise.
        /// </value>
        public Boolean IsPasswordValid
        {
            get
            {
                String message;
                return User.IsPasswordValid(this.password, out message);
            }
        }

        /// <summary>
        /// Gets whether or not the password length requirement is completed.
        /// </summary>
        /// <value>
        /// A boolean; true if the password length requirement is completed, false otherwise.
        /// </value>
        public Boolean IsPasswordLengthCompleted
        {
            get
            {
                // Null counts as not met, unlike the hint, which also stays hidden for an empty
                // password.
                return this.password != null && this.password.Length >= User.MinPasswordLength;
            }
        }

        /// <summary>
        /// Gets whether or not the password length hint is visible.
        /// </summary>
        /// <value>A boolean; true if the password length hint is visible, false otherwise.</value>
        public Boolean IsPasswordLengthHintVisible
        {
            get { return !String.IsNullOrEmpty(this.password) && !this.IsPasswordLengthCompleted; }
        }
        
        /// <summary>
        /// Gets whether or not the password lowercase requirement is completed.
        /// </summary>
        /// <value>
        /// A boolean; true if the password lowercase requirement is completed, false otherwise.
        /// </value>
        public Boolean IsPasswordLowercaseCompleted
        {
            get { return this.password != null && this.password.Any(c => Char.IsLower(c)); }
        }

        /// <summary>
        /// Gets whether or not the password lowercase hint is visible.
        /// </summary>
        /// <value>A boolean; true if the password lowercase hint is visible, false otherwise.</value>
        public Boolean IsPasswordLowercaseHintVisible
        {
            get { return !String.IsNullOrEmpty(this.password) && !this.IsPasswordLowercaseCompleted; }
        }

        /// <summary>
        /// Gets whether or not the password uppercase requirement is completed.
        /// </summary>
        /// <value>
        /// A boolean; true if the password uppercase requirement is completed, false otherwise.
        /// </value>
        public Boolean IsPasswordUppercaseCompleted
        {
            get { return this.password != null && this.password.Any(c => Char.IsUpper(c)); }
        }

        /// <summary>
        /// Gets whether or not the password uppercase hint is visible.
        /// </summary>
        /// <value>A boolean; true if the password uppercase hint is visible, false otherwise.</value>
        public Boolean IsPasswordUppercaseHintVisible
        {
            get { return !String.IsNullOrEmpty(this.password) && !this.IsPasswordUppercaseCompleted; }
        }

        /// <summary>
        /// Gets whether or not the password number or symbol requirement is completed.
        /// </summary>
        /// <value>
        /// A boolean; true if the password number or symbol requirement is completed, false
        /// otherwise.
        /// </value>
        public Boolean IsPasswordNumberOrSymbolCompleted
        {
            // Any digit, punctuation or symbol character satisfies this rule; for example "abcD!"
            // and "abcD1" both pass.
            get { return this.password != null && this.password.Any(c => Char.IsDigit(c) || Char.IsPunctuation(c) || Char.IsSymbol(c)); }
        }

        /// <summary>
        /// Gets whether or not the password number or symbol hint is visible.
        /// </summary>
        /// <value>A boolean; true if the password number or symbol hint is visible, false otherwise.</value>
        public Boolean IsPasswordNumberOrSymbolHintVisible
        {
            get { return !String.IsNullOrEmpty(this.password) && !this.IsPasswordNumberOrSymbolCompleted; }
        }

        /// <summary>
        /// Gets whether or not the password hints are visible.
        /// </summary>
        /// <value>A boolean; true if the password hints are visible, false otherwise.</value>
        public Boolean IsPasswordHintsVisible
        {
            get
            {
                // One combined flag for the hint block; shown only when something has been typed
                // and at least one rule is unmet.
                return !String.IsNullOrEmpty(this.password) && (
                    !this.IsPasswordLengthCompleted ||
                    !this.IsPasswordLowercaseCompleted ||
                    !this.IsPasswordUppercaseCompleted ||
                    !this.IsPasswordNumberOrSymbolCompleted);
            }
        }
        
        /// <summary>
        /// Gets the maximum allowed length for the phone number, in characters.
        /// </summary>
        /// <value>An integer representing the maximum allowed phone number length.</value>
        public Int32 MaxPhoneNumberLength
        {
            // The phone number is the user name, so its length limit and validation come from the
            // user name rules.
            get { return User.MaxUsernameLength; }
        }

        /// <summary>
        /// Gets or sets the phone number.
        /// </summary>
        /// <value>A string representing the phone number being entered by the user.</value>
        public String PhoneNumber
        {
            get
            {
                return this.phone;
            }
            set
            {
                if (this.phone != value)
                {
                    this.phone = value;

                    this.OnPropertyChanged("PhoneNumber");
                    this.OnPropertyChanged("IsPhoneNumberHintVisible");
                    this.OnPropertyChanged("IsPhoneNumberValid");
                }
            }
        }

        /// <summary>
        /// Gets whether or not the submitted phone number is valid.
        /// </summary>
        /// <value>
        /// A boolean; true if the submitted phone number is a valid phone number, false otherwise.
        /// </value>
        public Boolean IsPhoneNumberValid
        {
            get
            {
                String message;
                return User.IsUsernameValid(this.phone, out message);
            }
        }

        /// <summary>
        /// Gets whether or not the phone number hint is visible.
        /// </summary>
        /// <value>A boolean; true if the phone number hint is visible, false otherwise.</value>
        public Boolean IsPhoneNumberHintVisible
        {
            get { return !String.IsNullOrEmpty(this.phone) && !this.IsPhoneNumberValid; }
        }
        
        /// <summary>
        /// Gets the maximum allowed length for the social security number, in characters.
        /// </summary>
        /// <value>An integer representing the maximum allowed social security number length.</value>
        public Int32 MaxSocialSecurityNumberLength
        {
            get { return User.MaxSocialSecurityNumberLength; }
        }

        /// <summary>
        /// Gets or sets the social security number.
        /// </summary>
        /// <value>
        /// A string representing the social security number being entered by the user.
        /// </value>
        public String SocialSecurityNumber
        {
            get
            {
                return this.socialSecurityNumber;
            }
            set
            {
                if (this.socialSecurityNumber != value)
                {
                    this.socialSecurityNumber = value;

                    this.OnPropertyChanged("SocialSecurityNumber");
                    this.OnPropertyChanged("IsSocialSecurityNumberHintVisible");
                    this.OnPropertyChanged("IsSocialSecurityNumberValid");
                }
            }
        }

        /// <summary>
        /// Gets whether or not the submitted social security number is valid.
        /// </summary>
        /// <value>
        /// A boolean; true if the submitted social security number is a valid social security
        /// number, false otherwise.
        /// </value>
        public Boolean IsSocialSecurityNumberValid
        {
            get
            {
                String message;
                return User.IsSocialSecurityNumberValid(this.socialSecurityNumber, out message);
            }
        }

        /// <summary>
        /// Gets whether or not the social security number hint is visible.
        /// </summary>
        /// <value>
        /// A boolean; true if the social security number hint is visible, false otherwise.
        /// </value>
        public Boolean IsSocialSecurityNumberHintVisible
        {
            get { return !String.IsNullOrEmpty(this.socialSecurityNumber) && !this.IsSocialSecurityNumberValid; }
        }

        /// <summary>
        /// Gets whether or not the social security number field is visible.
        /// </summary>
        /// <value>
        /// A boolean; true if the social security number field is visible, false otherwise.
        /// </value>
        public Boolean IsSocialSecurityNumberVisible
        {
            // The social security number field appears only for users in the matching split test
            // group, and only then is it required for submission.
            get { return this.HasSplitTestGroup(SplitTestGroups5.GroupSSN); }
        }

        /// <summary>
        /// Gets the command object that is invoked when the user wants to skip the sign up
        /// process.
        /// </summary>
        /// <value>The skip command.</value>
        public ICommand SkipCommand
        {
            get { return this.commandSkip; }
        }

        /// <summary>
        /// Gets whether or not the skip command is visible.
        /// </summary>
        /// <value>A boolean; true if the skip command is visible, false otherwise.</value>
        public Boolean IsSkipCommandVisible
        {
            get { return true; }
        }

        /// <summary>
        /// Gets whether or not the form can be submitted.
        /// </summary>
        /// <value>A boolean; true if the form can be submitted, false otherwise.</value>
        public Boolean CanSubmit
        {
            get
            {
                if (!this.IsEmailAddressValid) return false;
                if (!this.IsPhoneNumberValid) return false;
                if (!this.IsPasswordValid) return false;
                // A hidden social security number field never blocks submission.
                if (this.IsSocialSecurityNumberVisible && !this.IsSocialSecurityNumberValid) return false;
                return true;
            }
        }
        #endregion
        
        #region Event handlers
        /// <summary>
        /// Called when the view model has been initialized.
        /// </summary>
        protected override void OnInitialized()
        {
            this.Analytics.OnFirstRunSignUpViewed();

            var settings = this.Client.Settings;
            // A user who is already registered skips the form: fields are filled for display and
            // first run completes after a short delay.
            if (settings.IsRegistered)
            {
                this.Analytics.OnFirstRunSignUpCompleted(true);

                this.EmailAddress = settings.EmailAddress;
                // Placeholder text so the password field looks filled; the stored password is not
                // available here.
                this.Password = "Password!";
                this.PhoneNumber = settings.Username;

                this.IsBusy = true;
                this.Defer(TimeSpan.FromMilliseconds(500), () => this.Navigator.CompleteFirstRun());
            }
            else
            {
                // Notifies every binding once the billers load, whether or not it failed.
                this.Client.LoadBillers(error1 => { this.OnPropertyChanged(); });
            }

            this.OnPropertyChanged();
        }

        /// <summary>
        /// Called when the property value changes.
        /// </summary>
        /// <param name="propertyName">The property that has a new value.</param>
        protected override void OnPropertyChanged(String propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            // Every property change also raises CanSubmit, so the submit button follows any field
            // edit without each setter listing it.
            base.OnPropertyChanged("CanSubmit");
        }

        private void Next()
        {
            // Trimmed email is what gets registered; the raw field may still carry whitespace.
            var cemail = this.email.Trim();
            var corrected = this.AutoCorrectedEmailAddress;
            if (corrected != null)
            {
                String message = String.Format("Looks like you entered \"{0}\". Did you mean \"{1}\"?", cemail, corrected);

                // Accepting updates the email address property, and registration does not
                // proceed; the user must press Next again.
                MessageBox.ShowConfirmation("Email address", message, "Yes", "No", confirmed =>
                {
                    if (confirmed)
                    {
                        this.EmailAddress = corrected;
                    }
                });

                // Registration is not attempted while a correction is being offered.
                return;
            }

            this.IsBusy = true;
            this.Client.RegisterUser(this.phone, this.password, cemail, this.socialSecurityNumber, false, error =>
            {
                if (this.IsDisposed) { return; }

                if (error != null)
                {
                    this.IsBusy = false;

                    // An existing account is recognised by both the error code and the start of
                    // the server's message text, so a change to that text falls through to the
                    // generic error.
                    if (error.Code == "OperationNotAllowed" &&
                        error.Message.StartsWith("It looks like the phone number you provided belongs to an existing account"))
                    {
                        // Returned when the user tries to register with an existing username.
                        this.Analytics.OnFirstRunSignUpExistingAccount();

                        MessageBox.ShowConfirmation("Existing account", "It looks like the phone number you provided belongs to an existing account.\r\n\r\nDo you want to sign in to your existing account?", "Yes", "No", confirmed =>
                        {
                            if (!confirmed) return;

                            this.Analytics.OnFirstRunSignUpSignIn();
                            this.Navigator.SignIn(true);
                        });
                    }
                    else
                    {
                        this.IsBusy = false;
                        MessageBox.ShowError(error);
                    }
                }
                else
                {
                    this.Analytics.OnFirstRunSignUpCompleted(false);
                    this.Navigator.CompleteFirstRun();
                }

            });
        }

        private void Skip()
        {
            // Skipping is reported as completed with the same flag as an already registered user.
            this.Analytics.OnFirstRunSignUpCompleted(true);
            this.Navigator.CompleteFirstRun();
        }

        private void PrivacyPolicy()
        {
            this.Analytics.OnFirstRunSignUpPolicyViewed();
            this.Navigator.ViewHelpTopicPopup("715bb6f9f39a4c3589e89022926f489a", "#2ab3ff", "#1498e1", "#ffffff");
        }

        private void TermsOfService()
        {
            this.Analytics.OnFirstRunSignUpTermsViewed();
            this.Navigator.ViewHelpTopicPopup("b3a70c63979047da8e8ab0632545ee1d", "#2ab3ff", "#1498e1", "#ffffff");
        }
        #endregion
    }
}

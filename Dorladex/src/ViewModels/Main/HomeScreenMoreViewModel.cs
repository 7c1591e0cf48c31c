/*
 * Builds the More tab's menu with one entry per value of HomeScreenMoreItemType. A tapped entry
 * goes to an analytics call and a navigation call, and the sign-up and verify prompts are shown
 * from the user's settings. Nothing is usable until OnInitialized runs: before then items and
 * settings are null, so Items is null and both prompts stay hidden. After that it listens to the
 * settings object for prompt visibility and to the client's article collection for the unread
 * badge on the Articles entry. OnDisposed detaches both handlers and disposes each entry.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Dorladex.Models;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Main
{
    /// <summary>
    /// The More tab of the home screen: one entry per HomeScreenMoreItemType, sign-up or verify
    /// prompts while the user is not registered or verified, and sign out.
    /// </summary>
    public class HomeScreenMoreViewModel : ViewModel
    {
        private readonly ICommand selectCommand;
        private readonly ICommand signOutCommand;
        private readonly ICommand signUpCommand;
        private readonly ICommand verifyCommand;
        /// <summary>
        /// Null before OnInitialized and after OnDisposed. The entries follow the order
        /// Enum.GetValues returns, which is by underlying value.
        /// </summary>
        private ObservableCollection<HomeScreenMoreItemViewModel> items;
        /// <summary>
        /// Kept so that OnDisposed removes the handler from the same object it was added to.
        /// </summary>
        private Models.Settings settings;

        public HomeScreenMoreViewModel()
        {
            this.selectCommand = new Command<HomeScreenMoreItemViewModel>(this.Select);
            this.signOutCommand = new Command(this.SignOut);
            this.signUpCommand = new Command(this.SignUp);
            this.verifyCommand = new Command(this.Verify);
        }

        public ICommand SelectCommand
        {
            get { return this.selectCommand; }
        }

        public ICommand SignOutCommand
        {
            get { return this.signOutCommand; }
        }

        public ICommand SignUpCommand
        {
            get { return this.signUpCommand; }
        }

        public ICommand VerifyCommand
        {
            get { return this.verifyCommand; }
        }

        public ObservableCollection<HomeScreenMoreItemViewModel> Items
        {
            get { return this.items; }
        }

        /// <summary>
        /// The two prompts never show together. Unregistered shows sign up, registered but
        /// unverified shows verify, and verified shows neither. With no settings yet, neither
        /// shows.
        /// </summary>
        public bool IsSignUpVisible
        {
            get { return this.settings != null && !this.settings.IsRegistered; }
        }

        public bool IsVerifyVisible
        {
            get { return this.settings != null && this.settings.IsRegistered && !this.settings.IsVerified; }
        }

        public string SignUpCommandText
        {
            get { return Strings.CommandAddPhoneNumber; }
        }

        protected override void OnInitialized()
        {
            this.settings = this.Client.Settings;
            this.settings.PropertyChanged += this.OnSettingsPropertyChanged;
            this.Client.Articles.CollectionChanged += this.OnArticlesCollectionChanged;

            // The cast is needed because Enum.GetValues returns an untyped Array.
            var types = (HomeScreenMoreItemType[])Enum.GetValues(typeof(HomeScreenMoreItemType));
            this.items = new ObservableCollection<HomeScreenMoreItemViewModel>(types.Select(t => new HomeScreenMoreItemViewModel(t)));
            // The badge is filled in before the single notification below. Passing string.Empty
            // tells bindings that every property changed, so all of them re-read.
            this.UpdateDetails();
            this.OnPropertyChanged(string.Empty);
        }

        protected override void OnDisposed()
        {
            // Settings is still null if OnInitialized never ran, so the guard avoids touching a
            // missing object.
            if (this.settings != null)
            {
                this.settings.PropertyChanged -= this.OnSettingsPropertyChanged;
                this.settings = null;
            }
            this.Client.Articles.CollectionChanged -= this.OnArticlesCollectionChanged;
            if (this.items != null)
            {
                foreach (var item in this.items)
                {
                    item.Dispose();
                }
                this.items = null;
            }
            base.OnDisposed();
        }

        /// <summary>
        /// The articles entry counts the articles that have not been read yet.
        /// </summary>
        private void UpdateDetails()
        {
            // The null-conditional makes this a no-op when items is null, so article events that
            // arrive before initialization or after disposal change nothing.
            var articles = this.items?.FirstOrDefault(i => i.Type == HomeScreenMoreItemType.Articles);
            if (articles != null)
            {
                // For example, five articles with two read and one dismissed but unread give 2,
                // shown as "2". A count of zero sets null, so the entry shows no detail text.
                var unread = this.Client.Articles.Count(a => !a.Read && !a.Dismissed);
                articles.DetailsText = unread > 0 ? unread.ToString() : null;
            }
        }

        private void Select(HomeScreenMoreItemViewModel item)
        {
            // A type with no case here does nothing. AutoPay navigates without an analytics call.
            switch (item.Type)
            {
                case HomeScreenMoreItemType.Profile:
                    this.Analytics.OnMenuViewProfile();
                    this.Navigator.ViewUserDetails();
                    break;
                case HomeScreenMoreItemType.Billers:
                    this.Analytics.OnMenuViewBillers();
                    this.Navigator.ViewBillers();
                    break;
                case HomeScreenMoreItemType.Accounts:
                    this.Analytics.OnMenuViewAccounts();
                    this.Navigator.ViewAccounts();
                    break;
                case HomeScreenMoreItemType.Paydays:
                    this.Analytics.OnMenuViewPaydays();
                    this.Navigator.ViewPaydays();
                    break;
                case HomeScreenMoreItemType.Help:
                    this.Analytics.OnMenuViewHelp();
                    this.Navigator.ViewHelp();
                    break;
                case HomeScreenMoreItemType.Articles:
                    this.Analytics.OnMenuViewArticles();
                    this.Navigator.ViewArticles();
                    break;
                case HomeScreenMoreItemType.Settings:
                    this.Analytics.OnMenuViewSettings();
                    this.Navigator.ViewSettings();
                    break;
                case HomeScreenMoreItemType.Invites:
                    this.Analytics.OnMenuViewInvites();
                    this.Navigator.ViewShare(isFromMenu: true);
                    break;
                case HomeScreenMoreItemType.RecentPayments:
                    this.Analytics.OnMenuViewRecentPayments();
                    this.Navigator.ViewReceipts();
                    break;
                case HomeScreenMoreItemType.AutoPay:
                    this.Navigator.ViewAutoPay();
                    break;
            }
        }

        /// <summary>
        /// A user who never registered has nothing to come back to, which the sign-out screen has
        /// to know.
        /// </summary>
        private void SignOut()
        {
            this.Navigator.SignOut(unregistered: !this.Client.Settings.IsRegistered);
        }

        private void SignUp()
        {
            this.Analytics.OnMenuViewSignUp();
            this.Navigator.SignUp();
        }

        private void Verify()
        {
            this.Navigator.VerifyPhoneNumber();
        }

        /// <summary>
        /// Both flags are re-raised whatever setting changed, since each depends on IsRegistered or
        /// IsVerified.
        /// </summary>
        private void OnSettingsPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.OnPropertyChanged(nameof(this.IsSignUpVisible));
            this.OnPropertyChanged(nameof(this.IsVerifyVisible));
        }

        private void OnArticlesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.UpdateDetails();
        }
    }
}

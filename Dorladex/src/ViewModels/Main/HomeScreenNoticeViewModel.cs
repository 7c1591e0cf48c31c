using System;
using System.ComponentModel;
using System.Text.RegularExpressions;
using Dorladex.ViewModels;
using Dorladex.Resources;
using Dorladex.Models;
using Dorladex.Models.Core;
using Dorladex.Analytics;
using Dorladex.Collections;
using Dorladex.Apps;

namespace Dorladex.ViewModels.Main
{
    /// <summary>
    /// Home Screen Notice View Model provides view logic for a single Notice card and interaction.
    /// </summary>
    public class HomeScreenNoticeViewModel : ViewModel
    {
        private readonly Notice notice;
        private readonly NoticeManager noticeManager;
        private readonly ICommand viewCommand;
        private readonly ICommand dismissCommand;
        private bool isVisible;

        /// <summary>
        /// Initializes a new instance of the <see cref="Dorladex.ViewModels.Main.HomeScreenNoticeViewModel"/> class.
        /// </summary>
        /// <param name="noticeManager">Notice manager.</param>
        /// <param name="notice">Notice.</param>
        public HomeScreenNoticeViewModel(NoticeManager noticeManager, Notice notice)
        {
            // Initialize

            this.isVisible = true;
            // The card starts visible; only DismissNotice hides it, and the setter raises
            // IsVisible only on an actual change.
            this.notice = notice;
            // Subscribing here keeps the notice alive as long as this view model is; no
            // unsubscribe is shown, so the notice holds a reference back to this instance.
            this.notice.PropertyChanged += OnNoticePropertyChanged;
            this.noticeManager = noticeManager;
            
            // Setup commands

            this.dismissCommand = new Command(DismissNotice);
            this.viewCommand = new Command(ViewNotice);
        }

        /// <summary>
        /// Gets the notice identifier.
        /// </summary>
        /// <value>Notice identifier.</value>
        public string Id
        {
            get { return this.notice.Id; }
        }

        /// <summary>
        /// Gets the notice title.
        /// </summary>
        /// <value>Notice title.</value>
        public string Title
        {
            get { return this.notice.Title; }
        }

        /// <summary>
        /// Gets the notice description.
        /// </summary>
        /// <value>Notice description.</value>
        public string Description
        {
            get { return this.notice.Description; }
        }

        /// <summary>
        /// Gets the notice type.
        /// </summary>
        /// <value>Notice type.</value>
        public NoticeType Type
        {
            get { return this.notice.Type; }
        }

        /// <summary>
        /// Gets the notice level.
        /// </summary>
        /// <value>Notice level.</value>
        public NoticeLevel Level
        {
            get { return this.notice.Level; }
        }

        /// <summary>
        /// Gets the notice icon.
        /// </summary>
        /// <value>Notice icon.</value>
        public NoticeIcon Icon
        {
            get { return this.notice.Icon; }
        }

        /// <summary>
        /// Gets the notice dismiss command.
        /// </summary>
        /// <value>Notice dismiss command.</value>
        public ICommand DismissCommand
        {
            get { return this.dismissCommand; }
        }

        /// <summary>
        /// Gets the notice view command.
        /// </summary>
        /// <value>Notice view command.</value>
        public ICommand ViewCommand
        {
            get { return this.viewCommand; }
        }

        /// <summary>
        /// Gets the notice view command text.
        /// </summary>
        /// <value>Notice view command text.</value>
        public string ViewCommandText
        {
            get { return this.notice.Action; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is view command visible.
        /// </summary>
        /// <value><c>true</c> if this instance is view command visible; otherwise, <c>false</c>.</value>
        public bool IsViewCommandVisible
        {
            // A notice with no action text gets no view button, so ViewCommand is reachable only
            // when Action is non-empty.
            get { return !string.IsNullOrEmpty(this.ViewCommandText); }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is visible.
        /// </summary>
        /// <value><c>true</c> if this instance is visible; otherwise, <c>false</c>.</value>
        public bool IsVisible 
        {
            get
            {
                return this.isVisible;
            }

            private set
            {
                if (this.isVisible != value)
                {
                    this.isVisible = value;
                    OnPropertyChanged("IsVisible");
                }
            }
        }

        /// <summary>
        /// Gets Notice progress indicator value.
        /// </summary>
        /// <value>Notice progress value.</value>
        public int Progress
        {
            get { return this.notice.Progress; }
        }

        /// <summary>
        /// Opens the notice's action. Dismissible notices are dismissed first, before the action
        /// runs, so opening one also removes it from the manager even if the action then throws.
        /// </summary>
        private void ViewNotice()
        {
            // Track

            this.Analytics.OnHomeViewNotice(this.notice);

            // Dismiss it if it supports it

            if (this.notice.Behavior.HasFlag(NoticeBehavior.Dismissible))
            {
                this.noticeManager.Dismiss(this.notice);
            }

            // Execute action

            switch (this.notice.Type)
            {
                case NoticeType.AmountDue:
                {
                    // AmountDue notices are not handled here and throw, after analytics and any
                    // dismissal have already run.
                    throw new NotSupportedException();
                }

                case NoticeType.Uri:
                {
                    var uri = this.notice.Uri;
                    // A null or empty URI does nothing beyond the tracking and dismissal above.
                    if (!string.IsNullOrEmpty(uri))
                    {
                        // Only a path of the exact form /services/<word>/sync-id-code asks for
                        // confirmation first; any other non-empty URI launches at once. Example:
                        // "/services/abc/sync-id-code" confirms, "/services/abc/sync-id-code/x"
                        // does not.
                        var match = Regex.Match(uri, @"^/services/\w*/sync-id-code$");
                        if (match.Success)
                        {
                            this.MessageBox.ConfirmIdentificationCodeSync(this.notice.Title, () =>
                            {
                                Navigator.Launch(this.notice.Uri);
                            });
                        }
                        else
                        {
                            Navigator.Launch(this.notice.Uri);
                        }
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Dismisses through the manager and then hides the card locally, so the card disappears
        /// whether or not the manager raises any change.
        /// </summary>
        private void DismissNotice()
        {
            // Track

            this.Analytics.OnHomeDismissNotice(this.notice);

            // Dismiss
            
            this.noticeManager.Dismiss(this.notice);
            IsVisible = false;
        }
        
        private void OnNoticePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // An empty property name tells bindings that every property changed, because any
            // notice field may feed several derived values here.
            OnPropertyChanged("");
        }
    }
}

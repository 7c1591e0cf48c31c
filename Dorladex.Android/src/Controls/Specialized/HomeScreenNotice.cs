/*
 * Shows one home screen notice view model in an MBHomeScreenNotice view and passes taps on the
 * view's dismiss and view buttons to the model's commands. The constructor stores the model and
 * subscribes to its PropertyChanged event. InitializeTheme then subscribes to the two tap events
 * and runs Update once. Every later property change reruns Update, which rewrites every text,
 * color, image and progress value on the view. Colors follow notice.Level through the helper
 * methods, and the image follows notice.Icon. Dispose and view detach share one cleanup that drops
 * both sets of subscriptions and the model reference.
 */
using System;
using System.ComponentModel;

using Dorladex.ViewModels.Main;
using Dorladex.Models;

namespace Dorladex.Controls.Specialized
{
    class HomeScreenNotice : SwipePanelItem
    {
        public HomeScreenNotice(HomeScreenNoticeViewModel notice)
            : base(new MBHomeScreenNotice())
        {
            // The model must be stored before InitializeTheme runs, because Update reads it right
            // away.
            this.notice = notice;
            this.notice.PropertyChanged += OnNoticePropertyChanged;
            InitializeTheme();
        }

        public new MBHomeScreenNotice View
        {
            get
            {
                // The cast holds because the constructor passes an MBHomeScreenNotice to the base.
                return (MBHomeScreenNotice)base.View;
            }
        }

        // Overrides

        protected override void OnDisposed() 
        {
            // Dispose and detach both run the same cleanup, and because the cleanup sets notice to
            // null, a second run skips the model part.
            OnDisposedOrDetached();
            base.OnDisposed();
        }

        protected override void OnDetachingView()
        {
            OnDisposedOrDetached();
            base.OnDetachingView();
        }

        void OnDisposedOrDetached()
        {
            if (notice != null)
            {
                notice.PropertyChanged -= OnNoticePropertyChanged;
                notice = null;
            }

            MBHomeScreenNotice view = View;

            if (view != null)
            {
                view.DismissButtonTapped -= OnDismissButtonTapped;
                view.ViewButtonTapped -= OnViewButtonTapped;
            }
        }

        // Event handlers

        void OnDismissButtonTapped(object sender, EventArgs e)
        {
            // A null command means the tap is ignored, and the command is always executed with a
            // null parameter.
            if (notice.DismissCommand != null)
            {
                notice.DismissCommand.Execute(null);
            }
        }
        
        void OnViewButtonTapped(object sender, EventArgs e)
        {
            if (notice.ViewCommand != null)
            {
                notice.ViewCommand.Execute(null);
            }
        }

        void OnNoticePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // After cleanup notice is null, so an event that arrives late changes nothing.
            if (notice != null)
            {
                // Any property change, whatever its name, causes a full refresh of the view.
                Update();
            }
        }

        void Update()
        {
            MBHomeScreenNotice view = View;
            // One primary color is shared by the details text, the dismiss control and the title
            // text.
            MBColor primaryColor = GetPrimaryColor();
            view.Details = notice.Description;
            view.DetailsTextColor = primaryColor;
            view.DismissColor = primaryColor;
            view.Image = GetImage();
            view.ImageColor = GetImageColor();
            // The progress indicator is shown only for NoticeType.InProgress, but Progress itself
            // is copied whatever the type.
            view.IsProgressVisible = notice.Type == NoticeType.InProgress;
            view.IsViewCommandVisible = notice.IsViewCommandVisible;
            view.PanelColor = GetPanelColor();
            view.PrimaryColor = GetPrimaryColor();
            view.Progress = notice.Progress;
            view.Title = notice.Title;
            view.TitleTextColor = primaryColor;
            view.ViewCommandText = notice.ViewCommandText;
            view.ViewCommandTextColor = GetViewCommandColor();
            view.ViewCommandTextPressColor = GetViewCommandPressColor();
        }

        // Helpers

        MBImage GetImage()
        {
            // An icon with no case here leaves image null, and that null is what the view
            // receives.
            MBImage image = null;

            switch (notice.Icon)
            {
                case NoticeIcon.Completed:
                    image = new MBImage("Images/notice_completed");
                    break;

                case NoticeIcon.Dismissed:
                    image = new MBImage("Images/notice_dismissed");
                    break;

                case NoticeIcon.Message:
                    image = new MBImage("Images/notice_message");
                    break;

                case NoticeIcon.News:
                    image = new MBImage("Images/notice_news");
                    break;

                case NoticeIcon.Phone:
                    image = new MBImage("Images/notice_phone");
                    break;

                case NoticeIcon.Scheduled:
                    image = new MBImage("Images/notice_scheduled");
                    break;

                // Levels

                case NoticeIcon.Error:
                    image = new MBImage("Images/notice_error");
                    break;

                // Info and Success use the calendar and star images, and Dorladex and Shard use
                // the prism and account images, so these names do not follow the enum values.
                case NoticeIcon.Info:
                    image = new MBImage("Images/notice_calendar");
                    break;

                case NoticeIcon.Success:
                    image = new MBImage("Images/notice_star");
                    break;

                // Social

                case NoticeIcon.Facebook:
                    image = new MBImage("Images/notice_facebook");
                    break;

                case NoticeIcon.Twitter:
                    image = new MBImage("Images/notice_twitter");
                    break;

                case NoticeIcon.Dorladex:
                    image = new MBImage("Images/notice_prism");
                    break;

                case NoticeIcon.Shard:
                    image = new MBImage("Images/notice_account");
                    break;

                // Email

                case NoticeIcon.Email:
                    image = new MBImage("Images/notice_email");
                    break;
            }

            return image;
        }

        MBColor GetImageColor()
        {
            // Normal gives a gray image, and Success, Warning and Error all give white.
            switch (notice.Level)
            {
                case NoticeLevel.Normal:
                    return Colors.TextButtonGrayText;

                case NoticeLevel.Success:
                case NoticeLevel.Warning:
                case NoticeLevel.Error:
                    return Colors.White;
            }

            // A level outside the four cases throws, and because Update calls these helpers, such
            // a level makes Update throw, including the first Update run from the constructor.
            throw new ArgumentOutOfRangeException("this.notice.Level");
        }

        MBColor GetPanelColor()
        {
            switch (notice.Level)
            {
                case NoticeLevel.Normal:
                    return Colors.ShardNoticeBackgroundNormal;

                case NoticeLevel.Success:
                    return Colors.ShardNoticeBackgroundSuccess;

                case NoticeLevel.Warning:
                    return Colors.ShardNoticeBackgroundWarning;

                case NoticeLevel.Error:
                    return Colors.ShardNoticeBackgroundError;
            }

            throw new ArgumentOutOfRangeException("this.notice.Level");
        }

        MBColor GetPrimaryColor()
        {
            switch (notice.Level)
            {
                case NoticeLevel.Normal:
                    return Colors.BlackText;

                case NoticeLevel.Success:
                case NoticeLevel.Warning:
                case NoticeLevel.Error:
                    return Colors.White;
            }

            throw new ArgumentOutOfRangeException("this.notice.Level");
        }

        MBColor GetViewCommandColor()
        {
            switch (notice.Level)
            {
                case NoticeLevel.Normal:
                    return Colors.TextButtonThemeText;

                case NoticeLevel.Success:
                case NoticeLevel.Warning:
                case NoticeLevel.Error:
                    return Colors.White;
            }

            throw new ArgumentOutOfRangeException("this.notice.Level");
        }

        MBColor GetViewCommandPressColor()
        {
            // Unlike the other color helpers, each level gets its own press color here.
            switch (notice.Level)
            {
                case NoticeLevel.Normal:
                    return Colors.TextButtonThemePressText;

                case NoticeLevel.Success:
                    return Colors.TextButtonSuccessPressText;

                case NoticeLevel.Warning:
                    return Colors.TextButtonWarningPressText;

                case NoticeLevel.Error:
                    return Colors.TextButtonErrorPressText;
            }

            throw new ArgumentOutOfRangeException("this.notice.Level");
        }

        void InitializeTheme()
        {
            // Both tap handlers are attached before the first Update, and OnDisposedOrDetached
            // removes these same two.
            View.DismissButtonTapped += OnDismissButtonTapped;
            View.ViewButtonTapped += OnViewButtonTapped;
            Update();
        }

        // Fields

        HomeScreenNoticeViewModel notice;
    }
}

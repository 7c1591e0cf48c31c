/*
 * Shows a full-screen marketing notification that is read from Marketing on initialization, and
 * exposes its title, content, action text and a lazily loaded image for binding. If there is no
 * notification, the view goes straight to the entry point. Both commands first mark the
 * notification as seen and navigate only when that call completes. Skip ends at the entry point,
 * while View launches the action URL, or goes to the entry point when the URL is empty. Changes to
 * the image's Data are passed on as Image changes so that bindings refresh.
 */
using System;
using System.ComponentModel;
using Dorladex.Models;

namespace Dorladex.ViewModels.Start
{
    public class MarketingNotificationViewModel : ViewModel
    {
        private readonly ICommand viewCommand;
        private readonly ICommand skipCommand;
        private MarketingNotification notification;
        private MarketingImage image;
        private bool imageLoading;

        public MarketingNotificationViewModel()
        {
            skipCommand = new Command(Skip);
            viewCommand = new Command(View);
        }

        public ICommand SkipCommand
        {
            get { return skipCommand; }
        }

        /// <summary>
        /// Without an action URL, View already ends at the entry point, so a separate skip would do
        /// the same thing.
        /// </summary>
        public bool IsSkipCommandVisible
        {
            get { return notification != null && !String.IsNullOrEmpty(notification.ActionUrl); }
        }

        public ICommand ViewCommand
        {
            get { return viewCommand; }
        }

        public string ViewCommandText
        {
            get { return notification?.ActionText; }
        }

        public string Title
        {
            get { return notification?.Title; }
        }

        public string Content
        {
            get { return notification?.Content; }
        }

        public MarketingImage Image
        {
            get
            {
                // Lazy load: the first read starts one fetch, guarded by imageLoading, and returns
                // null until the callback assigns the result through the setter. The setter raises
                // Image again, so bindings then read the loaded value. No fetch starts after
                // disposal or when there is no image URL.
                if (image == null && !imageLoading && !IsDisposed)
                {
                    var url = notification?.ImageUrl;
                    if (!String.IsNullOrEmpty(url))
                    {
                        imageLoading = true;

                        Client.LoadMarketingImage(url, image =>
                        {
                            imageLoading = false;
                            Image = image;
                        });
                    }
                }

                return image;
            }
            // Moves the PropertyChanged subscription from the old image to the new one, so only
            // the current image can trigger Image updates.
            private set
            {
                if (image != value)
                {
                    if (image != null)
                        image.PropertyChanged -= OnImagePropertyChanged;

                    image = value;

                    if (image != null)
                        image.PropertyChanged += OnImagePropertyChanged;

                    OnPropertyChanged("Image");
                }
            }
        }

        protected override void OnInitialized()
        {
            notification = Marketing.GetFullNotification();
            if (notification == null)
            {
                Navigator.EntryPoint();
                return;
            }

            // An empty property name signals that every property changed, so all bindings read the
            // newly set notification.
            OnPropertyChanged(string.Empty);
        }

        private void Skip()
        {
            Marketing.MarkFullNotificationAsSeen(
                ()=>
                {
                    Navigator.EntryPoint();
                });
        }
       
        private void View()
        {
            // Read before the asynchronous call so that the callback uses the URL as it was when
            // the command ran.
            var url = notification.ActionUrl;
            Marketing.MarkFullNotificationAsSeen(
                () =>
                {
                    if (String.IsNullOrEmpty(url))
                    {
                        Navigator.EntryPoint();
                        return;
                    }

                    Navigator.Launch(url, true);
                });
        }

        private void OnImagePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change to the image's Data is forwarded; other image property changes leave
            // the bound Image untouched.
            switch (e.PropertyName)
            {
                case "Data":
                    OnPropertyChanged("Image");
                    break;
            }
        }
    }
}

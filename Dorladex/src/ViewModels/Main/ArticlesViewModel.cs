/*
 * Runs an article list screen. On initialization it loads articles through Client and wraps
 * Client.Articles in a collection that turns each Article into an ArticleViewModel. It then starts
 * a refresh, whose outcome sets the error and completed flags. Description, IsReady, IsEmpty and
 * IsNotEmpty are computed from those flags, the collection and the last-refreshed setting, so
 * every change is announced with an empty property name, the usual INotifyPropertyChanged signal
 * that all properties changed. Each row view model passes its Article's changes on to the bound
 * row.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Dorladex.Collections;
using Dorladex.Models;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Main
{
    public class ArticlesViewModel : ViewModel
    {
        readonly ICommand refreshCommand;
        readonly ICommand selectCommand;
        readonly ICommand markArticlesAsRead;
        /// <summary>
        /// Null until the initial load callback runs, and null again after disposal; Description,
        /// IsEmpty and IsNotEmpty check it before reading Count, while Items can return null.
        /// </summary>
        ProjectedObservableCollection<Article, ArticleViewModel> articles;
        /// <summary>
        /// Refresh always sets this flag and refreshCompleted as an opposite pair, and both start
        /// and end false, so at most one of them is true.
        /// </summary>
        bool refreshErrored;
        bool refreshCompleted;
        bool isReady;

        public ArticlesViewModel()
        {
            this.refreshCommand = new Command(RefreshArticles);
            this.selectCommand
                = new Command<ArticleViewModel>(SelectArticle);
            this.markArticlesAsRead = new Command(MarkArticlesAsRead);
        }

        public string Description
        {
            // Returns text only for an empty list after a refresh has finished; it returns null
            // while loading, while articles exist, or before any refresh has ended.
            get
            {
                if (articles != null && articles.Count == 0)
                {
                    if (refreshErrored)
                        return Strings.ArticlesError;
                    if (refreshCompleted)
                        return Strings.ArticlesNone;
                }

                return null;
            }
        }

        public bool IsReady
        {
            get
            {
                // A failed refresh makes the view ready at once so the error can show; otherwise
                // the initial load must have finished and a last-refreshed value must be recorded.
                return refreshErrored
                    || (isReady && !Client.LocalSettings.ArticlesLastRefreshed.IsEmpty());
            }
        }

        public bool IsError
        {
            get { return refreshErrored; }
        }

        public bool IsEmpty
        {
            // Count is read only once the collection exists, since an error can make IsReady
            // true before the load finishes.
            get { return IsReady && articles != null && articles.Count == 0; }
        }

        public bool IsNotEmpty
        {
            get { return IsReady && articles != null && articles.Count > 0; }
        }

        public ObservableCollection<ArticleViewModel> Items
        {
            get { return articles; }
        }

        public ICommand RefreshCommand
        {
            get { return refreshCommand; }
        }

        public ICommand SelectCommand
        {
            get { return selectCommand; }
        }

        public ICommand MarkArticlesAsReadCommand
        {
            get { return markArticlesAsRead; }
        }

        protected override void OnInitialized()
        {
            Analytics.OnArticlesViewed();

            Client.LocalSettings.PropertyChanged += OnLocalSettingsPropertyChanged;
            IsBusy = true;
            // IsBusy is cleared before the disposal check, so the busy indicator is reset even
            // when the view has already gone away.
            Client.LoadArticles(error =>
            {
                IsBusy = false;
                if (IsDisposed)
                    return;

                this.articles = new ProjectedObservableCollection<Article, ArticleViewModel>(
                    Client.Articles, a => new ArticleViewModel(a));
                articles.CollectionChanged += OnArticleCollectionChanged;
                // A failed load forces the refresh, which shows that refresh's error to the user;
                // after a successful load a failed refresh only sets the flags.
                Refresh(error != null);
                isReady = true;
                // isReady is set while the refresh is still running, so the list can show before
                // the refresh returns.
                OnPropertyChanged(string.Empty);
            });
        }

        protected override void OnDisposed()
        {
            Client.LocalSettings.PropertyChanged -= OnLocalSettingsPropertyChanged;
            if (articles != null)
            {
                articles.CollectionChanged -= OnArticleCollectionChanged;
                articles.Dispose();
                articles = null;
            }

            this.isReady = false;
            this.refreshErrored = false;
            this.refreshCompleted = false;

            base.OnDisposed();
        }

        /// <summary>
        /// force is true for a user refresh and after a failed load; only then is an error shown in
        /// a message box, while the flags record the outcome either way.
        /// </summary>
        void Refresh(bool force)
        {
            IsBusy = true;
            Client.RefreshArticles(force, error =>
            {
                IsBusy = false;
                if (IsDisposed)
                    return;

                if (error != null)
                {
                    if (force)
                        MessageBox.ShowError(error);
                    refreshErrored = true;
                    refreshCompleted = false;
                }
                else
                {
                    refreshErrored = false;
                    refreshCompleted = true;
                }

                OnPropertyChanged(string.Empty);
            });
        }

        void RefreshArticles()
        {
            Refresh(true);
        }

        /// <summary>
        /// model must be non-null; the article is reported to analytics before navigation.
        /// </summary>
        void SelectArticle(ArticleViewModel model)
        {
            var article = model.Article;
            Analytics.OnArticlesViewArticle(article);
            Navigator.ViewArticle(article);
        }

        void MarkArticlesAsRead()
        {
            IsBusy = true;
            // On success nothing changes here; a row shows a new Read value only when its Article
            // raises PropertyChanged for Read.
            Client.MarkArticlesAsRead(error =>
            {
                IsBusy = false;
                if (IsDisposed)
                    return;

                if (error != null)
                {
                    LogWarning("Unable to mark articles as read.");
                    MessageBox.ShowError(error);
                }
            });
        }

        void OnArticleCollectionChanged(object sender,
            System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged(string.Empty);
        }

        /// <summary>
        /// ArticlesLastRefreshed feeds IsReady and the properties built on it, so its change
        /// re-announces every property; other settings are ignored.
        /// </summary>
        void OnLocalSettingsPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "ArticlesLastRefreshed":
                    OnPropertyChanged(string.Empty);
                    break;
            }
        }
    }

    public class ArticleViewModel : ViewModel
    {
        readonly Article article;

        public ArticleViewModel(Article article)
        {
            this.article = article;
            this.article.PropertyChanged += OnArticlePropertyChanged;
        }


        public Article Article
        {
            get { return article; }
        }

        public string Title
        {
            get { return article.Subject; }
        }

        public string Details
        {
            // Windows line breaks become spaces so the summary reads as one line, e.g.
            // "One\r\nTwo" gives "One Two"; a lone \n is kept as it is.
            get { return article.Summary.Replace("\r\n", " "); }
        }

        public bool Read
        {
            get { return article.Read; }
        }

        public bool CanShare
        {
            get { return !string.IsNullOrEmpty(article.Url); }
        }

        protected override void OnDisposed()
        {
            article.PropertyChanged -= OnArticlePropertyChanged;
            base.OnDisposed();
        }

        /// <summary>
        /// Maps Article property names to the row properties that read them; Url changes are not
        /// passed on, so CanShare is not re-announced.
        /// </summary>
        void OnArticlePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Subject": OnPropertyChanged("Title"); break;
                case "Summary": OnPropertyChanged("Details"); break;
                case "Read": OnPropertyChanged("Read"); break;
            }
        }
    }
}

/*
 * Loads the article named by the "ArticleID" parameter, exposes its fields for binding and keeps
 * those bindings in step with later changes to the article and the author image. After a load, the
 * view model subscribes to the article, re-announces every property and refreshes it, forcing the
 * refresh when a "Refresh" parameter is present. A refresh that succeeds schedules marking the
 * article as read one second later. The author image loads lazily the first time AuthorImage is
 * read. Callbacks check IsDisposed before touching state, and disposal detaches the article
 * handler.
 */
using System;
using System.ComponentModel;
using Dorladex.Models;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Articles {
  /// <summary>
  /// Article detail view model.
  /// </summary>
  public class ArticleViewModel: ViewModel {
    #region Fields

    private readonly ICommand shareCommand;
    private readonly ICommand commentCommand;
    private readonly ICommand navigateCommand;

    private Article article;
    /// <summary>
    /// Together with markAsReadScheduled, this allows at most one pending mark-as-read, and no
    /// further attempt once a request has been sent, whatever its result.
    /// </summary>
    private bool markedAsRead;
    private bool markAsReadScheduled;

    /// <summary>
    /// Set while a load is pending, so repeated reads of AuthorImage during that time do not start
    /// a second request.
    /// </summary>
    private AgentImage authorImage;
    private bool authorImageLoading;
    #endregion


    #region Commands

    /// <summary>
    /// Share title command.
    /// </summary>
    public ICommand ShareCommand {
      get { return shareCommand; }
    }

    /// <summary>
    /// Comment article command.
    /// </summary>
    public ICommand CommentCommand {
      get { return commentCommand; }
    }

    /// <summary>
    /// Navigates to a URI command.
    /// </summary>
    public ICommand NavigateCommand {
      get { return navigateCommand; }
    }
    #endregion

    #region Constructors

    /// <summary>
    /// Creates a new instance of <see cref="ArticleViewModel"/>.
    /// </summary>
    public ArticleViewModel() {
      shareCommand = new Command(Share);
      commentCommand = new Command(Comment);
      navigateCommand = new Command<string>(Navigate);
    }

    #endregion

    #region Properties

    /// <summary>
    /// Article subject.
    /// </summary>
    public string Subject {
      get { return article == null ? " " : article.Subject; }
    }

    /// <summary>
    /// ID of the author.
    /// </summary>
    public string AuthorId {
      get { return article == null ? null : article.AuthorId; }
    }

    /// <summary>
    /// Image of the agent who created the article.
    /// </summary>
    public AgentImage AuthorImage {
      get {
        // An image is requested only if none is held, no load is pending, the view model is not
        // disposed and an author ID exists, so the getter returns null until the callback supplies
        // one.
        if((authorImage == null) && !authorImageLoading && !IsDisposed) {
          string agentID = AuthorId;
          if(!String.IsNullOrEmpty(agentID)) {
            authorImageLoading = true;
            Client.LoadAgentImage(agentID, delegate(AgentImage agentImage) {
              authorImageLoading = false;
              // The image is assigned through the setter so that its Data handler is attached and
              // a change is raised.
              AuthorImage = agentImage;
          });
          }
        }

        return authorImage;
      }
      private set {
        if(authorImage != value) {
          // The handler moves from the old image to the new one, so that only the current image
          // can raise AuthorImage.
          if(authorImage != null) {
            authorImage.PropertyChanged -= OnAuthorImagePropertyChanged;
          }
          authorImage = value;
          if(authorImage != null) {
            authorImage.PropertyChanged += OnAuthorImagePropertyChanged;
          }
          OnPropertyChanged("AuthorImage");
        }
      }
    }

    /// <summary>
    /// Articles authors name and date.
    /// </summary>
    public string Author {
      get {
        if(article == null) {
          return " ";
        }
        // The text combines the author name with the creation time rendered as past-time text;
        // changes to AuthorName or Created both re-raise Author.
        return String.Format(Strings.ArticleTitleFormat, article.AuthorName, article.Created.ToMinutesHoursLongDatePastString());
      }
    }

    /// <summary>
    /// Article content.
    /// </summary>
    public string Content {
      get { return article == null ? null : article.Content; }
    }

    /// <summary>
    /// Article URL.
    /// </summary>
    public string Url {
      get { return article == null ? null : article.Url; }
    }

    /// <summary>
    /// true if the article is loaded.
    /// </summary>
    public bool IsReady {
      // A summary article can be present but not yet detailed; the Detailed change is forwarded as
      // IsReady.
      get { return (article != null) && (article.Detailed); }
    }

    #endregion

    #region Methods

    protected override void OnInitialized() {
      string articleId = GetParameter("ArticleID");

      IsBusy = true;
      Client.LoadArticle(articleId, delegate(Article article) {
        // Busy is cleared before the disposal check, so it is reset even when the result is
        // discarded.
        IsBusy = false;

        if(IsDisposed) {
          return;
        }

        if(article == null) {
          LogWarning("Article not available. ArticleID={0}", new object[] { articleId });
          // A missing article is logged and the page navigates back.
          Close();
          return;
        }

        this.article = article;
        this.article.PropertyChanged += OnArticlePropertyChanged;
        Analytics.OnArticleViewed(article);

        // By the usual INotifyPropertyChanged convention, an empty name tells bindings that every
        // property may have changed.
        OnPropertyChanged("");

        // Only the presence of the parameter matters; its value is not read.
        bool force = HasParameter("Refresh");
        Refresh(force);
      });

      base.OnInitialized();
    }

    protected override void OnDisposed() {
      if(article != null) {
        article.PropertyChanged -= OnArticlePropertyChanged;
        article = null;
      }

      base.OnDisposed();
    }

    private void Refresh(bool force) {
      IsBusy = true;
      // Called only after article is assigned in the load callback, so article.Id is available
      // here.
      Client.RefreshArticle(force, article.Id, delegate(ServiceError error) {
        IsBusy = false;

        if(IsDisposed) {
          return;
        }

        if(error != null) {
          // An error is shown, then the page closes, only when the article still lacks details;
          // otherwise the content already loaded stays on screen.
          if(!article.Detailed) {
            MessageBox.ShowError(error, Close);
          }
        } else {
          MarkAsRead();
        }
      });
    }

    private void Close() {
      Navigator.Back();
    }

    private void Share() {
      string shareTitle = String.Format(Strings.ShareArticleTitleFormat, article.Subject);
      Apps.ShareWithPicker(shareTitle, article.Url, OnArticleShared);
    }

    private void Comment() {
      Navigator.Launch(article.Url);
    }
 
    private void Navigate(string path) {
      Navigator.ViewNavigationUri(path, false);
    }

    private void MarkAsRead() {
      if(markedAsRead || markAsReadScheduled) {
        return;
      }

      markAsReadScheduled = true;
      // If the page is in the background when the delay ends, it returns without setting
      // markedAsRead, so a later refresh can schedule another attempt.
      Defer(TimeSpan.FromSeconds(1), delegate {
        markAsReadScheduled = false;
        if(IsDisposed) {
          return;
        }

        if(IsInBackground) {
          return;
        }

        // Set before the request, so a failed request is only logged and not retried.
        markedAsRead = true;
        Client.MarkArticleAsRead(article, delegate(ServiceError error) {
          if(IsDisposed) {
            return;
          }

          if(error != null) {
            LogWarning("Unable to mark article as read. ArticleID={0}", new object[] { article.Id });
            return;
          }

          Analytics.OnReadArticleCompleted();
        });
      });
    }

    private void OnArticleShared() {
      // An article already flagged as shared causes no server call and no analytics event.
      if(article.Shared) {
        return;
      }
      Client.MarkArticleAsShared(article, delegate(ServiceError error) {
        if(IsDisposed) {
          return;
        }

        if(error != null) {
          LogWarning("Unable to mark article as shared. ArticleID={0}", new object[] { article.Id });
          return;
        }

        Analytics.OnShareArticleCompleted();
      });
    }

    private void OnArticlePropertyChanged(object sender, PropertyChangedEventArgs e) {
      // Model property names map to view model properties; Subject maps to Subject, AuthorName and
      // Created map to Author, Content to Content and Detailed to IsReady, while other names are
      // ignored.
      switch(e.PropertyName) {
      case "Subject":
        OnPropertyChanged("Subject");
        break;

      case "AuthorName":
      case "Created":
        OnPropertyChanged("Author");
        break;

      case "Content":
        OnPropertyChanged("Content");
        break;

      case "Detailed":
        OnPropertyChanged("IsReady");
        break;
      }
    }

    private void OnAuthorImagePropertyChanged(object sender, PropertyChangedEventArgs e) {
      // Only a change to the image's Data is forwarded.
      if(e.PropertyName == "Data") {
        OnPropertyChanged("AuthorImage");
      }
    }
    #endregion
  }
}

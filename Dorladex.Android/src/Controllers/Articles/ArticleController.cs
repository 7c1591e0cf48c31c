/*
 * Shows one article as HTML in a web view: the view model's Markdown content is converted to HTML
 * and placed after a styled header holding the author's picture, subject and author name. A
 * navigation bar button opens an action sheet with the share and comment commands taken from the
 * view model. Both the button and the web view are visible only while the model's IsReady is true.
 * If the model is not ready when the screen is built, the markup is rendered later from a
 * PropertyChanged handler, which OnDisposed detaches.
 */
using System;
using System.ComponentModel;
using Android.Runtime;
using MarkdownSharp;
using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.Resources;
using Dorladex.ViewModels.Articles;

namespace Dorladex.Controllers.Articles
{
	[global::Android.App.Activity(Name = "com.dorladex.android.articles.ArticleActivity", ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Portrait)]
	class ArticleController : DorladexController
	{
		/// <summary>
		/// This is a string.Format pattern. Doubled braces in the CSS come out as single braces,
		/// and {0}, {1} and {2} take the author image data, the encoded subject and the encoded
		/// author name.
		/// </summary>
		static readonly string HeaderMarkup = @"
<style type=""text/css"">
    .header {{
        margin-bottom: 20px;
        position: relative;
        width: 100%;
    }}

    .header-author-img img {{
        border-radius: 18px;
        height: 36px;
        width: 36px;
    }}

    .header-info {{
        left: 46px;
        right: 0px;
        top: -3px;
        position: absolute;
    }}

    .header-subject, .header-author-name {{
        overflow-x: hidden;
        text-overflow: ellipsis;
        width: 100%;
        white-space: nowrap;
    }}

    .header-author-name {{
        margin-top: -2px;
    }}
</style>
<div class=""header"">
  <div class=""header-author-img"">
    <img src=""data:image/png;base64,{0}"" />
  </div>
  <div class=""header-info"">
    <div class=""header-subject font-size-medium font-style-narrow-bold"">{1}</div>
    <div class=""header-author-name font-size-normal font-style-narrow"">{2}</div>
  </div>
</div>";

		WebView web;

		public ArticleController()
			: base(new ArticleViewModel())
		{
		}

		protected override void OnInitialized()
		{
			ArticleViewModel model = GetViewModel<ArticleViewModel>();

			Title = Strings.MainArticles;

			var command = new Command(() =>
			{
				ActionSheet actionSheet = ActionSheet;
				actionSheet.Image = new MBImage("Images/action_title_web");
				actionSheet.Title = Strings.ActionSheetOptions;
				actionSheet.Show(new ActionSheetItem[]
				{
					new ActionSheetTextItem
					{
						Command = model.ShareCommand,
						Image = new MBImage("Images/action_item_share"),
						IsParent = true,
						Text = Strings.CommandShare,
					},
					new ActionSheetTextItem
					{
						Command = model.CommentCommand,
						Image = new MBImage("Images/action_item_reply"),
						Text = Strings.CommandCommentOnWebsite,
					},
				});
			});
			AddRightBarButton(new NavigationBarImageButton
			{
				Command = command,
				Image = new MBImage("Images/command_web"),
				IsVisibleBinding = new Binding(model, "IsReady"),
			});
            
			web = new WebView
			{
				IsVisibleBinding = new Binding(model, "IsReady"),
				NavigateCommand = model.NavigateCommand,
				Padding = new MBThickness(20, 20, 20, 20),
			};
			// The markup is rendered now if the data is already loaded, and otherwise on a later
			// IsReady change. The handler stays attached after that, so a later AuthorImage change
			// redraws the page too.
			if (model.IsReady)
			{
				UpdateMarkup();
			}
			else
			{
				model.PropertyChanged += OnModelPropertyChanged;
			}
			AddControlView(web);
		}

		protected override void OnDisposed()
		{
			// In C#, removing a handler that was never added does nothing, so this line works
			// whether or not OnInitialized subscribed.
			GetViewModel<ArticleViewModel>().PropertyChanged -= OnModelPropertyChanged;

			base.OnDisposed();
		}

		void UpdateMarkup()
		{
			ArticleViewModel model = GetViewModel<ArticleViewModel>();
			var transform = new Markdown();
			string markdown = transform.Transform(model.Content);
			MBImage image = AgentImageToImageConverter.Convert(model.AuthorImage, new MBSizeF(36, 36));
			// With no author image, {0} stays empty and the img tag gets only the data prefix.
			string authorImageData = string.Empty;
			if (image != null)
			{
				authorImageData = image.GetPngDataUrl();
				image.Dispose();
			}

			// The subject and author are HTML-encoded, so characters such as < and & show as text
			// instead of being read as markup.
			var head = string.Format(HeaderMarkup, authorImageData,
				System.Net.WebUtility.HtmlEncode(model.Subject),
				System.Net.WebUtility.HtmlEncode(model.Author));
			web.Markup = head + markdown;
		}

		void OnModelPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				// An empty property name signals that any property may have changed, so it is
				// handled like the named ones.
				case "":
				case "AuthorImage":
				case "IsReady":
					if (GetViewModel<ArticleViewModel>().IsReady)
					{
						UpdateMarkup();
					}
					break;
			}
		}
	}
}

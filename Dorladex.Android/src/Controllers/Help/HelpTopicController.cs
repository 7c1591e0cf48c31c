/*
 * Shows one help topic as HTML in a web view: the topic's Markdown content, converted with
 * MarkdownSharp, below a centered subject header. If the model is already ready, OnInitialized
 * renders at once. Otherwise it subscribes, and the handler renders the first time the model is
 * ready and then unsubscribes, so the topic is rendered only once.
 */
using Android.App;
using Android.Content.PM;
using System.ComponentModel;

using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.ViewModels.Help;

namespace Dorladex.Controllers.Help
{
	[Activity(Name="com.dorladex.android.help.HelpTopicActivity", ScreenOrientation=ScreenOrientation.Portrait)]
    internal class HelpTopicController : PopupController, IStickyPopupController
    {
        private WebView web;

        /// <summary>
        /// The string is interpolated first and then used as a string.Format pattern: "{{{{"
        /// becomes "{{" and then "{", and "{{0}}" becomes the "{0}" slot that UpdateMarkup fills
        /// with the subject. The scaled margin is computed once for the class.
        /// </summary>
        private static readonly string HeaderMarkup = $@"
<style type=""text/css"">
    .header {{{{
        margin-bottom: {MBMetrics.Scale(20)}px;
        position: relative;
        width: 100%;
    }}}}

    .header-subject {{{{
        text-align: center;
    }}}}
</style>
<div class=""header"">
  <div class=""header-subject font-size-medium-large font-style-narrow-bold"">{{0}}</div>
</div>";
        
        public HelpTopicController()
            : base(new HelpTopicViewModel())
        {
        }

        protected override void OnInitialized()
        {
            var model = GetViewModel<HelpTopicViewModel>();
            TitleBinding = new Binding(model, nameof(HelpTopicViewModel.Title));
            web = new WebView
            {
                IsVisibleBinding = new Binding(model, nameof(HelpTopicViewModel.IsReady)),
                NavigateCommand = model.NavigateCommand,
                Padding = new MBThickness(20, 20, 20, 20)
            };
            // A model that is already ready needs no later change, so no handler is attached.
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
            GetViewModel<HelpTopicViewModel>().PropertyChanged -= OnModelPropertyChanged;
            base.OnDisposed();
        }
        
        private void UpdateMarkup()
        {
            HelpTopicViewModel model = GetViewModel<HelpTopicViewModel>();
            MarkdownSharp.Markdown markup = new MarkdownSharp.Markdown();
            string body = markup.Transform(model.Content);
            // The subject is placed into the header's "{0}" slot, and the header is put ahead of
            // the converted body.
            string header = string.Format(HeaderMarkup, model.Subject);
            this.web.Markup = header + body;
        }
        
        private void OnModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // An empty name (the topic's first load) changes every property.
                case "":
                case nameof(HelpTopicViewModel.Content):
                case nameof(HelpTopicViewModel.IsReady):
                    var model = GetViewModel<HelpTopicViewModel>();
                    if (model.IsReady)
                    {
                        // Detached before rendering, so further Content or IsReady changes do not
                        // render the page again.
                        model.PropertyChanged -= OnModelPropertyChanged;
                        UpdateMarkup();
                    }
                    break;
            }
        }
    }
}

/*
 * Shows a biller issue: a logo header, a summary section whose subscribe action appears only while
 * the issue is open, and a web view that renders the issue's Markdown content as HTML.
 * OnInitialized subscribes to the model's PropertyChanged before building the sections. The
 * handler renders the content again whenever Content, IsReady or every property changes while the
 * model is ready. The web field connects AddWebView, which creates the view, with UpdateMarkup,
 * which fills it. The subscription lasts until OnDisposed, so later content changes are shown too.
 */
using Android.App;
using Android.Content.PM;
using System.ComponentModel;
using MarkdownSharp;

using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.Resources;
using Dorladex.ViewModels.Help;

namespace Dorladex.Controllers.Help
{
    [Activity(Name = "com.dorladex.android.help.BillerIssueActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    internal class BillerIssueController : PopupController, IStickyPopupController
    {
        /// <summary>
        /// Created in AddWebView during OnInitialized; UpdateMarkup writes the rendered HTML into
        /// it.
        /// </summary>
        private WebView web;
        public BillerIssueController()
            : base(new BillerIssueViewModel())
        {
        }

        /// <summary>
        /// Header and summary size to their content while the web section is a star row, so it gets
        /// the leftover height; the group fills the page with 20 units of leading padding.
        /// </summary>
        private void AddSections(Grid content)
        {
            VerticalGrid section = new VerticalGrid();
            section.Padding = new MBThickness(20, 0, 0, 0);

            AddHeader(section);
            AddSummary(section);
            AddWebView(section);

            content.Add(MBGridSizing.Star, 1, section);
        }

        private void AddHeader(Grid content)
        {
            BillerIssueViewModel model = GetViewModel<BillerIssueViewModel>();

            LogoHeader header = new LogoHeader();
            header.NameBinding = new Binding(model, nameof(BillerIssueViewModel.RecordName));
            header.LogoBinding = new Binding(model, nameof(BillerIssueViewModel.Logo), new LogoToImageConverter());
            content.Add(MBGridSizing.Auto, MBGridAlignment.Stretch, header);
        }

        private void AddSummary(Grid content)
        {
            BillerIssueViewModel model = GetViewModel<BillerIssueViewModel>();

            VerticalGrid grid = new VerticalGrid();
            grid.Add(MBGridSizing.Auto, new Label
                {
                    Font = Fonts.FontSmall,
                    TextBinding = new Binding(model, nameof(BillerIssueViewModel.Summary)),
                    TextAlignment = MBTextAlignment.Center
                });

            // The action's text and visibility are bound to the model, so the subscribe action
            // shows only while IsOpen is true.
            Section section = new Section();
            section.IsContentBoxed = true;
            section.Title = Strings.BillerIssueSummaryTitle;
            section.ActionTextBinding = new Binding(model, nameof(BillerIssueViewModel.SubscribeActionText));
            section.ActionCommand = model.SubscribeCommand;
            section.IsActionVisibleBinding = new Binding(model, nameof(BillerIssueViewModel.IsOpen));
            section.AddControlView(grid);

            content.Add(MBGridSizing.Auto, section);
        }

        private void AddWebView(Grid content)
        {
            BillerIssueViewModel model = GetViewModel<BillerIssueViewModel>();

            // Hidden until the model is ready; links followed in the page go to the model's
            // NavigateCommand.
            this.web = new WebView
            {
                IsVisibleBinding = new Binding(model, nameof(BillerIssueViewModel.IsReady)),
                NavigateCommand = model.NavigateCommand,
                Padding = new MBThickness(20, 20, 20, 20),
            };

            VerticalGrid page = new VerticalGrid();
            page.Add(MBGridSizing.Star, 1, web);

            Section section = new Section();
            section.IsContentBoxed = true;
            section.Title = Strings.BillerIssueUpdateTitle;
            section.Padding = new MBThickness(1, 1, 1, 1);
            section.AddControlView(page);

            // Star sizing with weight 1 gives this section the space the auto-sized header and
            // summary leave unused.
            content.Add(MBGridSizing.Star, 1, section);
        }

        protected override void OnInitialized()
        {
            BillerIssueViewModel model = GetViewModel<BillerIssueViewModel>();
            model.PropertyChanged += OnModelPropertyChanged;
            TitleBinding = new Binding(model, nameof(BillerIssueViewModel.Title));
            AddRightBarButton(new NavigationBarTextButton
            {
                Command = model.HelpCommand,
                Text = Strings.CommandHelp
            });

            VerticalGrid content = new VerticalGrid();
            content.ClipsToBounds = true;
            AddSections(content);
            AddControlView(content);
        }

        protected override void OnDisposed()
        {
            GetViewModel<BillerIssueViewModel>().PropertyChanged -= OnModelPropertyChanged;
            base.OnDisposed();
        }

        private void UpdateMarkup()
        {
            BillerIssueViewModel model = GetViewModel<BillerIssueViewModel>();            
            // A new MarkdownSharp converter on each call turns Content into HTML, which replaces
            // the web view's whole markup.
            MarkdownSharp.Markdown markup = new MarkdownSharp.Markdown();
            string body = markup.Transform(model.Content);
            this.web.Markup = body;
        }
        
        /// <summary>
        /// An empty name means every property changed. Rendering requires IsReady, so a Content
        /// change that arrives before the model is ready is skipped and picked up when IsReady
        /// changes.
        /// </summary>
        private void OnModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "":
                case nameof(BillerIssueViewModel.Content):
                case nameof(BillerIssueViewModel.IsReady):
                    if (GetViewModel<BillerIssueViewModel>().IsReady)
                    {
                        UpdateMarkup();
                    }
                    break;
            }
        }
    }
}

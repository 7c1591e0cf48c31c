namespace Dorladex.Controllers.Settings
{
    using Android.App;
    using Android.Content.PM;

    using Dorladex.Controls;
    using Dorladex.ViewModels.Settings;

    using Strings = Dorladex.Resources.Strings;

    /// <summary>
    /// Implements a screen controller that provides data about the application.
    /// </summary>
    [Activity(Name = "com.dorladex.android.settings.AboutActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    internal class AboutController : DorladexController
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AboutController"/> class.
        /// </summary>
        public AboutController()
            : base(new AboutViewModel())
        {
        }

        /// <summary>
        /// Performs custom initialization.
        /// </summary>
        protected override void OnInitialized()
        {
            Title = Strings.AboutTitle;

            var viewModel = GetViewModel<AboutViewModel>();

            var root = new RootGrid();

            root.Add(MBGridSizing.Auto, new Label { Font = Fonts.FontLargeBold, Text = Strings.AboutDorladex });
            root.Add(MBGridSizing.Fixed, 15);
            root.Add(MBGridSizing.Auto, new Label { Font = Fonts.FontSmall, Text = viewModel.Version });
            root.Add(MBGridSizing.Auto, new Label { Font = Fonts.FontSmall, Text = viewModel.Date });

            // Rows are added top to bottom. A 20-unit gap sits before and after the button group,
            // and 10 units separate each pair of buttons.
            root.Add(MBGridSizing.Fixed, 20);
            root.Add(MBGridSizing.Auto, CreateButton(Strings.AboutWebsite, viewModel.WebsiteCommand));
            root.Add(MBGridSizing.Fixed, 10);
            root.Add(MBGridSizing.Auto, CreateButton(Strings.AboutSecurity, viewModel.SecurityCommand));
            root.Add(MBGridSizing.Fixed, 10);
            root.Add(MBGridSizing.Auto, CreateButton(Strings.AboutTerms, viewModel.TermsCommand));
            root.Add(MBGridSizing.Fixed, 10);
            root.Add(MBGridSizing.Auto, CreateButton(Strings.AboutPrivacy, viewModel.PrivacyCommand));
            root.Add(MBGridSizing.Fixed, 10);
            root.Add(MBGridSizing.Auto, CreateButton(Strings.AboutLegal, viewModel.LegalCommand));

            root.Add(MBGridSizing.Fixed, 20);
            root.Add(MBGridSizing.Auto, new Label { Font = Fonts.FontSmall, TextBinding = new Data.Binding(viewModel, "CopyrightNotice"), TextAlignment = MBTextAlignment.Center });

            AddScrollableRootGrid(root, true);
        }

        /// <summary>
        /// Gives all five link buttons the same bold normal font, while the passed command decides
        /// what each tap does.
        /// </summary>
        private TextButton CreateButton(string text, ICommand command)
        {
            return new TextButton { Command = command, Font = Fonts.FontNormalBold, Text = text };
        }
    }
}

/*
 * Popup form of the suggest-biller screen, plus SuggestBillerContent, which builds the form for
 * both this popup and SuggestBillerController. The popup wraps the same content in a scrollable
 * grid but adds no follow-up overlay. Its disposal only drops its reference to the content before
 * calling the base.
 */
using Android.App;
using Android.Content.PM;
using Android.Views;
using Dorladex.Controls;
using Dorladex.Controls.Specialized;
using Dorladex.Data;
using Dorladex.ViewModels.Billers;

namespace Dorladex.Controllers.Billers
{
    [Activity(Name = "com.dorladex.android.billers.SuggestBillerPopupActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    class SuggestBillerPopup : PopupController
    {
        private SuggestBillerContent content;

        public SuggestBillerPopup()
            : base(new SuggestBillerViewModel())
        {
        }

        protected override void OnInitialized()
        {
            // Progress is shown by the submit button's IsBusy binding instead of the popup's busy
            // indicator.
            IsBusyIndicatorEnabled = false;
            Title = Dorladex.Resources.Strings.SuggestNewServiceTitle;

            var model = GetViewModel<SuggestBillerViewModel>();
            content = new SuggestBillerContent(model);
            AddScrollableRootGrid(content.InitializeContent());
        }

        protected override void OnDisposed()
        {
            content = null;

            base.OnDisposed();
        }
    }

    /// <summary>
    /// Builds the suggest-biller form against the view model passed in; the view model is its only
    /// state.
    /// </summary>
    class SuggestBillerContent
    {
        private SuggestBillerViewModel model;

        public SuggestBillerContent(SuggestBillerViewModel model)
        {
            this.model = model;
        }

        /// <summary>
        /// Rows top to bottom: header image, help text, biller name, website, then the submit
        /// button. The fixed rows of 20 space the groups apart.
        /// </summary>
        public RootGrid InitializeContent()
        {
            RootGrid content = new RootGrid();

            AddHeader(content);

            content.Add(MBGridSizing.Auto, new Label { Font = Fonts.FontNormal, Text = Dorladex.Resources.Strings.ChooseServiceHelpDescription, TextAlignment = MBTextAlignment.Center });
            content.Add(MBGridSizing.Fixed, 20);
            // MaxLength is read from the view model once, when the field is built, so later
            // changes to MaxBillerNameLength do not reach an existing field.
            content.Add(MBGridSizing.Auto, new FormInputField { MaxLength = model.MaxBillerNameLength, PlaceholderText = Dorladex.Resources.Strings.ChooseServiceBillerName, TabIndex = 1, TextBinding = new Binding(model, "BillerName", BindingMode.TwoWay) });
            // Uses a URL keyboard and a Done return key. TabIndex 1 and 2 give focus order name
            // then website.
            content.Add(MBGridSizing.Auto, new FormInputField { KeyboardType = MBKeyboardType.Url, MaxLength = model.MaxWebsiteLength, PlaceholderText = Dorladex.Resources.Strings.ChooseServiceWebsite, ReturnKeyType = MBReturnKeyType.Done, TabIndex = 2, TextBinding = new Binding(model, "Website", BindingMode.TwoWay) });
            content.Add(MBGridSizing.Fixed, 20);
            // Enabled only while CanSubmit is true, and shows progress while IsBusy is true.
            content.Add(MBGridSizing.Auto, MBGridAlignment.Stretch, new Button(MBButtonStyle.Theme) { Command = model.SubmitCommand, IsEnabledBinding = new Binding(model, "CanSubmit"), IsProgressVisibleBinding = new Binding(model, "IsBusy"), Text = Dorladex.Resources.Strings.CommandSendSuggestion });

            return content;
        }

        /// <summary>
        /// Wraps the image and its trailing spacer in their own grid, then adds them to the form as
        /// one auto-sized row.
        /// </summary>
        private void AddHeader(VerticalGrid content)
        {
            VerticalGrid header = new VerticalGrid();
            header.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/header_services"));
            header.Add(MBGridSizing.Fixed, 20);

            content.Add(MBGridSizing.Auto, header);
        }
    }
}

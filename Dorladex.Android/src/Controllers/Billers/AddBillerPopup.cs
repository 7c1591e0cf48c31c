/*
 * Builds the popup for adding a biller: a FormGrid, shown only once the view model reports
 * IsReady, stacks a full header, a compact header, the follow-up panel and a form panel, and sits
 * inside a PopupOverlay. Every control reads its state through bindings, either to the
 * AddBillerViewModel handed to the base constructor or to the popup's own IsKeyboardVisible, so
 * the layout reacts to the keyboard and to branding without more code here. Each helper adds its
 * rows to the same FormGrid in the sequence OnInitialized calls them.
 */
using Dorladex.ViewModels.Billers;
using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.ViewModels;
using Dorladex.Controls.Popups;
using Dorladex.Controls.Specialized;

namespace Dorladex.Controllers.Billers
{
    class AddBillerPopup : DorladexPopup
    {
        /// <summary>
        /// The view model is created here and passed to the base; each helper later fetches it
        /// again with GetViewModel rather than keeping it in a field.
        /// </summary>
        public AddBillerPopup()
            : base(new AddBillerViewModel())
        {
        }

        public override bool IsSticky { get { return true; } }

        protected override void OnInitialized()
        {
            var viewModel = GetViewModel<AddBillerViewModel>();

            var content = new FormGrid();
            // Until IsReady turns true the whole form stays hidden, though the overlay built below
            // is still added around it.
            content.IsVisibleBinding = new Binding(viewModel, "IsReady");

            // The two headers take turns with the keyboard: AddHeader shows while the keyboard is
            // hidden, AddSmallHeader while it is visible on devices that are not short; on a short
            // device with the keyboard up, neither shows.
            AddHeader(content);
            AddSmallHeader(content);
            // The operation and its follow-up (such as a rejected login) show above the form, as the
            // full screen's overlay shows them; the follow-up's OK ends the operation.
            content.Add(MBGridSizing.Auto, new FollowUpPanel
            {
                FollowUpBinding = new Binding(viewModel, "FollowUp"),
                IsOperationPendingBinding = new Binding(viewModel, "IsOperationPending"),
                OperationPendingTextBinding = new Binding(viewModel, "OperationPendingText")
            });
            AddForms(content);

            var overlay = new PopupOverlay();
            overlay.CancelCommand = viewModel.CancelCommand;
            // Branded billers get a white close color that presses to half-transparent white;
            // unbranded billers get a transparent close color that presses to the theme color.
            overlay.CloseColorBinding = new Binding(viewModel, "IsBranded", new BooleanToColorConverter(Colors.White, Colors.Transparent));
            overlay.ClosePressColorBinding = new Binding(viewModel, "IsBranded", new BooleanToColorConverter(Colors.White.Transparent(0.5f), Colors.Theme));
            // Tapping outside the content is set not to cancel here, while the update popup leaves
            // this setting untouched.
            overlay.IsCancelOnTapOutsideEnabled = false;
            // The overlay color comes from the biller's color text, converted with Colors.White
            // handed to the converter.
            overlay.OverlayColorBinding = new Binding(viewModel, "BillerColor", new ColorTextToColorConverter(Colors.White));
            overlay.AddControlView(content);

            AddControlView(overlay);
        }

        /// <summary>
        /// IsBranded and its inverse drive two rows, so exactly one identity row shows: a
        /// LogoHeader with name and website domain for unbranded billers, or the large logo for
        /// branded ones.
        /// </summary>
        private void AddHeader(FormGrid content)
        {
            var vm = GetViewModel<AddBillerViewModel>();

            var grid = new VerticalGrid();
            grid.IsVisibleBinding = new Binding(this, "IsKeyboardVisible", new InvertBooleanConverter());
            grid.Padding = new MBThickness(0, 20, 0, 20);

            grid.Add(MBGridSizing.Fixed, 25);

            // On short devices the 20-unit right margin is dropped.
            grid.Add(MBGridSizing.Auto, new LogoHeader()
            {
                DetailsBinding = new Binding(vm, "BillerWebsiteUrl", new WebsiteUrlToDomainConverter()),
                IsVisibleBinding = new Binding(vm, "IsBranded", new InvertBooleanConverter()),
                LogoBinding = new Binding(vm, "BillerLogo", new LogoToImageConverter()),
                NameBinding = new Binding(vm, "BillerName"),
                NameMaxLines = 2,
                Margin = new MBThickness(0, 0, DeviceInfo.IsShort ? 0 : 20, 0)
            });

            // Fixed 60-unit row with a 10-unit right margin; the image is capped at 130 scaled
            // units wide and scaled to fit.
            grid.Add(MBGridSizing.Fixed, MBGridAlignment.Center, 60, new MBThickness(0, 0, 10, 0), new ImageView()
            {
                ImageBinding = new Binding(vm, "BillerLargeLogo", new LargeLogoToImageConverter()),
                IsVisibleBinding = new Binding(vm, "IsBranded"),
                MaxWidth = MBMetrics.Scale(130),
                Scaling = MBImageScaling.Contain,
            });

            // On short devices the title label is never created at all, rather than being hidden
            // by a binding.
            if (!DeviceInfo.IsShort)
            {
                grid.Add(MBGridSizing.Auto, new Label()
                {
                    Font = Fonts.FontMediumNarrowBold,
                    TextAlignment = MBTextAlignment.Center,
                    TextBinding = new Binding(vm, "BillerTitle"),
                    TextColorBinding = new Binding(vm, "IsBranded", new BooleanToColorConverter(Colors.WhiteText, Colors.BlackText)),
                    TextFlow = MBTextFlow.WordWrapAndTruncateLastLine,
                    TextWrappingMaximumLines = 2
                });
            }

            // The description wraps with no line cap, unlike the title's two lines that truncate
            // on the last one.
            grid.Add(MBGridSizing.Auto, new Label()
            {
                Font = Fonts.FontExtraSmall,
                TextAlignment = MBTextAlignment.Center,
                TextBinding = new Binding(vm, "Description"),
                TextColorBinding = new Binding(vm, "IsBranded", new BooleanToColorConverter(Colors.WhiteText, Colors.BlackText)),
                TextFlow = MBTextFlow.WordWrap
            });

            content.Add(MBGridSizing.Auto, grid);
        }

        /// <summary>
        /// Compact header for typing: the same unbranded LogoHeader or branded large logo, without
        /// details, title or description.
        /// </summary>
        private void AddSmallHeader(FormGrid content)
        {
            var vm = GetViewModel<AddBillerViewModel>();

            var grid = new VerticalGrid();
            // ValueBinding fixes the second input at !DeviceInfo.IsShort, so the AND is true only
            // when the keyboard is visible on a device that is not short.
            grid.IsVisibleBinding = new MultiBinding(
                new BindingBase[] { new Binding(this, "IsKeyboardVisible"), new ValueBinding(!DeviceInfo.IsShort) },
                new MultiBooleanAndToBooleanConverter());

            grid.Add(MBGridSizing.Fixed, 10);

            grid.Add(MBGridSizing.Auto, new LogoHeader()
            {
                IsVisibleBinding = new Binding(vm, "IsBranded", new InvertBooleanConverter()),
                LogoBinding = new Binding(vm, "BillerLogo", new LogoToImageConverter()),
                NameBinding = new Binding(vm, "BillerName")
            });

            // A 40-unit row with the image capped at 80 scaled units, instead of the full header's
            // 60 and 130.
            grid.Add(MBGridSizing.Fixed, MBGridAlignment.Center, 40, new ImageView()
            {
                ImageBinding = new Binding(vm, "BillerLargeLogo", new LargeLogoToImageConverter()),
                IsVisibleBinding = new Binding(vm, "IsBranded"),
                MaxWidth = MBMetrics.Scale(80),
                Scaling = MBImageScaling.Contain,
            });

            content.Add(MBGridSizing.Auto, grid);
        }

        /// <summary>
        /// Adds the spacing and the form panel that holds both the service form and the reminder
        /// form.
        /// </summary>
        private void AddForms(FormGrid content)
        {
            var vm = GetViewModel<AddBillerViewModel>();

            // This 10-unit spacer carries a view that hides while the keyboard is visible; the
            // plain 10-unit row after it has no binding.
            content.Add(MBGridSizing.Fixed, 10, new View()
            {
                IsVisibleBinding = new Binding(this, "IsKeyboardVisible", new InvertBooleanConverter()),
            });

            content.Add(MBGridSizing.Fixed, 10);

            // SelectedForm decides which of the two forms added below the panel is shown.
            var panel = new AddBillerBrandedFormPanel()
            {
                SelectedFormBinding = new Binding(vm, "SelectedForm")
            };

            // Add is enabled whenever IsBusy is false; its progress shows only when IsReady and
            // IsBusy are true and IsProofsLoading is false, so IsReady=true,
            // IsProofsLoading=false, IsBusy=true shows progress, while loading proofs suppress it.
            panel.AddServiceForm(new AddServiceBrandedForm()
            {
                AddCommand = vm.AddServiceCommand,
                AddCommandTextBinding = new Binding(vm, "AddServiceCommandText"),
                AutoFillCommand = vm.AutoFillCommand,
                BrandAccentColorBinding = new Binding(vm, "BillerAccentColor", new ColorTextToColorConverter(Colors.Theme)),
                BrandAccentDarkColorBinding = new Binding(vm, "BillerAccentColor", new ColorTextToDarkColorConverter(Colors.ThemeDark)),
                ForgetPasswordCommand = vm.ResetPasswordCommand,
                ForgetPasswordTextBinding = new Binding(vm, "ResetPasswordCommandText"),
                IsAddCommandEnabledBinding = new Binding(vm, "IsBusy", new InvertBooleanConverter()),
                IsAddCommandProgressVisibleBinding = new MultiBinding(
                    new Binding[]
                    {
                        new Binding(vm, "IsReady"),
                        new Binding(vm, "IsProofsLoading", new InvertBooleanConverter()),
                        new Binding(vm, "IsBusy")
                    },
                    new MultiBooleanAndToBooleanConverter()),
                IsBrandedBinding = new Binding(vm, "IsBranded"),
                IsProofsLoadingBinding = new Binding(vm, "IsProofsLoading"),
                IsRemoveVisibleBinding = new Binding(vm, "IsRemoveSuggestionCommandVisible"),
                IsSecurityVisibleBinding = new Binding(this, "IsKeyboardVisible", new InvertBooleanConverter()),
                IsSwitchVisibleBinding = new Binding(vm, "IsSwitchCommandVisible"),
                ProofsBinding = new Binding(vm, "Proofs"),
                RemoveCommand = vm.RemoveSuggestionCommand,
                SecurityCommand = vm.SecurityCommand,
                SwitchCommand = vm.SwitchCommand,
                TermsOfServiceDescriptionBinding = new Binding(vm, "ServiceTermsOfService")
            });

            // The reminder form shares the service form's accent colors, busy, branding and switch
            // bindings, and adds its own amount, due date, frequency and interval bindings with
            // chooser commands; IsKnownReminder is fixed at true.
            panel.AddReminderForm(new AddReminderBrandedForm()
            {
                AddCommand = vm.AddReminderCommand,
                AddCommandTextBinding = new Binding(vm, "AddReminderCommandText"),
                AmountDueBinding = new Binding(vm, "ReminderAmountDue"),
                BrandAccentColorBinding = new Binding(vm, "BillerAccentColor", new ColorTextToColorConverter(Colors.Theme)),
                BrandAccentDarkColorBinding = new Binding(vm, "BillerAccentColor", new ColorTextToDarkColorConverter(Colors.ThemeDark)),
                ChooseFrequencyCommand = vm.ReminderChooseFrequencyCommand,
                ChooseIntervalCommand = vm.ReminderChooseIntervalCommand,
                ChooseNextOccurrenceCommand = vm.ReminderChooseNextOccurenceCommand,
                DueDateStringBinding = new Binding(vm, "ReminderDueDateString"),
                FrequencyBinding = new Binding(vm, "ReminderFrequency"),
                IntervalBinding = new Binding(vm, "ReminderInterval"),
                IsAddCommandEnabledBinding = new Binding(vm, "IsBusy", new InvertBooleanConverter()),
                IsAddCommandProgressVisibleBinding = new MultiBinding(
                    new Binding[]
                    {
                        new Binding(vm, "IsReady"),
                        new Binding(vm, "IsProofsLoading", new InvertBooleanConverter()),
                        new Binding(vm, "IsBusy")
                    },
                    new MultiBooleanAndToBooleanConverter()),
                IsBrandedBinding = new Binding(vm, "IsBranded"),
                IsKnownReminder = true,
                IsSwitchVisibleBinding = new Binding(vm, "IsSwitchCommandVisible"),
                SwitchCommand = vm.SwitchCommand
            });

            content.Add(MBGridSizing.Auto, panel);

            // Trailing 10-unit gap below the form panel.
            content.Add(MBGridSizing.Fixed, 10);
        }
    }
}

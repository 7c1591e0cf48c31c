/*
 * Builds the popup for updating a biller with the layout of the add popup: a FormGrid gated on
 * IsReady holds a full header, a compact header shown while typing, the follow-up panel and the
 * form, inside a PopupOverlay. Everything binds to the UpdateBillerViewModel passed to the base
 * constructor or to the popup's IsKeyboardVisible. Unlike the add popup it holds one service form
 * whose button runs UpdateServiceCommand, with no form panel, reminder form, remove command or
 * switch control, and it leaves the overlay's tap-outside setting as is.
 */
using Dorladex.ViewModels.Billers;
using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.ViewModels;
using Dorladex.Controls.Popups;
using Dorladex.Controls.Specialized;

namespace Dorladex.Controllers.Billers
{
    class UpdateBillerPopup : DorladexPopup
    {
        /// <summary>
        /// The view model made here is the one each helper fetches through GetViewModel.
        /// </summary>
        public UpdateBillerPopup()
            : base(new UpdateBillerViewModel())
        {
        }

        public override bool IsSticky { get { return true; } }

        protected override void OnInitialized()
        {
            var viewModel = GetViewModel<UpdateBillerViewModel>();

            var content = new FormGrid();
            // The form stays hidden until the view model reports IsReady.
            content.IsVisibleBinding = new Binding(viewModel, "IsReady");

            // AddHeader shows while the keyboard is hidden and AddSmallHeader while it is visible
            // on devices that are not short, so on a short device with the keyboard up no header
            // shows.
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
            // Close colors follow IsBranded as in the add popup: white pressing to
            // half-transparent white when branded, transparent pressing to the theme color
            // otherwise.
            overlay.CloseColorBinding = new Binding(viewModel, "IsBranded", new BooleanToColorConverter(Colors.White, Colors.Transparent));
            overlay.ClosePressColorBinding = new Binding(viewModel, "IsBranded", new BooleanToColorConverter(Colors.White.Transparent(0.5f), Colors.Theme));
            // The overlay color comes from the biller's color text, converted with Colors.White
            // handed to the converter.
            overlay.OverlayColorBinding = new Binding(viewModel, "BillerColor", new ColorTextToColorConverter(Colors.White));
            overlay.AddControlView(content);

            AddControlView(overlay);
        }

        /// <summary>
        /// Full header for when the keyboard is hidden; IsBranded picks between the LogoHeader with
        /// name and domain and the large logo, so only one shows.
        /// </summary>
        private void AddHeader(FormGrid content)
        {
            var vm = GetViewModel<UpdateBillerViewModel>();

            var grid = new VerticalGrid();
            grid.IsVisibleBinding = new Binding(this, "IsKeyboardVisible", new InvertBooleanConverter());
            grid.Padding = new MBThickness(0, 20, 0, 20);

            grid.Add(MBGridSizing.Fixed, 25);

            grid.Add(MBGridSizing.Auto, new LogoHeader()
            {
                DetailsBinding = new Binding(vm, "BillerWebsiteUrl", new WebsiteUrlToDomainConverter()),
                IsVisibleBinding = new Binding(vm, "IsBranded", new InvertBooleanConverter()),
                LogoBinding = new Binding(vm, "BillerLogo", new LogoToImageConverter()),
                NameBinding = new Binding(vm, "BillerName"),
                NameMaxLines = 2,
                Margin = new MBThickness(0, 0, DeviceInfo.IsShort ? 0 : 20, 0)
            });

            grid.Add(MBGridSizing.Fixed, MBGridAlignment.Center, 60, new MBThickness(0, 0, 10, 0), new ImageView()
            {
                ImageBinding = new Binding(vm, "BillerLargeLogo", new LargeLogoToImageConverter()),
                IsVisibleBinding = new Binding(vm, "IsBranded"),
                MaxWidth = MBMetrics.Scale(130),
                Scaling = MBImageScaling.Contain,
            });

            // On short devices the title label is never created.
            if (!DeviceInfo.IsShort)
            {
                // Unlike the add popup, the title's visibility follows Description through
                // NotEmptyToHiddenConverter, so it depends on whether a description is present.
                grid.Add(MBGridSizing.Auto, new Label()
                {
                    Font = Fonts.FontMediumNarrowBold,
                    IsVisibleBinding = new Binding(vm, "Description", new NotEmptyToHiddenConverter()),
                    TextAlignment = MBTextAlignment.Center,
                    TextBinding = new Binding(vm, "BillerTitle"),
                    TextColorBinding = new Binding(vm, "IsBranded", new BooleanToColorConverter(Colors.WhiteText, Colors.BlackText)),
                    TextFlow = MBTextFlow.WordWrapAndTruncateLastLine,
                    TextWrappingMaximumLines = 2
                });
            }

            // The description uses FontSmallBold where the add popup uses FontExtraSmall, and
            // wraps with no line cap.
            grid.Add(MBGridSizing.Auto, new Label()
            {
                Font = Fonts.FontSmallBold,
                TextAlignment = MBTextAlignment.Center,
                TextBinding = new Binding(vm, "Description"),
                TextColorBinding = new Binding(vm, "IsBranded", new BooleanToColorConverter(Colors.WhiteText, Colors.BlackText)),
                TextFlow = MBTextFlow.WordWrap
            });

            content.Add(MBGridSizing.Auto, grid);
        }

        /// <summary>
        /// Compact header for typing, with a 40-unit logo row capped at 80 scaled units wide.
        /// </summary>
        private void AddSmallHeader(FormGrid content)
        {
            var vm = GetViewModel<UpdateBillerViewModel>();

            var grid = new VerticalGrid();
            // ValueBinding fixes the second input at !DeviceInfo.IsShort, so this header shows
            // only with the keyboard visible on a device that is not short.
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

            grid.Add(MBGridSizing.Fixed, MBGridAlignment.Center, 40, new ImageView()
            {
                ImageBinding = new Binding(vm, "BillerLargeLogo", new LargeLogoToImageConverter()),
                IsVisibleBinding = new Binding(vm, "IsBranded"),
                MaxWidth = MBMetrics.Scale(80),
                Scaling = MBImageScaling.Contain,
            });

            content.Add(MBGridSizing.Auto, grid);
        }

        private void AddForms(FormGrid content)
        {
            var vm = GetViewModel<UpdateBillerViewModel>();

            // This 10-unit spacer's view hides while the keyboard is visible; the plain 10-unit
            // row after it has no binding.
            content.Add(MBGridSizing.Fixed, 10, new View()
            {
                IsVisibleBinding = new Binding(this, "IsKeyboardVisible", new InvertBooleanConverter()),
            });

            content.Add(MBGridSizing.Fixed, 10);

            // The add-service form is reused for editing: its add command is UpdateServiceCommand
            // and its text UpdateServiceCommandText, IsSwitchVisible is a fixed false rather than
            // a binding, and no remove command is wired. Progress shows only when IsReady and
            // IsBusy are true and IsProofsLoading is false.
            content.Add(MBGridSizing.Auto, new AddServiceBrandedForm()
            {
                AddCommand = vm.UpdateServiceCommand,
                AddCommandTextBinding = new Binding(vm, "UpdateServiceCommandText"),
                AutoFillCommand = vm.AutoFillCommand,
                ForgetPasswordCommand = vm.ResetPasswordCommand,
                ForgetPasswordTextBinding = new Binding(vm, "ResetPasswordCommandText"),
                BrandAccentColorBinding = new Binding(vm, "BillerAccentColor", new ColorTextToColorConverter(Colors.Theme)),
                BrandAccentDarkColorBinding = new Binding(vm, "BillerAccentColor", new ColorTextToDarkColorConverter(Colors.ThemeDark)),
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
                IsSecurityVisibleBinding = new Binding(this, "IsKeyboardVisible", new InvertBooleanConverter()),
                IsSwitchVisible = false,
                ProofsBinding = new Binding(vm, "Proofs"),
                SecurityCommand = vm.SecurityCommand
            });


            // Trailing 10-unit gap below the form.
            content.Add(MBGridSizing.Fixed, 10);
        }
    }
}

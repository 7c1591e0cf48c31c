/*
 * Builds a tipping prompt whose layout is chosen once, as OnInitialized runs, from the view
 * model's IsCharity and IsAnimalHumaneSociety flags. These flags set the gap under the title, the
 * centre artwork, the tip button's colours and image, and how the background image is scaled. The
 * background image itself is bound to TippingType through a converter, so it follows later
 * changes, while the flag-based choices are read only at build time. The tip button runs
 * TipCommand; the No thanks link and the overlay's cancel both run CloseCommand.
 */
using Dorladex.Controls;
using Dorladex.Controls.Popups;
using Dorladex.Data;
using Dorladex.Resources;
using Dorladex.ViewModels.Tipping;

namespace Dorladex.Controllers.Main
{
    class TippingUpsellPopup : DorladexPopup
    {
        public TippingUpsellPopup() : base(new TippingUpsellViewModel())
        {
        }
        
        #region Control Initialization
        protected override void OnInitialized()
        {
            var viewModel = GetViewModel<TippingUpsellViewModel>();

            // Root
            var root = new VerticalGrid
            {
                Padding = new MBThickness(20, 20, 20, 20)
            };
            
            // Title
            root.Add(MBGridSizing.Auto, new Label
            {
                Font = Fonts.FontMediumLargeBold,
                Text = Strings.TipUpsellTitle,
                TextAlignment = MBTextAlignment.Center,
                TextColor = Colors.WhiteText
            });
            // Charity layouts get a 40-unit gap under the title; all others get 60.
            root.Add(MBGridSizing.Fixed, viewModel.IsCharity ? 40 : 60);
            
            // Icon / animation / AHS image
            if (viewModel.IsCharity)
            {
                // IsCharity is checked first, so a view model with both flags set gets the charity
                // icon, not the AHS layout.
                root.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/tipping_icon_large")
                {
                    IsVisibleBinding = new Binding(viewModel, nameof(viewModel.IsCharity))
                });
            }
            else if (viewModel.IsAnimalHumaneSociety)
            {
                // This branch adds no artwork control, only an empty 180-unit row.
                root.Add(MBGridSizing.Fixed, 180);
            }
            else
            {
                // Default case, with neither flag set: a looping rocket animation. Its inverted
                // IsCharity binding hides it if IsCharity later turns true, since this branch was
                // taken when it was false.
                root.Add(MBGridSizing.Auto, MBGridAlignment.Center, new AnimatedImageView("Images/tipping_upsell_rocket", 3, 12)
                {
                    AutomaticPlayback = true,
                    IsVisibleBinding = new Binding(viewModel, nameof(viewModel.IsCharity), new InvertBooleanConverter()),
                    Repeats = true
                });                
            }
            
            root.Add(MBGridSizing.Fixed, 40);
            
            // Details
            root.Add(MBGridSizing.Auto, new Label
            {
                Font = Fonts.FontNormalBold,
                TextBinding = new Binding(viewModel, nameof(viewModel.Details)),
                TextAlignment = MBTextAlignment.Center,
                TextColor = Colors.WhiteText,
                TextFlow = MBTextFlow.WordWrap
            });

            // A 20-unit gap comes before the tip button, whose text colour, paw image and pressed
            // background are picked from IsAnimalHumaneSociety at build time. With the flag false,
            // Image is null, so ImageColor, ImagePadding and ImageAlignment have no image to apply
            // to.
            root.Add(MBGridSizing.Fixed, 20);

            // Tip link                       
            root.Add(MBGridSizing.Auto, MBGridAlignment.Stretch, new MBThickness(0, 30, 0, 30), new Button(MBButtonStyle.Theme)
            {
                BackgroundColor = Colors.White,
                Command = viewModel.TipCommand,
                TextFont = Fonts.FontMediumBold,
                Text = Strings.CommandSendTipLong,
                TextColor = viewModel.IsAnimalHumaneSociety ? Colors.ThemeDarkGreen : Colors.DarkGrayText,
                TextPressColor = Colors.White,
                Image = viewModel.IsAnimalHumaneSociety ? new MBImage("Images/paw_slider") : null,
                ImageColor = Colors.ThemeDarkGreen,
                ImagePadding = new MBThickness(0, 0, 0, 12),                
                BackgroundPressColor = viewModel.IsAnimalHumaneSociety ? Colors.ThemeGreen : Colors.Theme,
                ImageAlignment = MBTextAlignment.Left
            });
                      
            // 12-unit gap before the No thanks link, which closes through the same CloseCommand as
            // the overlay.
            root.Add(MBGridSizing.Fixed, 12);
            
            // No thanks
            root.Add(MBGridSizing.Auto, MBGridAlignment.Center, new TextButton
            {
                Command = viewModel.CloseCommand,
                Font = Fonts.FontNormalBold,
                Text = Strings.CommandNoThanks,
                TextColor = Colors.WhiteText,
                TextPressColor = Colors.GrayText
            });
            
            // 10-unit bottom gap under the link.
            root.Add(MBGridSizing.Fixed, 10);

            // Background scaling traced: IsCharity true with AHS false gives Cover. AHS true gives
            // None whatever IsCharity is, and neither flag set also gives None.
            var overlay = new PopupOverlay
            {
                CancelCommand = viewModel.CloseCommand,
                CloseColor = Colors.White,
                ClosePressColor = Colors.White,
                OverlayBackgroundImageBinding = new Binding(viewModel, nameof(viewModel.TippingType), new TippingTypeToBackgroundImageConverter()),
                OverlayBackgroundImageScaling = viewModel.IsCharity && !viewModel.IsAnimalHumaneSociety ? MBImageScaling.Cover : MBImageScaling.None
            };

            overlay.AddControlView(root);
            AddControlView(overlay);
        }
        #endregion
    }
}

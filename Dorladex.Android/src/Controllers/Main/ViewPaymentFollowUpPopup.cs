/*
 * Builds the payment follow-up popup for a ViewPaymentFollowUpViewModel as four views stacked in
 * one themed overlay: a form, a loading spinner, a completion message and an error message. The
 * view model's IsBusy, IsCompleted and IsError flags pick which views show through visibility
 * bindings, and the form is shown only when all three are false. The form's fields come from the
 * view model's Fields collection, and each item becomes a control in OnFieldRendered. That method
 * makes a picker for account or amount choices, and otherwise calls OnInputFieldRendered for a
 * typed input bound two-way to the item. Every helper fetches the same view model through
 * GetViewModel, which the base constructor receives before OnInitialized runs.
 */
using System;
using Dorladex.ViewModels.Payments;
using Dorladex.Models;
using Dorladex.Controls;
using Dorladex.Controls.Popups;
using Dorladex.Controls.Specialized;
using Dorladex.Data;
using Dorladex.Resources;

namespace Dorladex.Controllers.Main
{
    /// <summary>
    /// Presents a popup that supports paying bill.
    /// </summary>
    class ViewPaymentFollowUpPopup : DorladexPopup
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ViewPaymentFollowUpPopup" /> class.
        /// </summary>
        public ViewPaymentFollowUpPopup()
            : base(new ViewPaymentFollowUpViewModel())
        {
        }

        /// <summary>
        /// Called when the controller is initialized.
        /// </summary>
        protected override void OnInitialized()
        {
            // Here the view model is needed only for the title binding; each Create method fetches
            // it again.
            var viewModel = GetViewModel<ViewPaymentFollowUpViewModel>();

            // All four views are built once and kept in the tree; bindings switch between them
            // instead of views being added or removed.
            var contentView = CreateContent();
            var loadingView = CreateLoadingContent();
            var completedView = CreateCompletedContent();
            var errorView = CreateErrorContent();

            // The header adapts to the device: thin on short screens and wide on narrow ones.
            // These values are read once, when the popup initializes.
            var overlay = new ThemedPopupOverlay
            {
                Image = new MBImage("Images/header_receipt_followup"),
                IsCloseVisible = false,
                IsImageVisible = true,
                IsThinHeader = DeviceInfo.IsShort,
                IsWide = DeviceInfo.IsNarrow,
                TitleBinding = new Binding(viewModel, "Title")
            };

            // All four views go into the same overlay; only their visibility bindings decide which
            // appear.
            overlay.AddControlView(contentView);
            overlay.AddControlView(loadingView);
            overlay.AddControlView(completedView);
            overlay.AddControlView(errorView);

            AddControlView(overlay);
        }

        /// <summary>
        /// Creates a control for displaying the content body of the popup.
        /// </summary>
        /// <returns>A new instance of a <see cref="Control" />.</returns>
        private Control CreateContent()
        {
            // The form is the only view that depends on all three state flags at once.
            var viewModel = GetViewModel<ViewPaymentFollowUpViewModel>();

            // The three inverted flags are combined by MultiBooleanAndToBooleanConverter, so
            // IsBusy set alone hides the form while the loading view shows. MBMetrics.Select
            // chooses 10, 15 or 20 for the side padding, with no top or bottom padding.
            var content = new FormGrid
            {
                IsVisibleBinding = new MultiBinding(
                    new Binding[]
                    {
                        new Binding(viewModel, "IsBusy", new InvertBooleanConverter()),
                        new Binding(viewModel, "IsCompleted", new InvertBooleanConverter()),
                        new Binding(viewModel, "IsError", new InvertBooleanConverter())
                    },
                    new MultiBooleanAndToBooleanConverter()),
                Padding = new MBThickness(MBMetrics.Select(10, 15, 20), 0, MBMetrics.Select(10, 15, 20), 0)
            };

            // Draw message.
            content.Add(MBGridSizing.Auto, new Label
            {
                Font = Fonts.FontSmall,
                TextAlignment = MBTextAlignment.Center,
                TextBinding = new Binding(viewModel, "Message"),
                Padding = new MBThickness(0, 20, 0, 20)
            });

            // EmptyToHiddenConverter ties this block's visibility to AdditionalMessage, so its
            // 20-unit padding and 15-unit spacer hide together with the text.
            var verticalGrid = new VerticalGrid
            {
                IsVisibleBinding = new Binding(viewModel, "AdditionalMessage", new EmptyToHiddenConverter()),
                Padding = new MBThickness(0, 20, 0, 20)
            };

            // The 15-unit spacer sits inside the hideable block, so it takes part only when the
            // additional message does.
            verticalGrid.Add(MBGridSizing.Fixed, 15);
            verticalGrid.Add(
                MBGridSizing.Auto,
                new Label
                {
                    Font = Fonts.FontExtraSmall,
                    TextAlignment = MBTextAlignment.Center,
                    TextBinding = new Binding(viewModel, "AdditionalMessage"),
                    TextColor = Colors.GrayText
                }
            );

            content.Add(MBGridSizing.Auto, verticalGrid);

            // MBMetrics.Select chooses 10, 10 or 15 for the gap before the fields.
            content.Add(MBGridSizing.Fixed, MBMetrics.Select(10, 10, 15));

            // Draw fields.
            var fieldsView = CreateFieldsContent();
            // The fields view hides itself when HasFields is false, but the fixed 20-unit row
            // below stays.
            content.Add(MBGridSizing.Auto, fieldsView);

            content.Add(MBGridSizing.Fixed, 20);

            // Draw actions.
            var actionsView = new FormGrid
            {
                Padding = new MBThickness(0, 20, 0, 20)
            };

            // The buttons come from the Actions collection. The IsDefault and Text bindings name
            // no source, so they are meant to resolve against each
            // ViewPaymentFollowUpActionViewModel item, while every button runs the one
            // ActionCommand.
            actionsView.Add(
                MBGridSizing.Fixed,
                40,
                new ButtonPanel<ViewPaymentFollowUpActionViewModel>
                {
                    ButtonCommand = viewModel.ActionCommand,
                    ButtonDefaultBinding = new Binding("IsDefault"),
                    ButtonTextBinding = new Binding("Text"),
                    ItemsBinding = new Binding(viewModel, "Actions")
                }
            );

            content.Add(MBGridSizing.Auto, actionsView);

            // Draw help.
            var helpView = new VerticalGrid
            {
                IsVisibleBinding = new Binding(viewModel, "HasHelpTopic"),
                Padding = new MBThickness(0, 20, 0, 20)
            };

            // The help link and its 20-unit spacer share a grid that is shown only when
            // HasHelpTopic is true.
            helpView.Add(MBGridSizing.Fixed, 20);
            // The link label is the fixed Strings.CommandWhatsThis, and tapping it runs
            // HelpCommand.
            helpView.Add(MBGridSizing.Auto, MBGridAlignment.Center, new TextButton
            {
                Command = viewModel.HelpCommand,
                Font = Fonts.FontSmallBold,
                Text = Strings.CommandWhatsThis
            });

            content.Add(MBGridSizing.Auto, helpView);

            return content;
        }

        /// <summary>
        /// Creates a control for displaying loading indicator.
        /// </summary>
        /// <returns>A new instance of a <see cref="Control" />.</returns>
        private Control CreateLoadingContent()
        {
            // The loading view depends only on IsBusy.
            var viewModel = GetViewModel<ViewPaymentFollowUpViewModel>();

            // The grid and the ProgressCircle inside it are both bound to IsBusy, so they show and
            // hide together.
            var content = new FormGrid
            {
                Padding = new MBThickness(30, 20, 20, 20),
                IsVisibleBinding = new Binding(viewModel, "IsBusy")
            };

            // MBMetrics.Scale(45) sizes the square spinner from a base value of 45.
            content.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ProgressCircle
            {
                IsVisibleBinding = new Binding(viewModel, "IsBusy"),
                SquareSize = MBMetrics.Scale(45)
            });

            return content;
        }

        /// <summary>
        /// Creates a control for displaying operation completed message.
        /// </summary>
        /// <returns>A new instance of a <see cref="Control" />.</returns>
        private Control CreateCompletedContent()
        {
            var viewModel = GetViewModel<ViewPaymentFollowUpViewModel>();

            // Shown when IsCompleted is true. The text is the fixed Strings.YoureAllSet, not a
            // bound message.
            var content = new VerticalGrid
            {
                IsVisibleBinding = new Binding(viewModel, "IsCompleted"),
                Padding = new MBThickness(30, 20, 20, 20)
            };

            // The generic completion image is tinted with the theme colour.
            content.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView
            {
                Image = new MBImage("Images/complete_generic"),
                ImageColor = Colors.Theme
            });

            content.Add(MBGridSizing.Fixed, 20);
            content.Add(MBGridSizing.Auto, MBGridAlignment.Center, new Label
            {
                Font = Fonts.FontSmall,
                Text = Strings.YoureAllSet,
                TextAlignment = MBTextAlignment.Center
            });

            return content;
        }

        /// <summary>
        /// Creates a control for displaying operation failure message.
        /// </summary>
        /// <returns>A new instance of a <see cref="Control" />.</returns>
        private Control CreateErrorContent()
        {
            // The error view depends only on IsError, ErrorMessage and ErrorCommand.
            var viewModel = GetViewModel<ViewPaymentFollowUpViewModel>();

            // Shown when IsError is true. Its message comes from ErrorMessage, and the Okay button
            // runs ErrorCommand.
            var content = new VerticalGrid
            {
                IsVisibleBinding = new Binding(viewModel, "IsError"),
                Padding = new MBThickness(30, 20, 20, 20)
            };

            content.Add(
                MBGridSizing.Auto,
                MBGridAlignment.Center,
                new Label
                {
                    Font = Fonts.FontSmall,
                    TextAlignment = MBTextAlignment.Center,
                    TextBinding = new Binding(viewModel, "ErrorMessage")
                }
            );

            content.Add(MBGridSizing.Fixed, 30);
            // The Okay button stretches across the width at a fixed height of 40, 30 units below
            // the message.
            content.Add(
                MBGridSizing.Fixed,
                MBGridAlignment.Stretch,
                40,
                new Button(MBButtonStyle.Theme)
                {
                    Command = viewModel.ErrorCommand,
                    TextFont = Fonts.FontMediumNarrowBold,
                    Text = Strings.CommandOkay
                }
            );

            return content;
        }

        /// <summary>
        /// Creates a control for displaying the fields.
        /// </summary>
        /// <returns>A new instance of a <see cref="Control" />.</returns>
        private Control CreateFieldsContent()
        {
            // Fields are rendered lazily by the item provider rather than built here one by one.
            var viewModel = GetViewModel<ViewPaymentFollowUpViewModel>();

            // GridItemProvider renders each item in Fields by calling OnFieldRendered, and the
            // whole grid is hidden when HasFields is false.
            return new FormGrid
            {
                IsVisibleBinding = new Binding(viewModel, "HasFields"),
                ItemProvider = new GridItemProvider<ViewPaymentFollowUpFieldViewModel>
                {
                    ItemsBinding = new Binding(viewModel, "Fields"),
                    RenderCallback = OnFieldRendered
                }
            };
        }

        /// <summary>
        /// Called when a field from the field collection has been rendered.
        /// </summary>
        /// <param name="item">The field view model.</param>
        /// <returns>A new instance of a <see cref="Control" />.</returns>
        private Control OnFieldRendered(ViewPaymentFollowUpFieldViewModel item)
        {
            // Picker items skip the input-field styling below. They bind to the popup's view model
            // rather than to the field item, so the chosen account or amount lives on the parent
            // view model.
            if (item.IsBillPicker)
            {
                var viewModel = GetViewModel<ViewPaymentFollowUpViewModel>();

                // Account and amount pickers differ only in command, bound title, details and
                // enabled property, and image.
                switch (item.Type)
                {
                    case BillReceiptFollowUpFieldType.PickAccount:
                        return new BillViewPicker
                        {
                            Command = viewModel.ChooseAccountCommand,
                            DetailsBinding = new Binding(viewModel, "SelectedAccountDetails"),
                            Image = new MBImage("Images/bill_account"),
                            TitleBinding = new Binding(viewModel, "SelectedAccountTitle"),
                            IsEnabledBinding = new Binding(viewModel, "SelectAccountEnabled"),
                            BackgroundColor = Colors.InputFieldInOverlayBackground,
                            BorderColor = Colors.InputFieldBorder
                        };
                    case BillReceiptFollowUpFieldType.PickAmount:
                        return new BillViewPicker
                        {
                            Command = viewModel.ChooseAmountCommand,
                            DetailsBinding = new Binding(viewModel, "SelectedAmountDetails"),
                            Image = new MBImage("Images/bill_amount"),
                            TitleBinding = new Binding(viewModel, "SelectedAmountTitle"),
                            IsEnabledBinding = new Binding(viewModel, "SelectAmountEnabled"),
                            BackgroundColor = Colors.InputFieldInOverlayBackground,
                            BorderColor = Colors.InputFieldBorder
                        };
                    // A picker item whose Type is neither PickAccount nor PickAmount throws
                    // ArgumentOutOfRangeException.
                    default:
                        throw new ArgumentOutOfRangeException("item.Type");
                }
            }

            // OnInputFieldRendered picks the control for the field type. Every non-picker field
            // then gets the same overlay background, normal font and 15/20/15/5 padding.
            var view = OnInputFieldRendered(item);
            view.BackgroundColor = Colors.InputFieldInOverlayBackground;
            view.Font = Fonts.FontNormal;
            view.Padding = new MBThickness(15, 20, 15, 5);
            // The placeholder is bound to the item's Text for every input type, including
            // BankAccount, which also sets a fixed PlaceholderText.
            view.PlaceholderTextBinding = new Binding(item, "Text");

            return view;
        }

        /// <summary>
        /// Called when a field from the field collection has been rendered.
        /// </summary>
        /// <param name="item">The field view model.</param>
        /// <returns>A new instance of a <see cref="Control" />.</returns>
        private FormInputField OnInputFieldRendered(ViewPaymentFollowUpFieldViewModel item)
        {
            // Each field type maps to its own input control, bound two-way to the matching item
            // property so that typed values flow back into the field view model. ExpirationDate
            // and PhoneNumber get no MaxLength binding.
            switch (item.Type)
            {
                case BillReceiptFollowUpFieldType.CardNumber:
                    return new FormCardNumberInputField
                    {
                        MaxLengthBinding = new Binding(item, "MaxLength"),
                        TextBinding = new Binding(item, "CardNumber", BindingMode.TwoWay)
                    };
                case BillReceiptFollowUpFieldType.EmailAddress:
                    return new FormEmailAddressInputField
                    {
                        MaxLengthBinding = new Binding(item, "MaxLength"),
                        TextBinding = new Binding(item, "EmailAddress", BindingMode.TwoWay)
                    };
                case BillReceiptFollowUpFieldType.ExpirationDate:
                    return new FormExpirationInputField
                    {
                        TextBinding = new Binding(item, "ExpirationDate", BindingMode.TwoWay)
                    };
                case BillReceiptFollowUpFieldType.PhoneNumber:
                    return new FormPhoneNumberInputField
                    {
                        TextBinding = new Binding(item, "PhoneNumber", BindingMode.TwoWay)
                    };
                case BillReceiptFollowUpFieldType.RoutingNumber:
                    return new FormRoutingNumberInputField
                    {
                        MaxLengthBinding = new Binding(item, "MaxLength"),
                        TextBinding = new Binding(item, "RoutingNumber", BindingMode.TwoWay)
                    };
                case BillReceiptFollowUpFieldType.SecurityCode:
                    return new FormSecurityCodeInputField
                    {
                        MaxLengthBinding = new Binding(item, "MaxLength"),
                        TextBinding = new Binding(item, "SecurityCode", BindingMode.TwoWay)
                    };
                // Plain text fields bind to the generic Value property instead of a typed one.
                case BillReceiptFollowUpFieldType.Text:
                    return new FormInputField
                    {
                        MaxLengthBinding = new Binding(item, "MaxLength"),
                        TextBinding = new Binding(item, "Value", BindingMode.TwoWay)
                    };
                case BillReceiptFollowUpFieldType.ZipCode:
                    return new FormZipCodeInputField
                    {
                        MaxLengthBinding = new Binding(item, "MaxLength"),
                        TextBinding = new Binding(item, "ZipCode", BindingMode.TwoWay)
                    };
                // Bank account numbers use a number pad and are flagged as password and sensitive,
                // with a reveal control shown and masking off.
                case BillReceiptFollowUpFieldType.BankAccount:
                    return new FormInputField
                    {
                        IsPassword = true,
                        IsPasswordRevealVisible = true,
                        IsPasswordMasked = false,
                        IsSensitive = true,
                        KeyboardType = MBKeyboardType.NumberPad,
                        MaxLengthBinding = new Binding(item, "MaxLength"),
                        PlaceholderText = Strings.AccountAccountNumber,
                        TextBinding = new Binding(item, "AccountNumber", BindingMode.TwoWay)
                    };
                // Any other type throws ArgumentOutOfRangeException. This includes PickAccount or
                // PickAmount arriving here without IsBillPicker set.
                default:
                    throw new ArgumentOutOfRangeException("item.Type");
            }
        }
    }
}

/*
 * Builds the popup that asks the user for an email address. The constructor hands a new
 * EmailDigestUpsellViewModel to the base popup, and OnInitialized fetches it back to bind every
 * control. A vertical form stacks an optional message, the address field, a save button and a
 * not-now link, all inside a themed overlay whose title and header image are also bound.
 */
using Dorladex.Controls;
using Dorladex.Controls.Popups;
using Dorladex.Data;
using Dorladex.ViewModels.Main;
using Dorladex.Resources;

namespace Dorladex.Controllers.Main
{
	class EmailDigestUpsellPopup : DorladexPopup
	{
		public EmailDigestUpsellPopup()
			: base(new EmailDigestUpsellViewModel())
		{
		}
		
		protected override void OnInitialized()
		{
			var viewModel = GetViewModel<EmailDigestUpsellViewModel>();
			
			var grid = new FormGrid();
			grid.Padding = new MBThickness(40, 20, 20, 20);
			var actionUpsellGrid = new VerticalGrid();
			// The message and the 20-unit gap after it sit in one sub-grid whose visibility
			// follows IsActionUpsell, so the gap is toggled together with the message.
			actionUpsellGrid.IsVisibleBinding = new Binding(viewModel, "IsActionUpsell");
			actionUpsellGrid.Add(MBGridSizing.Auto, new Label()
			{
				Font = Fonts.FontNormal,
				TextBinding = new Binding(viewModel, "Message"),
				TextAlignment = MBTextAlignment.Center
			});
			actionUpsellGrid.Add(MBGridSizing.Fixed, 20);
			grid.Add(MBGridSizing.Auto, actionUpsellGrid);
			// The field's maximum length comes from the view model's MaxEmailAddressLength. The
			// binding is two-way so that typed text flows back into EmailAddress instead of only
			// being displayed.
			grid.Add(MBGridSizing.Auto, new FormEmailAddressInputField()
			{
				BackgroundColor = Colors.InputFieldInOverlayBackground,
				Font = Fonts.FontNormal,
				MaxLength = viewModel.MaxEmailAddressLength,
				PlaceholderText = Strings.EmailPlaceholder,
				ReturnKeyType = MBReturnKeyType.Done,
				TabIndex = 1,
				TextBinding = new Binding(viewModel, "EmailAddress", BindingMode.TwoWay)
			});
			grid.Add(MBGridSizing.Fixed, 20);
			// Save is enabled through CanSubmit and shows progress through IsBusy, both taken from
			// the view model.
			grid.Add(MBGridSizing.Fixed, MBGridAlignment.Stretch, 40, new Button(MBButtonStyle.Theme)
			{
				Command = viewModel.SubmitCommand,
				TextFont = Fonts.FontMediumNarrowBold,
				IsEnabledBinding = new Binding(viewModel, "CanSubmit"),
				IsProgressVisibleBinding = new Binding(viewModel, "IsBusy"),
				Text = Strings.CommandSave
			});
			grid.Add(MBGridSizing.Fixed, 20);
			grid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new TextButton()
			{
				Command = viewModel.DismissCommand,
				Font = Fonts.FontSmallBold,
				Text = Strings.CommandNotNow
			});
			
			var overlayView = new ThemedPopupOverlay();
			overlayView.Image = new MBImage("Images/header_email_upsell");
			overlayView.IsCloseVisible = false;
			// The image visibility is bound to this popup's own IsKeyboardVisible, not to the view
			// model, and passes through InvertBooleanConverter.
			overlayView.IsImageVisibleBinding = new Binding(this, "IsKeyboardVisible", new InvertBooleanConverter());
			overlayView.TitleBinding = new Binding(viewModel, "Title");
			
			overlayView.AddControlView(grid);
			
			AddControlView(overlayView);
		}
	}
}

/*
 * Builds a follow-up popup that asks for one line of text. It shows a title, a wrapped message, an
 * input field bound two-way to FollowUpInputText, a confirm and cancel row, and an optional text
 * link below. Almost every value comes through bindings to this control's FollowUp properties.
 * Subclasses can swap the field through CreateInputField, and the layout then applies the same
 * styling and bindings to whatever that method returns.
 */
using Dorladex.Controls.Popups;
using Dorladex.Data;
using Dorladex.Resources;

namespace Dorladex.Controls.Specialized
{
	internal class FollowUpContentInput : FollowUpContent
	{
		public FollowUpContentInput()
		{
			InitializeTheme();
		}

		/// <summary>
		/// This is called from the constructor through InitializeTheme. An override therefore runs
		/// before the subclass's own constructor body and must not depend on fields that body sets.
		/// </summary>
		protected virtual FormInputField CreateInputField()
		{
			return new FormInputField();
		}

		private void InitializeTheme()
		{
			FormGrid parts = new FormGrid
			{
				Padding = new MBThickness(0, 25, 0, 25)
			};
			{
				parts.Add(new Label
				{
					Font = Fonts.FontMediumLargeNarrowBold,
					TextAlignment = MBTextAlignment.Center,
					TextBinding = new Binding(this, "FollowUpTitle"),
				});
				parts.Add(MBGridSizing.Fixed, 20);
				parts.Add(new Label
				{
					Font = Fonts.FontSmall,
					TextAlignment = MBTextAlignment.Center,
					TextBinding = new Binding(this, "FollowUpMessage"),
					TextFlow = MBTextFlow.WordWrap,
				});
				FormInputField inputField = CreateInputField();
				inputField.BackgroundColor = Colors.InputFieldInOverlayBackground;
				inputField.Font = Fonts.FontNormal;
				inputField.MaxLengthBinding = new Binding(this, "FollowUpInputMaxLength");
				inputField.Padding = new MBThickness(15, 10, 15, 20);
				inputField.PlaceholderTextBinding = new Binding(this, "FollowUpInputPlaceholderText");
				inputField.ReturnKeyType = MBReturnKeyType.Done;
				// TwoWay means edits in the field are written back to FollowUpInputText, not only
				// read from it.
				inputField.TextBinding = new Binding(this, "FollowUpInputText", BindingMode.TwoWay);
				parts.Add(MBGridSizing.Fixed, 20);
				parts.Add(inputField);
				parts.Add(MBGridSizing.Fixed, 20);
				HorizontalGrid buttons = new HorizontalGrid();
				buttons.Add(MBGridSizing.Star, 1, new Button(MBButtonStyle.Theme)
				{
					Command = new Command(() => Confirm()),
					IsEnabledBinding = new Binding(this, "FollowUpCanSubmit"),
					Sound = null,
					TextFont = Fonts.FontMediumNarrowBold,
					Padding = new MBThickness(15, 0, 15, 0),
					TextBinding = new Binding(this, "FollowUpConfirmText"),
				});
				// The 20-unit gap uses the same FollowUpCancelText binding and converter as the
				// cancel button, so the gap and the button are shown or hidden together.
				buttons.Add(MBGridSizing.Fixed, 20, new View
				{
					IsVisibleBinding = new Binding(this, "FollowUpCancelText", new EmptyToHiddenConverter()),
				});
				buttons.Add(MBGridSizing.Star, MBGridAlignment.Stretch, 1, new Button(MBButtonStyle.Gray)
				{
					Command = new Command(() => Cancel()),
					IsVisibleBinding = new Binding(this, "FollowUpCancelText", new EmptyToHiddenConverter()),
					Sound = null,
					TextFont = Fonts.FontMediumLargeNarrowBold,
					MinWidth = MBMetrics.Scale(135),
					Padding = new MBThickness(15, 0, 15, 0),
					TextBinding = new Binding(this, "FollowUpCancelText"),
				});
				parts.Add(MBGridSizing.Fixed, MBGridAlignment.Center, 40, buttons);
				// The whole block, including its 20-unit top spacer, follows FollowUpActionText
				// through the converter, so the spacer never appears without the link.
				VerticalGrid actionLayout = new VerticalGrid
				{
					IsVisibleBinding = new Binding(this, "FollowUpActionText", new EmptyToHiddenConverter()),
				};
				actionLayout.Add(MBGridSizing.Fixed, 20);
				actionLayout.Add(MBGridSizing.Auto, MBGridAlignment.Center, new TextButton
				{
					Command = new Command(() => TextAction()),
					TextBinding = new Binding(this, "FollowUpActionText"),
					Font = Fonts.FontSmallBold,
				});
				parts.Add(MBGridSizing.Auto, actionLayout);
			}

			// This padding is applied to the popup content itself, on top of the 25-unit top and
			// bottom padding already set on the form grid.
			Padding = new MBThickness(20, 0, 20, 0);
			AddControlView(parts);
		}
	}
}

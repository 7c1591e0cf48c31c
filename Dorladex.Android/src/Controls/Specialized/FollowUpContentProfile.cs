/*
 * Builds a follow-up popup for editing profile data: a title, a message, up to five input fields,
 * and a confirm and cancel row. Every field binds its visibility to the same FollowUpProfileFields
 * value. Each one gives the converter a different ProfileFields member, so that single value
 * selects which fields appear. Each field writes back two-way to its own FollowUpProfile property.
 * FollowUpCanSubmit enables the confirm button.
 */
using Dorladex.Controls.Popups;
using Dorladex.Data;
using Dorladex.Models;
using Dorladex.Resources;

namespace Dorladex.Controls.Specialized
{
	internal class FollowUpContentProfile : FollowUpContent
	{
		public FollowUpContentProfile()
		{
			InitializeTheme();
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
				parts.Add(MBGridSizing.Fixed, 20);
				// The name, first-name and last-name fields all read FollowUpProfileNameMaxLength,
				// so a single limit governs all three.
				parts.Add(new FormInputField
				{
					BackgroundColor = Colors.InputFieldInOverlayBackground,
					Font = Fonts.FontNormal,
					IsVisibleBinding = new Binding(this, "FollowUpProfileFields", new ProfileFieldsToVisibilityConverter(ProfileFields.Name)),
					MaxLengthBinding = new Binding(this, "FollowUpProfileNameMaxLength"),
					Padding = new MBThickness(15, 10, 15, 10),
					PlaceholderText = Resources.Strings.ProfileName,
					TextBinding = new Binding(this, "FollowUpProfileName", BindingMode.TwoWay),
				});
				parts.Add(new FormInputField
				{
					BackgroundColor = Colors.InputFieldInOverlayBackground,
					Font = Fonts.FontNormal,
					IsVisibleBinding = new Binding(this, "FollowUpProfileFields", new ProfileFieldsToVisibilityConverter(ProfileFields.FirstName)),
					MaxLengthBinding = new Binding(this, "FollowUpProfileNameMaxLength"),
					Padding = new MBThickness(15, 10, 15, 10),
					PlaceholderText = Resources.Strings.FirstName,
					TextBinding = new Binding(this, "FollowUpProfileFirstName", BindingMode.TwoWay),
				});
				parts.Add(new FormInputField
				{
					BackgroundColor = Colors.InputFieldInOverlayBackground,
					Font = Fonts.FontNormal,
					IsVisibleBinding = new Binding(this, "FollowUpProfileFields", new ProfileFieldsToVisibilityConverter(ProfileFields.LastName)),
					MaxLengthBinding = new Binding(this, "FollowUpProfileNameMaxLength"),
					Padding = new MBThickness(15, 10, 15, 10),
					PlaceholderText = Resources.Strings.LastName,
					TextBinding = new Binding(this, "FollowUpProfileLastName", BindingMode.TwoWay),
				});
				// The year field binds through BirthYearBinding instead of TextBinding and has no
				// max-length binding. It is the only field here that sets the Done return key.
				parts.Add(new FormYearInputField
				{
					BackgroundColor = Colors.InputFieldInOverlayBackground,
					BirthYearBinding = new Binding(this, "FollowUpProfileBirthYear", BindingMode.TwoWay),
					Font = Fonts.FontNormal,
					IsVisibleBinding = new Binding(this, "FollowUpProfileFields", new ProfileFieldsToVisibilityConverter(ProfileFields.BirthYear)),
					Padding = new MBThickness(15, 10, 15, 10),
					PlaceholderText = Resources.Strings.ProfileBirthYear,
					ReturnKeyType = MBReturnKeyType.Done,
				});
				// This field is flagged as a password and as sensitive but is left unmasked, so
				// the text stays readable. Its length limit comes from its own FollowUp property.
				parts.Add(new FormInputField
				{
					BackgroundColor = Colors.InputFieldInOverlayBackground,
					Font = Fonts.FontNormal,
					IsVisibleBinding = new Binding(this, "FollowUpProfileFields", new ProfileFieldsToVisibilityConverter(ProfileFields.SocialSecurityNumber)),
					IsPassword = true,
					IsSensitive = true,
					IsPasswordMasked = false,
					MaxLengthBinding = new Binding(this, "FollowUpProfileSocialSecurityNumberMaxLength"),
					Padding = new MBThickness(15, 10, 15, 10),
					PlaceholderText = Resources.Strings.ProfileSSN,
					TextBinding = new Binding(this, "FollowUpProfileSocialSecurityNumber", BindingMode.TwoWay),
				});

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
				// Unlike FollowUpContentInput, neither this gap nor the cancel button has a
				// visibility binding. Both always show, whatever FollowUpCancelText holds.
				buttons.Add(MBGridSizing.Fixed, 20);
				buttons.Add(MBGridSizing.Star, MBGridAlignment.Stretch, 1, new Button(MBButtonStyle.Gray)
				{
					Command = new Command(() => Cancel()),
					Sound = null,
					TextFont = Fonts.FontMediumLargeNarrowBold,
					MinWidth = MBMetrics.Scale(135),
					Padding = new MBThickness(15, 0, 15, 0),
					TextBinding = new Binding(this, "FollowUpCancelText"),
				});
				parts.Add(MBGridSizing.Fixed, MBGridAlignment.Center, 40, buttons);
			}

			// This horizontal padding wraps the form grid, whose own padding covers only the top
			// and bottom.
			Padding = new MBThickness(20, 0, 20, 0);
			AddControlView(parts);
		}
	}
}

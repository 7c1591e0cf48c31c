/*
 * Builds the add-payday form on AddPaydayViewModel, which the constructor creates and each builder
 * method fetches back through GetViewModel. OnInitialized makes a root grid that holds a step
 * banner above a scroll view. It then fills the scrolled column by calling the section builders in
 * order: header, schedule fields, amount and submit button. The controls keep no state of their
 * own. Their visibility, text, enabled state and commands all come from bindings to the view
 * model, so the form changes shape as those properties change, and the header also binds to the
 * controller's IsKeyboardVisible.
 */
using System;
using Android.App;
using Android.Content.PM;
using Dorladex.ViewModels;
using Dorladex.ViewModels.Paydays;
using Dorladex.Models;
using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.Resources;

namespace Dorladex.Controllers.Paydays
{
	[Activity (Name = "com.dorladex.android.paydays.AddPaydayActivity", ScreenOrientation = ScreenOrientation.Portrait)]
	internal class AddPaydayController : DorladexController, IInputController
	{
		public AddPaydayController ()
			: base (new AddPaydayViewModel ())
		{
		}
		
		protected override void OnInitialized ()
		{
			var model = GetViewModel<AddPaydayViewModel> ();
			// The inverted binding turns back navigation off while IsFirstRun is true and on
			// otherwise.
			IsBackEnabledBinding = new Binding (model, "IsFirstRun", new InvertBooleanConverter ());
			TitleBinding = new Binding (model, "Title");
			AddRightBarButton (new NavigationBarTextButton () {
				Command = model.HelpCommand,
				Text = Strings.CommandHelp
			});

			var content = new VerticalGrid () {
				Padding = new MBThickness (0, 0, 20, 0) // Right margin is for scrollbar.
			};
			var rootGrid = new RootGrid () {
				Padding = MBThickness.Empty
			};
			var scrollView = new ScrollView ();
			scrollView.AddControlView (content);
			
			// The step banner goes into the root grid before the scroll view, so it stays outside
			// the scrolled area. The scroll view then takes the remaining height as a single star
			// row.
			AddStepHeader (rootGrid);
			rootGrid.Add (MBGridSizing.Star, 1, scrollView);
			
			// The sections are appended to the same vertical grid, so this call order is the order
			// they appear from top to bottom.
			AddHeader (content);
			AddDateOptions (content);
			AddAmount (content);
			AddSubmit (content);

			AddControlView (rootGrid);
		}
		
		private void AddStepHeader (VerticalGrid content)
		{
			var model = GetViewModel<AddPaydayViewModel> ();
			VerticalGrid panel;
			panel = new VerticalGrid () {
				BackgroundColor = Colors.ThemeDark,
				IsVisibleBinding = new Binding (model, "IsFirstRun")
			};
			panel.Add (MBGridSizing.Fixed, 10);
			// Devices reported as narrow or short get 30-unit padding instead of 50, so the banner
			// is smaller on them.
			panel.Add (MBGridSizing.Auto, MBGridAlignment.Center, new Label () {
				Font = Fonts.FontSmallBold,
				Padding = DeviceInfo.IsNarrow || DeviceInfo.IsShort ? new MBThickness (0, 30, 0, 30) : new MBThickness (0, 50, 0, 50),
				Text = Strings.AddPaydayDescriptionStep,
				TextColor = Colors.WhiteText
			});
			panel.Add (MBGridSizing.Fixed, 10);
			content.Add (MBGridSizing.Auto, panel);
		}
		
		private void AddHeader (VerticalGrid content)
		{
			var model = GetViewModel<AddPaydayViewModel> ();
			
			var panel = new VerticalGrid () {
				ClipsToBounds = true,
				IsVisibleBinding = new Binding (this, "IsKeyboardVisible", new InvertBooleanConverter ())
			};
			panel.Add (MBGridSizing.Fixed, 20);
			panel.Add (MBGridSizing.Auto, MBGridAlignment.Center, new ImageView ("Images/header_paydays"));
			panel.Add (MBGridSizing.Fixed, 15);
			content.Add (MBGridSizing.Auto, panel);
			
			content.Add (MBGridSizing.Auto, new Label () {
				Font = Fonts.FontNormal,
				Padding = new MBThickness (0, 30, 0, 30),
				TextAlignment = MBTextAlignment.Center,
				TextBinding = new Binding (model, "Description")
			});
			
			content.Add (MBGridSizing.Fixed, 15);
			
			// The Do it later link shows only during the first run. It uses the same IsFirstRun
			// flag as the step banner and the back-button rule.
			var bottomPanel = new VerticalGrid () {
				IsVisibleBinding = new Binding (model, "IsFirstRun")
			};
			bottomPanel.Add (MBGridSizing.Fixed, 5);
			bottomPanel.Add (MBGridSizing.Auto, MBGridAlignment.Center, new TextButton () {
				Command = model.SkipCommand,
				Font = Fonts.FontNormalBold,
				Text = Strings.CommandDoItLater
			});
			bottomPanel.Add (MBGridSizing.Fixed, 25);
			content.Add (MBGridSizing.Auto, bottomPanel);
		}
		
		private void AddDateOptions (VerticalGrid content)
		{
			var model = GetViewModel<AddPaydayViewModel> ();
			// Every schedule control except the frequency button has an IsVisibleBinding, so flags
			// in the view model decide which of them show. The frequency button is always present.
			var panel = new FormGrid ();
			
			// TabIndex 1 here and 2 on the amount field set the focus order of the form's two text
			// inputs. The nickname binds two-way, so typing writes back to the model, and
			// MaxNicknameLength caps its length.
			panel.Add (MBGridSizing.Auto, new FormInputField () {
				TabIndex = 1,
				MaxLength = model.MaxNicknameLength,
				PlaceholderText = Strings.PaydayNickname,
				TextBinding = new Binding (model, "Nickname", BindingMode.TwoWay),
				IsVisibleBinding = new Binding (model, "IsNicknameVisible")
			});
			
			// These buttons only run a chooser command; the chosen value comes back through
			// TextBinding, formatted by the converter.
			panel.Add (MBGridSizing.Auto, new FormButton () {
				Command = model.ChooseFrequencyCommand,
				PlaceholderText = Strings.PaydayFrequency,
				TextBinding = new Binding (model, "Frequency", new PaydayFrequenceyToStringConverter ())
			});
			
			panel.Add (MBGridSizing.Auto, new FormButton () {
				Command = model.ChooseDayOfWeekCommand,
				IsVisibleBinding = new Binding (model, "IsDayOfWeekVisible"),
				PlaceholderText = Strings.PaydayDayOfWeek,
				TextBinding = new Binding (model, "DayOfWeek", new PaydayDayOfWeekToStringConverter ())
			});
			
			panel.Add (MBGridSizing.Auto, new FormButton () {
				Command = model.ChooseNextOccurenceCommand,
				PlaceholderText = Strings.PaydayNextOccurrence,
				TextBinding = new Binding (model, "NextOccurrence", new PaydayNextOccurenceToStringConverter ()),
				IsVisibleBinding = new Binding (model, "IsNextOccurrenceVisible")
			});

			panel.Add (MBGridSizing.Auto, new FormButton () {
				Command = model.ChooseDayOfMonthCommand,
				PlaceholderText = Strings.PaydayDayOfMonth,
				TextBinding = new Binding (model, "DayOfMonth", new PaydayDayOfMonthToStringConverter ()),
				IsVisibleBinding = new Binding (model, "IsDayOfMonthVisible")
			});

            // This button shows OneTimeDateString directly, without a converter, and reuses the
            // next-occurrence placeholder text.
            panel.Add(MBGridSizing.Auto, new FormButton()
            {
                Command = model.ChooseOneTimeDateCommand,
                PlaceholderText = Strings.PaydayNextOccurrence,
                TextBinding = new Binding(model, "OneTimeDateString"),
                IsVisibleBinding = new Binding(model, "IsOneTimeDateVisible")
            });


            // The placeholder here is bound to Frequency through a converter, so the first
            // day-of-month button's label changes with the chosen frequency. The second button's
            // placeholder is fixed.
            panel.Add (MBGridSizing.Auto, new FormButton () {
				Command = model.ChooseDayOfMonth1Command,
				IsVisibleBinding = new Binding (model, "IsDayOfMonth1Visible"),
				PlaceholderTextBinding = new Binding (model, "Frequency", new PaydayFrequencyToDayOfMonthPlaceholderConverter ()),
				TextBinding = new Binding (model, "DayOfMonth1String")
			});

			panel.Add (MBGridSizing.Auto, new FormButton () {
				Command = model.ChooseDayOfMonth2Command,
				IsVisibleBinding = new Binding (model, "IsDayOfMonth2Visible"),
				PlaceholderText = Strings.PaydayDayOfMonth2,
				TextBinding = new Binding (model, "DayOfMonth2String")
			});
						
			content.Add (MBGridSizing.Auto, panel);
			content.Add (MBGridSizing.Fixed, 20);
		}
		
		private void AddAmount (VerticalGrid content)
		{
			var model = GetViewModel<AddPaydayViewModel> ();
			var panel = new FormGrid ();
			
			// Amount binds two-way, so edits in the currency field are written to the model's
			// Amount.
			panel.Add (MBGridSizing.Auto, new FormCurrencyInputField () {
				PlaceholderText = Strings.PaydayAmount,
				TabIndex = 2,
				AmountBinding = new Binding (model, "Amount", BindingMode.TwoWay)
			});
			
			content.Add (MBGridSizing.Auto, panel);
			content.Add (MBGridSizing.Fixed, 20);
		}
		
		private void AddSubmit (VerticalGrid content)
		{
			var model = GetViewModel<AddPaydayViewModel> ();
			// Submit is enabled only while CanSubmit is true, and it shows progress while IsBusy
			// is true. Its label comes from SubmitCommandText, so the view model sets the wording.
			content.Add (MBGridSizing.Auto, MBGridAlignment.Stretch, new MBThickness (0, 20, 0, Paddings.PageRight), new Button (MBButtonStyle.Theme) {
				Command = model.SubmitCommand,
				IsEnabledBinding = new Binding (model, "CanSubmit"),
				IsProgressVisibleBinding = new Binding (model, "IsBusy"),
				TextBinding = new Binding (model, "SubmitCommandText")
			});
		}
	}
}

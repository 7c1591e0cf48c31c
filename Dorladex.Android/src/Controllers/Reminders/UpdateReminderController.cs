/*
 * Builds the form for editing an existing reminder, bound to UpdateReminderViewModel.
 * OnInitialized stacks its sections in order inside a scrollable root grid, with 20-unit gaps: a
 * header, a description, the category and text fields, the date, frequency and amount fields, an
 * interval picker, and a submit button. Choice fields are FormButtons that run Choose commands and
 * show the current value through converters. Text and amount fields write back through two-way
 * bindings. A busy indicator covers the screen until the view model reports IsReady.
 */
using Android.App;
using Android.Content.PM;
using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.Models;
using Dorladex.Resources;
using Dorladex.ViewModels;
using Dorladex.ViewModels.Reminders;

namespace Dorladex.Controllers.Reminders
{
	/// <summary>
	/// Controller which allows the user to update existing reminders.
	/// </summary>
	[Activity(Name = "com.dorladex.android.reminders.UpdateReminderActivity", ScreenOrientation = ScreenOrientation.Portrait)]
	internal class UpdateReminderController : DorladexController, IInputController
	{
		public UpdateReminderController()
			: base(new UpdateReminderViewModel())
		{
		}

		protected override void OnInitialized()
		{
			UpdateReminderViewModel model = GetViewModel<UpdateReminderViewModel>();

			// The busy indicator shows while IsReady is false.
			IsBusyIndicatorEnabledBinding = new Binding(model, "IsReady", new InvertBooleanConverter());
			Title = Strings.UpdateReminderTitle;

			AddLeftBarButton(new NavigationBarBackButton()
			{
				Command = model.CloseCommand,
			});

			RootGrid root = new RootGrid();
			AddHeader(root);
			root.Add(MBGridSizing.Auto, new Label()
			{
				Font = Fonts.FontNormal,
				Text = Strings.UpdateReminderDescription,
				TextAlignment = MBTextAlignment.Center,
			});
			root.Add(MBGridSizing.Fixed, 20.0f);
			AddNameCategory(root);
			root.Add(MBGridSizing.Fixed, 20.0f);
			// AddDateFrequencyAmount adds its own trailing 20-unit gap, so no spacer is placed
			// before AddInterval.
			AddDateFrequencyAmount(root);
			AddInterval(root);
			root.Add(MBGridSizing.Fixed, 20.0f);
			AddSubmit(root);
			AddScrollableRootGrid(root);
		}

		private void AddHeader(VerticalGrid content)
		{
			// Visibility binds to this controller's IsKeyboardVisible rather than the view model,
			// so the header collapses while the keyboard is shown.
			VerticalGrid headerContent = new VerticalGrid()
			{
				ClipsToBounds = true,
				IsVisibleBinding = new Binding(this, "IsKeyboardVisible", new InvertBooleanConverter()),
			};

			headerContent.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/header_services"));
			headerContent.Add(MBGridSizing.Fixed, 20.0f);
			content.Add(MBGridSizing.Auto, headerContent);
		}

		private void AddSubmit(VerticalGrid content)
		{
			UpdateReminderViewModel model = GetViewModel<UpdateReminderViewModel>();

			// The button is enabled only while CanSubmit is true and shows progress while IsBusy
			// is true.
			content.Add(MBGridSizing.Auto, MBGridAlignment.Stretch, new Button(MBButtonStyle.Theme)
			{
				Command = model.SubmitCommand,
				IsEnabledBinding = new Binding(model, "CanSubmit"),
				IsProgressVisibleBinding = new Binding(model, "IsBusy"),
				Text = Strings.CommandUpdateReminder,
			});
		}

		private void AddNameCategory(VerticalGrid content)
		{
			UpdateReminderViewModel model = GetViewModel<UpdateReminderViewModel>();

			// Category is picked on another screen through ChooseCategoryCommand and displayed
			// through the category converter.
			content.Add(MBGridSizing.Auto, new FormButton()
			{
				Command = model.ChooseCategoryCommand,
				PlaceholderText = Strings.ReminderCategory,
				TextBinding = new Binding(model, "Category", new ReminderCategoryToStringConverter()),
			});

			// TabIndex values 1 to 4 run across the nickname, number, website and amount fields,
			// even though they sit in different sections.
			content.Add(MBGridSizing.Auto, new FormInputField()
			{
				TabIndex = 1,
				MaxLength = model.MaxNicknameLength,
				PlaceholderText = Strings.ReminderNickname,
				TextBinding = new Binding(model, "Nickname", BindingMode.TwoWay),
			});

			// A shorter placeholder string is used on narrow devices.
			content.Add(MBGridSizing.Auto, new FormInputField()
			{
				TabIndex = 2,
				MaxLength = model.MaxNumberLength,
				PlaceholderText = DeviceInfo.IsNarrow ? Strings.ReminderNumberShort : Strings.ReminderNumber,
				TextBinding = new Binding(model, "Number", BindingMode.TwoWay),
			});

			// The website field uses a URL keyboard and is shown only while IsWebsiteUrlVisible is
			// true.
			content.Add(MBGridSizing.Auto, new FormInputField()
			{
				TabIndex = 3,
				KeyboardType = MBKeyboardType.Url,
				IsVisibleBinding = new Binding(model, "IsWebsiteUrlVisible"),
				PlaceholderText = Strings.ReminderWebsite,
				TextBinding = new Binding(model, "WebsiteUrl", BindingMode.TwoWay),
			});
		}

		private void AddDateFrequencyAmount(VerticalGrid content)
		{
			UpdateReminderViewModel model = GetViewModel<UpdateReminderViewModel>();
			FormGrid grid = new FormGrid();

			// The next occurrence shows DueDateString directly, so no converter is needed.
			grid.Add(MBGridSizing.Auto, new FormButton()
			{
				Command = model.ChooseNextOccurenceCommand,
				PlaceholderText = Strings.ReminderNextOccurrence,
				TextBinding = new Binding(model, "DueDateString"),
			});

			grid.Add(MBGridSizing.Auto, new FormButton()
			{
				Command = model.ChooseFrequencyCommand,
				PlaceholderText = Strings.ReminderFrequency,
				TextBinding = new Binding(model, "Frequency", new ReminderFrequencyToStringConverter()),
			});

			grid.Add(MBGridSizing.Auto, new FormCurrencyInputField()
			{
				PlaceholderText = Strings.ReminderAmount,
				TabIndex = 4,
				AmountBinding = new Binding(model, "AmountDue", BindingMode.TwoWay),
			});

			content.Add(MBGridSizing.Auto, grid);
			content.Add(MBGridSizing.Fixed, 20.0f);
		}

		private void AddInterval(VerticalGrid content)
		{
			UpdateReminderViewModel model = GetViewModel<UpdateReminderViewModel>();
			FormGrid grid = new FormGrid();

			// Visibility follows the chosen Frequency through
			// ReminderFrequencyToVisibilityConverter, and the placeholder is bound to
			// IntervalTitle instead of being a fixed string.
			grid.Add(MBGridSizing.Auto, new FormButton()
			{
				Command = model.ChooseIntervalCommand,
				IsVisibleBinding = new Binding(model, "Frequency", new ReminderFrequencyToVisibilityConverter()),
				PlaceholderTextBinding = new Binding(model, "IntervalTitle"),
				TextBinding = new Binding(model, "Interval", new ReminderIntervalToStringConverter()),
			});

			content.Add(MBGridSizing.Auto, grid);
		}
	}
}

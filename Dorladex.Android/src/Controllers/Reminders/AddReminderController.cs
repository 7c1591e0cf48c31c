/*
 * Screen for creating a reminder. OnInitialized sets up the navigation bar, with a help button and
 * a title bound to the view model. It then stacks five sections into a scrolling root grid:
 * header, category/nickname/website, next occurrence/frequency/amount, interval and submit. Each
 * section asks GetViewModel for AddReminderViewModel and binds its controls to it, so commands,
 * CanSubmit and busy state all come from the view model. The IsKnownBiller flag switches between
 * two layouts: a logo header with the category form hidden, or a generic image with the form
 * shown.
 */
using Android.App;
using Android.Content.PM;
using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.Resources;
using Dorladex.ViewModels.Reminders;

namespace Dorladex.Controllers.Reminders
{
    [Activity(Name = "com.dorladex.android.reminders.AddReminderActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    internal class AddReminderController : DorladexController, IInputController
    {
        public AddReminderController() : base(new AddReminderViewModel())
        {
        }

        protected override void OnInitialized()
        {
            var viewModel = GetViewModel<AddReminderViewModel>();
            // The busy indicator shows while IsReady is false, and the root grid below is visible
            // only when IsReady is true, so the two never show together.
            IsBusyIndicatorEnabledBinding = new Binding(viewModel, "IsReady", new InvertBooleanConverter());
            // The title is bound rather than set once, so it follows changes to the view model's
            // Title property.
            TitleBinding = new Binding(viewModel, "Title");
            var button = new NavigationBarTextButton
            {
                Command = viewModel.HelpCommand,
                Text = Strings.CommandHelp
            };
            AddRightBarButton(button);
		    var rootGrid = new RootGrid
		    {
		        IsVisibleBinding = new Binding(viewModel, "IsReady")
		    };
            // Each helper appends its own rows to the root grid, so this call order is the
            // on-screen order from top to bottom.
            AddHeader(rootGrid);
            AddCategoryNameWebsite(rootGrid);
            AddDateFrequencyAmount(rootGrid);
            AddInterval(rootGrid);
            AddSubmit(rootGrid);
		    AddScrollableRootGrid(rootGrid);
        }

        private void AddHeader(VerticalGrid content)
        {
            var viewModel = GetViewModel<AddReminderViewModel>();
            // This clipped grid is hidden while the controller reports the keyboard as visible,
            // which frees vertical space for the input fields below.
            var grid = new VerticalGrid
            {
                ClipsToBounds = true,
                IsVisibleBinding = new Binding(this, "IsKeyboardVisible", new InvertBooleanConverter())
            };
            // Exactly one of the next two controls is visible: the logo header with the biller's
            // name when IsKnownBiller is true, and the generic services image when it is false.
            grid.Add(MBGridSizing.Auto, MBGridAlignment.Stretch, new LogoHeader
            {
                IsVisibleBinding = new Binding(viewModel, "IsKnownBiller"),
                LogoBinding = new Binding(viewModel, "Logo", new LogoToImageConverter()),
                NameBinding = new Binding(viewModel, "DisplayName")
            });
            grid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/header_services")
            {
                IsVisibleBinding = new Binding(viewModel, "IsKnownBiller", new InvertBooleanConverter())
            });
            grid.Add(MBGridSizing.Fixed, 15);
            content.Add(MBGridSizing.Auto, grid);
            // The description label has 30 units of padding above and below, and its text is bound
            // to the view model's Description.
            content.Add(MBGridSizing.Auto, new Label
            {
                Font = Fonts.FontNormal,
                Padding = new MBThickness(0, 30, 0, 30),
                TextAlignment = MBTextAlignment.Center,
                TextBinding = new Binding(viewModel, "Description")
            });
            content.Add(MBGridSizing.Fixed, 15);
        }

        private void AddCategoryNameWebsite(VerticalGrid content)
        {
            var viewModel = GetViewModel<AddReminderViewModel>();
            // The whole form is hidden when IsKnownBiller is true, so only reminders for billers
            // that are not known ask for category, nickname and website.
            var grid = new FormGrid
            {
                IsVisibleBinding = new Binding(viewModel, "IsKnownBiller", new InvertBooleanConverter())
            };
            // The category is chosen through a command rather than typed in. The button displays
            // the current Category through ReminderCategoryToStringConverter.
            grid.Add(MBGridSizing.Auto, new FormButton
            {
                Command = viewModel.ChooseCategoryCommand,
                PlaceholderText = Strings.ReminderCategory,
                TextBinding = new Binding(viewModel, "Category", new ReminderCategoryToStringConverter())
            });
            // MaxLength is read once from the view model when the field is built and is not bound.
            // TabIndex values 1, 2 and 3 on the nickname, website and amount fields set the order
            // of keyboard navigation.
            grid.Add(MBGridSizing.Auto, new FormInputField
            {
                MaxLength = viewModel.MaxNicknameLength, 
                PlaceholderText = Strings.ReminderNickname,
                TabIndex = 1, 
                TextBinding = new Binding(viewModel, "Nickname", BindingMode.TwoWay)
            });
            grid.Add(MBGridSizing.Auto, new FormInputField
            {
                KeyboardType = MBKeyboardType.Url,
                PlaceholderText = Strings.ReminderWebsite, 
                TabIndex = 2, 
                TextBinding = new Binding(viewModel, "WebsiteUrl", BindingMode.TwoWay)
            });
            grid.Add(MBGridSizing.Fixed, 20);
            content.Add(MBGridSizing.Auto, grid);
        }

        private void AddDateFrequencyAmount(VerticalGrid content)
        {
            var viewModel = GetViewModel<AddReminderViewModel>();
            var grid = new FormGrid();
            // This button shows the view model's ready-formatted DueDateString without a
            // converter, and a new date is picked through ChooseNextOccurenceCommand.
            grid.Add(MBGridSizing.Auto, new FormButton
            {
                Command = viewModel.ChooseNextOccurenceCommand,
                PlaceholderText = Strings.ReminderNextOccurrence,
                TextBinding = new Binding(viewModel, "DueDateString")
            });
            grid.Add(MBGridSizing.Auto, new FormButton
            {
                Command = viewModel.ChooseFrequencyCommand,
                PlaceholderText = Strings.ReminderFrequency,
                TextBinding = new Binding(viewModel, "Frequency", new ReminderFrequencyToStringConverter())
            });
            // The TwoWay binding keeps the view model's AmountDue in step with the typed amount.
            grid.Add(MBGridSizing.Auto, new FormCurrencyInputField
            {
                PlaceholderText = Strings.ReminderAmount,
                TabIndex = 3,
                AmountBinding = new Binding(viewModel, "AmountDue", BindingMode.TwoWay)
            });
            content.Add(MBGridSizing.Auto, grid);
            content.Add(MBGridSizing.Fixed, 20);
        }

        private void AddInterval(VerticalGrid content)
        {
            var viewModel = GetViewModel<AddReminderViewModel>();
            var grid = new FormGrid();
            // The button's visibility depends on Frequency through
            // ReminderFrequencyToVisibilityConverter, and its placeholder is bound to
            // IntervalTitle, so both its presence and its label can change with the view model.
            grid.Add(MBGridSizing.Auto, new FormButton
            {
                Command = viewModel.ChooseIntervalCommand,
                IsVisibleBinding = new Binding(viewModel, "Frequency", new ReminderFrequencyToVisibilityConverter()),
                PlaceholderTextBinding = new Binding(viewModel, "IntervalTitle"),
                TextBinding = new Binding(viewModel, "Interval", new ReminderIntervalToStringConverter())
            });
            content.Add(MBGridSizing.Auto, grid);
        }

        private void AddSubmit(VerticalGrid content)
        {
            var viewModel = GetViewModel<AddReminderViewModel>();
            // A 20-unit spacer sits above the submit button. The button is stretched to full
            // width, enabled only while CanSubmit is true, and shows progress while IsBusy is
            // true.
            content.Add(MBGridSizing.Fixed, 20);
            content.Add(MBGridSizing.Auto, MBGridAlignment.Stretch, new Button(MBButtonStyle.Theme)
            {
                Command = viewModel.SubmitCommand,
                IsEnabledBinding = new Binding(viewModel, "CanSubmit"),
                IsProgressVisibleBinding = new Binding(viewModel, "IsBusy"),
                Text = Strings.CommandCreateReminder
            });
        }
    }

}

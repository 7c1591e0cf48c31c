/*
 * Drives a first-run screen where the user picks how often they are paid and then which days, with
 * the chosen paydays drawn on a month date bar. The view model holds every selection, and this
 * controller only builds the layout and chains action sheets together. When a frequency pick
 * differs from the previous one, the Next handler runs again and opens the matching day picker.
 * The pickersOpened flag then lets the following Next tap move on even if the view model cannot
 * submit yet. Bi-weekly picks and the specific-day monthly option each lead to a second sheet.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Dorladex.Controls;
using Dorladex.Controls.Specialized;
using Dorladex.Data;
using Dorladex.Models;
using Dorladex.ViewModels.StartNew;
using Strings = Dorladex.Resources.Strings;

namespace Dorladex.Controllers.StartNew
{
    /// <summary>
    /// Registers the controller as an Android activity under the given Java name and locks it to
    /// portrait.
    /// </summary>
    [Activity(
        Name = "com.dorladex.android.startnew.FirstRunAddPaydayActivity",
        ScreenOrientation = ScreenOrientation.Portrait)]
    internal class FirstRunAddPaydayController : DorladexController, IEntryPointController
    {
        /// <summary>
        /// Set when the Next handler opens the day picker itself. While it is true, Next runs
        /// NextCommand without checking CanSubmit. Opening the frequency sheet clears it, so
        /// choosing a new frequency starts the chain again.
        /// </summary>
        private bool pickersOpened = false;

        public FirstRunAddPaydayController()
            : base(new FirstRunAddPaydayViewModel())
        {
            // Full-screen look with fade transitions. The busy indicator and deep-link or
            // notification popups are turned off while this step is shown.
            BackgroundImage = new MBImage("Images/background_start_new_purple");
            CanShowDeepLinkOrNotificationPopup = false;
            InAnimation = DorladexControllerAnimation.Fade;
            OutAnimation = DorladexControllerAnimation.Fade;
            IsBusyIndicatorEnabled = false;
            IsNavigationBarHidden = true;
            IsStatusBarTransparent = true;
        }

        protected override void OnInitialized()
        {
            // Layout from top to bottom: a header row of icon and text, fixed gaps of 45 and 30,
            // then a star row that fills the rest with the date bar, the two picker buttons and
            // Next.
            var viewModel = GetViewModel<FirstRunAddPaydayViewModel>();
            var rootGrid = new RootGrid {
                Padding = new MBThickness(20, 25, 20, 25),
            };
            var paydayTextGrid = new HorizontalGrid();
            paydayTextGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/start_upsell_organized_new"));
            paydayTextGrid.Add(MBGridSizing.Fixed, 10);
            paydayTextGrid.Add(MBGridSizing.Star, MBGridAlignment.Center, 1, new Label {
                Font = Fonts.FontNormalBold,
                Text = "Add your payday to organize bills around when you're paid.",
                TextAlignment = MBTextAlignment.Center,
                TextColor = Colors.WhiteText,
                TextFlow = MBTextFlow.WordWrap
            });
            rootGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, paydayTextGrid);
            rootGrid.Add(MBGridSizing.Fixed, 45);
            rootGrid.Add(MBGridSizing.Fixed, 30);
            var contentGrid = new VerticalGrid {
                Padding = new MBThickness(0, 10, 0, 10),
            };
            // The bar shows the current month. Paydays come from SelectedDaysIncludingCalculated
            // as plain day numbers, so the callback returns each int unchanged.
            contentGrid.Add(MBGridSizing.Auto, new DateBar<object, int> {
                BackgroundColor = MBColor.FromRgb(11378655),
                FilledColor = MBColor.FromRgb(7431333),
                Month = DateTime.Today,
                PaydaysBinding = new Binding(viewModel, nameof(viewModel.SelectedDaysIncludingCalculated)),
                PaydayDayCallback = i => i
            });
            contentGrid.Add(MBGridSizing.Fixed, 20);
            var textGrid = new VerticalGrid();
            textGrid.Add(MBGridSizing.Fixed, 50, new FormButton {
                AdornerColor = Colors.White,
                AdornerImage = new MBImage("Images/arrow_picker_nopadding"),
                AdornerPressColor = Colors.White,
                BackgroundColor = Colors.Transparent,
                BackgroundPressColor = Colors.White.Transparent(.25f),
                BorderStyle = MBFormBorderStyle.Bottom,
                Command = new Command(OnChooseFrequencyClicked),
                Font = DeviceInfo.IsTall ? Fonts.FontMedium : Fonts.FontNormal,
                ImageColor = Colors.White,
                ImagePressColor = Colors.White,
                Padding = new MBThickness(15, 3, 15, 3),
                PlaceholderText = "How often do you get paid?",
                PlaceholderTextColor = Colors.WhiteText,
                TextBinding = new Binding(viewModel, nameof(viewModel.SelectedFrequencyText)),
                TextColor = Colors.WhiteText,
                TextPressColor = Colors.WhiteText,
            });
            textGrid.Add(MBGridSizing.Fixed, 10);
            // This button stays hidden while IsDayPickerVisible is false. Its placeholder is bound
            // because the prompt depends on the frequency, and OnChooseDatesClicked reuses the
            // same text as the sheet title.
            textGrid.Add(MBGridSizing.Fixed, 50, new FormButton {
                AdornerColor = Colors.White,
                AdornerImage = new MBImage("Images/arrow_picker_nopadding"),
                AdornerPressColor = Colors.White,
                BackgroundColor = Colors.Transparent,
                BackgroundPressColor = Colors.White.Transparent(.25f),
                BorderStyle = MBFormBorderStyle.Bottom,
                Command = new Command(OnChooseDatesClicked),
                Font = DeviceInfo.IsTall ? Fonts.FontMedium : Fonts.FontNormal,
                IsVisibleBinding = new Binding(viewModel, nameof(viewModel.IsDayPickerVisible)),
                Padding = new MBThickness(15, 3, 15, 3),
                PlaceholderTextBinding = new Binding(viewModel, nameof(viewModel.SelectedDaysPlaceholderText)),
                PlaceholderTextColor = Colors.WhiteText,
                TextBinding = new Binding(viewModel, nameof(viewModel.SelectedDaysText)),
                TextColor = Colors.WhiteText,
                TextPressColor = Colors.WhiteText,
            });
            contentGrid.Add(MBGridSizing.Auto, textGrid);
            // The star spacer takes the leftover height and pins the Next button to the bottom.
            contentGrid.Add(MBGridSizing.Star, 1);
            contentGrid.Add(MBGridSizing.Auto, MBGridAlignment.End, new Button(MBButtonStyle.None) {
                BackgroundColor = Colors.Transparent,
                BackgroundPressColor = Colors.Transparent,
                BorderThickness = MBThickness.Empty,
                Command = new Command(OnNextClicked),
                ContentAlignment = MBTextAlignment.Right,
                Image = new MBImage(DeviceInfo.IsSmall ? "Images/command_next_firstrun_medium" : "Images/command_next_firstrun"),
                ImageColor = Colors.White,
                ImagePressColor = MBColor.FromRgb(9733327),
                Padding = MBThickness.Empty,
                Text = "Next",
                TextColor = Colors.WhiteText,
                TextFont = DeviceInfo.IsSmall ? Fonts.FontMediumLargeNarrowBold : Fonts.FontLargeNarrowBold,
                TextPressColor = MBColor.FromRgb(9733327)
            });
            rootGrid.Add(MBGridSizing.Star, 1, contentGrid);
            AddControlView(rootGrid);
        }

        /// <summary>
        /// Picks one of three outcomes in order: submit, open the day picker, or open the frequency
        /// sheet. Example: with nothing chosen, the first tap opens the frequency sheet. After
        /// Weekly is picked, this runs again from that sheet's command and opens the day-of-week
        /// sheet, setting pickersOpened. A later tap then submits even if CanSubmit is still false.
        /// </summary>
        void OnNextClicked()
        {
            var viewModel = GetViewModel<FirstRunAddPaydayViewModel>();

            if (viewModel.CanSubmit || pickersOpened) {
                viewModel.NextCommand.Execute(null);
                return;
            }

            // A frequency exists but the form cannot submit yet, so the day picker opens. The flag
            // makes the next tap submit rather than reopen it.
            if (viewModel.SelectedFrequency != null) {
                pickersOpened = true;
                OnChooseDatesClicked();
                return;
            }

            OnChooseFrequencyClicked();
        }

        void OnChooseFrequencyClicked()
        {
            // Resetting here means a fresh frequency choice goes through the day picker again
            // before Next is allowed to submit without CanSubmit.
            pickersOpened = false;

            var model = GetViewModel<FirstRunAddPaydayViewModel>();
            model.Analytics.OnFirstRunAddPaydayPickerViewed();
            // The previous value is captured before the command runs so a change can be detected.
            // Choosing a different frequency re-enters OnNextClicked, which opens the matching day
            // picker unless the form can already submit. Re-choosing the same frequency opens
            // nothing further.
            var selectCommand = new Command<PaydayFrequency>(frequency => {
                var previous = model.SelectedFrequency;
                model.SelectFrequencyCommand.Execute(frequency);
                if (frequency != previous)
                    OnNextClicked();
            });
            ActionSheet.Title = "How often do you get paid?";
            ActionSheet.Show(new ActionSheetItem[] {
                new ActionSheetTextItem(Strings.PaydayFrequencyWeekly, selectCommand, PaydayFrequency.Weekly) {
                    IsParent = true,
                },
                new ActionSheetTextItem(Strings.PaydayFrequencyBiweekly, selectCommand, PaydayFrequency.BiWeekly) {
                    IsParent = true,
                },
                new ActionSheetTextItem(Strings.PaydayFrequencyMonthly, selectCommand, PaydayFrequency.Monthly) {
                    IsParent = true,
                },
                new ActionSheetTextItem(Strings.PaydayFrequencySemimonthly, selectCommand, PaydayFrequency.SemiMonthly) {
                    IsParent = true,
                },
                new ActionSheetTextItem("It varies", selectCommand, PaydayFrequency.VariesOrUnknown) {
                    IsParent = true
                },
                new ActionSheetTextItem("I prefer not to say", selectCommand, PaydayFrequency.DoNotUse),
            });
        }

        void OnChooseDatesClicked()
        {
            var viewModel = GetViewModel<FirstRunAddPaydayViewModel>();
            // The placeholder text depends on the frequency and serves as the sheet title for
            // every branch below.
            ActionSheet.Title = viewModel.SelectedDaysPlaceholderText;

            var frequency = viewModel.SelectedFrequency;

            // SelectedFrequency is nullable, so null is handled here before the switch reads
            // Value. Semi-monthly, varying and unset frequencies all use the free multi-day
            // picker.
            if (frequency == PaydayFrequency.SemiMonthly || frequency == PaydayFrequency.VariesOrUnknown || frequency == null) {
                ShowDayPicker();
                return;
            }

            // DoNotUse matches no case, so no sheet is shown for it.
            switch (frequency.Value) {
            case PaydayFrequency.BiWeekly:
                ShowDayOfWeekBiweeklyPicker();
                break;
            case PaydayFrequency.Monthly:
                ShowDayOfMonthPicker();
                break;
            case PaydayFrequency.Weekly:
                ShowDayOfWeekPicker();
                break;
            }
        }

        void ShowDayPicker()
        {
            var viewModel = GetViewModel<FirstRunAddPaydayViewModel>();
            ActionSheet.Show(new[] {
                new ActionSheetDayPickerItem {
                    // Both bindings are two-way, so picked days write straight to SelectedDays.
                    // The sheet closes once the count from NumberOfDaysForFrequency is reached.
                    DaySelectedBackgroundColor = MBColor.FromRgb(8023972),
                    DaysSelectedBinding = new Binding(viewModel, nameof(viewModel.SelectedDays), BindingMode.TwoWay),
                    DismissesOnMaximumPicked = true,
                    MaximumNumberOfDaysBinding = new Binding(viewModel, nameof(viewModel.NumberOfDaysForFrequency), BindingMode.TwoWay)
                }
            });
        }

        void ShowDayOfWeekBiweeklyPicker()
        {
            // A bi-weekly pick needs a weekday and also an anchor date. Each weekday therefore
            // leads to the next-occurrence sheet rather than finishing here.
            var selectCommand = new Command<PaydayDayOfWeek>(dayOfWeek => ShowNextOccurencePicker(dayOfWeek));

            ActionSheet.Show(new ActionSheetItem[] {
                new ActionSheetTextItem("Sunday", selectCommand, PaydayDayOfWeek.Sunday) { IsParent = true, },
                new ActionSheetTextItem("Monday", selectCommand, PaydayDayOfWeek.Monday) { IsParent = true, },
                new ActionSheetTextItem("Tuesday", selectCommand, PaydayDayOfWeek.Tuesday) { IsParent = true, },
                new ActionSheetTextItem("Wednesday", selectCommand, PaydayDayOfWeek.Wednesday) { IsParent = true, },
                new ActionSheetTextItem("Thursday", selectCommand, PaydayDayOfWeek.Thursday) { IsParent = true, },
                new ActionSheetTextItem("Friday", selectCommand, PaydayDayOfWeek.Friday) { IsParent = true, },
                new ActionSheetTextItem("Saturday", selectCommand, PaydayDayOfWeek.Saturday) { IsParent = true, },
            });
        }

        void ShowDayOfWeekPicker()
        {
            // For weekly pay the weekday alone is enough, so items run the view model's command
            // directly with no follow-up sheet.
            var selectCommand = GetViewModel<FirstRunAddPaydayViewModel>().SelectDayOfWeekCommand;

            ActionSheet.Show(new ActionSheetItem[] {
                new ActionSheetTextItem("Sunday", selectCommand, PaydayDayOfWeek.Sunday),
                new ActionSheetTextItem("Monday", selectCommand, PaydayDayOfWeek.Monday),
                new ActionSheetTextItem("Tuesday", selectCommand, PaydayDayOfWeek.Tuesday),
                new ActionSheetTextItem("Wednesday", selectCommand, PaydayDayOfWeek.Wednesday),
                new ActionSheetTextItem("Thursday", selectCommand, PaydayDayOfWeek.Thursday),
                new ActionSheetTextItem("Friday", selectCommand, PaydayDayOfWeek.Friday),
                new ActionSheetTextItem("Saturday", selectCommand, PaydayDayOfWeek.Saturday),
            });
        }

        void ShowDayOfMonthPicker()
        {
            var viewModel = GetViewModel<FirstRunAddPaydayViewModel>();
            var selectCommand = new Command<PaydayDayOfMonth>(dayOfMonth => {
                viewModel.SelectDayOfMonthCommand.Execute
                (dayOfMonth);
                // The monthly command runs first for every option. Only the specific-day option
                // then opens the multi-day picker to choose the actual date.
                if (dayOfMonth == PaydayDayOfMonth.SpecificDay)
                    ShowDayPicker();
            });
            ActionSheet.Show(new ActionSheetItem[] {
                new ActionSheetTextItem(Strings.PaydayDayOfMonthFirstBusinessDay, selectCommand, PaydayDayOfMonth.FirstBusinessDay),
                new ActionSheetTextItem(Strings.PaydayDayOfMonthLastBusinessDay, selectCommand, PaydayDayOfMonth.LastBusinessDay),
                new ActionSheetTextItem(Strings.PaydayDayOfMonthFirstFriday, selectCommand, PaydayDayOfMonth.FirstFridayOfTheMonth),
                new ActionSheetTextItem(Strings.PaydayDayOfMonthLastFriday, selectCommand, PaydayDayOfMonth.LastFridayOfTheMonth),
                new ActionSheetTextItem(Strings.PaydayDayOfMonthSecondWednesday, selectCommand, PaydayDayOfMonth.SecondWednesdayOfTheMonth),
                new ActionSheetTextItem(Strings.PaydayDayOfMonthThirdWednesday, selectCommand, PaydayDayOfMonth.ThirdWednesdayOfTheMonth),
                new ActionSheetTextItem(Strings.PaydayDayOfMonthFourthWednesday, selectCommand, PaydayDayOfMonth.FourthWednesdayOfTheMonth),
                new ActionSheetTextItem(Strings.PaydayDayOfMonthSpecificDay, selectCommand, PaydayDayOfMonth.SpecificDay){ IsParent = true, },
            });
        }

        void ShowNextOccurencePicker(PaydayDayOfWeek dayOfWeek)
        {
            var viewModel = GetViewModel<FirstRunAddPaydayViewModel>();
            // The weekday is applied before NextOccurences is read below, so the list is built
            // after the selection has taken effect.
            viewModel.SelectDayOfWeekCommand.Execute(dayOfWeek);
            var selectCommand = viewModel.SelectNextOccurenceCommand;
            ActionSheet.Title = "When is your next payday?";
            // Each candidate date becomes one item, labeled as month and ordinal day without the
            // year, and the date itself is passed to SelectNextOccurenceCommand.
            ActionSheet.Show(viewModel.NextOccurences.Select(d => new ActionSheetTextItem(d.ToMonthDateOrdinalNoYearString(), selectCommand, d)).ToArray());
        }
    }
}

using System.Collections.Generic;
using System.ComponentModel;
using Android.App;
using Android.Content.PM;
using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.Resources;
using Dorladex.ViewModels.Reminders;

namespace Dorladex.Controllers.Reminders
{
    /// <summary>
    /// Screen for one reminder: a header, the summary of its bills, its upcoming and previous
    /// bills and its contacts, with an options menu. The sections are built once the reminder has
    /// loaded.
    /// </summary>
    [Activity(Name = "com.dorladex.android.reminders.ReminderActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    internal class ReminderController : DorladexController
    {
        private RootGrid content;
        /// <summary>
        /// Guards AddChildViews, which runs on every IsReady change, so the sections are added
        /// only once.
        /// </summary>
        private bool contentInitialized;

        public ReminderController()
            : base(new ReminderViewModel())
        {
        }

        protected override void OnInitialized()
        {
            var model = GetViewModel<ReminderViewModel>();
            // Removed in OnDisposed; the handler builds the sections once the reminder is ready.
            model.PropertyChanged += OnViewModelPropertyChanged;

            Title = Strings.ReminderTitle;
            SubtitleBinding = new Binding(model, "Subtitle");

            // Back goes through the model, which returns past the billers list after an edit.
            AddLeftBarButton(new NavigationBarBackButton { Command = model.CloseCommand });
            AddOptionsButton();

            content = new RootGrid();
            content.Padding = new MBThickness(20, 0, 0, 0);
            AddHeader();
            AddChildViews();
            AddScrollableRootGrid(content, true);
        }

        protected override void OnDisposed()
        {
            GetViewModel<ReminderViewModel>().PropertyChanged -= OnViewModelPropertyChanged;
            content = null;
            contentInitialized = false;
            base.OnDisposed();
        }

        /// <summary>
        /// The sheet is built on each tap, so archive follows the reminder's current state; delete
        /// is last and marked destructive.
        /// </summary>
        private void AddOptionsButton()
        {
            var model = GetViewModel<ReminderViewModel>();

            var optionsCommand = new Command(() =>
            {
                if (!model.CanSubmit)
                {
                    return;
                }

                var items = new List<ActionSheetTextItem>();
                items.Add(new ActionSheetTextItem
                {
                    Command = model.RefreshCommand,
                    Image = new MBImage("Images/action_item_refresh"),
                    Text = Strings.CommandRefresh
                });
                items.Add(new ActionSheetTextItem
                {
                    Command = model.UpdateCommand,
                    Image = new MBImage("Images/action_item_edit"),
                    Text = Strings.CommandUpdateReminder
                });
                if (model.IsArchiveCommandVisible)
                {
                    items.Add(new ActionSheetTextItem
                    {
                        Command = model.ArchiveCommand,
                        Image = new MBImage("Images/action_item_archive"),
                        Text = Strings.CommandArchiveBiller
                    });
                }
                items.Add(new ActionSheetTextItem
                {
                    Command = model.ReportCommand,
                    Image = new MBImage("Images/action_item_problem"),
                    Text = Strings.CommandReportAProblem
                });
                items.Add(new ActionSheetTextItem
                {
                    Command = model.DeleteCommand,
                    Image = new MBImage("Images/action_item_delete"),
                    IsDestructive = true,
                    Text = Strings.CommandDeleteReminder
                });

                ActionSheet.Image = new MBImage("Images/action_title_gear");
                ActionSheet.Title = Strings.ActionSheetOptions;
                ActionSheet.Show(items.ToArray());
            });

            AddRightBarButton(new NavigationBarImageButton
            {
                Command = optionsCommand,
                Image = new MBImage("Images/command_gear"),
                IsEnabledBinding = new Binding(model, "CanSubmit"),
                IsVisibleBinding = new Binding(model, "IsReady")
            });
        }

        private void AddHeader()
        {
            var model = GetViewModel<ReminderViewModel>();

            content.Add(MBGridSizing.Auto, MBGridAlignment.Stretch, new LogoHeader
            {
                IsVisibleBinding = new Binding(model, "IsReady"),
                LogoBinding = new Binding(model, "Logo", new LogoToImageConverter()),
                NameBinding = new Binding(model, "Name")
            });
        }

        private void AddChildViews()
        {
            // The flag is set first, so a change raised while the sections are added cannot add
            // them twice. The order of the calls is the order on screen.
            if (GetViewModel<ReminderViewModel>().IsReady && !contentInitialized)
            {
                contentInitialized = true;
                AddSection(new SummaryView());
                AddSection(new BillstubsView());
                AddSection(new BillsView());
                AddSection(new ContactView());
            }
        }

        /// <summary>
        /// Each section gets this screen's parameters, so its own view model loads the same
        /// reminder.
        /// </summary>
        private void AddSection(DorladexView view)
        {
            view.Initialize(Parameters);
            content.Add(MBGridSizing.Auto, view.View);
            AddView(view);
        }

        private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // An empty property name means every property may have changed, IsReady included.
            if (e.PropertyName == "IsReady" || e.PropertyName == "")
            {
                AddChildViews();
            }
        }
    }
}

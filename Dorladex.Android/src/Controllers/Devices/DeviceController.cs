/*
 * Shows a signed-in device's name, type, last access and date added as four bordered cells in a
 * scrollable grid, with a gear button whose sheet offers refresh and sign out. Each cell binds its
 * value label to a DeviceViewModel property by name, and the gear is enabled only while the model
 * can submit.
 */
using Android.App;
using Android.Content.PM;
using System;

using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.Resources;
using Dorladex.ViewModels.Devices;

namespace Dorladex.Controllers.Devices
{
	[Activity(Name="com.dorladex.android.devices.DeviceActivity", ScreenOrientation=ScreenOrientation.Portrait)]
    internal class DeviceController : DorladexController
	{
        public DeviceController()
			: base(new DeviceViewModel())
		{
		}

        protected override void OnInitialized()
        {
			Title = Strings.DeviceTitle;
			DeviceViewModel model = GetViewModel<DeviceViewModel>();

            // Always offers exactly two items, Refresh and the destructive sign-out, and does
            // nothing while CanSubmit is false.
            Command optionsCommand = new Command(() =>
                {
                    if (!model.CanSubmit)
                    {
                        return;
                    }

                    ActionSheet actionSheet = ActionSheet;
                    actionSheet.Image = new MBImage("Images/action_title_gear");
                    actionSheet.Title = Strings.ActionSheetOptions;
                    actionSheet.Show(
                        new ActionSheetTextItem
                        {
                            Command = model.RefreshCommand,
                            Image = new MBImage("Images/action_item_refresh"),
                            Text = Strings.CommandRefresh
                        },
                        new ActionSheetTextItem
                        {
                            Command = model.DeleteCommand,
                            Image = new MBImage("Images/action_item_delete"),
                            IsDestructive = true,
                            Text = Strings.CommandSignOutDevice
                        });
                });

            // Binding IsEnabled to CanSubmit disables the gear itself, on top of the check inside
            // the command.
            AddRightBarButton(new NavigationBarImageButton
                {
                    Command = optionsCommand,
                    Image = new MBImage("Images/command_gear"),
                    IsEnabledBinding = new Binding(model, nameof(DeviceViewModel.CanSubmit))
                });

            RootGrid content = new RootGrid();
            // With no padding, the cell borders reach the edges of the grid.
            content.Padding = MBThickness.Empty;
            // The index only decides the first border edge in CreateCell, so only cell 0 gets that
            // extra line.
            content.Add(MBGridSizing.Auto, CreateCell(0, Strings.SummaryName, nameof(DeviceViewModel.Name)));
            content.Add(MBGridSizing.Auto, CreateCell(1, Strings.SummaryType, nameof(DeviceViewModel.Type)));
            content.Add(MBGridSizing.Auto, CreateCell(2, Strings.SummaryAccessed, nameof(DeviceViewModel.Accessed)));
            content.Add(MBGridSizing.Auto, CreateCell(3, Strings.SummaryAdded, nameof(DeviceViewModel.Added)));

            AddScrollableRootGrid(content, true, null);
        }

        /// <summary>
        /// Builds a bordered two-line cell: the header in medium-large text above the value in
        /// small gray text, bound by name to the given property of ViewModel.
        /// </summary>
        private Border CreateCell(int index, string header, string property)
        {
            VerticalGrid content = new VerticalGrid();
            content.Add(MBGridSizing.Auto, new Label{Font = Fonts.FontMediumLarge, Text = header});
            content.Add(MBGridSizing.Auto, new Label {
                Font = Fonts.FontSmall,
                TextBinding = new Binding(ViewModel, property),
                TextColor = Colors.GrayText
            });

            Border control = new Border();
            control.BorderColor = Colors.TableViewCellBorder;
            // The first thickness value is 1 only for index 0 and 0 for every later cell, while
            // the third is always 1; index 0 gives (1, 0, 1, 0) and index 2 gives (0, 0, 1, 0).
            control.BorderThickness = new MBThickness(index != 0 ? 0 : 1, 0, 1, 0);
            control.Corners = MBCorners.None;
            control.Padding = new MBThickness(10, 15, 12, 15);
            control.AddControlView(content);

            return control;
        }
	}
}

/*
 * Builds a summary of a service's sub-services as two stacked sections, a notice and a
 * description, and sets the result as this view's View. Every part is bound to
 * SubServicesSummaryViewModel: the Notice and Description texts control whether each section
 * shows, and flags such as IsPendingProofsValid, IsAttentionRequired, IsLockedOrOutage,
 * IsIdentificationCodeRequired, CanUpdate and IsDeprecated pick which icons and buttons appear.
 * Buttons only forward to view model commands, so the view holds no state of its own. Each Add
 * method appends rows in call order, and that order is the vertical order on screen.
 */
using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.Resources;
using Dorladex.ViewModels.Services;

namespace Dorladex.Controllers.Services
{
	class SubServicesSummaryView : DorladexView<SubServicesSummaryViewModel>
	{
		protected override void OnInitialized()
		{
			VerticalGrid content = new VerticalGrid();

			// The notice is added first, so it sits above the description.
			AddNotice(content);
			AddDescription(content);

			View = content;
		}

		void AddNotice(VerticalGrid content)
		{
			SubServicesSummaryViewModel viewModel = ViewModel;

			// The whole section, title and trailing 25 spacer included, gets its visibility from
			// Notice through EmptyToHiddenConverter.
			VerticalGrid noticeGrid = new VerticalGrid()
			{
				IsVisibleBinding = new Binding(viewModel, "Notice", new EmptyToHiddenConverter())
			};

			noticeGrid.Add(MBGridSizing.Auto, new Label() { Font = Fonts.FontNormalBold, Padding = new MBThickness(0, 13, 0, 0), Text = Strings.ServiceNotice, TextColor = Colors.DarkGrayText });
			noticeGrid.Add(MBGridSizing.Fixed, 10);
			AddNoticeContent(noticeGrid);
			noticeGrid.Add(MBGridSizing.Fixed, 25);

			content.Add(MBGridSizing.Auto, noticeGrid);
		}

		void AddNoticeContent(VerticalGrid content)
		{
			SubServicesSummaryViewModel viewModel = ViewModel;
			VerticalGrid noticeView = new VerticalGrid();

			// This grid and noticeProofGrid are bound to IsPendingProofsValid and its inverse, so
			// only one icon group shows: the proof icons, or else the error or services header.
			VerticalGrid proofValidGrid = new VerticalGrid();
			proofValidGrid.IsVisibleBinding = new Binding(viewModel, "IsPendingProofsValid");
			// The waiting and reached images each follow their own flag.
			proofValidGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/proofs_valid_pending") { IsVisibleBinding = new Binding(viewModel, "IsPendingProofsValidWaiting") });
			proofValidGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/proofs_valid") { IsVisibleBinding = new Binding(viewModel, "IsPendingProofsValidReached") });

			VerticalGrid noticeProofGrid = new VerticalGrid();
			noticeProofGrid.IsVisibleBinding = new Binding(viewModel, "IsPendingProofsValid", new InvertBooleanConverter());
			// IsAttentionRequired and its inverse choose between the error icon and the services
			// icon.
			noticeProofGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/header_error") { IsVisibleBinding = new Binding(viewModel, "IsAttentionRequired") });
			noticeProofGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/header_services") { IsVisibleBinding = new Binding(viewModel, "IsAttentionRequired", new InvertBooleanConverter()) });

			noticeView.Add(MBGridSizing.Auto, proofValidGrid);
			noticeView.Add(MBGridSizing.Auto, noticeProofGrid);
			noticeView.Add(MBGridSizing.Fixed, 20);
			noticeView.Add(MBGridSizing.Auto, new Label() { Font = Fonts.FontNormal, Padding = new MBThickness(0, 15, 0, 15), TextAlignment = MBTextAlignment.Center, TextBinding = new Binding(viewModel, "Notice") });
			// The four button groups follow the notice text in this order. Each carries its own
			// leading spacer inside its bound grid, so the gap shows only along with its buttons.
			AddNoticeLockedButtons(noticeView);
			AddNoticeHelpButtons(noticeView);
			AddNoticeUpdateButtons(noticeView);
			AddNoticeDeprecatedButtons(noticeView);

			// This uses the same flag as proofValidGrid, so the sync help, invite text and actions
			// show only together with the proof icons.
			VerticalGrid proofActionsGrid = new VerticalGrid() { IsVisibleBinding = new Binding(viewModel, "IsPendingProofsValid") };
			proofActionsGrid.Add(MBGridSizing.Fixed, 10);
			proofActionsGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new TextButton() { Command = viewModel.HowSyncingWorksCommand, Font = Fonts.FontNormalBold, Text = Strings.CommandHowSyncingWorks, TextInline = true });
			proofActionsGrid.Add(MBGridSizing.Fixed, 15);
			proofActionsGrid.Add(MBGridSizing.Auto, new Label() { Font = Fonts.FontNormal, TextAlignment = MBTextAlignment.Center, TextBinding = new Binding(viewModel, "InviteDescription") });
			proofActionsGrid.Add(MBGridSizing.Fixed, 10);
			// One row reading invite, "or", then a reminder or add-account button. Each of those
			// two follows its own visibility flag.
			HorizontalGrid actionsGrid = new HorizontalGrid();
			actionsGrid.Add(MBGridSizing.Auto, new TextButton() { Command = viewModel.InviteCommand, Font = Fonts.FontNormalBold, Text = Strings.CommandInviteFriends, TextInline = true });
			actionsGrid.Add(MBGridSizing.Auto, new Label() { Font = Fonts.FontNormal, Padding = new MBThickness(0, 3, 0, 3), Text = Strings.Or });
			actionsGrid.Add(MBGridSizing.Auto, new TextButton() { Command = viewModel.ReminderCommand, Font = Fonts.FontNormalBold, IsVisibleBinding = new Binding(viewModel, "IsReminderCommandVisible"), Text = Strings.CommandSetReminder, TextInline = true });
			actionsGrid.Add(MBGridSizing.Auto, new TextButton() { Command = viewModel.AccountCommand, Font = Fonts.FontNormalBold, IsVisibleBinding = new Binding(viewModel, "IsAccountCommandVisible"), Text = Strings.CommandAddAccount, TextInline = true });
			proofActionsGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, actionsGrid);

			noticeView.Add(MBGridSizing.Auto, proofActionsGrid);

			// The border and padding match descriptionBorder in AddDescription, so the two
			// sections look alike.
			Border noticeBorder = new Border()
			{
				BorderThickness = new MBThickness(0.5f, 0, 0.5f, 0),
				Corners = MBCorners.None,
				Padding = new MBThickness(20, 15, 20, 15)
			};

			noticeBorder.AddControlView(noticeView);
			content.Add(MBGridSizing.Auto, noticeBorder);
		}

		void AddNoticeHelpButtons(VerticalGrid content)
		{
			SubServicesSummaryViewModel viewModel = ViewModel;
			VerticalGrid view = new VerticalGrid();
			// This group shows only when IsIdentificationCodeRequired is true.
			view.IsVisibleBinding = new Binding(viewModel, "IsIdentificationCodeRequired");
			view.Add(MBGridSizing.Fixed, 20);
			view.Add(MBGridSizing.Auto, MBGridAlignment.Center, new TextButton() { Font = Fonts.FontNormalBold, Text = Strings.WhatAreIdentificationCodes, Command = viewModel.IdentificationCodeHelpCommand });
			content.Add(MBGridSizing.Auto, MBGridAlignment.Center, view);
		}

		void AddNoticeLockedButtons(VerticalGrid content)
		{
			SubServicesSummaryViewModel viewModel = ViewModel;
			VerticalGrid view = new VerticalGrid();
			// The group follows IsLockedOrOutage, but the sync button inside needs IsLocked. In a
			// state that is an outage but not locked, only the 20 spacer shows.
			view.IsVisibleBinding = new Binding(viewModel, "IsLockedOrOutage");
			view.Add(MBGridSizing.Fixed, 20);
			view.Add(MBGridSizing.Auto, MBGridAlignment.Center, new TextButton() { Command = viewModel.SyncCommand, Font = Fonts.FontNormalBold, IsVisibleBinding = new Binding(viewModel, "IsLocked"), Text = Strings.CommandSyncNow, TextInline = true });
			content.Add(MBGridSizing.Auto, view);
		}

		void AddNoticeUpdateButtons(VerticalGrid content)
		{
			SubServicesSummaryViewModel viewModel = ViewModel;
			VerticalGrid view = new VerticalGrid();
			// The update button and its spacer appear only while CanUpdate is true.
			view.IsVisibleBinding = new Binding(viewModel, "CanUpdate");
			view.Add(MBGridSizing.Fixed, 20);
			view.Add(MBGridSizing.Auto, MBGridAlignment.Center, new TextButton() { Command = viewModel.UpdateCommand, Font = Fonts.FontNormalBold, Text = Strings.CommandUpdateNow });
			content.Add(MBGridSizing.Auto, MBGridAlignment.Center, view);
		}

		void AddNoticeDeprecatedButtons(VerticalGrid content)
		{
			SubServicesSummaryViewModel viewModel = ViewModel;
			// For a deprecated service, this offers to create a migrated account and then to add
			// the migrated biller.
			VerticalGrid view = new VerticalGrid() { IsVisibleBinding = new Binding(viewModel, "IsDeprecated") };
			view.Add(MBGridSizing.Fixed, 20);
			view.Add(MBGridSizing.Auto, MBGridAlignment.Center, new TextButton() { Command = viewModel.CreateMigratedAccountCommand, Font = Fonts.FontNormalBold, Text = Strings.CommandCreateMigratedAccount });
			// WebsiteUrlToDomainConverter turns CreateMigratedAccountUrl into the small grey text
			// under the create button.
			view.Add(MBGridSizing.Auto, MBGridAlignment.Center, new Label() { Font = Fonts.FontSmall, TextBinding = new Binding(viewModel, "CreateMigratedAccountUrl", new WebsiteUrlToDomainConverter()), TextColor = Colors.GrayText });
			view.Add(MBGridSizing.Fixed, 15);
			view.Add(MBGridSizing.Auto, MBGridAlignment.Center, new TextButton() { Command = viewModel.AddMigratedBillerCommand, Font = Fonts.FontNormalBold, Text = Strings.CommandAddMigratedBiller });
			content.Add(MBGridSizing.Auto, view);
		}

		void AddDescription(VerticalGrid content)
		{
			SubServicesSummaryViewModel viewModel = ViewModel;

			Border descriptionBorder = new Border()
			{
				BorderThickness = new MBThickness(0.5f, 0, 0.5f, 0),
				Corners = MBCorners.None,
				Padding = new MBThickness(20, 15, 20, 15)
			};

			VerticalGrid descriptionView = new VerticalGrid();

			// The services header icon here is always shown, unlike the one in the notice, which
			// depends on IsAttentionRequired.
			descriptionView.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/header_services"));
			descriptionView.Add(MBGridSizing.Fixed, 20);
			descriptionView.Add(MBGridSizing.Auto, new Label() { Font = Fonts.FontNormal, Padding = new MBThickness(0, 15, 0, 15), TextAlignment = MBTextAlignment.Center, TextBinding = new Binding(viewModel, "Description") });

			descriptionBorder.AddControlView(descriptionView);

			// As with the notice, Description controls the whole section's visibility through
			// EmptyToHiddenConverter, and it also supplies the label text.
			VerticalGrid servicesView = new VerticalGrid()
			{
				IsVisibleBinding = new Binding(viewModel, "Description", new EmptyToHiddenConverter())
			};

			servicesView.Add(MBGridSizing.Auto, new Label() { Font = Fonts.FontNormalBold, Padding = new MBThickness(0, 13, 0, 0), Text = Strings.SubServiceListTitle, TextColor = Colors.DarkGrayText });
			servicesView.Add(MBGridSizing.Fixed, 10);
			servicesView.Add(MBGridSizing.Auto, descriptionBorder);
			servicesView.Add(MBGridSizing.Fixed, 25);

			content.Add(MBGridSizing.Auto, servicesView);
		}
	}
}

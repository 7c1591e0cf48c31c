/*
 * Builds a portrait-only Android activity that lays out a scrolling summary page bound to a
 * ServiceSummaryViewModel created in the constructor. OnInitialized fills one root grid from top
 * to bottom by calling the Add helpers in order: header, boxed notice, sub-service table, then
 * terms-of-service footer. The order of those calls is the order of the rows on screen. Text and
 * visibility of most controls come from bindings to view-model properties, so the page can switch
 * between notice variants without being rebuilt. The palette made for the table is kept in a field
 * so that OnDisposed can release it.
 */
using Android.App;
using Android.Content.PM;
using Dorladex.Controls;
using Dorladex.Controls.Specialized;
using Dorladex.Data;
using Dorladex.Resources;
using Dorladex.ViewModels.Billers;

namespace Dorladex.Controllers.Billers
{
	[Activity (Name = "com.dorladex.android.billers.ServiceSummaryActivity", ScreenOrientation = ScreenOrientation.Portrait)]
	class ServiceSummaryController : DorladexController
	{
		/// <summary>
		/// The same instance is given to the table in AddSubServices and kept here only for
		/// disposal. It is null before AddSubServices runs and after OnDisposed.
		/// </summary>
		ServiceSummaryPalette palette;
		
		public ServiceSummaryController ()
			: base (new ServiceSummaryViewModel ())
		{
		}
		
		protected override void OnInitialized ()
		{
			ServiceSummaryViewModel vm = GetViewModel<ServiceSummaryViewModel> ();
			
			// The bar's back button is turned off. The hardware back key is sent to DoneCommand in
			// OnPhysicalBackButtonPressed instead, so the page is always left through the view
			// model.
			IsBackEnabled = false;
			Title = Strings.AddedServiceTitle;
			
			SetRightBarButtons (
				new NavigationBarTextButton () {
					Command = vm.DoneCommand,
					Text = Strings.CommandDone,
				},
				new NavigationBarSyncButton () {
					IsVisibleBinding = new Binding (vm, "IsSyncing"),
				}
			);
			
			// The whole page stays hidden until IsReady is true. The 20-unit left and right
			// padding applies to every row the helpers add below.
			RootGrid content = new RootGrid () {
				IsVisibleBinding = new Binding (vm, "IsReady"),
				Padding = new MBThickness (20, 0, 20, 0),
			};
			
			// Each helper appends rows to the end of the grid, so reordering these calls reorders
			// the page.
			AddHeader (content);
			AddNotice (content);
			AddSubServices (content);
			AddTermsOfService (content);
			
			AddScrollableRootGrid (content, true, null);
		}

		protected override void OnDisposed ()
		{
			// Setting the field to null after disposing means a second OnDisposed call skips this
			// block. The check also covers disposal before AddSubServices has created the palette.
			if (palette != null) {
				palette.Dispose ();
				palette = null;
			}
			
			base.OnDisposed ();
		}

		/// <summary>
		/// The hardware back key runs the same command as the Done bar button. The argument is null
		/// because DoneCommand receives no parameter from the Done button either.
		/// </summary>
		protected override void OnPhysicalBackButtonPressed ()
		{
			GetViewModel<ServiceSummaryViewModel> ().DoneCommand.Execute (null);
		}

		void AddHeader (RootGrid content)
		{
			ServiceSummaryViewModel vm = GetViewModel<ServiceSummaryViewModel> ();
			
			content.Add (MBGridSizing.Auto, MBGridAlignment.Center, new ImageView () {
				Image = new MBImage ("Images/header_done"),
				ImageColor = Colors.Theme,
			});
			// Fixed rows are empty spacers between the auto-sized rows. Here 25 units separate the
			// image from the title, and 5 units separate the title from the description.
			content.Add (MBGridSizing.Fixed, 25);
			content.Add (MBGridSizing.Auto, new Label () {
				Font = Fonts.FontMediumLargeNarrowBold,
				Padding = new MBThickness (0, 20, 0, Paddings.PageRight),
				TextAlignment = MBTextAlignment.Center,
				TextBinding = new Binding (vm, "Title"),
				TextFlow = MBTextFlow.WordWrap,
			});
			content.Add (MBGridSizing.Fixed, 5);
			content.Add (MBGridSizing.Auto, new Label () {
				Font = Fonts.FontNormal,
				Text = Strings.ServiceSummaryDescription,
				TextAlignment = MBTextAlignment.Center,
			});
			content.Add (MBGridSizing.Fixed, 25);
		}
		
		void AddNotice (RootGrid content)
		{
			ServiceSummaryViewModel vm = GetViewModel<ServiceSummaryViewModel> ();
			
			VerticalGrid noticeContent = new VerticalGrid ();
			AddNoticeContent (noticeContent);

			// The boxed section hides when Notice is empty. Then neither notice variant inside it
			// shows, whatever IsPendingProofsValid holds.
			Section notice = new Section () {
				IsContentBoxed = true,
				IsVisibleBinding = new Binding (vm, "Notice", new EmptyToHiddenConverter ()),
				Padding = new MBThickness (13, 15, 13, 15),
			};
			notice.AddControlView (noticeContent);

			content.Add (MBGridSizing.Auto, notice);
		}
		
		/// <summary>
		/// The two blocks added here exclude each other. The first shows when IsPendingProofsValid
		/// is true; the second binds the same property through InvertBooleanConverter. So while the
		/// section is visible, exactly one of them shows.
		/// </summary>
		void AddNoticeContent (VerticalGrid content)
		{
			AddNoticeProofsValidContent (content);
			AddNoticeAttentionRequired (content);
		}
		
		void AddNoticeProofsValidContent (VerticalGrid content)
		{
			ServiceSummaryViewModel vm = GetViewModel<ServiceSummaryViewModel> ();
			
			VerticalGrid proofsValidContent = new VerticalGrid () {
				IsVisibleBinding = new Binding (vm, "IsPendingProofsValid"),
			};
			// The waiting and reached images have separate bindings, so which of them shows
			// depends only on those two view-model flags.
			proofsValidContent.Add (MBGridSizing.Auto, MBGridAlignment.Center, new ImageView ("Images/proofs_valid_pending") { 
				IsVisibleBinding = new Binding (vm, "IsPendingProofsValidWaiting"),
			});
			proofsValidContent.Add (MBGridSizing.Auto, MBGridAlignment.Center, new ImageView ("Images/proofs_valid") {
				IsVisibleBinding = new Binding (vm, "IsPendingProofsValidReached"),
			});
			proofsValidContent.Add (MBGridSizing.Fixed, 20);
			proofsValidContent.Add (MBGridSizing.Auto, new Label () {
				Font = Fonts.FontNormal,
				Padding = new MBThickness (0, 15, 0, 15),
				TextAlignment = MBTextAlignment.Center,
				TextBinding = new Binding (vm, "Notice"),
			});
			proofsValidContent.Add (MBGridSizing.Fixed, 10);
			proofsValidContent.Add (MBGridSizing.Auto, MBGridAlignment.Center, new TextButton () {
				Command = vm.HelpCommand,
				Font = Fonts.FontNormalBold,
				Text = Strings.CommandHowSyncingWorks,
				TextInline = true,
			});
			proofsValidContent.Add (MBGridSizing.Fixed, 15);
			proofsValidContent.Add (MBGridSizing.Auto, new Label () {
				Font = Fonts.FontNormal,
				TextAlignment = MBTextAlignment.Center,
				TextBinding = new Binding (vm, "InviteDescription"),
			});
			proofsValidContent.Add (MBGridSizing.Fixed, 10);
			
			// These inline buttons sit in one row around an "or" label. The invite button and the
			// label always show in this block, while the reminder and account buttons each follow
			// their own flag.
			HorizontalGrid buttons = new HorizontalGrid ();
			buttons.Add (MBGridSizing.Auto, new TextButton () {
				Command = vm.InviteCommand,
				Font = Fonts.FontNormalBold,
				Text = Strings.CommandInviteFriends,
				TextInline = true,
			});
			buttons.Add (MBGridSizing.Auto, new Label () {
				Font = Fonts.FontNormal,
				Padding = new MBThickness (0, 3, 0, 3),
				Text = Strings.Or,
			});
			buttons.Add (MBGridSizing.Auto, new TextButton () {
				Command = vm.ReminderCommand,
				Font = Fonts.FontNormalBold,
				IsVisibleBinding = new Binding (vm, "IsReminderCommandVisible"),
				Text = Strings.CommandSetReminder,
				TextInline = true,
			});
			buttons.Add (MBGridSizing.Auto, new TextButton () {
				Command = vm.AccountCommand,
				Font = Fonts.FontNormalBold,
				IsVisibleBinding = new Binding (vm, "IsAccountCommandVisible"),
				Text = Strings.CommandAddAccount,
				TextInline = true,
			});
			proofsValidContent.Add (MBGridSizing.Auto, MBGridAlignment.Center, buttons);

			content.Add (MBGridSizing.Auto, proofsValidContent);
		}
		
		void AddNoticeAttentionRequired (VerticalGrid content)
		{
			ServiceSummaryViewModel vm = GetViewModel<ServiceSummaryViewModel> ();
			
			VerticalGrid attentionRequiredContent = new VerticalGrid () {
				IsVisibleBinding = new Binding (vm, "IsPendingProofsValid", new InvertBooleanConverter ()),
			};
			// The error and services images bind to IsAttentionRequired, one of them inverted, so
			// exactly one of the two is visible.
			attentionRequiredContent.Add (MBGridSizing.Auto, MBGridAlignment.Center, new ImageView ("Images/header_error") { 
				IsVisibleBinding = new Binding (vm, "IsAttentionRequired"),
			});
			attentionRequiredContent.Add (MBGridSizing.Auto, MBGridAlignment.Center, new ImageView ("Images/header_services") {
				IsVisibleBinding = new Binding (vm, "IsAttentionRequired", new InvertBooleanConverter ()),
			});
			attentionRequiredContent.Add (MBGridSizing.Fixed, 20);
			attentionRequiredContent.Add (MBGridSizing.Auto, new Label () {
				Font = Fonts.FontNormal,
				Padding = new MBThickness (0, 15, 0, 15),
				TextAlignment = MBTextAlignment.Center,
				TextBinding = new Binding (vm, "Notice"),
			});			
			
			// The locked and update blocks each have their own visibility binding, so either, both
			// or neither may appear below the notice text.
			AddNoticeLockedButtons (attentionRequiredContent);
			AddNoticeUpdateButtons (attentionRequiredContent);
			
			content.Add (MBGridSizing.Auto, attentionRequiredContent);
		}
		
		void AddNoticeLockedButtons (VerticalGrid content)
		{
			ServiceSummaryViewModel vm = GetViewModel<ServiceSummaryViewModel> ();
			
			// The website button depends only on the outer IsLockedOrOutage binding. The "or"
			// label and the sync button also need IsLocked, so when the outer flag is true but
			// IsLocked is false, only the website button remains.
			HorizontalGrid buttons = new HorizontalGrid ();
			buttons.Add (MBGridSizing.Auto, new TextButton () {
				Command = vm.ViewWebsiteCommand,
				Font = Fonts.FontNormalBold,
				Text = Strings.CommandViewWebsite,
				TextInline = true,
			});
			buttons.Add (MBGridSizing.Auto, new Label () {
				Font = Fonts.FontNormal,
				IsVisibleBinding = new Binding (vm, "IsLocked"),
				Padding = new MBThickness (0, 3, 0, 3),
				Text = Strings.Or,
			});
			buttons.Add (MBGridSizing.Auto, new TextButton () {
				Command = vm.SyncCommand,
				Font = Fonts.FontNormalBold,
				IsVisibleBinding = new Binding (vm, "IsLocked"),
				Text = Strings.CommandSyncNow,
				TextInline = true,
			});
			
			VerticalGrid lockedContent = new VerticalGrid () {
				IsVisibleBinding = new Binding (vm, "IsLockedOrOutage"),
			};
			lockedContent.Add (MBGridSizing.Fixed, 10);
			lockedContent.Add (MBGridSizing.Auto, MBGridAlignment.Center, buttons);
			
			content.Add (MBGridSizing.Auto, lockedContent);
		}
		
		void AddNoticeUpdateButtons (VerticalGrid content)
		{
			ServiceSummaryViewModel vm = GetViewModel<ServiceSummaryViewModel> ();
			
			VerticalGrid updateContent = new VerticalGrid () {
				IsVisibleBinding = new Binding (vm, "CanUpdate"),
			};
			updateContent.Add (MBGridSizing.Fixed, 10);
			updateContent.Add (MBGridSizing.Auto, new TextButton () {
				Command = vm.UpdateCommand,
				Font = Fonts.FontNormalBold,
				Text = Strings.CommandUpdateNow,
			});

			// The 10-unit spacer lives inside updateContent, so it disappears together with the
			// button when CanUpdate is false.
			content.Add (MBGridSizing.Auto, MBGridAlignment.Center, updateContent);
		}

		void AddSubServices (RootGrid content)
		{
			ServiceSummaryViewModel vm = GetViewModel<ServiceSummaryViewModel> ();

			// The palette and the table bind to the same Items collection. The palette is passed
			// to the table and also stored in the field so it can be disposed with the controller.
			palette = new ServiceSummaryPalette () {
				ItemsBinding = new Binding (vm, "Items"),
			};

			ServiceSummaryTableView table = new ServiceSummaryTableView {
				ItemsBinding = new Binding (vm, "Items"),
				Palette = palette,
			};
			
			content.Add (MBGridSizing.Auto, table);
		}
		
		void AddTermsOfService (RootGrid content)
		{
			ServiceSummaryViewModel vm = GetViewModel<ServiceSummaryViewModel> ();
			
			// The footer gets a 25-unit gap above it, following the table.
			content.Add (MBGridSizing.Fixed, 25);
			content.Add (MBGridSizing.Auto, new Label () {
				Font = Fonts.FontSmall,
				Padding = new MBThickness (0, 15, 0, 15),
				TextAlignment = MBTextAlignment.Center,
				TextBinding = new Binding (vm, "TermsOfServiceCommandText"),
			});
			content.Add (MBGridSizing.Fixed, 5);
			content.Add (MBGridSizing.Auto, MBGridAlignment.Center, new TextButton () { 
				Command = vm.TermsOfServiceCommand,
				Font = Fonts.FontSmallBold,
				Text = Strings.CommandLearnMore,
			});
		}
	}
}

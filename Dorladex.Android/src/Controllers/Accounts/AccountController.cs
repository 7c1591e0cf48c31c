/*
 * Shows one account's screen: a logo header, the detail sections, and navigation-bar buttons for
 * options and sync, all bound to an AccountViewModel. OnInitialized subscribes to the model's
 * PropertyChanged, builds the buttons and a root grid, adds the header, then tries to add the
 * detail sections. If the model is not yet ready, the property handler tries again each time Logo,
 * IsReady or every property changes, until contentInitialized records that the sections are in.
 * The options sheet is rebuilt on each tap from the model's current state, so its items follow
 * changes to the account. OnDisposed removes the subscription and resets the shared fields.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using System.Collections.Generic;
using System.ComponentModel;

using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.Resources;
using Dorladex.ViewModels.Accounts;

namespace Dorladex.Controllers.Accounts
{
	/// <summary>
	/// Registers the controller as an Android activity under this name, locked to portrait.
	/// </summary>
	[Activity(Name="com.dorladex.android.accounts.AccountActivity", ScreenOrientation=ScreenOrientation.Portrait)]
    internal class AccountController : DorladexController
    {
        /// <summary>
        /// Root grid that AddHeader and the four section builders append rows to; created in
        /// OnInitialized and set back to null in OnDisposed.
        /// </summary>
        private RootGrid content;
        /// <summary>
        /// Set once the detail sections have been added, so later model changes cannot add them a
        /// second time.
        /// </summary>
        private bool contentInitialized;
        
        public AccountController()
			: base(new AccountViewModel())
		{
		}
        
        protected override void OnInitialized()
        {
            AccountViewModel model = GetViewModel<AccountViewModel>();
            model.PropertyChanged += OnViewModelPropertyChanged;
			Title = Strings.AccountTitle;
			SubtitleBinding = new Binding(model, nameof(AccountViewModel.LastUpdated));

            AddOptionsButton();

			// The grid must exist before AddHeader and AddChildViews, which both append to it; the
			// header goes in first so it stays the top row above the sections.
			content = new RootGrid();
			content.Padding = new MBThickness(20, 0, 0, 0);
			AddHeader();
			// Adds nothing while the model is not ready; OnViewModelPropertyChanged calls it again
			// later.
			AddChildViews();
			AddScrollableRootGrid(content, true, null);
        }

        protected override void OnDisposed()
        {
            // Detaching the handler first stops property changes from reaching AddChildViews once
            // content is null; resetting the flag lets a new OnInitialized add the sections again.
            GetViewModel<AccountViewModel>().PropertyChanged -= OnViewModelPropertyChanged;
			content = null;
			contentInitialized = false;
            base.OnDisposed();
		}

        #region Command Creation

        private void AddOptionsButton()
        {
            AccountViewModel model = GetViewModel<AccountViewModel>();
            // Runs on each tap of the gear and builds the list from the model at that moment. The
            // order is Refresh (only when visible), Nickname, then Address for a full account or
            // Hide/Unhide for a partial one, Report, and Delete for a full account only. For
            // example, a partial hidden account with refresh visible shows Refresh, Nickname,
            // Unhide, Report; a full one shows Refresh, Nickname, Address, Report, Delete.
            Command optionsCommand = new Command(() =>
                {
                    // A tap while the model cannot submit is ignored and no sheet opens.
                    if (!model.CanSubmit)
                    {
                        return;
                    }

                    List<ActionSheetTextItem> options = new List<ActionSheetTextItem>();
                    
                    if (model.IsRefreshCommandVisible)
                    {
                        options.Add(new ActionSheetTextItem
                            {
                                Command = model.RefreshCommand,
                                Image = new MBImage("Images/action_item_refresh"),
                                Text = Strings.CommandRefreshAccount
                            });
                    }

                    options.Add(new ActionSheetTextItem
                        {
                            Command = model.NicknameCommand,
                            Image = new MBImage("Images/action_item_edit"),
                            Text = model.NicknameCommandText
                        });

                    if (!model.IsPartial)
                    {
                        options.Add(new ActionSheetTextItem
                            {
                                Command = model.AddressCommand,
                                Image = new MBImage("Images/action_item_address"),
                                Text = Strings.CommandUpdateAddress
                            });
                    }
                    
                    if (model.IsPartial)
                    {
                        // Exactly one of Hide or Unhide is offered, chosen by the account's
                        // current hidden state.
                        if (model.IsHidden)
                        {
                            options.Add(new ActionSheetTextItem
                                {
                                    Command = model.UnhideCommand,
                                    Image = new MBImage("Images/action_item_hidden"),
                                    Text = Strings.CommandUnhideAccount
                                });
                        }
                        else
                        {
                            options.Add(new ActionSheetTextItem
                                {
                                    Command = model.HideCommand,
                                    Image = new MBImage("Images/action_item_hidden"),
                                    Text = Strings.CommandHideAccount
                                });
                        }
                    }
                    
                    options.Add(new ActionSheetTextItem
                        {
                            Command = model.ReportCommand,
                            Image = new MBImage("Images/action_item_problem"),
                            Text = Strings.CommandReportAProblem
                        });

                    if (!model.IsPartial)
                    {
                        options.Add(new ActionSheetTextItem
                            {
                                Command = model.DeleteCommand,
                                Image = new MBImage("Images/action_item_delete"),
                                IsDestructive = true,
                                Text = Strings.CommandDeleteAccount
                            });
                    }

                    // The controller's ActionSheet is given the gear image and options title again
                    // on every tap before it is shown.
                    ActionSheet actionSheet = ActionSheet;
                    actionSheet.Image = new MBImage("Images/action_title_gear");
                    actionSheet.Title = Strings.ActionSheetOptions;
                    actionSheet.Show(options.ToArray());
                });
                
            // The gear only appears once the model is ready.
            NavigationBarImageButton optionsButton = new NavigationBarImageButton
                {
                    Command = optionsCommand,
                    Image = new MBImage("Images/command_gear"),
                    IsVisibleBinding = new Binding(model, nameof(AccountViewModel.IsReady))
                };

            // Three buttons in order: options gear, sync command, sync progress. The sync command
            // shows only when IsSyncCommandVisible is true and IsSyncing is false (the second
            // binding is inverted and the two are ANDed), while the progress button shows exactly
            // when IsSyncing is true, so the command and the progress indicator are never visible
            // together.
            var rightBarButtons = new NavigationBarButton[] {
                optionsButton,
                new NavigationBarImageButton
                {
                    Command = model.SyncCommand,
                    Image = new MBImage("Images/progress_sync"),
                    IsVisibleBinding = new MultiBinding(
                        new Binding[] {
                            new Binding(model, nameof(AccountViewModel.IsSyncCommandVisible)),
                            new Binding(model, nameof(AccountViewModel.IsSyncing), new InvertBooleanConverter())
                        }, new MultiBooleanAndToBooleanConverter())
                },
                new NavigationBarSyncButton
                {
                    IsVisibleBinding = new Binding(model, nameof(AccountViewModel.IsSyncing))
                }
			};
		
			SetRightBarButtons(rightBarButtons);
        }

        #endregion

        private void AddHeader()
        {
            AccountViewModel model = GetViewModel<AccountViewModel>();

            // The header stays hidden until the model is ready; the converter turns the model's
            // Logo into an image.
            LogoHeader header = new LogoHeader();
            header.DetailsBinding = new Binding(model, nameof(AccountViewModel.BalanceName));
            header.IsVisibleBinding = new Binding(model, nameof(AccountViewModel.IsReady));
            header.NameBinding = new Binding(model, nameof(AccountViewModel.Name));
            header.LogoBinding = new Binding(model, nameof(AccountViewModel.Logo), new LogoToImageConverter());
            content.Add(MBGridSizing.Auto, MBGridAlignment.Stretch, header);
        }

		private void AddChildViews()
		{
			AccountViewModel model = GetViewModel<AccountViewModel>();

			// Runs the four builders at most once, and only after the model reports ready.
			if (model.IsReady && !contentInitialized)
			{
				// Set before the builders run, so any call that re-enters while they add views
				// finds the sections already marked as added.
				contentInitialized = true;

				// Sections are appended below the header in this order: summary, linked account,
				// trend, contact.
				AddSummary();
                AddLinkedAccount();
                AddTrend();
				AddContact();
			}
		}

		private void AddSummary()
		{
			// Each section view is initialized with the controller's Parameters, its View goes
			// into the root grid as an auto-sized row, and the view object is then passed to
			// AddView.
			SummaryView contentView = new SummaryView();
			contentView.Initialize(Parameters);
			content.Add(MBGridSizing.Auto, contentView.View);
			AddView(contentView);
		}
		
        /// <summary>
        /// Same steps as AddSummary, for the linked account section.
        /// </summary>
        private void AddLinkedAccount()
		{
			LinkedAccountView contentView = new LinkedAccountView();
			contentView.Initialize(Parameters);
			content.Add(MBGridSizing.Auto, contentView.View);
			AddView(contentView);
		}

		private void AddTrend()
		{
			TrendView contentView = new TrendView();
			contentView.Initialize(Parameters);
			content.Add(MBGridSizing.Auto, contentView.View);
			AddView(contentView);
		}

		private void AddContact()
		{
			ContactView contentView = new ContactView();
			contentView.Initialize(Parameters);
			content.Add(MBGridSizing.Auto, contentView.View);
			AddView(contentView);
		}

		/// <summary>
		/// Any other property name is ignored; the handler stays attached until OnDisposed.
		/// </summary>
		private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				// Logo, IsReady and an empty name (every property, as when the account has loaded)
				// trigger a retry. Once contentInitialized is set, further changes do nothing.
				case "":
				case nameof(AccountViewModel.Logo):
				case nameof(AccountViewModel.IsReady):
					AddChildViews();
					break;
			}
		}
	}
}

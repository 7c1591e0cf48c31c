/*
 * Builds a read-only account summary screen from a SummaryViewModel. OnInitialized creates a root
 * VerticalGrid and passes it to AddNotice and then AddSummary, which append rows to it, so the
 * order of the calls sets the vertical order on screen. A card-style summary and a check-style
 * summary are both built. Their visibility is bound to IsCard and to IsCard through
 * InvertBooleanConverter, so the view model picks which one shows. Almost every label, image and
 * group gets its text, image or visibility from a view model property named in a Binding, so the
 * layout is built once and the bindings keep it current. On tablets each summary is placed in a
 * HorizontalGrid with an empty star column beside it, which limits its share of the width.
 */
using System;
using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.Resources;
using Dorladex.ViewModels.Accounts;


namespace Dorladex.Controllers.Accounts
{
	internal class SummaryView : DorladexView<SummaryViewModel>
	{
		#region Helpers (Methods)

		/// <summary>
		/// Builds the whole view tree once and assigns it to View, so the notice section always
		/// sits above the account summary.
		/// </summary>
		protected override void OnInitialized()
		{
			var content = new VerticalGrid();
            AddNotice(content);
			AddSummary(content);

			// Trailing fixed 25-unit row leaves space under the last summary block.
			content.Add(MBGridSizing.Fixed, 25);

			View = content;
        }

		/// <summary>
		/// Adds the section heading and a 10-unit gap, then appends both the card and the bank
		/// summary. Each of those hides itself by binding, so only the one that matches IsCard
		/// takes space.
		/// </summary>
		private void AddSummary(VerticalGrid content)
		{
			content.Add(
				MBGridSizing.Auto,
				new Label
				{
					Font = Fonts.FontNormalBold,
					Padding = new MBThickness(0.0f, 13.0f, 0.0f, 0.0f),
					Text = Strings.AccountSummary,
					TextColor = Colors.DarkGrayText
				}
			);

			content.Add(MBGridSizing.Fixed, 10);

            AddCardSummary(content);
            AddBankSummary(content);
		}

		/// <summary>
		/// The outer Border draws the gradient and the rounded corners and fixes the card at 185
		/// high and at most 325 wide. It is visible only while IsCard is true. The inner card
		/// Border tiles the pattern image and supplies the padding around the header, number and
		/// footer rows.
		/// </summary>
		private void AddCardSummary(VerticalGrid content)
		{
            var border = new Border
            {
                BackgroundGradient = new MBLinearGradient(Colors.AccountCardBackgroundStart, Colors.AccountCardBackgroundEnd),
                BorderColor = Colors.AccountCardBorder,
                BorderThickness = new MBThickness(0, 0, 2, 0),
                Corners = MBCorners.All,
                Height = 185,
                IsVisibleBinding = new Binding(ViewModel, "IsCard"),
                Margin = new MBThickness(0, 13, 0, 13),
                MaxWidth = 325
            };

            var card = new Border
			{
                BackgroundImage = new MBImage("Images/card_background", MBImageType.Pattern, MBImageTileMode.Repeat, MBImageTileMode.Repeat),
                BorderColor = Colors.Transparent,
                BorderThickness = new MBThickness(0, 0, 2, 0),
                Corners = MBCorners.All,
                Padding = new MBThickness(15, 15, 10, 15)
            };
            border.AddControlView(card);

            var summary = new VerticalGrid();
            card.AddControlView(summary);

            AddCardHeader(summary);

            // Two star rows of equal weight 1 share whatever height is left after the auto rows.
            // This keeps the card number centred between the header at the top and the footer at
            // the bottom of the fixed 185-unit height.
            summary.Add(MBGridSizing.Star, 1.0f);
            AddCardNumber(summary);
            summary.Add(MBGridSizing.Star, 1.0f);

            AddCardFooter(summary);

            // On a tablet the card goes in a star column of weight 8 next to an empty column of
            // weight 2, so it gets 8 / (8 + 2) = 80% of the row, still capped by MaxWidth 325. On
            // a phone it is added directly and aligned to the start.
            if (DeviceInfo.IsTablet)
            {
                var grid = new HorizontalGrid();
                grid.Add(MBGridSizing.Star, MBGridAlignment.Start, 8.0f, border);
                grid.Add(MBGridSizing.Star, 2.0f);

                content.Add(MBGridSizing.Auto, grid);
            }
            else
            {
                content.Add(MBGridSizing.Auto, MBGridAlignment.Start, border);
            }
		}
                
        /// <summary>
        /// The header row puts the display name in a star column so it takes the spare width and
        /// truncates when long. The optional outstanding and available amount columns are
        /// auto-sized at the right.
        /// </summary>
        private void AddCardHeader(VerticalGrid card)
        {
            var viewModel = ViewModel;
            var header = new HorizontalGrid();

            card.Add(MBGridSizing.Auto, header);

            header.Add(
                MBGridSizing.Star,
                MBGridAlignment.Start,
                1.0f,
                new Label
                {
                    Font = Fonts.FontMediumLargeNarrowBold,
                    TextBinding = new Binding(viewModel, "DisplayName"),
                    TextColor = Colors.WhiteText,
                    TextFlow = MBTextFlow.Truncate
                }
            );

            // Outstanding column: an upper-cased caption above the bound amount. The whole stack
            // is hidden when HasOutstanding is false.
            var expenseStack = new VerticalGrid
            {
                IsVisibleBinding = new Binding(viewModel, "HasOutstanding")
            };

            // ToUpper runs once while the view is built, so the caption is fixed text rather than
            // a binding.
            expenseStack.Add(
                MBGridSizing.Auto,
                new Label
                {
                    Font = Fonts.FontExtraExtraSmall,
                    Text = Strings.SummaryOutstandingShort.ToUpper(),
                    TextColor = Colors.AccountCardHeaderText
                }
            );

            expenseStack.Add(
                MBGridSizing.Auto,
                new Label
                {
                    Font = Fonts.FontSmallBold,
                    TextBinding = new Binding(viewModel, "Outstanding"),
                    TextColor = Colors.WhiteText
                }
            );

            header.Add(MBGridSizing.Fixed, 10, new View { IsVisibleBinding = new Binding(viewModel, "HasAvailable") });
            header.Add(MBGridSizing.Auto, expenseStack);

            // Available-credit column, built the same way as the outstanding column and shown only
            // while HasAvailable is true.
            var creditStack = new VerticalGrid
            {
                IsVisibleBinding = new Binding(viewModel, "HasAvailable")
            };

            creditStack.Add(
                MBGridSizing.Auto,
                new Label
                {
                    Font = Fonts.FontExtraExtraSmall,
                    Text = Strings.SummaryCreditShort2.ToUpper(),
                    TextColor = Colors.AccountCardHeaderText
                }
            );

            creditStack.Add(
                MBGridSizing.Auto,
                new Label
                {
                    Font = Fonts.FontSmallBold,
                    TextBinding = new Binding(viewModel, "Available"),
                    TextColor = Colors.WhiteText
                }
            );

            // This 10-unit spacer shares the HasAvailable binding with the credit column. When no
            // available amount is shown, the gap collapses with it.
            header.Add(MBGridSizing.Fixed, 10, new View { IsVisibleBinding = new Binding(viewModel, "HasAvailable") });
            header.Add(MBGridSizing.Auto, creditStack);
        }

        /// <summary>
        /// Fixed 13-unit rows above and below the number add spacing that stays in place when the
        /// star rows around them shrink.
        /// </summary>
        private void AddCardNumber(VerticalGrid card)
        {
            card.Add(MBGridSizing.Fixed, 13);

            card.Add(
                MBGridSizing.Auto,
                new Label
                {
                    Font = Fonts.FontCreditCardNumber,
                    TextBinding = new Binding(ViewModel, "CardNumber"),
                    TextColor = Colors.WhiteText
                }
            );

            card.Add(MBGridSizing.Fixed, 13);
        }

        /// <summary>
        /// The footer splits into a star column of weight 1 for the expiry and holder name, a
        /// 10-unit gap, and an auto column for the logo aligned to the end.
        /// </summary>
        private void AddCardFooter(VerticalGrid card)
        {
            var viewModel = ViewModel;
            var footer = new HorizontalGrid();

            card.Add(MBGridSizing.Auto, footer);

            var memberStack = new VerticalGrid();

            // The "valid thru" caption and the expiry value both bind visibility to HasExpires, so
            // with no expiry date both rows collapse and the holder name moves up.
            memberStack.Add(
                MBGridSizing.Auto,
                new Label
                {
                    Font = Fonts.FontExtraExtraSmall,
                    IsVisibleBinding = new Binding(viewModel, "HasExpires"),
                    Text = Strings.AccountValidThru.ToUpper(),
                    TextColor = Colors.AccountCardHeaderText
                }
            );

            memberStack.Add(
                MBGridSizing.Auto,
                new Label
                {
                    Font = Fonts.FontSmallBold,
                    IsVisibleBinding = new Binding(viewModel, "HasExpires"),
                    TextBinding = new Binding(viewModel, "Expires"),
                    TextColor = Colors.WhiteText
                }
            );

            memberStack.Add(MBGridSizing.Fixed, 10);
            memberStack.Add(
                MBGridSizing.Auto,
                new Label
                {
                    Font = Fonts.FontMediumBold,
                    TextBinding = new Binding(viewModel, "CardHoldersName"),
                    TextColor = Colors.WhiteText,
                    TextFlow = MBTextFlow.Truncate
                }
            );

            footer.Add(MBGridSizing.Star, 1.0f, memberStack);
            footer.Add(MBGridSizing.Fixed, 10);

            var logoStack = new VerticalGrid();

            // The CardLogo value is turned into an image by LogoToImageConverter. The fixed 6-unit
            // row after it lifts the logo off the bottom edge of the card.
            logoStack.Add(
                MBGridSizing.Auto,
                new ImageView
                {
                    ImageBinding = new Binding(viewModel, "CardLogo", new LogoToImageConverter())
                }
            );
            logoStack.Add(MBGridSizing.Fixed, 6);

            footer.Add(MBGridSizing.Auto, MBGridAlignment.End, logoStack);
        }

        /// <summary>
        /// Check-style counterpart of the card summary: white background, square corners, the same
        /// 185 height and a wider 400 maximum. Its visibility uses IsCard through
        /// InvertBooleanConverter, the opposite of the card's.
        /// </summary>
        private void AddBankSummary(VerticalGrid content)
        {
            var border = new Border
            {
                BackgroundColor = Colors.White,
                BorderColor = Colors.AccountCheckingBorder,
                BorderThickness = new MBThickness(0, 0, 2, 0),
                Corners = MBCorners.None,
                Height = 185,
                IsVisibleBinding = new Binding(ViewModel, "IsCard", new InvertBooleanConverter()),
                Margin = new MBThickness(0, 13, 0, 13),
                Padding = new MBThickness(5, 5, 7, 5),
                MaxWidth = 400
            };

			var check = new Border
			{
                BackgroundImage = new MBImage("Images/check_background", MBImageType.Pattern, MBImageTileMode.Repeat, MBImageTileMode.Repeat),
                BorderThickness = MBThickness.Empty,
                Corners = MBCorners.None,
                Padding = new MBThickness(12, 12, 8, 12)
            };
            border.AddControlView(check);

            var summary = new VerticalGrid();
            check.AddControlView(summary);

            AddBankHeader(summary);

            // As on the card, two equal star rows centre the name and logo row between the header
            // and the footer.
            summary.Add(MBGridSizing.Star, 1.0f);
            AddBankNameLogo(summary);
            summary.Add(MBGridSizing.Star, 1.0f);

            AddBankFooter(summary);
            
            // On a tablet the columns are weighted 7 and 4, so the check takes 7 / 11, about 64%
            // of the row, capped by MaxWidth 400.
            if (DeviceInfo.IsTablet)
            {
                var grid = new HorizontalGrid();
                grid.Add(MBGridSizing.Star, MBGridAlignment.Start, 7.0f, border);
                grid.Add(MBGridSizing.Star, 4.0f);

                content.Add(MBGridSizing.Auto, grid);
            }
            else
            {
                content.Add(MBGridSizing.Auto, MBGridAlignment.Start, border);
            }
        }

        /// <summary>
        /// The holder name fills a star column and the available amount sits in an auto column at
        /// the right. The header row is then followed by a 10-unit gap, a 1-unit divider line and a
        /// 15-unit gap.
        /// </summary>
        private void AddBankHeader(VerticalGrid check)
        {
            var viewModel = ViewModel;
            var header = new HorizontalGrid();

            header.Add(
                MBGridSizing.Star,
                1.0f,
                new Label
                {
                    Font = Fonts.FontNormal,
                    TextBinding = new Binding(viewModel, "AccountHoldersName")
                }
            );
            // The 15-unit spacer before the amount is visible only with HasAvailable, so it
            // shrinks away when there is no amount to separate.
            header.Add(MBGridSizing.Fixed, 15, new View { IsVisibleBinding = new Binding(viewModel, "HasAvailable") });
            header.Add(
                MBGridSizing.Auto,
                new Label
                {
                    Font = Fonts.FontNormalBold,
                    TextBinding = new Binding(viewModel, "Available")
                }
            );

            check.Add(MBGridSizing.Auto, header);

            check.Add(MBGridSizing.Fixed, 10);
            // A fixed 1-unit row whose only content is a coloured View draws the divider line
            // across the check.
            check.Add(MBGridSizing.Fixed, 1, new View { BackgroundColor = Colors.AccountCheckingDivider });
            check.Add(MBGridSizing.Fixed, 15);
        }

        /// <summary>
        /// The display name is centred in a star column and truncated, with a 15-unit gap before
        /// the logo. The logo binds to Logo, not to CardLogo as on the card. The Binding here is
        /// set through Source, SourcePath and Converter properties instead of constructor
        /// arguments.
        /// </summary>
        private void AddBankNameLogo(VerticalGrid check)
        {
            var viewModel = ViewModel;
            var nameLogo = new HorizontalGrid();

            nameLogo.Add(
                MBGridSizing.Star,
                MBGridAlignment.Center,
                1.0f,
                new Label
                {
                    Font = Fonts.FontMediumNarrowBold,
                    TextBinding = new Binding(viewModel, "DisplayName"),
                    TextFlow = MBTextFlow.Truncate
                }
            );

            nameLogo.Add(MBGridSizing.Fixed, 15);
            nameLogo.Add(
                MBGridSizing.Auto,
                new ImageView
                {
                    ImageBinding = new Binding
                    {
                        Converter = new LogoToImageConverter(),
                        Source = viewModel,
                        SourcePath = "Logo"
                    }
                }
            );

            check.Add(MBGridSizing.Auto, nameLogo);
            check.Add(MBGridSizing.Fixed, 20);
        }

        /// <summary>
        /// The footer has two star columns of weight 1, so the routing and account numbers each get
        /// half the width. The account number is right-aligned so the two values sit at opposite
        /// edges.
        /// </summary>
        private void AddBankFooter(VerticalGrid check)
        {
            var viewModel = ViewModel;
            var footer = new HorizontalGrid();
            check.Add(MBGridSizing.Auto, footer);

            // The routing-number column collapses when HasRoutingNumber is false. The value uses
            // the MICR font under a small caption.
            var routingStack = new VerticalGrid
            {
                IsVisibleBinding = new Binding(viewModel, "HasRoutingNumber")
            };

            routingStack.Add(
                MBGridSizing.Auto,
                new Label
                {
                    Font = Fonts.FontExtraExtraSmall,
                    Text = Strings.AccountRoutingNumber,
                    TextColor = Colors.AccountCheckingHeaderText
                }
            );
            routingStack.Add(MBGridSizing.Fixed, 2);
            routingStack.Add(
                MBGridSizing.Auto,
                new Label
                {
                    Font = Fonts.FontMicr,
                    TextBinding = new Binding(viewModel, "RoutingNumber")
                }
            );

            footer.Add(MBGridSizing.Star, 1.0f, routingStack);

            // The account-number column is shown only with HasAccountNumber. Both its caption and
            // its value are right-aligned.
            var accountStack = new VerticalGrid
            {
                IsVisibleBinding = new Binding(viewModel, "HasAccountNumber")
            };

            accountStack.Add(
                MBGridSizing.Auto,
                new Label
                {
                    Font = Fonts.FontExtraExtraSmall,
                    Text = Strings.AccountAccountNumber,
                    TextAlignment = MBTextAlignment.Right,
                    TextColor = Colors.AccountCheckingHeaderText
                }
            );
            accountStack.Add(MBGridSizing.Fixed, 2);
            accountStack.Add(
                MBGridSizing.Auto,
                new Label
                {
                    Font = Fonts.FontMicr,
                    TextAlignment = MBTextAlignment.Right,
                    TextBinding = new Binding(viewModel, "AccountNumber")
                }
            );

            footer.Add(MBGridSizing.Star, 1.0f, accountStack);
        }

		/// <summary>
		/// The whole notice section, heading included, is hidden unless HasNotice is true. Its
		/// content is a heading and a bordered box holding a status image, the bound notice text
		/// and the action groups.
		/// </summary>
		private void AddNotice(VerticalGrid content)
		{
			var viewModel = ViewModel;

			var grid = new VerticalGrid();

			grid.IsVisibleBinding = new Binding(viewModel, "HasNotice");

			grid.Add(
				MBGridSizing.Auto,
				new Label
				{
					Font = Fonts.FontNormalBold,
					Padding = new MBThickness(0.0f, 13.0f, 0.0f, 0.0f),
					Text = Strings.AccountNotice,
					TextColor = Colors.DarkGrayText
				}
			);

			grid.Add(MBGridSizing.Fixed, 10);

			var box = new VerticalGrid();

            // While IsPendingProofsValid is true this group shows the "waiting" or "reached"
            // image, chosen by two separate bindings.
            var images = new VerticalGrid();
            images.IsVisibleBinding = new Binding(viewModel, "IsPendingProofsValid");
            images.Add(
                MBGridSizing.Auto,
                MBGridAlignment.Center,
                new ImageView("Images/proofs_valid_pending")
                {
                    IsVisibleBinding = new Binding(viewModel, "IsPendingProofsValidWaiting")
                }
            );
            images.Add(
                MBGridSizing.Auto,
                MBGridAlignment.Center,
                new ImageView("Images/proofs_valid")
                {
                    IsVisibleBinding = new Binding(viewModel, "IsPendingProofsValidReached")
                }
            );

            // This group has the inverse visibility of the group above, so only one of the two
            // takes space. It shows the error image when IsAttentionRequired is true. Otherwise it
            // shows an image that AccountTypeToHeaderImageConverter derives from AccountType.
            var image = new VerticalGrid();
            image.IsVisibleBinding = new Binding(viewModel, "IsPendingProofsValid", new InvertBooleanConverter());
            image.Add(
                MBGridSizing.Auto,
                MBGridAlignment.Center,
                new ImageView("Images/header_error")
                {
                    IsVisibleBinding = new Binding(viewModel, "IsAttentionRequired")
                }
            );
            image.Add(
                MBGridSizing.Auto,
                MBGridAlignment.Center,
                new ImageView
                {
                    IsVisibleBinding = new Binding(viewModel, "IsAttentionRequired", new InvertBooleanConverter()),
                    ImageBinding = new Binding(viewModel, "AccountType", new AccountTypeToHeaderImageConverter())
                }
            );

            box.Add(MBGridSizing.Auto, images);
            box.Add(MBGridSizing.Auto, image);

            box.Add(MBGridSizing.Fixed, 20);

            box.Add(
				MBGridSizing.Auto,
				new Label
				{
					Font = Fonts.FontNormal,
					Padding = new MBThickness(0.0f, 15.0f, 0.0f, 15.0f),
					TextAlignment = MBTextAlignment.Center,
					TextBinding = new Binding(viewModel, "Notice")
				}
			);

			// Each action group binds its own visibility, and they are appended in this order. If
			// several flags are true at once, the groups stack in this order under the notice
			// text.
			AddNoticeHiddenButtons(box);
            AddNoticeLockedButtons(box);
			AddNoticeUpdateButtons(box);
            AddNoticeNewPartialButtons(box);
            AddNoticeInviteFriends(box);

			// Padding of 20 and 15 units keeps the notice content away from the border lines.
			var border = new Border
			{
				BorderThickness = new MBThickness(0.5f, 0.0f, 0.5f, 0.0f),
				Corners = MBCorners.None,
				Padding = new MBThickness(20.0f, 15.0f, 20.0f, 15.0f)
			};
			border.AddControlView(box);

			grid.Add(MBGridSizing.Auto, border);
			grid.Add(MBGridSizing.Fixed, 25);

			content.Add(MBGridSizing.Auto, grid);
		}

        /// <summary>
        /// This group shares IsPendingProofsValid with the proofs images above. It shows a "how
        /// syncing works" link, the bound invite description and an invite button, each centred.
        /// </summary>
        private void AddNoticeInviteFriends(VerticalGrid content)
        {
            var viewModel = ViewModel;
            var stack = new VerticalGrid();

            stack.IsVisibleBinding = new Binding(viewModel, "IsPendingProofsValid");
            stack.Add(MBGridSizing.Fixed, 10);
            stack.Add(
                MBGridSizing.Auto,
                MBGridAlignment.Center,
                new TextButton
                {
                    Command = viewModel.HowSyncingWorksCommand,
                    Font = Fonts.FontNormalBold,
                    Text = Strings.CommandHowSyncingWorks,
                    TextInline = true
                }
            );

            stack.Add(MBGridSizing.Fixed, 15);
            stack.Add(
                MBGridSizing.Auto,
                new Label
                {
                    Font = Fonts.FontNormal,
                    Padding = new MBThickness(0.0f, 15.0f, 0.0f, 15.0f),
                    TextAlignment = MBTextAlignment.Center,
                    TextBinding = new Binding(viewModel, "InviteDescription")
                }
            );

            stack.Add(MBGridSizing.Fixed, 10);

            // The invite button is placed in a HorizontalGrid row so the row, not the button, is
            // centred in the stack.
            var row = new HorizontalGrid();
            row.Add(
                MBGridSizing.Auto,
                new TextButton
                {
                    Command = viewModel.InviteCommand,
                    Font = Fonts.FontNormalBold,
                    Text = Strings.CommandInviteFriends,
                    TextInline = true
                }
            );

            stack.Add(MBGridSizing.Auto, MBGridAlignment.Center, row);

            content.Add(MBGridSizing.Auto, stack);
        }
        /// <summary>
        /// The unhide action appears only while IsHidden is true. The stack and the button both
        /// bind to it, and the fixed 15-unit row sets it apart from the text above.
        /// </summary>
        private void AddNoticeHiddenButtons(VerticalGrid content)
        {
            var viewModel = ViewModel;
            var stack = new VerticalGrid();
            stack.IsVisibleBinding = new Binding(viewModel, "IsHidden");

            stack.Add(MBGridSizing.Fixed, 15);
            stack.Add(
                MBGridSizing.Auto,
                MBGridAlignment.Center,
                new TextButton
                {
                    Command = viewModel.UnhideCommand,
                    Font = Fonts.FontNormalBold,
                    IsVisibleBinding = new Binding(viewModel, "IsHidden"),
                    Text = Strings.CommandUnhideAccount
                }
            );

            content.Add(MBGridSizing.Auto, stack);
        }

        /// <summary>
        /// The stack shows for a lock or an outage, while the "or" label and the sync button bind
        /// to IsLocked. When the flag holds for an outage but IsLocked is false, only the website
        /// button remains in the centred row.
        /// </summary>
        private void AddNoticeLockedButtons(VerticalGrid content)
        {
            var viewModel = ViewModel;
            var stack = new VerticalGrid();
            stack.IsVisibleBinding = new Binding(viewModel, "IsLockedOrOutage");

            stack.Add(MBGridSizing.Fixed, 15);

            var row = new HorizontalGrid();

            row.Add(
                MBGridSizing.Auto,
                new TextButton
                {
                    Command = viewModel.ViewWebsiteCommand,
                    Font = Fonts.FontNormalBold,
                    Text = Strings.CommandViewWebsite,
                    TextPadding = new MBThickness(0, 2, 0, 0)
                }
            );
            row.Add(
                MBGridSizing.Auto,
                new Label
                {
                    Font = Fonts.FontNormal,
                    IsVisibleBinding = new Binding(viewModel, "IsLocked"),
                    Padding = new MBThickness(0, 3, 0, 3),
                    Text = Strings.Or
                }
            );
            row.Add(
                MBGridSizing.Auto,
                new TextButton
                {
                    Command = viewModel.SyncCommand,
                    Font = Fonts.FontNormalBold,
                    IsVisibleBinding = new Binding(viewModel, "IsLocked"),
                    Text = Strings.CommandSyncNow,
                    TextPadding = new MBThickness(0, 2, 0, 0)
                }
            );

            stack.Add(MBGridSizing.Auto, MBGridAlignment.Center, row);

            content.Add(MBGridSizing.Auto, stack);
        }

        /// <summary>
        /// Shows an update button while CanUpdate is true. The stack and the button both use the
        /// same binding.
        /// </summary>
        private void AddNoticeUpdateButtons(VerticalGrid content)
		{
			var viewModel = ViewModel;
			var stack = new VerticalGrid();
			stack.IsVisibleBinding = new Binding(viewModel, "CanUpdate");

			stack.Add(MBGridSizing.Fixed, 15);
			stack.Add(
				MBGridSizing.Auto,
				MBGridAlignment.Center,
				new TextButton
				{
					Command = viewModel.UpdateCommand,
					Font = Fonts.FontNormalBold,
					IsVisibleBinding = new Binding(viewModel, "CanUpdate"),
					Text = Strings.CommandUpdateNow
				}
			);

			content.Add(MBGridSizing.Auto, stack);
		}

        /// <summary>
        /// For a new partial account this offers a choice between keeping and hiding it. Both
        /// buttons and the "or" label between them are always visible inside the stack, which binds
        /// to IsNewPartial.
        /// </summary>
        private void AddNoticeNewPartialButtons(VerticalGrid content)
        {
            var viewModel = ViewModel;
            var stack = new VerticalGrid();
            stack.IsVisibleBinding = new Binding(viewModel, "IsNewPartial");

            stack.Add(MBGridSizing.Fixed, 15);

            var row = new HorizontalGrid();
            row.Add(
                MBGridSizing.Auto,
                new TextButton
                {
                    Command = viewModel.KeepCommand,
                    Font = Fonts.FontNormalBold,
                    Text = Strings.CommandKeepAccount,
                    TextInline = true
                }
            );

            row.Add(
                MBGridSizing.Auto,
                new Label
                {
                    Font = Fonts.FontNormal,
                    Padding = new MBThickness(0, 3, 0, 3),
                    Text = Strings.Or
                }
            );

            row.Add(
                MBGridSizing.Auto,
                new TextButton
                {
                    Command = viewModel.HideCommand,
                    Font = Fonts.FontNormalBold,
                    Text = Strings.CommandHideAccount,
                    TextInline = true
                }
            );

            stack.Add(MBGridSizing.Auto, MBGridAlignment.Center, row);

            content.Add(MBGridSizing.Auto, stack);
        }
        #endregion
    }
}

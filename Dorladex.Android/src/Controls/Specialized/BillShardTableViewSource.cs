/*
 * Sorts home-screen bill view models into dated sections for a grouped table and binds each row
 * and section header to its item. Each decision reads the owning BillShardTableView's current
 * flags (V2 layout, calendar, checklist), so the same item can land in a different section, cell
 * type or style depending on those flags. GetSectionKey picks an item's section title, and
 * GetSectionKeys gives the fixed set of titles for the active layout. UpdateCell and
 * OnHeaderRendered wire cells and headers to converters and bindings. Nested groups listen to
 * their items so each header's amount total stays current.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using Dorladex.Data;
using Dorladex.Models;
using Dorladex.ViewModels.Main;

namespace Dorladex.Controls.Specialized
{
	internal class BillShardTableViewSource
		: DynamicTableViewGroupedSource<HomeScreenBillViewModel>
	{
		/// <summary>
		/// Id given to the tipping row's swipe action; OnCellViewCustomAction compares against it
		/// to run the item's DismissCommand.
		/// </summary>
		private const string SwipeActionDismissId
			= "dismiss";

		/// <summary>
		/// Same string as the Today section, so comparing a group's text with this field matches
		/// the Today section in the V1 layout.
		/// </summary>
		private static readonly string SectionDefaultV1
			= Resources.Strings.ShardSectionToday;

		private static readonly string SectionDefaultV2
			= Resources.Strings.ShardSectionThisWeek;

		/// <summary>
		/// The focus titles equal the default titles (Today for V1, This Week for V2);
		/// OnItemsChanged scrolls to the section with this title.
		/// </summary>
		private static readonly string SectionFocusV1
			= Resources.Strings.ShardSectionToday;

		private static readonly string SectionFocusV2
			= Resources.Strings.ShardSectionThisWeek;

		/// <summary>
		/// Every title GetSectionKeyV1 can return appears here; Checklist and Suggestions are
		/// listed as well, although no item is keyed to them by GetSectionKeyV1.
		/// </summary>
		private static readonly string[] SectionsV1
			= new string[]
			{
				Resources.Strings.ShardSectionEarlierMonth,
				Resources.Strings.ShardSectionEarlierLastWeek,
				Resources.Strings.ShardSectionEarlierWeek,
				Resources.Strings.ShardSectionEarlierToday,
				Resources.Strings.ShardSectionChecklist,
				Resources.Strings.ShardSectionToday,
				Resources.Strings.ShardSectionLaterThisWeek,
				Resources.Strings.ShardSectionNextWeek,
				Resources.Strings.ShardSectionThisMonth,
				Resources.Strings.ShardSectionNextMonth,
				Resources.Strings.ShardSectionSuggestions,
				Resources.Strings.ShardSectionProofsValid,
			};

		/// <summary>
		/// Every title GetSectionKeyV2 can return appears here; Checklist is listed but never
		/// returned by GetSectionKeyV2, so no item is keyed to it.
		/// </summary>
		private static readonly string[] SectionsV2 =
			new string[]
			{
				Resources.Strings.ShardSectionChecklist,
				Resources.Strings.ShardSectionEarlierMonth,
				Resources.Strings.ShardSectionEarlierLastWeek,
				Resources.Strings.ShardSectionEarlierWeek,
				Resources.Strings.ShardSectionThisWeek,
				Resources.Strings.ShardSectionNextWeek,
				Resources.Strings.ShardSectionThisMonth,
				Resources.Strings.ShardSectionNextMonth,
				Resources.Strings.ShardSectionProofsValid,
			};

		#region Variables

		/// <summary>
		/// Converters are built once per source and shared by every cell it binds, so per-row state
		/// must come from the bound values, not the converter.
		/// </summary>
		private BillShardAmountToShortStringConverter converterAmount;
		private BillShardAmountToStringConverter converterAmountFull;
		private BillShardAmountToColorConverter converterAmountColor;
		/// <summary>
		/// Both cent fields use the same converter type; this one is built with false and feeds the
		/// V2 adorner text, while converterCents feeds the V1 adorner extra text.
		/// </summary>
		private BillShardAmountToCentsConverter converterCentsAlways;
		private BillShardAmountToCentsConverter converterCents;
		private BillShardDateToSuggestionDateConverter converterDate;
		private CachedLogoToImageConverter converterLogo;
		private BillShardToAnnotationImageConverter converterAnnotation;
		private BillShardToAnnotationImageColorConverter converterAnnotationColor;
		private BillShardToAdornerImageConverter converterAdorner;
		private InvertBooleanConverter converterInvertBoolean;
		private BillShardDayOfMonthToOrdinalStringConverter converterDayOfMonth;
		private BillShardDayOfMonthToColorConverter converterDayOfMonthColor;
		private EmptyToHiddenConverter converterEmptyHidden;
		private BillShardToActionColorConverter converterActionColor;
		private BillShardToActionPressColorConverter converterActionPressColor;
		private BillShardToActionImageConverter converterActionImage;
		private BillShardToActionTextConverter converterActionText;
		private BillShardToActionOutlinedConverter converterActionOutline;
		private BillShardToBackgroundColorConverter converterBackground;
		private BillShardToDetailsTextConverter converterDetailsText;
		private BillShardToDetailsColorConverter converterDetailsColor;
		private TippingShardTypeToAnnotationImageConverter converterTippingAnnotation;

		#endregion

		#region Constructors

		/// <summary>
		/// Creates every converter up front; converterLogo is the only one released in OnDisposed.
		/// </summary>
		public BillShardTableViewSource(TableView<HomeScreenBillViewModel> table)
			: base(table)
		{
			converterAdorner = new BillShardToAdornerImageConverter();
			converterAmount = new BillShardAmountToShortStringConverter();
			converterAmountColor = new BillShardAmountToColorConverter();
			converterAmountFull = new BillShardAmountToStringConverter();
			converterAnnotation = new BillShardToAnnotationImageConverter();
			converterAnnotationColor = new BillShardToAnnotationImageColorConverter();
			converterCents = new BillShardAmountToCentsConverter();
			converterCentsAlways = new BillShardAmountToCentsConverter(false);
			converterDate = new BillShardDateToSuggestionDateConverter();
			converterDayOfMonth = new BillShardDayOfMonthToOrdinalStringConverter();
			converterDayOfMonthColor = new BillShardDayOfMonthToColorConverter();
			converterEmptyHidden = new EmptyToHiddenConverter();
			converterInvertBoolean = new InvertBooleanConverter();
			converterLogo = new CachedLogoToImageConverter();
			converterTippingAnnotation = new TippingShardTypeToAnnotationImageConverter();
			converterActionColor = new BillShardToActionColorConverter();
			converterActionImage = new BillShardToActionImageConverter();
			converterActionOutline = new BillShardToActionOutlinedConverter();
			converterActionPressColor = new BillShardToActionPressColorConverter();
			converterActionText = new BillShardToActionTextConverter();
			converterBackground = new BillShardToBackgroundColorConverter();
			converterDetailsText = new BillShardToDetailsTextConverter();
			converterDetailsColor = new BillShardToDetailsColorConverter();
		}

		#endregion

		#region Properties

		/// <summary>
		/// The cast requires the table passed to the constructor to be a BillShardTableView, or
		/// every property below throws.
		/// </summary>
		public new BillShardTableView Table
			=> (BillShardTableView)base.Table;

		/// <summary>
		/// These properties delegate to the table on each read, so a flag change takes effect on
		/// the next grouping or binding pass.
		/// </summary>
		protected override bool IsGrouped
			=> Table.IsGrouped;

		protected bool IsCalendarVisible
			=> Table.IsCalendarVisible;

		protected bool IsHomeScreenV2
			=> Table.IsHomeScreenV2;

		protected DateTime SelectedDate
			=> Table.SelectedDate;

		#endregion

		#region Members

		/// <summary>
		/// The choice between V1 and V2 rules is made per item on each call, using the table's
		/// current IsHomeScreenV2.
		/// </summary>
		protected override string GetSectionKey(HomeScreenBillViewModel item)
		{
			if (IsHomeScreenV2)
			{
				return GetSectionKeyV2(item);
			}

			return GetSectionKeyV1(item);
		}

		/// <summary>
		/// Order matters: type rules run first, then the calendar check, then date buckets. So a
		/// Chase bill goes to Proofs Valid even while the calendar is shown.
		/// </summary>
		private string GetSectionKeyV2(HomeScreenBillViewModel item)
		{
			var type = item.Type;

			switch (type)
			{
				case ShardType.Bill:

					// Special handling for <see cref="BillerType.Chase" />
					// <see cref="MyBill" /> shards to align with their very
					// specific behavior

					if (item.BillerType == BillerType.Chase)
					{
						return Resources.Strings.ShardSectionProofsValid;
					}

					break;

				case ShardType.SuggestionProofValid:

					return Resources.Strings.ShardSectionProofsValid;
			}

			// Show raw list when calendar is visible

			if (IsCalendarVisible)
			{
				return SectionDefaultV2;
			}

			// Synthesize a new section from the <see cref="DisplayDate" />
			// property; note that the precise behavior for <see
			// cref="DisplayDate" /> is defined by each client

			var displayDate = item.DisplayDate;

			if (displayDate != null)
			{
				// Format the display date in a meaningful way

				var dateValue = displayDate.Value;

				// Past dates go to the Earlier sections only when IsPastAllowed accepts the type.
				// A past date that is not allowed falls through to the next test and lands in This
				// Week.
				if (dateValue.IsPast() && type.IsPastAllowed(item.BillPaidPaymentPendingConfirmed))
				{
					// Group past due bills into separate section, first by
					// those due this week, and then by month

					if (dateValue.IsThisWeek())
					{
						return Resources.Strings.ShardSectionEarlierWeek;
					}

					if (dateValue.IsLastWeek())
					{
						return Resources.Strings.ShardSectionEarlierLastWeek;
					}

					return Resources.Strings.ShardSectionEarlierMonth;
				}

				if (dateValue.IsTodayOrPast() || dateValue.IsNowOrSoon())
				{
					return Resources.Strings.ShardSectionThisWeek;
				}

				// A date later this week but in next month fails IsThisMonth and goes to Next
				// Month. For example, a bill due on the 1st of next month is placed there even if
				// that day is in the current week.
				if (dateValue.IsThisMonth())
				{
					if (dateValue.IsThisWeek())
					{
						return Resources.Strings.ShardSectionThisWeek;
					}

					if (dateValue.IsNextWeek())
					{
						return Resources.Strings.ShardSectionNextWeek;
					}

					return Resources.Strings.ShardSectionThisMonth;
				}

				return Resources.Strings.ShardSectionNextMonth;
			}

			return SectionDefaultV2;
		}

		/// <summary>
		/// Unlike V2, some suggestion types skip the date logic entirely. Whether a bill is placed
		/// by date depends on IsSplitTestNewFirstRun.
		/// </summary>
		private string GetSectionKeyV1(HomeScreenBillViewModel item)
		{
			var type = item.Type;
			switch (type)
			{
				// A bill that is not a split-test first run returns here. Only a first-run bill
				// breaks out to the date rules below.
				case ShardType.Bill:

					// Ensure that bills are always shown at at top of list if
					// user has not yet seen the split test screen for them

					if (!item.IsSplitTestNewFirstRun)
					{
						// Special handling for <see cref="BillerType.Chase" />
						// <see cref="MyBill" /> shards to align with their very
						// specific behavior

						if (item.BillerType == BillerType.Chase)
						{
							return Resources.Strings.ShardSectionProofsValid;
						}

						return Resources.Strings.ShardSectionToday;
					}

					break;

				case ShardType.SuggestionTransfer:
				case ShardType.SuggestionIncome:
				case ShardType.SuggestionP2PPayment:
				case ShardType.SuggestionTipping:

					// These suggestions take precedence over the date property

					return Resources.Strings.ShardSectionToday;

				case ShardType.SuggestionProofValid:

					// Filled suggestions take precedence over the date property

					return Resources.Strings.ShardSectionProofsValid;
			}

			// Show raw list when calendar is visible

			if (IsCalendarVisible)
			{
				return SectionDefaultV1;
			}

			// Synthesize a new section from the <see cref="DisplayDate" />
			// property; note that the precise behavior for <see
			// cref="DisplayDate" /> is defined by each client

			var displayDate = item.DisplayDate;

			if (displayDate != null)
			{
				// Format the display date in a meaningful way

				var dateValue = displayDate.Value;

				if (dateValue.IsPast() && type.IsPastAllowed(item.BillPaidPaymentPendingConfirmed))
				{
					// Group past due bills into separate section, first by
					// those due this week, and then by month

					if (dateValue.IsThisWeek())
					{
						return Resources.Strings.ShardSectionEarlierWeek;
					}

					if (dateValue.IsLastWeek())
					{
						return Resources.Strings.ShardSectionEarlierLastWeek;
					}

					return Resources.Strings.ShardSectionEarlierMonth;
				}

				// Items dated today or soon (or past but not allowed in Earlier) are split by
				// type. The listed types stay in Today, and any unlisted type goes to Earlier
				// Today.
				if (dateValue.IsTodayOrPast() || dateValue.IsNowOrSoon())
				{
					switch (item.Type)
					{
						// All of these shard types should be today

						case ShardType.Budget:
						case ShardType.Goal:
						case ShardType.Other:
						case ShardType.Paystub:
						case ShardType.Reminder:
						case ShardType.SuggestionMerchant:
						case ShardType.SuggestionP2PRequest:
						case ShardType.SuggestionTransaction:
						case ShardType.SuggestionTransactionConfirm:
							return Resources.Strings.ShardSectionToday;

						// Example: a Guaranteed item with no BillDismissedDate goes to Today; once
						// it has a dismissed date it moves to Earlier Today.
						case ShardType.Guaranteed:

							// Guaranteed bills placed into "Today" when open

							if (item.BillDismissedDate == null)
							{
								return Resources.Strings.ShardSectionToday;
							}

							return Resources.Strings.ShardSectionEarlierToday;

						// Special handling for <see cref="BillerType.Chase" />
						// <see cref="MyBill" /> shards to align with their very
						// specific behavior

						case ShardType.Bill:

							// Only split-test first-run bills reach this case, because other bills
							// already returned from the top switch.
							if (item.BillerType == BillerType.Chase)
							{
								return Resources.Strings.ShardSectionProofsValid;
							}

							return Resources.Strings.ShardSectionToday;

						default:

							return Resources.Strings.ShardSectionEarlierToday;
					}
				}

				// Future dates past the "soon" window are split by week within the current month;
				// all other future dates fall to Next Month.
				if (dateValue.IsThisMonth())
				{
					if (dateValue.IsThisWeek())
					{
						return Resources.Strings.ShardSectionLaterThisWeek;
					}

					if (dateValue.IsNextWeek())
					{
						return Resources.Strings.ShardSectionNextWeek;
					}

					return Resources.Strings.ShardSectionThisMonth;
				}

				return Resources.Strings.ShardSectionNextMonth;
			}

			return SectionDefaultV1;
		}

		/// <summary>
		/// Returns the static array itself, so the section set for a layout is identical across
		/// calls.
		/// </summary>
		protected override string[] GetSectionKeys()
		{
			if (IsHomeScreenV2)
			{
				return SectionsV2;
			}

			return SectionsV1;
		}

		/// <summary>
		/// V2 rows need the V2 cell type because UpdateCell casts to it; V1 rows use the base cell.
		/// </summary>
		protected override TableViewCell CreateCell()
		{
			if (IsHomeScreenV2)
			{
				return new BillShardTableViewCellV2();
			}

			return base.CreateCell();
		}

		/// <summary>
		/// Base binding runs first, then exactly one layout branch. Tipping suggestions use the
		/// upsell layout in both V1 and V2. The V2 cast assumes the cell was created while
		/// IsHomeScreenV2 was true.
		/// </summary>
		protected override void UpdateCell(TableViewCell cell, HomeScreenBillViewModel shard)
		{
			base.UpdateCell(cell, shard);

			if (shard.Type == ShardType.SuggestionTipping)
			{
				UpdateCellTipUpsell(cell, shard);
				return;
			}

			if (IsHomeScreenV2)
			{
				UpdateCellV2((BillShardTableViewCellV2)cell, shard);
				return;
			}

			UpdateCellV1(cell, shard);
		}

		/// <summary>
		/// Fixed fonts, paddings and colors are set directly. Everything that depends on shard
		/// state is a binding, so the cell updates when those properties change without rebinding.
		/// </summary>
		private void UpdateCellV2(BillShardTableViewCellV2 cell, HomeScreenBillViewModel shard)
		{
			var view = cell.View;

			cell.Command
				= shard.ViewCommand;

			cell.GrayedOutStyle
				= MBTableViewCellGrayedOutStyle.ImageGrayedOut;

			cell.ImageTextFont
				= Fonts.FontExtraSmall;

			// The day-of-month text and its colors combine the table's SelectedDate with the
			// shard's DisplayDate. This lets the label re-render when the calendar selection
			// moves, not only when the item changes.
			cell.ImageTextBinding = new MultiBinding
			{
				Bindings = new[]
				{
					new Binding
					{
						Source = Table,
						Path = "SelectedDate"
					},
					new Binding
					{
						Source = shard,
						Path = "DisplayDate"
					},
				},
				Converter = new BillShardDayOfMonthToOrdinalStringConverter(),
			};

			cell.ImageTextColorBinding = new MultiBinding
			{
				Bindings = new[]
				{
					new Binding
					{
						Source = Table,
						Path = "SelectedDate"
					},
					new Binding
					{
						Source = shard,
						Path = "DisplayDate"
					},
				},
				Converter = new BillShardDayOfMonthToColorConverter(),
			};

			cell.ImageTextPressColorBinding = new MultiBinding
			{
				Bindings = new[]
				{
					new Binding
					{
						Source = Table,
						Path = "SelectedDate"
					},
					new Binding
					{
						Source = shard,
						Path = "DisplayDate"
					},
				},
				Converter = new BillShardDayOfMonthToColorConverter(),
			};

			cell.Padding
				= new MBThickness(0, 15, 0, 15);

			cell.AdornerTextFont
				= Fonts.FontExtraSmall;

			cell.DetailsTextFont
				= Fonts.FontMedium;

			cell.TextFont
				= Fonts.FontNormal;

			cell.TextPadding
				= new MBThickness(-1, 0, 8, 0);
			cell.TextColor
				= Colors.BlackText;

			cell.TextPressColor
				= Colors.BlackText;

			cell.UpdateAdornerTextBinding(shard,
				"DisplayAmount",
				converterCentsAlways);

			cell.UpdateAdornerTextColorBinding(shard,
				"DisplayAmount",
				converterAmountColor);

			// Details text and color share the same four inputs, so a change in sync state or
			// amount updates both together.
			cell.DetailsTextBinding = new MultiBinding
			{
				Bindings = new[]
				{
					new Binding
					{
						Source = shard,
						Path = "Type"
					},
					new Binding
					{
						Source = shard,
						Path = "IsSyncingCompleted"
					},
					new Binding
					{
						Source = shard,
						Path = "IsSyncingCompletedSyncStatus"
					},
					new Binding
					{
						Source = shard,
						Path = "DisplayAmount"
					},
				},
				Converter = converterDetailsText,
			};

			cell.DetailsTextColorBinding = new MultiBinding
			{
				Bindings = new[]
				{
					new Binding
					{
						Source = shard,
						Path = "Type"
					},
					new Binding
					{
						Source = shard,
						Path = "IsSyncingCompleted"
					},
					new Binding
					{
						Source = shard,
						Path = "IsSyncingCompletedSyncStatus"
					},
					new Binding
					{
						Source = shard,
						Path = "DisplayAmount"
					},
				},
				Converter = converterDetailsColor,
			};

			// Press color for the details follows the cell's own DetailsTextColor, which is itself
			// driven by the binding above.
			cell.UpdateDetailsTextPressColorBinding(cell,
				"DetailsTextColor");

			cell.UpdateImageBinding(shard,
				"Logo",
				converterLogo);

			cell.UpdateIsAdornerImageRotatingBinding(shard,
				"IsSyncing");

			cell.UpdateIsGrayedOutBinding(shard,
				"IsNextMonth");

			cell.UpdateTextBinding(shard,
				"Title");

			cell.HasLargeAnnotationImage
				= false;

			// Action color, press color, image and text are all derived from type, paystub status,
			// sync state and DisplayDate. Only the color binding also watches IsNextMonth.
			cell.ActionColorBinding = new MultiBinding
			{
				Bindings = new[]
				{
					new Binding
					{
						Source = shard,
						Path = "Type"
					},
					new Binding
					{
						Source = shard,
						Path = "PaystubStatus"
					},
					new Binding
					{
						Source = shard,
						Path = "IsSyncingCompleted"
					},
					new Binding
					{
						Source = shard,
						Path = "IsSyncingCompletedSyncStatus"
					},
					new Binding
					{
						Source = shard,
						Path = "DisplayDate"
					},
					new Binding
					{
						Source = shard,
						Path = "IsNextMonth"
					},
				},
				Converter = converterActionColor,
			};

			cell.ActionPressColorBinding = new MultiBinding
			{
				Bindings = new[]
				{
					new Binding
					{
						Source = shard,
						Path = "Type"
					},
					new Binding
					{
						Source = shard,
						Path = "PaystubStatus"
					},
					new Binding
					{
						Source = shard,
						Path = "IsSyncingCompleted"
					},
					new Binding
					{
						Source = shard,
						Path = "IsSyncingCompletedSyncStatus"
					},
					new Binding
					{
						Source = shard,
						Path = "DisplayDate"
					},
				},
				Converter = converterActionPressColor,
			};

			cell.ActionImageBinding = new MultiBinding
			{
				Bindings = new[]
				{
					new Binding
					{
						Source = shard,
						Path = "Type"
					},
					new Binding
					{
						Source = shard,
						Path = "PaystubStatus"
					},
					new Binding
					{
						Source = shard,
						Path = "IsSyncingCompleted"
					},
					new Binding
					{
						Source = shard,
						Path = "IsSyncingCompletedSyncStatus"
					},
					new Binding
					{
						Source = shard,
						Path = "DisplayDate"
					},
				},
				Converter = converterActionImage,
			};

			cell.ActionTextBinding = new MultiBinding
			{
				Bindings = new[]
				{
					new Binding
					{
						Source = shard,
						Path = "Type"
					},
					new Binding
					{
						Source = shard,
						Path = "PaystubStatus"
					},
					new Binding
					{
						Source = shard,
						Path = "IsSyncingCompleted"
					},
					new Binding
					{
						Source = shard,
						Path = "IsSyncingCompletedSyncStatus"
					},
					new Binding
					{
						Source = shard,
						Path = "DisplayDate"
					},
				},
				Converter = converterActionText,
			};

			cell.IsActionOutlinedBinding = new MultiBinding
			{
				Bindings = new[]
				{
					new Binding
					{
						Source = shard,
						Path = "Type"
					},
					new Binding
					{
						Source = shard,
						Path = "IsSyncingCompleted"
					},
					new Binding
					{
						Source = shard,
						Path = "IsSyncingCompletedSyncStatus"
					},
				},
				Converter = converterActionOutline,
			};

			cell.ActionTextFont
				= Fonts.FontSmall;

			// Action visibility is bound to the cell's own ActionText through
			// converterEmptyHidden, so the action's visibility follows what the converter returns
			// for that text.
			cell.IsActionVisibleBinding = new Binding
			{
				Source = cell,
				Path = "ActionText",
				Converter = converterEmptyHidden
			};

			cell.BackgroundPressColor
				= MBColor.FromRgb(15263976);

			// Background depends partly on the cell's PaletteColor, so a palette change
			// re-evaluates the background too.
			cell.BackgroundColorBinding = new MultiBinding
			{
				Bindings = new[]
				{
					new Binding
					{
						Source = shard,
						Path = "Type"
					},
					new Binding
					{
						Source = shard,
						Path = "IsSyncingCompleted"
					},
					new Binding
					{
						Source = shard,
						Path = "IsSyncingCompletedSyncStatus"
					},
					new Binding
					{
						Source = cell,
						Path = "PaletteColor"
					},
				},
				Converter = converterBackground,
			};

			// V2 rows carry no swipe actions; only the tipping layout sets the dismiss action.
			cell.SwipeActions
				= null;
		}

		/// <summary>
		/// Static colors and fonts are assigned directly, while sync state, annotation and amount
		/// are bindings on the shard.
		/// </summary>
		private void UpdateCellV1(TableViewCell cell, HomeScreenBillViewModel shard)
		{
			var view = cell.View;

			cell.Command
				= shard.ViewCommand;

			cell.UpdateDetailsTextBinding(shard,
				"Details");

			cell.UpdateTextBinding(shard,
				"Title");

			cell.UpdateImageBinding(shard,
				"Logo",
				converterLogo);

			cell.UpdateIsGrayedOutBinding(shard,
				"IsNextMonth");

			cell.UpdateIsAdornerImageRotatingBinding(shard,
				"IsSyncing");

			// Adorner text visibility is the inverse of image visibility, so the amount text and
			// the sync or suggestion image never show together.
			cell.UpdateIsAdornerTextVisibleBinding(cell,
				"IsAdornerImageVisible",
				converterInvertBoolean);

			cell.AdornerImageColor
				= view.PaletteColor;

			cell.AdornerImagePressColor
				= view.PaletteColor;

			cell.AdornerTextColor
				= Colors.ShardAmountText;

			cell.AdornerTextPressColor
				= Colors.ShardAmountText;

			cell.BackgroundColor
				= Colors.TableViewCellBackground;

			cell.BackgroundPressColor
				= Colors.TableViewCellPressBackground;

			cell.DetailsTextColor
				= Colors.ShardDetailsText;

			cell.DetailsTextFont
				= Fonts.FontSmall;

			cell.DetailsTextPressColor
				= Colors.ShardDetailsText;

			cell.GrayedOutStyle
				= MBTableViewCellGrayedOutStyle.ImageGrayedOut;

			cell.TextColor
				= Colors.BlackText;

			cell.TextPressColor
				= Colors.BlackText;

			cell.IsAdornerBarVisible
				= true;

			cell.HasLargeAnnotationImage
				= false;

			cell.AnnotationImageBinding = new MultiBinding
			{
				Bindings = new[]
				{
					new Binding
					{
						Source = shard,
						Path = "Type"
					},
					new Binding
					{
						Source = shard,
						Path = "BillMinimumDue"
					},
					new Binding
					{
						Source = shard,
						Path = "BillDueDate"
					},
					new Binding
					{
						Source = shard,
						Path = "BillStatus"
					},
				},
				Converter = converterAnnotation,
			};

			cell.AnnotationImageColorBinding = new MultiBinding
			{
				Bindings = new[]
				{
					new Binding
					{
						Source = shard,
						Path = "Type"
					},
					new Binding
					{
						Source = shard,
						Path = "BillDueDate"
					},
					new Binding
					{
						Source = shard,
						Path = "BillStatus"
					},
				},
				Converter = converterAnnotationColor,
			};

			cell.AdornerImageBinding = new MultiBinding
			{
				Bindings = new[]
				{
					new Binding
					{
						Source = shard,
						Path = "Type"
					},
					new Binding
					{
						Source = shard,
						Path = "IsSyncing"
					},
					new Binding
					{
						Source = shard,
						Path = "IsSyncingCompleted"
					},
					new Binding
					{
						Source = shard,
						Path = "IsSyncingCompletedSyncStatus"
					},
				},
				Converter = converterAdorner,
			};

			// The adorner image is visible when the five shard flags are combined to true by
			// MultiBooleanOrToBooleanConverter.
			cell.IsAdornerImageVisibleBinding = new MultiBinding
			{
				Bindings = new[]
				{
					new Binding
					{
						Source = shard,
						Path = "IsSyncing"
					},
					new Binding
					{
						Source = shard,
						Path = "IsSyncingCompleted"
					},
					new Binding
					{
						Source = shard,
						Path = "IsUnsynced"
					},
					new Binding
					{
						Source = shard,
						Path = "IsSynced"
					},
					new Binding
					{
						Source = shard,
						Path = "IsSuggestionIconVisible"
					},
				},
				Converter = new MultiBooleanOrToBooleanConverter(),
			};

			// For a split-test first-run bill, the adorner shows the date instead of the amount,
			// extra text is cleared, and details take the palette color. Other rows show a short
			// amount plus cents as extra text.
			if (shard.IsSplitTestNewFirstRun && shard.Type == ShardType.Bill)
			{
				cell.AdornerExtraText
					= null;

				cell.DetailsTextColor
					= view.PaletteColor;

				cell.DetailsTextPressColor
					= view.PaletteColor;

				cell.UpdateAdornerTextBinding(shard,
					"DisplayDate",
					converterDate);
			}
			else
			{
				cell.UpdateAdornerTextBinding(shard,
					"DisplayAmount",
					converterAmount);

				cell.UpdateAdornerExtraTextBinding(shard,
					"DisplayAmount",
					converterCents);
			}

			((DynamicTableViewCell)cell).SwipeActions
				= null;
		}

		/// <summary>
		/// Tipping suggestions get a dark card with white text, a large annotation image chosen by
		/// IsTippingCharity, no adorner, and a single dismiss swipe action.
		/// </summary>
		private void UpdateCellTipUpsell(TableViewCell cell, HomeScreenBillViewModel shard)
		{
			var view = cell.View;

			cell.Command
				= shard.ViewCommand;

			cell.UpdateDetailsTextBinding(shard, "Details");
			cell.UpdateTextBinding(shard, "Title");

			cell.UpdateImageBinding(shard,
				"Logo",
				converterLogo);

			cell.UpdateIsGrayedOutBinding(shard, "IsNextMonth");

			// Use the bill shard view model + the tip shard type
			// to look up the images appropriately
			cell.UpdateAnnotationImageBinding(
				shard,
				"IsTippingCharity",
				converterTippingAnnotation);

			cell.IsAdornerBarVisible = false;
			cell.IsAdornerTextVisible = false;

			cell.TextColor = Colors.WhiteText;
			cell.TextPressColor = Colors.WhiteText;

			cell.BackgroundColor = Colors.TippingSpaceBlackBackground;
			cell.BackgroundPressColor = Colors.DarkGrayText;

			cell.DetailsTextColor = Colors.WhiteText;
			cell.DetailsTextFont = Fonts.FontSmall;
			cell.DetailsTextPressColor = Colors.WhiteText;

			cell.GrayedOutStyle
				= MBTableViewCellGrayedOutStyle.ImageGrayedOut;

			cell.AnnotationImageColor
				= Colors.Transparent;

			cell.HasLargeAnnotationImage
				= true;

			((DynamicTableViewCell)cell).SwipeActions = new[]
			{
				new MBDynamicTableViewCellAction()
				{
					// OnCellViewCustomAction matches this Id to run the item's DismissCommand.
					Id = SwipeActionDismissId,
					Image = new MBImage("Images/home_status_cross"),
				},
			};

			cell.View.PaletteColor
				= Colors.Theme;
		}

		/// <summary>
		/// Items are matched by Id, so an updated view model with the same Id counts as the same
		/// row.
		/// </summary>
		protected override bool IsSameItem(HomeScreenBillViewModel item1, HomeScreenBillViewModel item2)
		{
			return item1.Id == item2.Id;
		}

		/// <summary>
		/// Items here is the source's whole item list, not the group's. So an empty default section
		/// still shows its header whenever any item exists anywhere.
		/// </summary>
		protected override bool GetIsHeaderViewVisible(TableViewSourceGroup group)
		{
			// Always show the default section header when the calendar is visible

			var text = group.Text;

			if (text == SectionDefaultV2)
			{
				if (IsCalendarVisible)
				{
					return true;
				}

				var items = Items;

				return items != null && items.Count > 0;
			}

			if (text == SectionDefaultV1)
			{
				if (IsCalendarVisible)
				{
					return true;
				}

				// In V1, an empty Today section hides its header while the checklist is shown;
				// otherwise it follows the same rule as V2.
				if (group.Items.Length == 0)
				{
					if (Table.IsChecklistVisible)
					{
						return false;
					}
				}

				var items = Items;

				return items != null && items.Count > 0;
			}

			if (text == Resources.Strings.ShardSectionChecklist)
			{
				return Table.IsChecklistVisible;
			}

			return base.GetIsHeaderViewVisible(group);
		}

		/// <summary>
		/// A cached header can be reused only when its type matches the section kind: checklist
		/// headers for the Checklist section, and any other header for the rest.
		/// </summary>
		[SuppressMessage("ReSharper", "AccessToStaticMemberViaDerivedType", Justification = "Silly")]
		protected override bool GetIsCachedHeaderViewValid(int position, MBTableViewSectionHeader view)
		{
			var group = GetSectionGroup(position);

			// The "Resources.Strings.ShardSectionChecklist" section uses a
			// unique header view, so we cannot cache instances globally

			if (group.Text == Resources.Strings.ShardSectionChecklist)
			{
				return view is MBBillShardTableViewChecklistSectionHeader;
			}

			return !(view is MBBillShardTableViewChecklistSectionHeader);
		}

		/// <summary>
		/// Row height depends only on layout, not on item type: 90 in V2 and 60 in V1.
		/// </summary>
		public override int GetViewHeight(int position)
		{
			if (IsHomeScreenV2)
			{
				return 90;
			}

			return 60;
		}

		/// <summary>
		/// Example: Checklist gets 188. An empty Today section (V1) gets 100 and an empty This Week
		/// section (V2) gets 130. Every other header, including a non-empty default section, gets
		/// 40.
		/// </summary>
		protected override int GetHeaderViewHeight(TableViewSourceGroup group)
		{
			var height = 40;
			var text = group.Text;

			if (text == Resources.Strings.ShardSectionChecklist)
			{
				height = 188;
			}
			else if (group.Items.Length == 0)
			{
				if (text == SectionDefaultV1)
				{
					height = 100;
				}
				else if (text == SectionDefaultV2)
				{
					height = 130;
				}
			}

			return height;
		}

		[SuppressMessage("ReSharper", "AccessToStaticMemberViaDerivedType", Justification = "Silly")]
		protected override TableViewSectionHeader CreateHeader(int position)
		{
			// Use the same header view for all sections, except for the
			// Resources.Strings.ShardSectionChecklist which uses a specific type

			var group = GetSectionGroup(position);

			if (group.Text == Resources.Strings.ShardSectionChecklist)
			{
				return new BillShardTableViewChecklistSectionHeader();
			}

			return new BillShardTableViewSectionHeader();
		}

		/// <summary>
		/// The collapsed argument is ignored; every group is created with true.
		/// </summary>
		protected override TableViewSourceGroup CreateGroup(int index, string text, HomeScreenBillViewModel[] items, int collapseLimit, bool collapsed = true)
		{
			return new BillShardTableViewSourceGroup(index, text, items, collapseLimit, true);
		}

		/// <summary>
		/// Headers and collapse footers keep the base style, and a position of -1 or a null item
		/// gets None.
		/// </summary>
		protected override MBTableViewCellStyle GetItemStyle(int position)
		{
			if (GetIsHeader(position) || GetIsCollapseAndExpandFooter(position))
			{
				return base.GetItemStyle(position);
			}

			// In V2 every item uses PaletteV2. In V1, merchant and transaction suggestions are
			// grayscale, tipping uses Default, and the rest use Palette.
			if (position != -1)
			{
				var item = GetItem(position);

				if (item != null)
				{
					if (IsHomeScreenV2)
					{
						return MBTableViewCellStyle.PaletteV2;
					}

					switch (item.Type)
					{
						// Withdrawals should be rendered in grayscale

						case ShardType.SuggestionMerchant:
						case ShardType.SuggestionTransaction:
							return MBTableViewCellStyle.Grayscale;

						case ShardType.SuggestionTipping:
							return MBTableViewCellStyle.Default;
					}

					return MBTableViewCellStyle.Palette;
				}
			}

			return MBTableViewCellStyle.None;
		}

		protected override void UpdatePanel(DynamicTableViewCell cell, HomeScreenBillViewModel item)
		{
		}

		/// <summary>
		/// Three header kinds are handled. With the calendar shown, the default section shows the
		/// selected date. The checklist header binds to the table's checklist flags and commands.
		/// Any other header shows its title and the group's amount total.
		/// </summary>
		protected override void OnHeaderRendered(TableViewSectionHeader h, TableViewSourceGroup g)
		{
			// The header cast runs before the checklist type test, so checklist headers must also
			// be BillShardTableViewSectionHeader instances or this throws.
			var grp = (BillShardTableViewSourceGroup)g;
			var hdr = (BillShardTableViewSectionHeader)h;

			if (IsCalendarVisible && (grp.Text == SectionDefaultV1 || grp.Text == SectionDefaultV2))
			{
				if (grp.Text == SectionDefaultV1 || grp.Text == SectionDefaultV2)
				{
					var selectedDate = SelectedDate;

					hdr.Date = selectedDate;

					hdr.Text = selectedDate.ToDayMonthDateOrdinalString();

					hdr.AnnotationTextBinding = new Binding
					{
						Source = grp,
						Path = "AnnotationText",
					};
				}
			}
			else if (hdr is BillShardTableViewChecklistSectionHeader)
			{
				var hd2 = (BillShardTableViewChecklistSectionHeader)hdr;
				var ctr = Table;

				hd2.Text = grp.Text;
				hd2.IsAddPaydayCompletedBinding = new Binding(ctr, "IsChecklistAddPaydayCompleted");
				hd2.IsConfigureNotificationsCompletedBinding = new Binding(ctr, "IsChecklistConfigureNotificationsCompleted");
				hd2.IsPickBillersCompletedBinding = new Binding(ctr, "IsChecklistPickBillersCompleted");
				hd2.IsSyncBillerCompletedBinding = new Binding(ctr, "IsChecklistSyncBillerCompleted");
				hd2.AddPaydayCommand = Table.ChecklistAddPaydayCommand;
				hd2.CloseCommand = Table.ChecklistCloseCommand;
				hd2.ConfigureNotificationsCommand = Table.ChecklistConfigureNotificationsCommand;
				hd2.PickBillersCommand = Table.ChecklistPickBillersCommand;
				hd2.SyncBillerCommand = Table.ChecklistSyncBillerCommand;
			}
			else
			{
				// Date is cleared here so a header that previously showed the calendar's date does
				// not keep it.
				hdr.Date = null;
				hdr.Text = grp.Text;

				hdr.AnnotationTextBinding = new Binding
				{
					Source = grp,
					Path = "AnnotationText",
				};
			}
		}

		/// <summary>
		/// V2 can replace the base incremental update with a full visible refresh through
		/// Table.OnVisibleItemsChanged. V1 always uses the base handling.
		/// </summary>
		protected override void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Patch the behavior of <see cref="OnCollectionChanged" /> for the
			// NG client in order to ignore any date changes so that the
			// <see cref="MBTableView" /> instance does not jump around, while
			// still maintaining the live sectioning of its items

			var all = false;

			// Shadow items are rebuilt before any GetItemPosition call below, so positions reflect
			// the changed collection.
			if (IsHomeScreenV2)
			{
				// Always rebuild the shadow item structure; this is needed
				// to locate the items shifted by the calendar selection

				ReloadShadowItems();

				// Force a refresh when any of the visible items are handled
				// or an item is replaced; only <see cref="NotifyCollectionChangedAction.Add" />,
				// <see cref="NotifyCollectionChangedAction.Remove" />, and
				// <see cref="NotifyCollectionChangedAction.Replace" /> actions
				// need to be handled, the remaining ones can be ignored

				switch (e.Action)
				{
					case NotifyCollectionChangedAction.Add:

						all = true;

						// Example: with FirstVisiblePosition 5, an item added at position 2 clears
						// the flag and uses the base handling. If every item lands at 5 or later,
						// the visible rows are refreshed as a whole. An empty NewItems leaves the
						// flag true.
						foreach (var item in e.NewItems)
						{
							if (GetItemPosition(item) < Table.View.FirstVisiblePosition)
							{
								all = false;
								break;
							}
						}

						break;

					case NotifyCollectionChangedAction.Remove:

						all = true;

						foreach (var item in e.OldItems)
						{
							if (GetItemPosition(item) < Table.View.FirstVisiblePosition)
							{
								all = false;
								break;
							}
						}

						break;

					case NotifyCollectionChangedAction.Replace:

						// Replacements always refresh the visible rows. Move and Reset in V2 leave
						// the flag false and go to the base handling.
						all = true;

						break;
				}
			}

			// Allow row animations if the change was to date and above the
			// currently visible items; disable row animations if any of the
			// items are vised currently, which will jump the entire table

			if (all)
			{
				Table.OnVisibleItemsChanged();
			}
			else
			{
				base.OnCollectionChanged(sender, e);
			}
		}

		/// <summary>
		/// Scrolling runs only for a grouped, non-calendar list with at least one item, and it
		/// happens before the base handling.
		/// </summary>
		protected override void OnItemsChanged()
		{
			if (IsGrouped && !IsCalendarVisible)
			{
				var items = Items;

				if (items != null && items.Count > 0)
				{
					var position
						= -1;

					// The checklist section takes priority over the layout's focus section when
					// choosing where to scroll.
					if (Table.IsChecklistVisible)
					{
						position = GetSectionPosition(
							Resources.Strings.ShardSectionChecklist);
					}
					else if (Table.IsHomeScreenV2)
					{
						position = GetSectionPosition(SectionFocusV2);
					}
					else
					{
						position = GetSectionPosition(SectionFocusV1);
					}

					// GetSectionPosition returns -1 when the section is absent, in which case no
					// scroll happens.
					if (position != -1)
					{
						MoveToItem(position);
					}
				}
			}

			base.OnItemsChanged();
		}

		/// <summary>
		/// Ids other than the dismiss id are ignored, and a null DismissCommand does nothing.
		/// </summary>
		protected override void OnCellViewCustomAction(HomeScreenBillViewModel item, string id)
		{
			if (id == SwipeActionDismissId)
			{
				item.DismissCommand?.Execute(null);
			}
		}

		/// <summary>
		/// converterLogo is disposed and nulled once; the null check makes a second call skip it.
		/// </summary>
		protected override void OnDisposed()
		{
			if (converterLogo != null)
			{
				converterLogo.Dispose();
				converterLogo = null;
			}

			converterAmount = null;

			base.OnDisposed();
		}

		#endregion

		#region Classes

		/// <summary>
		/// A group adds a live amount total for its header and raises AnnotationText changes when
		/// an item's amount changes.
		/// </summary>
		protected class BillShardTableViewSourceGroup :
			DynamicTableViewGroupedSource<HomeScreenBillViewModel>.
			TableViewSourceGroup
		{
			#region Constructors

			/// <summary>
			/// Subscribes to every item; OnDisposed removes the same handler, and without it the
			/// items would keep the group alive.
			/// </summary>
			public BillShardTableViewSourceGroup(int index, string text, HomeScreenBillViewModel[] items, int collapseLimit, bool collapsed = true)
				: base(index, text, items, collapseLimit, collapsed)
			{
				for (var i = 0; i < items.Length; i++)
				{
					items[i].PropertyChanged += OnItemPropertyChanged;
				}
			}

			#endregion

			#region Properties

			/// <summary>
			/// Sums DisplayAmount over expense items, counting null and negative amounts as 0.
			/// Example: amounts 12.50, null and -3 give 12.50, formatted with ToCurrencyUsd.
			/// </summary>
			public string AnnotationText
			{
				get
				{
					var total = Items.Where(i => i.IsExpense).Sum(e =>
					{
						var value = e.DisplayAmount;

						if (value != null && value >= 0)
						{
							return value.Value;
						}

						return 0;
					});

					// A zero total returns an empty string rather than a formatted zero amount.
					if (total == 0)
					{
						return string.Empty;
					}

					return total.ToCurrencyUsd();
				}
			}

			#endregion

			#region Members

			/// <summary>
			/// Detaches the handler from each item before base disposal, mirroring the
			/// constructor's subscription.
			/// </summary>
			protected override void OnDisposed()
			{
				var items = Items;

				for (var i = 0; i < items.Length; i++)
				{
					items[i].PropertyChanged -= OnItemPropertyChanged;
				}

				base.OnDisposed();
			}

			/// <summary>
			/// An empty property name signals that all properties changed, so it also refreshes
			/// AnnotationText along with an explicit DisplayAmount change.
			/// </summary>
			private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
			{
				switch (e.PropertyName)
				{
					case "":
					case "DisplayAmount":

						OnPropertyChanged("AnnotationText");
						break;
				}
			}

			#endregion
		}

		#endregion
	}
}

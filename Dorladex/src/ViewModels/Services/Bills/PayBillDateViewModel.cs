/*
 * Presents one payment-date choice. The constructor picks a label from the date type, and Today
 * uses the PayBillDateNow wording when the user is in split test group Now20 or Now30. Title,
 * Details and DetailsPicker turn the type and date into display text; those groups get the current
 * date in place of the Today subtitles. Setting Date writes through to the wrapped PayableDate and
 * refreshes every property.
 */
using System;
using Dorladex.Models;
using Dorladex.Models.Core;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Services.Bills
{
	public class PayBillDateViewModel : ViewModel
	{
		readonly string name;
		/// <summary>
		/// Shared with whoever holds the PayableDate, since the Date setter mutates it rather than
		/// replacing it.
		/// </summary>
		PayableDate date;

		public PayBillDateViewModel(PayableDate date)
		{
			this.date = date;

			switch (this.date.Type)
			{
				case PayableDateType.Today:
					if (HasSplitTestGroup(SplitTestGroups4.Now20) ||
						HasSplitTestGroup(SplitTestGroups4.Now30))
					{
						name = Strings.PayBillDateNow;
					}
					else
					{
						name = Strings.PayBillDateToday;
					}
					break;
				case PayableDateType.Tomorrow:
					name = Strings.PayBillDateTomorrow;
					break;
				case PayableDateType.ThreeDaysBefore:
					name = Strings.PayBillDateThreeDaysBefore;
					break;
				case PayableDateType.OneDayBefore:
					name = Strings.PayBillDateOneDayBefore;
					break;
				case PayableDateType.Other:
					name = Strings.PayBillDateOther;
					break;
				default:
					throw new ArgumentOutOfRangeException("date.Type");
			}
		}

		public PayableDate PayableDate { get { return date; } }
		public PayableDateType Type { get { return date.Type; } }
		public DateTime? Date
		{
			get { return date.Date; }
			set
			{
				if (date.Date != value)
				{
					date.Date = value;
					OnPropertyChanged("");
				}
			}
		}
		public bool IsToday { get { return Type == PayableDateType.Today; } }

		public string Title
		{
			get
			{
				// An Other date that has been picked shows its formatted date with the first
				// letter uppercased; until then, the label.
				if (Type == PayableDateType.Other)
				{
					var date = this.date.Date;
					if (date != null)
					{
						return ((DateTime)date).ToDateString().ToUpperFirst();
					}
				}
				return name;
			}
		}

		public string DetailsPicker
		{
			get
			{
				if (date.Type == PayableDateType.Today)
				{
					if (HasSplitTestGroup(SplitTestGroups4.Now20) ||
						HasSplitTestGroup(SplitTestGroups4.Now30))
					{
						return DateTime.Now.ToDayMonthDateOrdinalString();
					}
					return Strings.ChooseDateTodaySubtitle;
				}
				if (date.Type == PayableDateType.Other)
				{
					return Strings.ChooseDateOtherSubtitle;
				}
				// Tomorrow, ThreeDaysBefore and OneDayBefore need Date set here, as Value throws
				// on null.
				return date.Date.Value.ToDayMonthDateOrdinalString();
			}
		}

		public string Details
		{
			get
			{
				if (date.Type == PayableDateType.Today)
				{
					if (HasSplitTestGroup(SplitTestGroups4.Now20) ||
						HasSplitTestGroup(SplitTestGroups4.Now30))
					{
						return DateTime.Now.ToDayMonthDateOrdinalString();
					}
					return Strings.PayBillDateSubtitleToday;
				}
				// Unlike DetailsPicker, a missing date falls back to the Other subtitle instead of
				// throwing, and an Other date that has been picked is shown formatted.
				if (date.Date != null)
				{
					return string.Format(
						Strings.PayBillDateSubtitleDate, ((DateTime)date.Date).ToDayMonthDateOrdinalString());
				}
				return Strings.ChooseDateOtherSubtitle;
			}
		}
	}
}

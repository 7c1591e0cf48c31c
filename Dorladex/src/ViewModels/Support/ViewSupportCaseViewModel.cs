/*
 * Wraps one support case as a list row, exposing its title, a details string and a message status.
 * It subscribes to the case's PropertyChanged in the constructor and removes that handler in
 * OnDisposed. Any change to the case re-raises every row property.
 */
using Dorladex.Models;
using Dorladex.Resources;
using System.ComponentModel;

namespace Dorladex.ViewModels.Support
{
	public class ViewSupportCaseViewModel : ViewModel
	{
		private readonly SupportCase supportCase;

		public ViewSupportCaseViewModel(SupportCase supportCase)
		{
			this.supportCase = supportCase;
			this.supportCase.PropertyChanged += OnSupportCasePropertyChanged;
		}

		public SupportCase SupportCase
		{
			get { return this.supportCase; }
		}

		public string Title
		{
			get
			{
				string title = this.supportCase.Title;
				// Untitled cases show a default title.
				if (string.IsNullOrEmpty(title))
					title = Strings.SupportCaseDefaultTitle;
				return title;
			}
		}

		public string Details
		{
			get
			{
				string details = string.Empty;

				// The closing-date line appears only when Closed has a value, so an open case
				// yields just the status text.
				if (this.supportCase.Closed.HasValue)
				{
					details += this.supportCase.Closed.Value.ToDayMonthDateOrdinalString();
					details += "\r\n";
				}

				switch (this.supportCase.Status)
				{
					// Closed and Resolved share the resolved text. A status outside these cases
					// leaves only the date part, or an empty string.
					case SupportCaseStatus.Closed:
						details += Strings.SupportCaseStatusResolved;
						break;

					case SupportCaseStatus.Investigating:
						details += Strings.SupportCaseStatusInvestigating;
						break;

					case SupportCaseStatus.Opened:
						details += Strings.SupportCaseStatusOpen;
						break;

					case SupportCaseStatus.Resolved:
						details += Strings.SupportCaseStatusResolved;
						break;

					case SupportCaseStatus.ResponseNeeded:
						details += Strings.SupportCaseStatusResponseNeeded;
						break;

					case SupportCaseStatus.WontFix:
						details += Strings.SupportCaseStatusWontFix;
						break;
				}

				return details;
			}
		}

		public bool Unread
		{
			get { return this.supportCase.Unread; }
		}

		public SupportCaseMessageStatus MessageStatus
		{
			get
			{
				// Sent outranks Unread: a case where the user sent the last message reports Sent
				// even if it is also unread.
				if (this.supportCase.UserLastSent)
					return SupportCaseMessageStatus.Sent;
				if (this.supportCase.Unread)
					return SupportCaseMessageStatus.Unread;
				return SupportCaseMessageStatus.Read;
			}
		}

		protected override void OnDisposed()
		{
			this.supportCase.PropertyChanged -= OnSupportCasePropertyChanged;
			base.OnDisposed();
		}

		private void OnSupportCasePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			OnPropertyChanged(string.Empty);
		}
	}
}

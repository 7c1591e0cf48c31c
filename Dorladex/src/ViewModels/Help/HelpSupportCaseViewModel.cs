/*
 * Presents one support case as a list row: a title with a default when none is set, a status
 * phrase and a message status. Any change on the case re-raises every property. Disposing detaches
 * that subscription.
 */
using System;
using System.ComponentModel;
using Dorladex.Models;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Help
{
	public class HelpSupportCaseViewModel : ViewModel
	{
		#region Fields
		
		private readonly SupportCase supportCase;
		
		#endregion
		#region Constructors
		
		public HelpSupportCaseViewModel(SupportCase supportCase)
			: base()
		{
			this.supportCase = supportCase;
			this.supportCase.PropertyChanged += this.OnSupportCasePropertyChanged;
		}
		#endregion
		#region Properties

		public SupportCase SupportCase
		{
			get { return this.supportCase; }
		}
		
		public String Title
		{
			get
			{
				var result = this.supportCase.Title;
			
				// Uses the default title when the case title is null or empty.
				if (String.IsNullOrEmpty(result))
				{
					result = Strings.SupportCaseDefaultTitle;
				}
			
				return result;
			}
		}
		
		public String Details
		{
			get
			{
				// Several statuses share a phrase: Closed and GotDataResolved both show
				// "resolved". A status with no case here gives null Details.
				switch (this.supportCase.Status)
				{
					case SupportCaseStatus.NotAssigned:
					{
						return Strings.SupportCaseStatusOpen;
					}
					
					case SupportCaseStatus.Closed:
					{
						return Strings.SupportCaseStatusResolved;
					}
					
					case SupportCaseStatus.CustomerResponse:
					{
						return Strings.SupportCaseStatusResponseNeeded;
					}
					
					case SupportCaseStatus.GotDataResolved:
					{
						return Strings.SupportCaseStatusResolved;
					}
					
					case SupportCaseStatus.InvestigatingFixInProgress:
					{
						return Strings.SupportCaseStatusInvestigating;
					}
					
					case SupportCaseStatus.NonResponsive:
					{
						return Strings.SupportCaseStatusWontFix;
					}
					
					default:
					{
						return null;
					}
				}
			}
		}
		
		public Boolean Unread
		{
			get { return this.supportCase.Unread; }
		}
		
		public SupportCaseMessageStatus MessageStatus
		{
			get
			{
				// Order matters: if the user sent the last message, the case reports Unanswered
				// even when Unread is also set. Otherwise unread cases are New and the rest
				// Answered.
				if (this.supportCase.UserLastSent)
					return SupportCaseMessageStatus.Unanswered;
				
				if (this.supportCase.Unread)
					return SupportCaseMessageStatus.New;
				
				return SupportCaseMessageStatus.Answered;
			}
		}
		#endregion
		#region Methods
		
		protected override void OnDisposed()
		{
			this.supportCase.PropertyChanged -= this.OnSupportCasePropertyChanged;
			base.OnDisposed();
		}
		#endregion
		#region Handlers

		private void OnSupportCasePropertyChanged(Object sender, PropertyChangedEventArgs e)
		{
			this.OnPropertyChanged("");
		}
		#endregion
	}
}

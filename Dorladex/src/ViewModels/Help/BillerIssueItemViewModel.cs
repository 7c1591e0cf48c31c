/*
 * Wraps one biller issue as a list row, exposing its record name as Title and its summary as
 * single-line Details. It forwards the issue's RecordName and Summary changes as Title and Details
 * changes, and raises Logo when the loaded logo's Data changes. The logo is requested lazily on
 * first read. Disposing detaches both event subscriptions.
 */
using System;
using System.ComponentModel;
using Dorladex.Models;

namespace Dorladex.ViewModels.Help
{
	public class BillerIssueItemViewModel : ViewModel
	{
		#region Fields
		
		private readonly BillerIssue billerIssue;
		private Logo logo;
		private Boolean logoLoading;
		
		#endregion
		#region Constructors
		
		public BillerIssueItemViewModel(BillerIssue billerIssue)
			: base()
		{
			this.billerIssue = billerIssue;
			this.billerIssue.PropertyChanged += this.OnBillerIssuePropertyChanged;
		}
		#endregion
		#region Properties
		
		public BillerIssue BillerIssue
		{
			get { return this.billerIssue; }
		}
		
		public String Title
		{
			get { return this.billerIssue.RecordName; }
		}
		
		public String Details
		{
			get
			{
				// Replaces each CRLF pair with a space so a multi-line summary fits one line;
				// "a\r\nb" becomes "a b".
				return this.billerIssue.Summary.Replace("\r\n", " ");
			}
		}
		
		public Logo Logo
		{
			get
			{
				// The logo is fetched on first read only; logoLoading stops repeated reads from
				// starting more requests while one is pending, and nothing is requested after
				// disposal.
				if (this.logo == null && !this.logoLoading && !this.IsDisposed)
				{
					this.logoLoading = true;
					Client.LoadLogo
					(
						this.BillerIssue.RecordId,
						(logo) =>
						{
							this.logoLoading = false;
							this.Logo = logo;
						}
					);
				}
				
				return this.logo;
			}
			private set
			{
				// Moves the Data subscription from the old logo to the new one, so only the
				// current logo can raise Logo changes.
				if (this.logo != value)
				{
					if (this.logo != null)
					{
						this.logo.PropertyChanged -= this.OnLogoPropertyChanged;
					}
					
					this.logo = value;
					
					if (this.logo != null)
					{
						this.logo.PropertyChanged += this.OnLogoPropertyChanged;
					}
					
					this.OnPropertyChanged("Logo");
				}
			}
		}
		#endregion
		#region Methods

		protected override void OnDisposed()
		{
			// Setting Logo to null goes through the setter, which unsubscribes from the current
			// logo's events.
			this.Logo = null;
			
			this.billerIssue.PropertyChanged -= this.OnBillerIssuePropertyChanged;
			
			base.OnDisposed();
		}
		#endregion
		#region Handlers

		private void OnBillerIssuePropertyChanged(Object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "RecordName":
				{
					this.OnPropertyChanged("Title");
					break;
				}
				
				case "Summary":
				{
					this.OnPropertyChanged("Details");
					break;
				}
			}
		}

		private void OnLogoPropertyChanged(Object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "Data":
				{
					this.OnPropertyChanged("Logo");
					break;
				}
			}
		}
		#endregion
	}
}

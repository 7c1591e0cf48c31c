/*
 * Loads all billers and offers only those that are not archived and whose sync status is neither
 * Disabled nor AccountDisabled, preselecting the "InitialValue" id. Each item shows the display
 * name and a logo fetched on first read.
 */
using System.Linq;

using Dorladex.Models;

namespace Dorladex.ViewModels.Support
{
	public class ChooseSupportBillersViewModel : PickerViewModel<Biller>
	{
		protected override void OnInitialized()
		{
			IsBusy = true;

			Client.LoadBillers(error =>
			{
				IsBusy = false;

				if (IsDisposed)
					return;

				Values = Client.Billers.Where(b => !b.Archived && b.SyncStatus != SyncStatus.Disabled && b.SyncStatus != SyncStatus.AccountDisabled);

				var id = GetParameter("InitialValue");
				SelectBy(i => i.Value.Id == id);

				OnPropertyChanged("");
			});
		}

		protected override PickerItemViewModel<Biller> CreateItem(Biller biller)
		{
			return new ChooseSupportBillerViewModel(biller);
		}

		public class ChooseSupportBillerViewModel : PickerItemViewModel<Biller>
		{
			public ChooseSupportBillerViewModel(Biller biller)
				: base(biller)
			{
			}

			public string Title
			{
				get { return Value.DisplayName; }
			}

			public Logo Logo
			{
				get
				{
					// Disposed items start no load, and a pending request blocks further ones
					// until its callback clears logoLoading.
					if (logo == null && !logoLoading && !IsDisposed)
					{
						logoLoading = true;

						Client.LoadLogo(Value, logo =>
						{
							logoLoading = false;
							Logo = logo;
						});
					}

					return logo;
				}
				// Swaps the PropertyChanged handler from the old logo to the new one before
				// notifying.
				private set
				{
					if (logo != value)
					{
						if (logo != null)
							logo.PropertyChanged -= OnLogoPropertyChanged;

						logo = value;

						if (logo != null)
							logo.PropertyChanged += OnLogoPropertyChanged;

						OnPropertyChanged();
					}
				}
			}

			protected override void OnDisposed()
			{
				// Setting Logo to null unsubscribes from the current logo before base disposal.
				Logo = null;
				base.OnDisposed();
			}

			/// <summary>
			/// Only a change to the logo's Data raises "Logo", so the view redraws when image data
			/// arrives.
			/// </summary>
			void OnLogoPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
			{
				switch (e.PropertyName)
				{
				case "Data":
					OnPropertyChanged("Logo");
					break;
				}
			}

			Logo logo;
			bool logoLoading;
		}
	}
}

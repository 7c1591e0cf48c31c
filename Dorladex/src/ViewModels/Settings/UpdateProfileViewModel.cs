/*
 * Loads the stored profile into fields when initialized, lets bound views edit them with per-field
 * validation, and sends them all to Client.UpdateProfile through the update command. Every
 * property notification also raises CanSubmit, so the submit binding follows validation, busy and
 * disposal state. A "NameVerificationNeeded" error opens a follow-up for the name alone.
 * Confirming it resubmits with the name override set, and cancelling restores the stored name.
 * Success shows a toast and navigates back once the toast completes; any other error is shown in a
 * message box.
 */
using System;
using System.ComponentModel;
using Dorladex.Models;

namespace Dorladex.ViewModels.Settings
{
	/// <summary>
	/// Edits the user's profile and address; when the server asks for name verification it collects
	/// the name through a follow-up and retries.
	/// </summary>
	public class UpdateProfileViewModel : FollowUpCapableViewModel
	{
		public UpdateProfileViewModel()
		{
			cancelCommand = new Command(Cancel);
			chooseStateCommand = new Command(ChooseState);
			updateCommand = new Command<bool>(Update);
		}

		public int MaxNameLength
		{
			get
			{
				return User.MaxNameLength;
			}
		}

		public int MaxAddress1Length
		{
			get
			{
				return User.MaxAddress1Length;
			}
		}

		public int MaxAddress2Length
		{
			get
			{
				return User.MaxAddress2Length;
			}
		}

		public int MaxCityLength
		{
			get
			{
				return User.MaxCityLength;
			}
		}

		public int MaxZipCodeLength
		{
			get
			{
				return User.MaxZipCodeLength;
			}
		}

		public ICommand ChooseStateCommand
		{
			get
			{
				return chooseStateCommand;
			}
		}

		public ICommand UpdateCommand
		{
			get
			{
				return updateCommand;
			}
		}

		public ICommand CancelCommand
		{
			get
			{
				return cancelCommand;
			}
		}

		public string CancelCommandText
		{
			get
			{
				// A Cancel caption is shown only when opened from the pay-bill flow; null means no
				// caption.
				if (IsFromPayBill)
					return Resources.Strings.CommandCancel;
				return null;
			}
		}
		public string Description
		{
			get
			{
				// Description is null when no username is stored. Otherwise the username is passed
				// through PhoneNumber.ToDisplay and placed into either the pay-bill text or the
				// standard description text.
				string username = Client.Settings.Username;
				if (!String.IsNullOrEmpty(username))
				{
                    if (IsFromPayBill)
                        return String.Format(Resources.Strings.ChangePersonalDetailsPayBillDescription, Models.PhoneNumber.ToDisplay(username));
					return String.Format(Resources.Strings.ChangePersonalDetailsDescription, Models.PhoneNumber.ToDisplay(username));
				}
				return null;
			}
		}

		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				if (name != value)
				{
					name = value;

					// Validate receives the raw value. Unlike the email address in EmailViewModel,
					// nothing is trimmed here, so surrounding spaces reach both the validator and
					// UpdateProfile.
					Validate("Name", value, User.IsNameValid);

					OnPropertyChanged("Name");
				}
			}
		}

		public int BirthYear
		{
			get
			{
				return birthYear;
			}
			set
			{
				if (birthYear != value)
				{
					birthYear = value;

					// A birth year of 0 counts as unset, and CanSubmit rejects it whether or not
					// validation passes.
					Validate("BirthYear", value, User.IsBirthYearValid);

					OnPropertyChanged("BirthYear");
				}
			}
		}

		public string Address1
		{
			get
			{
				return address1;
			}
			set
			{
				if (address1 != value)
				{
					address1 = value;

					Validate("Address1", value, Account.IsAddress1Valid);

					OnPropertyChanged("Address1");
				}
			}
		}

		public string Address2
		{
			get
			{
				return address2;
			}
			set
			{
				if (address2 != value)
				{
					address2 = value;

					Validate("Address2", value, Account.IsAddress2Valid);

					OnPropertyChanged("Address2");
				}
			}
		}

		public string City
		{
			get
			{
				return city;
			}
			set
			{
				if (city != value)
				{
					city = value;

					Validate("City", value, Account.IsCityValid);

					OnPropertyChanged("City");
				}
			}
		}

		public State State
		{
			get
			{
				return state;
			}
			set
			{
				if (state != value)
				{
					// State has no validator. It is normally set from ChooseState's callback, and
					// CanSubmit checks only that it is non-null.
					state = value;

					OnPropertyChanged("State");
				}
			}
		}

		public string ZipCode
		{
			get
			{
				return zipCode;
			}
			set
			{
				if (zipCode != value)
				{
					zipCode = value;

					Validate("ZipCode", value, Account.IsZipCodeValid);

					OnPropertyChanged("ZipCode");
				}
			}
		}

		public string PreferredName
		{
			get
			{
				return preferredName;
			}
			set
			{
				if (preferredName != value)
				{
					preferredName = value;

					Validate("PreferredName", value, User.IsPreferredNameValid);

					OnPropertyChanged("PreferredName");
				}
			}
		}

		public bool CanSubmit
		{
			get
			{
				// State must be chosen and birth year non-zero; Address2 and PreferredName may
				// stay null.
				return (address1 != null && city != null && state != null && zipCode != null && name != null && birthYear != 0 && !HasErrors && !IsBusy && !IsDisposed);
			}
		}

		public bool IsFromPayBill
		{
			get
			{
				// Reads the "PayBill" navigation parameter.
				return GetParameterAsBoolean("PayBill");
			}
		}

		protected override void OnInitialized()
		{
			Profile profile = Client.Settings.Profile;
			// Fields are assigned directly, so stored values are not run through Validate until
			// the user edits them. The empty-name notification at the end refreshes every binding,
			// including CanSubmit.
			name = profile.Name;
			preferredName = profile.PreferredName;
			birthYear = profile.BirthYear;
			address1 = profile.Address1;
			address2 = profile.Address2;
			city = profile.City;
			zipCode = profile.ZipCode;

            // A null or empty stored state leaves the state unset, which keeps CanSubmit false
            // until one is chosen.
            if (!string.IsNullOrEmpty(profile.State))
            {
                state = State.FromAbbreviation(profile.State);
            }

			OnPropertyChanged("");
		}

		protected override void OnPropertyChanged(string propertyName)
		{
			base.OnPropertyChanged(propertyName);

			// CanSubmit reads nearly every field plus the busy and disposed flags, so it is
			// re-raised after any change.
			base.OnPropertyChanged("CanSubmit");
		}

		private void ChooseState()
		{
			// The current state is passed in as the preselection. The chosen value goes through
			// the State setter, which raises State and CanSubmit.
			Navigator.ChooseState(state, chosenState =>
			{
				State = chosenState;
			}, null);
		}

		/// <summary>
		/// The command path uses the default false; only the retry after name verification passes
		/// true.
		/// </summary>
		private void Update(bool overrideName = false)
		{
			IsBusy = true;

			// Update is reachable only while CanSubmit holds, so state is non-null here.
			Client.UpdateProfile(name: name, birthYear: birthYear, address1: address1, address2: address2, city: city, state: state.Abbreviation, zipCode: zipCode, preferredName: preferredName, overrideNameVerification: overrideName, callback: (error) =>
			{
				// IsBusy is cleared before the disposed check, so a view model disposed
				// mid-request is not left busy.
				IsBusy = false;

				if (IsDisposed)
					return;

				if (error == null)
				{
					Notifications.ShowNotificationToast(Resources.Strings.ProfileDetailsUpdatedTitle, Resources.Strings.ProfileDetailsUpdatedDescription, () =>
					{
						Navigator.Back();
					});
				}
				else
				{
					// Only this error code leads to the follow-up. For any other error the edits
					// stay in place and the screen stays open.
					if (error.Code == "NameVerificationNeeded")
					{
						// Set while the follow-up is open.
						IsOperationPending = true;

						// The follow-up asks only for the Name field.
						ProfileFields followUpFields = ProfileFields.Name;

						ShowProfileFollowUp(Resources.Strings.PayBillProfileTitle, Resources.Strings.ProfileNameVerification, Resources.Strings.CommandUpdate, Resources.Strings.CommandCancel, followUpFields, profile =>
						{
							// Assigning through the Name setter runs name validation on the
							// follow-up value before the retry.
							Name = profile.Name;

							IsOperationPending = false;

							// The retry waits 250 ms after the follow-up closes, then resubmits
							// with overrideName set so the server accepts the entered name.
							Defer(TimeSpan.FromMilliseconds(250), () =>
							{
								Update(overrideName: true);
							});
						}, () =>
						{
							// On cancel the name goes back to the stored profile value, dropping
							// the unverified edit.
							Profile currentProfile = Client.Settings.Profile;
							Name = currentProfile.Name;

							IsOperationPending = false;
						});
					}
					else
					{
						MessageBox.ShowError(error);
					}
				}
			});
		}

		private void Cancel()
		{
			// Nothing is written back to Client.Settings, so leaving here discards all edits.
			Navigator.Back();
		}

		private readonly ICommand chooseStateCommand;
		private readonly ICommand updateCommand;
		private readonly ICommand cancelCommand;
		private string name;
		private int birthYear;
		private string address1;
		private string address2;
		private string city;
		private State state;
		private string zipCode;
		private string preferredName;
	}
}

/*
 * Lets the user enter a new PIN and reports a display length for it. Save writes the PIN into
 * local settings and navigates back, while cancel only navigates back. Every property change also
 * raises CanSubmit, so the save command's state follows the typed text.
 */
using System;
using Dorladex.Models;
using Resources = Dorladex.Resources;

namespace Dorladex.ViewModels.Pin
{
	public class AddPinViewModel : ViewModel
	{
		private readonly ICommand cancelCommand;
		private readonly ICommand saveCommand;
		private string pin;

		public AddPinViewModel()
		{
			cancelCommand = new Command(Cancel);
			saveCommand = new Command(Save);
		}

		public int MaxPinLength
		{
			get { return 8; }
		}

		public string Pin
		{
			get { return pin; }
			set
			{
				if (pin != value)
				{
					pin = value;
					OnPropertyChanged("Pin");
					OnPropertyChanged("PinLength");
				}
			}
		}

		public int PinLength
		{
			// Runs one ahead of the typed length until the maximum is reached: with 3 characters
			// typed it returns 4, with 8 it stays at 8. It reads pin.Length, so it depends on
			// OnInitialized having set pin to an empty string.
			get { return (pin.Length == MaxPinLength) ? MaxPinLength : (pin.Length + 1); }
		}

		public bool CanSubmit
		{
			get { return !String.IsNullOrEmpty(pin) && !IsDisposed; }
		}

		public ICommand CancelCommand
		{
			get { return cancelCommand; }
		}

		public ICommand SaveCommand
		{
			get { return saveCommand; }
		}

		protected override void OnInitialized()
		{
			// Assigned to the field rather than through Pin, so no change notifications are raised
			// here.
			pin = String.Empty;
			base.OnInitialized();
		}

		protected override void OnPropertyChanged(string propertyName)
		{
			base.OnPropertyChanged(propertyName);
			// Raised after every notification, including Pin and PinLength, so bindings to
			// CanSubmit re-evaluate whenever the PIN changes.
			base.OnPropertyChanged("CanSubmit");
		}

		private void Cancel()
		{
			Navigator.Back();
		}

		private void Save()
		{
			Client.UpdateLocalSettings(
				null, null, null, null, null, null, null, null, null, null, null, null, null, null,
				null, null, null, null, null, null, null, null, null, null, null, null, null, null,
				null, null, null, null, null, pin, 0, DateTime.UtcNow,
				null, null, null, null, null, null, null, null, null, default(PinTimeout),
				null, null, null, null, null, null, null, null, null, null, null, null, null, null,
				null, null, null, null, null, null, null, null, null, null, null, null, null, null);

			Navigator.Back();
		}
	}
}

/*
 * A bindable wrapper around MBPinInput, where each property reads and writes the view and raises a
 * property-changed notification under its own name when the value differs. The four Binding
 * properties attach a binding to this control under a target path. The view's PinChanged event is
 * re-raised as a Pin change, so digits typed on the keypad are reported to listeners. Biometrics
 * clicks run BiometricsCommand. The view handlers are wired in the constructor and removed,
 * together with all bindings, on dispose.
 */
using System;
using Dorladex.Data;
using Dorladex.Resources;

namespace Dorladex.Controls {
	internal class PinInput : Control<MBPinInput> {
		
		private Binding pinLengthBinding;
		private Binding pinBinding;
		private Binding isPinInvalidBinding;
		private Binding isBiometricsEnabledBinding;
		/// <summary>
		/// Executed with a null parameter on each biometrics tap; while it is null, taps do
		/// nothing.
		/// </summary>
		private ICommand biometricsCommand;

		public PinInput () : base (new MBPinInput ())
		{
			InitializeTheme ();
		}

		public MBColor DotBorderColor {
			get { return View.DotBorderColor; }
			set {
				if (value != View.DotBorderColor) {
					View.DotBorderColor = value;
					OnPropertyChanged ("DotBorderColor");
				}
			}
		}
		
		public MBColor DotFillColor {
			get { return View.DotFillColor; }
			set {
				if (value != View.DotFillColor) {
					View.DotFillColor = value;
					OnPropertyChanged ("DotFillColor");
				}
			}
		}
		
		public MBColor ButtonBackgroundPressColor {
			get { return View.ButtonBackgroundPressColor; }
			set {
				if (value != View.ButtonBackgroundPressColor) {
					View.ButtonBackgroundPressColor = value;
					OnPropertyChanged ("ButtonBackgroundPressColor");
				}
			}
		}
		
		public MBColor ButtonBorderColor {
			get { return View.ButtonBorderColor; }
			set {
				if (value != View.ButtonBorderColor) {
					View.ButtonBorderColor = value;
					OnPropertyChanged ("ButtonBorderColor");
				}
			}
		}
		
		public MBColor ButtonTextColor {
			get { return View.ButtonTextColor; }
			set {
				if (value != View.ButtonTextColor) {
					View.ButtonTextColor = value;
					OnPropertyChanged ("ButtonTextColor");
				}
			}
		}
		
		public int PinLength {
			get { return View.PinLength; }
			set { 
				if (value != View.PinLength) {
					View.PinLength = value;
					OnPropertyChanged ("PinLength");
				} 
			}
		}

		/// <summary>
		/// Setting a binding disposes the previous one, points the new one at this control's
		/// PinLength and calls UpdateTarget so the current source value is applied right away;
		/// setting null just detaches.
		/// </summary>
		public Binding PinLengthBinding {
			get { return pinLengthBinding; }
			set { 
				if (value != pinLengthBinding) {
					if (pinLengthBinding != null) {
						pinLengthBinding.Dispose ();
					}
				
					pinLengthBinding = value;
				
					if (pinLengthBinding != null) {
						pinLengthBinding.Target = this;
						pinLengthBinding.TargetPath = "PinLength";
						pinLengthBinding.UpdateTarget ();
					}
				
					OnPropertyChanged ("PinLengthBinding");
				}
			}
		}
		
		/// <summary>
		/// Pin changes made by button taps do not pass through this setter, so OnPinChanged reports
		/// them instead.
		/// </summary>
		public string Pin {
			get { return View.Pin; }
			set { 
				if (value != View.Pin) {
					View.Pin = value;
					OnPropertyChanged ("Pin");
				} 
			}
		}
		
		public Binding PinBinding {
			get { return pinBinding; }
			set { 
				if (value != pinBinding) {
					if (pinBinding != null) {
						pinBinding.Dispose ();
					}
				
					pinBinding = value;
				
					if (pinBinding != null) {
						pinBinding.Target = this;
						pinBinding.TargetPath = "Pin";
						pinBinding.UpdateTarget ();
					}
				
					OnPropertyChanged ("PinBinding");
				}
			}
		}
		
		public bool IsPinInvalid {
			get { return View.IsPinInvalid; }
			set { 
				if (value != View.IsPinInvalid) {
					View.IsPinInvalid = value;
					OnPropertyChanged ("IsPinInvalid");
				}
			}
		}
		
		public Binding IsPinInvalidBinding {
			get { return isPinInvalidBinding; }
			set { 
				if (value != isPinInvalidBinding) {
					if (isPinInvalidBinding != null) {
						isPinInvalidBinding.Dispose ();
					}
				
					isPinInvalidBinding = value;
				
					if (isPinInvalidBinding != null) {
						isPinInvalidBinding.Target = this;
						isPinInvalidBinding.TargetPath = "IsPinInvalid";
						isPinInvalidBinding.UpdateTarget ();
					}
				
					OnPropertyChanged ("IsPinInvalidBinding");
				}
			}
		}

		/// <summary>
		/// The same pattern as the other forwarding properties: it notifies only on a real change,
		/// so a repeated value raises nothing.
		/// </summary>
		public bool IsBiometricsEnabled {
			get { return View.IsBiometricsEnabled; }
			set {
				if (View.IsBiometricsEnabled != value) {
					View.IsBiometricsEnabled = value;
					OnPropertyChanged ("IsBiometricsEnabled");
				}
			}
		}
		
		/// <summary>
		/// Follows the same dispose, retarget and UpdateTarget steps as the other binding setters,
		/// here for IsBiometricsEnabled.
		/// </summary>
		public Binding IsBiometricsEnabledBinding {
			get { return isBiometricsEnabledBinding; }
			set { 
				if (isBiometricsEnabledBinding != value) {
					if (isBiometricsEnabledBinding != null) {
						isBiometricsEnabledBinding.Dispose ();
					}
				
					isBiometricsEnabledBinding = value;
				
					if (isBiometricsEnabledBinding != null) {
						isBiometricsEnabledBinding.Target = this;
						isBiometricsEnabledBinding.TargetPath = "IsBiometricsEnabled";
						isBiometricsEnabledBinding.UpdateTarget ();
					}
				
					OnPropertyChanged ("IsBiometricsEnabledBinding");
				}
			}
		}
		
		public ICommand BiometricsCommand {
			get { return biometricsCommand; }
			set { 
				if (biometricsCommand != value) {
					biometricsCommand = value;
					OnPropertyChanged ("BiometricsCommand");
				}
			}
		}

		protected override void OnDisposed ()
		{
			// Removing a newly created delegate works because delegates compare equal by target
			// and method.
			View.BiometricsClicked -= new EventHandler (OnBiometricsClicked);
			View.PinChanged -= new EventHandler (OnPinChanged);
			
			// Setting each binding to null disposes it through its own setter.
			IsPinInvalidBinding = null;
			IsBiometricsEnabledBinding = null;
			PinBinding = null;
			PinLengthBinding = null;
			
			base.OnDisposed ();
		}
		
		private void OnPinChanged (object sender, EventArgs e)
		{
			// Only a notification is raised; the new value is read back from the view through the
			// Pin getter.
			OnPropertyChanged ("Pin");
		}
		
		private void OnBiometricsClicked (object sender, EventArgs e)
		{
			// Reading the field once means the command that is checked is the same one that is
			// executed.
			var command = biometricsCommand;
			
			if (command != null) {
				command.Execute (null);
			}
		}

		private void InitializeTheme ()
		{
			// These handlers are wired once at construction and removed in OnDisposed.
			View.PinChanged += new EventHandler (OnPinChanged);
			View.BiometricsClicked += new EventHandler (OnBiometricsClicked);
		}
	}
}

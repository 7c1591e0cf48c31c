/*
 * Adapts an MBFormButton view into a bindable control. Most properties read and write the view
 * directly and raise a property-change notification after writing. Each bindable property has a
 * companion Binding property that replaces and disposes the previous binding and aims the new one
 * at this control. The constructor subscribes to the view's Clicked and PressChanged events. A
 * click passes through a one-second filter before running Command with CommandParameter, and a
 * press change is re-raised as a change of IsPressed. When validation is on, errors from the text
 * binding become the view's error text.
 */
namespace Dorladex.Controls
{
	using System;
	using Android.Views;
	using Dorladex.Data;

	/// <summary>
	/// The view is created once in the constructor and handed to the base class, which exposes it
	/// as View. Most properties keep no copy of their own, so reading one returns what the view
	/// currently holds. The exceptions are IsValidationEnabled, Command, CommandParameter and the
	/// binding fields, which live in this class.
	/// </summary>
	internal class FormButton : Control<MBFormButton>
	{
		/// <summary>
		/// MinValue means no click has been accepted yet. After the first accepted click, this
		/// holds the local time of the most recent accepted click. Only OnClicked writes it.
		/// </summary>
		DateTime clickTime = DateTime.MinValue;

		/// <summary>
		/// A null binding field means that property is not bound. These fields are written only by
		/// their own property setters, never directly by other members.
		/// </summary>
		Binding imageBinding;
		Binding imageColorBinding;
		Binding imagePressColorBinding;
		/// <summary>
		/// Typed as BindingBase, so only these members are used on it here: Target, TargetPath,
		/// NotifyOnValidationError, ValidationError, UpdateTarget and Dispose.
		/// </summary>
		BindingBase textBinding;
		Binding textColorBinding;
		Binding textPressColorBinding;

		/// <summary>
		/// The base constructor runs before the expression body, so View already refers to the new
		/// MBFormButton when InitializeTheme subscribes to its events.
		/// </summary>
		public FormButton() : base(new MBFormButton()) => InitializeTheme();

		#region Properties
		/// <summary>
		/// Read-only and driven by the view. Changes come through OnPressChanged.
		/// </summary>
		public bool IsPressed => this.View.IsPressed;

		/// <summary>
		/// A pass-through to the view. This class never reads the flag back after storing it.
		/// </summary>
		public bool IsKeyboardHiddenOnClick {
			get => this.View.IsKeyboardHiddenOnClick;
			set {
				// Compares against the view's value rather than a field, so no notification is
				// raised when the view already holds the requested value.
				if (this.View.IsKeyboardHiddenOnClick != value) {
					this.View.IsKeyboardHiddenOnClick = value;
					OnPropertyChanged(nameof(IsKeyboardHiddenOnClick));
				}
			}
		}

		/// <summary>
		/// Defaults to false. A text binding attached while this is false gets no validation
		/// handler until IsValidationEnabled is set to true.
		/// </summary>
		bool isValidationEnabled;
		#region public bool IsValidationEnabled
		public bool IsValidationEnabled {
			get => this.isValidationEnabled;
			set {
				// Compares against the field, so assigning the current value again leaves the text
				// binding's validation wiring and notifications untouched.
				if (this.isValidationEnabled != value) {
					this.isValidationEnabled = value;

					// Validation is wired on the text binding only. Turning it on before a binding
					// exists works too, because the TextBinding setter checks this flag when a
					// binding is attached.
					if (this.textBinding != null) {
						// Example: with a text binding attached, setting true and then false
						// leaves the binding with NotifyOnValidationError false and no handler,
						// the same state as before both calls.
						if (this.isValidationEnabled) {
							this.textBinding.NotifyOnValidationError = true;
							// Attaching happens only when the flag actually changes, so the
							// handler is never attached twice to the same binding.
							this.textBinding.ValidationError += OnTextValidationError;
						} else {
							this.textBinding.NotifyOnValidationError = false;
							this.textBinding.ValidationError -= OnTextValidationError;
						}
					}

					// Raised after the text binding has been rewired, so a listener that reacts to
					// the change sees the new validation state already in effect.
					OnPropertyChanged(nameof(IsValidationEnabled));
				}
			}
		}
		#endregion
		#region MBColor BackgroundColor
		/// <summary>
		/// Overrides the base member so the colour goes to the wrapped view. The change check reads
		/// through this property's own getter, which asks the view, so it compares with what the
		/// view holds rather than a cached value.
		/// </summary>
		public override MBColor BackgroundColor {
			get => this.View.BackgroundColor;
			set {
				if (value != this.BackgroundColor) {
					this.View.BackgroundColor = value;
					OnPropertyChanged(nameof(BackgroundColor));
				}
			}
		}
		#endregion
		#region MBColor BackgroundPressColor
		/// <summary>
		/// Unlike BackgroundColor, which has no binding property in this class, the press colour
		/// can be driven by BackgroundPressColorBinding below.
		/// </summary>
		public MBColor BackgroundPressColor {
			get => this.View.BackgroundPressColor;
			set {
				if (value != this.BackgroundPressColor) {
					this.View.BackgroundPressColor = value;
					OnPropertyChanged(nameof(BackgroundPressColor));
				}
			}
		}
		#endregion
		#region Binding BackgroundPressColorBinding { get; set; }
		Binding backgroundPressColorBinding;
		public Binding BackgroundPressColorBinding {
			get => this.backgroundPressColorBinding;
			set {
				// An assignment equal to the current binding is ignored, so reassigning the same
				// instance neither disposes it nor pulls its value again.
				if (value != this.backgroundPressColorBinding) {
					// Every binding setter follows the same order: dispose the old binding, store
					// the new one, point it at this control and the named property, then push the
					// current source value in with UpdateTarget. The target has to be set before
					// UpdateTarget, or the first value has nowhere to go. Setting null only
					// disposes the old binding.
					this.backgroundPressColorBinding?.Dispose();
					this.backgroundPressColorBinding = value;

					// A null value stops here. After clearing, BackgroundPressColor keeps whatever
					// value the last binding pushed, because nothing resets the property itself.
					if (this.backgroundPressColorBinding != null) {
						this.backgroundPressColorBinding.Target = this;
						this.backgroundPressColorBinding.TargetPath = nameof(BackgroundPressColor);
						// Pulls the current source value in right away, so the property is correct
						// before any source change happens.
						this.backgroundPressColorBinding.UpdateTarget();
					}

					// Raised last, after the new binding has already pushed its first value into
					// the property.
					OnPropertyChanged(nameof(BackgroundPressColorBinding));
				}
			}
		}
		#endregion
		#region MBImage AdornerImage { get; set; }
		public MBImage AdornerImage {
			get => this.View.AdornerImage;
			set {
				// Images are compared with the two-argument MBImage.Equals rather than the !=
				// operator. A new image instance that counts as equal is therefore not written to
				// the view and raises no notification.
				if (!MBImage.Equals(this.View.AdornerImage, value)) {
					this.View.AdornerImage = value;
					OnPropertyChanged(nameof(AdornerImage));
				}
			}
		}
		#endregion
		#region MBColor AdornerColor { get; set; }
		public MBColor AdornerColor {
			get => this.View.AdornerColor;
			set {
				// AdornerColor is checked with != while AdornerImage uses MBImage.Equals. Both
				// compare against the view's current value, not against a field of this class.
				if (value != View.AdornerColor) {
					this.View.AdornerColor = value;
					OnPropertyChanged(nameof(AdornerColor));
				}
			}
		}
		#endregion
		Binding adornerColorBinding;
		public Binding AdornerColorBinding {
			get => adornerColorBinding;
			set {
				if (value != adornerColorBinding) {
					// This setter, and those for IsAdornerVisible, Sound, TextColor and IsEnabled,
					// raise no change notification for the binding property itself.
					adornerColorBinding?.Dispose();
					adornerColorBinding = value;

					if (adornerColorBinding != null) {
						adornerColorBinding.Target = this;
						adornerColorBinding.TargetPath = nameof(AdornerColor);
						adornerColorBinding.UpdateTarget();
					}
				}
			}
		}
		#region MBColor AdornerPressColor { get; set; }
		public MBColor AdornerPressColor {
			get => View.AdornerPressColor;
			set {
				if (value != View.AdornerPressColor) {
					View.AdornerPressColor = value;
					OnPropertyChanged(nameof(AdornerPressColor));
				}
			}
		}
        #endregion
        Binding adornerPressColorBinding;
        public Binding AdornerPressColorBinding {
			get => adornerPressColorBinding;
			set {
				if (adornerPressColorBinding != value) {
					adornerPressColorBinding?.Dispose();
					adornerPressColorBinding = value;

					if (adornerPressColorBinding != null) {
						adornerPressColorBinding.Target = this;
						adornerPressColorBinding.TargetPath = nameof(AdornerPressColor);
						adornerPressColorBinding.UpdateTarget();
					}

					OnPropertyChanged(nameof(AdornerPressColorBinding));
				}
			}
		}
		#region bool IsAdornerVisible { get; set; }
		public bool IsAdornerVisible {
			get => this.View.IsAdornerVisible;
			set {
				// Like each bool setter here that is backed by the view, this writes and notifies
				// only when the view's current value differs.
				if (value != View.IsAdornerVisible) {
					this.View.IsAdornerVisible = value;
					OnPropertyChanged(nameof(IsAdornerVisible));
				}
			}
		}
		#endregion
		Binding isAdornerVisibleBinding;
		public Binding IsAdornerVisibleBinding {
			get => isAdornerVisibleBinding;
			set {
				if (isAdornerVisibleBinding != value) {
					isAdornerVisibleBinding?.Dispose();
					isAdornerVisibleBinding = value;

					if (isAdornerVisibleBinding != null) {
						isAdornerVisibleBinding.Target = this;
						isAdornerVisibleBinding.TargetPath = nameof(IsAdornerVisible);
						isAdornerVisibleBinding.UpdateTarget();
					}
				}
			}
		}
		#region MBColor BorderColor { get; set; }
		public MBColor BorderColor {
			get => View.BorderColor;
			set {
				if (value != this.View.BorderColor) {
					this.View.BorderColor = value;
					OnPropertyChanged(nameof(BorderColor));
				}
			}
		}
        #endregion
        Binding borderColorBinding;
        public Binding BorderColorBinding {
			get => borderColorBinding;
			set {
				if (borderColorBinding != value) {
					borderColorBinding?.Dispose();
					borderColorBinding = value;

					if (borderColorBinding != null) {
						borderColorBinding.Target = this;
						borderColorBinding.TargetPath = nameof(BorderColor);
						borderColorBinding.UpdateTarget();
					}

					OnPropertyChanged(nameof(BorderColorBinding));
				}
			}
		}
		#region MBColor BorderPressColor { get; set; }
		/// <summary>
		/// Unlike BorderColor and BorderFocusColor, this colour has no companion binding, so it
		/// changes only by direct assignment.
		/// </summary>
		public MBColor BorderPressColor {
			get => this.View.BorderPressColor;
			set {
				if (value != View.BorderPressColor) {
					this.View.BorderPressColor = value;
					OnPropertyChanged(nameof(BorderPressColor));
				}
			}
		}
		#endregion
		#region MBColor BorderFocusColor { get; set; }
		public MBColor BorderFocusColor {
			get => this.View.BorderFocusColor;
			set {
				// BorderFocusColor uses MBColor.Equals, while BorderColor and BorderPressColor use
				// the != operator, so the three do not share one definition of "unchanged".
				if (!MBColor.Equals(this.View.BorderFocusColor, value)) {
					this.View.BorderFocusColor = value;
					OnPropertyChanged(nameof(BorderFocusColor));
				}
			}
		}
        #endregion
        Binding borderFocusColorBinding;
        public Binding BorderFocusColorBinding {
			get => borderFocusColorBinding;
			set {
				if (borderFocusColorBinding != value) {
					borderFocusColorBinding?.Dispose();
					borderFocusColorBinding = value;

					if (borderFocusColorBinding != null) {
						borderFocusColorBinding.Target = this;
						borderFocusColorBinding.TargetPath = nameof(BorderFocusColor);
						borderFocusColorBinding.UpdateTarget();
					}

					OnPropertyChanged(nameof(BorderFocusColorBinding));
				}
			}
		}
		#region MBFormBorderStyle BorderStyle { get; set; }
		public MBFormBorderStyle BorderStyle {
			get => this.View.BorderStyle;
			set {
				// Assigning the style the view already holds does nothing and raises no
				// notification.
				if (this.View.BorderStyle != value) {
					this.View.BorderStyle = value;
					OnPropertyChanged(nameof(BorderStyle));
				}
			}
		}
		#endregion
		Binding borderStyleBinding;
		public Binding BorderStyleBinding {
			get => borderStyleBinding;
			set {
				if (borderStyleBinding != value) {
					borderStyleBinding?.Dispose();
					borderStyleBinding = value;

					if (borderStyleBinding != null) {
						borderStyleBinding.Target = this;
						borderStyleBinding.TargetPath = nameof(BorderStyle);
						borderStyleBinding.UpdateTarget();
					}

					OnPropertyChanged(nameof(BorderStyleBinding));
				}
			}
		}
		#region MBThickness BorderThickness { get; set; }
		/// <summary>
		/// Thickness setters skip the equality check, so every assignment notifies even when the
		/// value is unchanged.
		/// </summary>
		public MBThickness BorderThickness {
			get => this.View.BorderThickness;
			set {
				// No BorderThicknessBinding exists, so this value can only be set by direct
				// assignment.
				this.View.BorderThickness = value;
				OnPropertyChanged(nameof(BorderThickness));
			}
		}
		#endregion
		#region MBFont Font { get; set; }
		/// <summary>
		/// Font has no companion binding property, while SubtitleFont does.
		/// </summary>
		public MBFont Font {
			get => this.View.Font; set {
				if (value != this.View.Font) {
					this.View.Font = value;
					OnPropertyChanged(nameof(Font));
				}
			}
		}
		#endregion
		#region MBSound Sound { get; set; }
		public MBSound Sound {
			get => this.View.Sound;
			set {
				// The value is only stored on the view and read back through the getter. No other
				// member of this class, OnClicked included, reads Sound.
				if (this.View.Sound != value) {
					this.View.Sound = value;
					OnPropertyChanged(nameof(Sound));
				}
			}
		}
		#endregion
		Binding soundBinding;
		public Binding SoundBinding {
			get => soundBinding;
			set {
				if (soundBinding != value) {
					soundBinding?.Dispose();
					soundBinding = value;

					if (soundBinding != null) {
						soundBinding.Target = this;
						soundBinding.TargetPath = nameof(Sound);
						soundBinding.UpdateTarget();
					}
				}
			}
		}
		#region MBThickness Padding { get; set; }
		public MBThickness Padding {
			get => View.Padding;
			set {
				// Like BorderThickness, Padding has no binding property and is set only by direct
				// assignment.
				this.View.Padding = value;
				OnPropertyChanged(nameof(Padding));
			}
		}
        #endregion
        #region MBImage Image { get; set; }
        public MBImage Image {
			get => View.Image;
			set {
				// A value that MBImage.Equals reports as equal to the current image is not sent to
				// the view again.
				if (!MBImage.Equals(this.View.Image, value)) {
					this.View.Image = value;
					OnPropertyChanged(nameof(Image));
				}
			}
		}
        #endregion
        #region Binding ImageBinding { get; set; }
        public Binding ImageBinding {
			get => imageBinding;
			set {
				if (imageBinding != value) {
					imageBinding?.Dispose();
					imageBinding = value;

					if (imageBinding != null) {
						imageBinding.Target = this;
						imageBinding.TargetPath = nameof(Image);
						imageBinding.UpdateTarget();
					}

					OnPropertyChanged(nameof(ImageBinding));
				}
			}
		}
		#endregion
		#region MBColor ImageColor { get; set; }
		public MBColor ImageColor {
			get => this.View.ImageColor;
			set {
				// The image colours are compared with MBColor.Equals, matching the placeholder,
				// subtitle and error colours.
				if (!MBColor.Equals(this.View.ImageColor, value)) {
					this.View.ImageColor = value;
					OnPropertyChanged(nameof(ImageColor));
				}
			}
		}
		#endregion
		#region Binding ImageColorBinding { get; set; }
		public Binding ImageColorBinding {
			get => imageColorBinding;
			set {
				if (imageColorBinding != value) {
					imageColorBinding?.Dispose();
					imageColorBinding = value;

					if (imageColorBinding != null) {
						imageColorBinding.Target = this;
						imageColorBinding.TargetPath = nameof(ImageColor);
						imageColorBinding.UpdateTarget();
					}

					OnPropertyChanged(nameof(ImageColorBinding));
				}
			}
		}
		#endregion
		#region MBColor ImagePressColor { get; set; }
		public MBColor ImagePressColor {
			get => View.ImagePressColor;
			set {
				if (!MBColor.Equals(this.View.ImagePressColor, value)) {
					this.View.ImagePressColor = value;
					OnPropertyChanged(nameof(ImagePressColor));
				}
			}
		}
		#endregion
		#region Binding ImagePressColorBinding { get; set; }
		public Binding ImagePressColorBinding {
			get => imagePressColorBinding;
			set {
				if (imagePressColorBinding != value) {
					imagePressColorBinding?.Dispose();
					imagePressColorBinding = value;

					if (imagePressColorBinding != null) {
						imagePressColorBinding.Target = this;
						imagePressColorBinding.TargetPath = nameof(ImagePressColor);
						imagePressColorBinding.UpdateTarget();
					}

					OnPropertyChanged(nameof(ImagePressColorBinding));
				}
			}
		}
		#endregion
		#region string Text { get; set; }
		public string Text {
			get => this.View.Text;
			set {
				if (this.View.Text != value) {
					// A null value is stored as an empty string. Because the comparison above is
					// against the raw value, assigning null again to an empty field passes the
					// check and raises a change notification each time.
					this.View.Text = value ?? String.Empty;
					// Raised after the view has the new text, so a listener reading Text in
					// response sees the stored string.
					OnPropertyChanged(nameof(Text));
				}
			}
		}
		#endregion
		#region BindingBase TextBinding { get; set; }
		/// <summary>
		/// This is a BindingBase rather than a Binding so that other binding kinds can drive the
		/// text. It is also the only binding setter that detaches the validation handler before
		/// disposing, so the old binding no longer calls back into this control.
		/// </summary>
		public BindingBase TextBinding {
			get => this.textBinding;
			set {
				// Unlike most binding setters here, this one raises no change notification for
				// TextBinding itself.
				if (value != this.TextBinding) {
					// The handler is removed whether or not validation was on. Removing a delegate
					// that was never added leaves the event unchanged, so this is harmless when
					// validation was off.
					if (textBinding != null) {
						this.textBinding.ValidationError -= this.OnTextValidationError;
						this.textBinding.Dispose();
					}
					this.textBinding = value;

					if (value != null) {
						this.textBinding.Target = this;
						this.textBinding.TargetPath = nameof(Text);

						// Validation is wired before UpdateTarget, so any error raised by the
						// first value transfer already reaches the field.
						if (this.isValidationEnabled) {
							this.textBinding.NotifyOnValidationError = true;
							this.textBinding.ValidationError += this.OnTextValidationError;
						}

						this.textBinding.UpdateTarget();
					}
				}
			}
		}
		#endregion
		#region MBColor TextColor { get; set; }
		public MBColor TextColor {
			get => View.TextColor;
			set {
				// TextColor and TextPressColor use the != operator, while the subtitle and error
				// colours use MBColor.Equals.
				if (value != this.View.TextColor) {
					this.View.TextColor = value;

					OnPropertyChanged(nameof(TextColor));
				}
			}
		}
		#endregion
		#region Binding TextColorBinding { get; set; }
		public Binding TextColorBinding {
			get => textColorBinding;
			set {
				if (value != textColorBinding) {
					textColorBinding?.Dispose();
					textColorBinding = value;

					if (textColorBinding != null) {
						textColorBinding.Target = this;
						textColorBinding.TargetPath = nameof(TextColor);
						textColorBinding.UpdateTarget();
					}
				}
			}
		}
		#endregion
		#region MBColor TextPressColor { get; set; }
		public MBColor TextPressColor {
			get => this.View.TextPressColor;
			set {
				if (value != this.View.TextPressColor) {
					this.View.TextPressColor = value;
					OnPropertyChanged(nameof(TextPressColor));
				}
			}
		}
		#endregion
		#region Binding TextPressColorBinding { get; set; }
		public Binding TextPressColorBinding {
			get => textPressColorBinding;
			set {
				if (textPressColorBinding != value) {
					textPressColorBinding?.Dispose();
					textPressColorBinding = value;

					if (textPressColorBinding != null) {
						textPressColorBinding.Target = this;
						textPressColorBinding.TargetPath = nameof(TextPressColor);
						textPressColorBinding.UpdateTarget();
					}

					OnPropertyChanged(nameof(TextPressColorBinding));
				}
			}
		}
		#endregion

		#region ICommand Command
		/// <summary>
		/// Written by the Command setter, which CommandBinding targets, and cleared in OnDisposed.
		/// OnClicked reads it each time a click is accepted.
		/// </summary>
		ICommand command;
		/// <summary>
		/// The command and its parameter are plain fields that raise no notification, so a binding
		/// can write to them but nothing observes the change.
		/// </summary>
		public ICommand Command {
			get => command;
			set {
				// There is no change check, so every write, including one made through
				// CommandBinding, replaces the field outright.
				command = value;
			}
		}
		#endregion

		#region Binding CommandBinding { get; set; }
		Binding commandBinding;
		public Binding CommandBinding {
			get => this.commandBinding;
			set {
				if (value != this.commandBinding) {
					this.commandBinding?.Dispose();
					this.commandBinding = value;

					if (this.commandBinding != null) {
						this.commandBinding.Target = this;
						this.commandBinding.TargetPath = nameof(Command);
						// Pulls the source's current command into Command at once, so a click that
						// arrives right after binding already has a command to run.
						this.commandBinding.UpdateTarget();
					}

					OnPropertyChanged(nameof(CommandBinding));
				}
			}
		}
		#endregion
		#region object CommandParameter { get; set; }
		/// <summary>
		/// Read only when a click is accepted, so the value passed to Execute is whatever is stored
		/// at that moment. It has no binding property and OnDisposed does not clear it.
		/// </summary>
		object commandParameter;
		public object CommandParameter {
			get => this.commandParameter;
			set {
				this.commandParameter = value;
			}
		}
        #endregion
        #region bool IsGrayedOutWhenDisabled { get; set; }
        public bool IsGrayedOutWhenDisabled {
			get => this.View.IsGrayedOutWhenDisabled;
			set {
				// The flag is only stored on the view. This class does not use it when handling a
				// click.
				if (value != this.View.IsGrayedOutWhenDisabled) {
					this.View.IsGrayedOutWhenDisabled = value;
					OnPropertyChanged(nameof(IsGrayedOutWhenDisabled));
				}
			}
		}
		#endregion
		#region bool IsEnabled { get; set; }
		public bool IsEnabled {
			get => this.View.IsEnabled;
			set {
				// Writes only to the view. This class keeps no enabled state of its own, and
				// OnClicked does not read IsEnabled.
				if (this.View.IsEnabled != value) {
					this.View.IsEnabled = value;
					OnPropertyChanged(nameof(IsEnabled));
				}
			}
		}
        #endregion
        Binding isEnabledBinding;
        public Binding IsEnabledBinding {
			get => isEnabledBinding;
			set {
				if (isEnabledBinding != value) {
					isEnabledBinding?.Dispose();
					isEnabledBinding = value;

					if (isEnabledBinding != null) {
						isEnabledBinding.Target = this;
						isEnabledBinding.TargetPath = nameof(IsEnabled);
						isEnabledBinding.UpdateTarget();
					}
				}
			}
		}
		#region string PlaceholderText { get; set; }
		public string PlaceholderText {
			get => this.View.PlaceholderText;
			set {
				// Uses string !=, which compares contents, so an equal string in a different
				// instance counts as unchanged. Unlike Text, a null value is passed to the view as
				// it is.
				if (value != this.View.PlaceholderText) {
					this.View.PlaceholderText = value;
					OnPropertyChanged(nameof(PlaceholderText));
				}
			}
		}
		#endregion
		#region Binding PlaceholderTextBinding { get; set; }
		Binding placeholderTextBinding;
		public Binding PlaceholderTextBinding {
			get => placeholderTextBinding;
			set {
				if (value != this.placeholderTextBinding) {
					this.placeholderTextBinding?.Dispose();
					this.placeholderTextBinding = value;

					if (this.placeholderTextBinding != null) {
						this.placeholderTextBinding.Target = this;
						this.placeholderTextBinding.TargetPath = nameof(PlaceholderText);
						this.placeholderTextBinding.UpdateTarget();
					}

					OnPropertyChanged(nameof(PlaceholderTextBinding));
				}
			}
		}
		#endregion
		#region MBColor PlaceholderTextColor { get; set; }
		public MBColor PlaceholderTextColor {
			get => this.View.PlaceholderTextColor;
			set {
				// Compared with MBColor.Equals against the view's current placeholder colour.
				if (!MBColor.Equals(this.View.PlaceholderTextColor, value)) {
					this.View.PlaceholderTextColor = value;
					OnPropertyChanged(nameof(PlaceholderTextColor));
				}
			}
		}
		#endregion
		#region Binding PlaceholderTextColorBinding { get; set; }
		Binding placeholderTextColorBinding;
		public Binding PlaceholderTextColorBinding {
			get => this.placeholderTextColorBinding;
			set {
				if (value != this.placeholderTextColorBinding) {
					this.placeholderTextColorBinding?.Dispose();
					this.placeholderTextColorBinding = value;

					if (this.placeholderTextColorBinding != null) {
						this.placeholderTextColorBinding.Target = this;
						this.placeholderTextColorBinding.TargetPath = nameof(PlaceholderTextColor);
						this.placeholderTextColorBinding.UpdateTarget();
					}

					OnPropertyChanged(nameof(PlaceholderTextColorBinding));
				}
			}
		}
		#endregion
		#region MBTextFlow PlaceholderTextFlow
		public MBTextFlow PlaceholderTextFlow {
			get => this.View.PlaceholderTextFlow;
			set {
				// A text flow equal to the view's current one is not sent again and raises no
				// notification.
				if (this.View.PlaceholderTextFlow != value) {
					this.View.PlaceholderTextFlow = value;
					OnPropertyChanged(nameof(PlaceholderTextFlow));
				}
			}
		}
        #endregion
        #region Binding PlaceholderTextFlowBinding { get; set; }
        Binding placeholderTextFlowBinding;
		public Binding PlaceholderTextFlowBinding {
			get => this.placeholderTextFlowBinding;
			set {
				if (value != this.placeholderTextFlowBinding) {
					this.placeholderTextFlowBinding?.Dispose();
					this.placeholderTextFlowBinding = value;

					if (this.placeholderTextFlowBinding != null) {
						this.placeholderTextFlowBinding.Target = this;
						this.placeholderTextFlowBinding.TargetPath = nameof(PlaceholderTextFlow);
						this.placeholderTextFlowBinding.UpdateTarget();
					}

					OnPropertyChanged(nameof(PlaceholderTextFlowBinding));
				}
			}
		}
		#endregion
		#region int PlaceholderTextMaxLines { get; set; }
		public int PlaceholderTextMaxLines {
			get => View.PlaceholderTextMaxLines;
			set {
				// Any int is passed to the view as given. This class applies no range check, so
				// zero or negative values reach the view unchanged.
				if (View.PlaceholderTextMaxLines != value) {
					View.PlaceholderTextMaxLines = value;
					OnPropertyChanged(nameof(PlaceholderTextMaxLines));
				}
			}
		}
		#endregion
		#region Binding PlaceholderTextMaxLinesBinding { get; set; }
		Binding placeholderTextMaxLinesBinding;
		public Binding PlaceholderTextMaxLinesBinding {
			get => placeholderTextMaxLinesBinding;
			set {
				if (placeholderTextMaxLinesBinding != value) {
					placeholderTextMaxLinesBinding?.Dispose();
					placeholderTextMaxLinesBinding = value;

					if (placeholderTextMaxLinesBinding != null) {
						placeholderTextMaxLinesBinding.Target = this;
						placeholderTextMaxLinesBinding.TargetPath = nameof(PlaceholderTextMaxLines);
						placeholderTextMaxLinesBinding.UpdateTarget();
					}

					OnPropertyChanged(nameof(PlaceholderTextMaxLinesBinding));
				}
			}
		}
		#endregion
		#region MBFormButtonErrorAppearence ErrorAppearence { get; set; }
		public MBFormButtonErrorAppearence ErrorAppearence {
			get => this.View.ErrorAppearence;
			set {
				// The error appearance is stored on the view. OnTextValidationError sets only
				// ErrorText and does not change this value.
				if (View.ErrorAppearence != value) {
					View.ErrorAppearence = value;
					OnPropertyChanged(nameof(ErrorAppearence));
				}
			}
		}
        #endregion
        Binding errorAppearenceBinding;
        public Binding ErrorAppearenceBinding {
			get => errorAppearenceBinding;
			set {
				if (errorAppearenceBinding != value) {
					errorAppearenceBinding?.Dispose();
					errorAppearenceBinding = value;

					if (errorAppearenceBinding != null) {
						errorAppearenceBinding.Target = this;
						errorAppearenceBinding.TargetPath = nameof(ErrorAppearence);
						errorAppearenceBinding.UpdateTarget();
					}

					OnPropertyChanged(nameof(ErrorAppearenceBinding));
				}
			}
		}
		#region string Subtitle { get; set; }
		public string Subtitle {
			get => this.View.Subtitle;
			set {
				// Uses string !=, and, as with PlaceholderText, a null subtitle reaches the view
				// as null, not as an empty string.
				if (this.View.Subtitle != value) {
					this.View.Subtitle = value;
					OnPropertyChanged(nameof(Subtitle));
				}
			}
		}
		#endregion
		#region Binding SubtitleBinding { get; set; }
		Binding subtitleBinding;
		public Binding SubtitleBinding {
			get => this.subtitleBinding;
			set {
				if (value != this.subtitleBinding) {
					this.subtitleBinding?.Dispose();
					this.subtitleBinding = value;

					if (this.subtitleBinding != null) {
						this.subtitleBinding.Target = this;
						this.subtitleBinding.TargetPath = nameof(Subtitle);
						this.subtitleBinding.UpdateTarget();
					}

					OnPropertyChanged(nameof(SubtitleBinding));
				}
			}
		}
		#endregion
		#region MBColor SubtitleColor { get; set; }
		public MBColor SubtitleColor {
			get => this.View.SubtitleColor;
			set {
				// Subtitle, SubtitlePressColor and the error colours are checked with
				// MBColor.Equals against the view's current value.
				if (!MBColor.Equals(this.View.SubtitleColor, value)) {
					this.View.SubtitleColor = value;
					OnPropertyChanged(nameof(SubtitleColor));
				}
			}
		}
        #endregion
        #region Binding SubtitleColorBinding { get; set; }
        Binding subtitleColorBinding;
		public Binding SubtitleColorBinding {
			get => this.subtitleColorBinding;
			set {
				if (value != this.subtitleColorBinding) {
					this.subtitleColorBinding?.Dispose();
					this.subtitleColorBinding = value;

					if (this.subtitleColorBinding != null) {
						this.subtitleColorBinding.Target = this;
						this.subtitleColorBinding.TargetPath = nameof(SubtitleColor);
						this.subtitleColorBinding.UpdateTarget();
					}

					OnPropertyChanged(nameof(SubtitleColorBinding));
				}
			}
		}
		#endregion
		#region MBColor SubtitlePressColor { get; set; }
		public MBColor SubtitlePressColor {
			get => View.SubtitlePressColor;
			set {
				if (!MBColor.Equals(this.View.SubtitlePressColor, value)) {
					this.View.SubtitlePressColor = value;
					OnPropertyChanged(nameof(SubtitlePressColor));
				}
			}
		}
        #endregion
        #region Binding SubtitlePressColorBinding { get; set; }
        Binding subtitlePressColorBinding;
		public Binding SubtitlePressColorBinding {
			get => this.subtitlePressColorBinding;
			set {
				if (value != this.subtitlePressColorBinding) {
					this.subtitlePressColorBinding?.Dispose();
					this.subtitlePressColorBinding = value;

					if (this.subtitlePressColorBinding != null) {
						this.subtitlePressColorBinding.Target = this;
						this.subtitlePressColorBinding.TargetPath = nameof(SubtitlePressColor);
						this.subtitlePressColorBinding.UpdateTarget();
					}

					OnPropertyChanged(nameof(SubtitlePressColorBinding));
				}
			}
		}
		#endregion
		#region MBFont SubtitleFont { get; set; }
		public MBFont SubtitleFont {
			get => this.View.SubtitleFont;
			set {
				// SubtitleFont is compared with != just as Font is. The difference between the two
				// is that SubtitleFont has a binding.
				if (this.View.SubtitleFont != value) {
					this.View.SubtitleFont = value;
					OnPropertyChanged(nameof(SubtitleFont));
				}
			}
		}
		#endregion
		#region Binding SubtitleFontBinding { get; set; }
		Binding subtitleFontBinding;
		public Binding SubtitleFontBinding {
			get => this.subtitleFontBinding;
			set {
				if (value != this.subtitleFontBinding) {
					this.subtitleFontBinding?.Dispose();
					this.subtitleFontBinding = value;

					if (this.subtitleFontBinding != null) {
						this.subtitleFontBinding.Target = this;
						this.subtitleFontBinding.TargetPath = nameof(SubtitleFont);
						this.subtitleFontBinding.UpdateTarget();
					}

					OnPropertyChanged(nameof(SubtitleFontBinding));
				}
			}
		}
		#endregion
		#region MBTextFlow SubtitleTextFlow { get; set; }
		public MBTextFlow SubtitleTextFlow {
			get => this.View.SubtitleTextFlow;
			set {
				if (this.View.SubtitleTextFlow != value) {
					this.View.SubtitleTextFlow = value;
					OnPropertyChanged(nameof(SubtitleTextFlow));
				}
			}
		}
        #endregion
        #region Binding SubtitleTextFlowBinding { get; set; }
        Binding subtitleTextFlowBinding;
		public Binding SubtitleTextFlowBinding {
			get => this.subtitleTextFlowBinding;
			set {
				if (value != this.subtitleTextFlowBinding) {
					this.subtitleTextFlowBinding?.Dispose();
					this.subtitleTextFlowBinding = value;

					if (this.subtitleTextFlowBinding != null) {
						this.subtitleTextFlowBinding.Target = this;
						this.subtitleTextFlowBinding.TargetPath = nameof(SubtitleTextFlow);
						this.subtitleTextFlowBinding.UpdateTarget();
					}

					OnPropertyChanged(nameof(SubtitleTextFlowBinding));
				}
			}
		}
		#endregion
		#region MBColor ErrorBackgroundColor { get; set; }
		/// <summary>
		/// Each error colour follows one pattern: an MBColor.Equals check against the view, then a
		/// binding property that disposes, retargets, updates and notifies.
		/// </summary>
		public MBColor ErrorBackgroundColor {
			get => View.ErrorBackgroundColor;
			set {
				if (!MBColor.Equals(View.ErrorBackgroundColor, value)) {
					View.ErrorBackgroundColor = value;
					OnPropertyChanged(nameof(ErrorBackgroundColor));
				}
			}
		}
        #endregion
        Binding errorBackgroundColorBinding;
        public Binding ErrorBackgroundColorBinding {
			get => errorBackgroundColorBinding;
			set {
				if (errorBackgroundColorBinding != value) {
					errorBackgroundColorBinding?.Dispose();
					errorBackgroundColorBinding = value;

					if (errorBackgroundColorBinding != null) {
						errorBackgroundColorBinding.Target = this;
						errorBackgroundColorBinding.TargetPath = nameof(ErrorBackgroundColor);
						errorBackgroundColorBinding.UpdateTarget();
					}

					OnPropertyChanged(nameof(ErrorBackgroundColorBinding));
				}
			}
		}
		#region MBColor ErrorBackgroundPressColor { get; set; }
		public MBColor ErrorBackgroundPressColor {
			get => View.ErrorBackgroundPressColor;
			set {
				if (!MBColor.Equals(View.ErrorBackgroundPressColor, value)) {
					View.ErrorBackgroundPressColor = value;
					OnPropertyChanged(nameof(ErrorBackgroundPressColor));
				}
			}
		}
        #endregion
        Binding errorBackgroundPressColorBinding;
        public Binding ErrorBackgroundPressColorBinding {
			get => errorBackgroundPressColorBinding;
			set {
				if (errorBackgroundPressColorBinding != value) {
					errorBackgroundPressColorBinding?.Dispose();
					errorBackgroundPressColorBinding = value;

					if (errorBackgroundPressColorBinding != null) {
						errorBackgroundPressColorBinding.Target = this;
						errorBackgroundPressColorBinding.TargetPath = nameof(ErrorBackgroundPressColor);
						errorBackgroundPressColorBinding.UpdateTarget();
					}

					OnPropertyChanged(nameof(ErrorBackgroundPressColorBinding));
				}
			}
		}
		#region MBColor ErrorBorderColor { get; set; }
		public MBColor ErrorBorderColor {
			get => View.ErrorBorderColor;
			set {
				if (!MBColor.Equals(View.ErrorBorderColor, value)) {
					View.ErrorBorderColor = value;
					OnPropertyChanged(nameof(ErrorBorderColor));
				}
			}
		}
        #endregion
        Binding errorBorderColorBinding;
        public Binding ErrorBorderColorBinding {
			get => errorBorderColorBinding;
			set {
				if (errorBorderColorBinding != value) {
					errorBorderColorBinding?.Dispose();
					errorBorderColorBinding = value;

					if (errorBorderColorBinding != null) {
						errorBorderColorBinding.Target = this;
						errorBorderColorBinding.TargetPath = nameof(ErrorBorderColor);
						errorBorderColorBinding.UpdateTarget();
					}

					OnPropertyChanged(nameof(ErrorBorderColorBinding));
				}
			}
		}
		#region MBColor ErrorImageColor { get; set; }
		public MBColor ErrorImageColor {
			get => View.ErrorImageColor;
			set {
				if (!MBColor.Equals(View.ErrorImageColor, value)) {
					View.ErrorImageColor = value;
					OnPropertyChanged(nameof(ErrorImageColor));
				}
			}
		}
        #endregion
        Binding errorImageColorBinding;
        public Binding ErrorImageColorBinding {
			get => errorImageColorBinding;
			set {
				if (errorImageColorBinding != value) {
					errorImageColorBinding?.Dispose();
					errorImageColorBinding = value;

					if (errorImageColorBinding != null) {
						errorImageColorBinding.Target = this;
						errorImageColorBinding.TargetPath = nameof(ErrorImageColor);
						errorImageColorBinding.UpdateTarget();
					}

					OnPropertyChanged(nameof(ErrorImageColorBinding));
				}
			}
		}
		#region MBColor ErrorTextColor { get; set; }
		public MBColor ErrorTextColor {
			get => View.ErrorTextColor;
			set {
				if (!MBColor.Equals(View.ErrorTextColor, value)) {
					View.ErrorTextColor = value;
					OnPropertyChanged(nameof(ErrorTextColor));
				}
			}
		}
        #endregion
        Binding errorTextColorBinding;
        public Binding ErrorTextColorBinding {
			get => errorTextColorBinding;
			set {
				if (errorTextColorBinding != value) {
					errorTextColorBinding?.Dispose();
					errorTextColorBinding = value;

					if (errorTextColorBinding != null) {
						errorTextColorBinding.Target = this;
						errorTextColorBinding.TargetPath = nameof(ErrorTextColor);
						errorTextColorBinding.UpdateTarget();
					}

					OnPropertyChanged(nameof(ErrorTextColorBinding));
				}
			}
		}
		#endregion

		/// <summary>
		/// Setting each binding to null through its setter disposes it, and for TextBinding also
		/// detaches the validation handler. The list covers every binding on the control.
		/// </summary>
		protected override void OnDisposed()
		{
			// These assignments run each setter's normal path. Setters that notify therefore raise
			// a change for their binding property during disposal. A binding that is already null
			// equals the assigned value, so it is skipped with no dispose and no notification.
			this.AdornerColorBinding = null;
			this.AdornerPressColorBinding = null;
			this.BackgroundPressColorBinding = null;
			this.BorderColorBinding = null;
			this.BorderFocusColorBinding = null;
			this.BorderStyleBinding = null;
			this.CommandBinding = null;
			this.ErrorAppearenceBinding = null;
			this.ErrorBackgroundColorBinding = null;
			this.ErrorBackgroundPressColorBinding = null;
			this.ErrorBorderColorBinding = null;
			this.ErrorImageColorBinding = null;
			this.ErrorTextColorBinding = null;
			this.SoundBinding = null;
			this.ImageBinding = null;
			this.ImageColorBinding = null;
			this.ImagePressColorBinding = null;
			this.IsAdornerVisibleBinding = null;
			this.IsEnabledBinding = null;
			this.PlaceholderTextBinding = null;
			this.PlaceholderTextColorBinding = null;
			this.PlaceholderTextFlowBinding = null;
			this.PlaceholderTextMaxLinesBinding = null;
			this.SubtitleBinding = null;
			this.SubtitleColorBinding = null;
			this.SubtitleFontBinding = null;
			this.SubtitlePressColorBinding = null;
			this.SubtitleTextFlowBinding = null;
			// Clearing the text binding does not touch isValidationEnabled, which keeps its last
			// value after disposal.
			this.TextBinding = null;
			this.TextColorBinding = null;
			this.TextPressColorBinding = null;

			// View events are unhooked before base disposal so that no tap or press can reach this
			// control once it has been torn down.
			this.View.Clicked -= this.OnClicked;
			this.View.PressChanged -= this.OnPressChanged;
			// Clearing the command means a late tap that still arrives finds no command and does
			// nothing.
			this.command = null;

			// Called only after every binding, both view handlers and the command have been
			// cleared in this method.
			base.OnDisposed();
		}

		/// <summary>
		/// Runs only while IsValidationEnabled is true and a text binding exists, because that is
		/// the only time this handler is attached to the binding.
		/// </summary>
		protected virtual void OnTextValidationError(object sender, ValidationErrorEventArgs e)
		{
			// Any action other than Added clears the error text, so a removal wipes every message
			// currently shown, not just the one removed. Several errors are shown one per line.
			if (e.Action == ValidationErrorEventAction.Added) {
				// Example: errors "Required" and "Too short" become the two-line text
				// "Required\nToo short". An Added event carrying no errors sets an empty string.
				this.View.ErrorText = String.Join("\n", e.Errors);
			} else {
				// Null, not an empty string, is written here, so a cleared error reaches the view
				// as null.
				this.View.ErrorText = null;
			}
		}

		#region Private

		/// <summary>
		/// Attached in InitializeTheme and detached in OnDisposed. The sender and event data are
		/// not used.
		/// </summary>
		void OnClicked(object sender, EventArgs e)
		{
			// A second tap that arrives within 1000 ms of the last accepted one is dropped before
			// the command runs. The MinValue check lets the very first tap through. Only accepted
			// taps move the timestamp, so a stream of rapid taps cannot keep the window open. For
			// example, taps at 0 ms, 600 ms and 1100 ms run the command at 0 and 1100; the 600 ms
			// tap is ignored and does not reset the timer.
			if (this.clickTime != DateTime.MinValue && (DateTime.Now - this.clickTime).TotalMilliseconds < 1000d) {
				return;
			}
			// The time is recorded before the command runs, so a command that throws still counts
			// as a tap and blocks repeats for the next second.
			this.clickTime = DateTime.Now;

			// With no command set, a tap still starts the one-second window, so a command assigned
			// right after a tap will ignore taps during that window.
			if (this.Command != null) {
				// Execute receives CommandParameter as it is at the moment the click is accepted,
				// not as it was when the command was assigned.
				this.Command.Execute(CommandParameter);
			}
		}

		/// <summary>
		/// Runs for every PressChanged event the view raises. It does not check whether IsPressed
		/// actually changed before notifying.
		/// </summary>
		void OnPressChanged(object sender, EventArgs e)
		{
			// The pressed state lives in the view, so this only re-raises the change for IsPressed
			// and lets bindings read it again.
			OnPropertyChanged(nameof(IsPressed));
		}

		/// <summary>
		/// Called from the constructor and paired with the unsubscribes in OnDisposed, so each
		/// handler is attached once per control.
		/// </summary>
		void InitializeTheme()
		{
			// Subscribed once, from the constructor, after the base constructor has set up View.
			// The matching unsubscribes in OnDisposed use the same method groups.
			this.View.Clicked += this.OnClicked;
			this.View.PressChanged += this.OnPressChanged;
		}

		#endregion
	}
}

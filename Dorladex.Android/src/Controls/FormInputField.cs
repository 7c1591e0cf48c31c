/*
 * Wraps a native form input view in a bindable control. Most properties read and write the view
 * directly and raise a change notification only when the value actually changes. Commands, focus
 * state, the validation flag and the autocomplete control are kept in fields on this control
 * instead. Each Binding property targets the matching property by name, so a data source reaches
 * the view through the same setters and checks as direct assignments. View events come in through
 * private handlers that update state, run the bound command and then call an overridable hook. The
 * constructor subscribes to those events and OnDisposed releases the bindings and unsubscribes, so
 * the two lists must be kept in step.
 */
using System;
using System.Linq;

namespace Dorladex.Controls
{
	/// <summary>
	/// Most properties hold no state of their own and read straight from View. Only the command
	/// fields, the autocomplete control, the focus flag and the validation flag live in this
	/// control.
	/// </summary>
	internal class FormInputField : Control<MBFormInputField>
	{
		/// <summary>
		/// The native view is created here and handed to the base class. Event wiring happens right
		/// after, so the control reacts to the view from the start.
		/// </summary>
		public FormInputField () : base (new MBFormInputField ())
		{
			// Besides wiring the view's events, this call turns validation on. A TextBinding
			// assigned afterwards is therefore connected to OnValidationError unless
			// IsValidationEnabled is switched off first.
			InitializeTheme ();
		}

		/// <summary>
		/// The view never sees this command; it lives only in a field. The private Completed
		/// handler reads it and executes it with a null parameter before the OnCompleted hook runs.
		/// </summary>
		public ICommand CompletedCommand {
			get { return completedCommand; }
			set {
				// This is a reference comparison on an interface type. Assigning the same command
				// object again raises no notification.
				if (completedCommand != value) {
					completedCommand = value;
					OnPropertyChanged ("CompletedCommand");
				}
			}
		}

		/// <summary>
		/// Assigning an autocomplete control clears the command on the previous one before
		/// replacing it, so a detached control can no longer write into this field. The new control
		/// gets a command that puts the chosen string into the field and then completes input as if
		/// the user had confirmed it. Passing null removes the autocomplete view from the native
		/// view.
		/// </summary>
		public FormInputFieldAutoComplete AutoCompleteControl {
			get { return autoCompleteControl; }
			set {
				// Reassigning the control that is already attached does nothing at all, so it
				// keeps its current command and the native view is not touched.
				if (autoCompleteControl != value) {
					if (autoCompleteControl != null) {
						autoCompleteControl.Command = null;
					}

					autoCompleteControl = value;

					if (autoCompleteControl != null) {
						// Text is set before Complete so that anything reacting to completion,
						// including CompletedCommand, already sees the selected value.
						autoCompleteControl.Command = new Command<string> (s => {
							// The selected string replaces the whole current text rather than
							// being inserted at the caret.
							View.Text = s;
							View.Complete ();
						});
					}

					// The native view only receives the autocomplete control's view, never the
					// control itself; null detaches it.
					View.AutoCompleteView = value == null ? null : value.View;

					// The notification is raised only after the native view has its new
					// autocomplete view, so listeners see the finished state.
					OnPropertyChanged ("AutoCompleteControl");
				}
			}
		}

		/// <summary>
		/// This has no equality check, so every assignment is passed to the view and raises a
		/// notification, even when the value is unchanged.
		/// </summary>
		public MBThickness AutoCompleteControlMargin {
			// The getter reads the live value from the view and keeps no cached copy.
			get { return View.AutoCompleteViewMargin; }
			set {
				View.AutoCompleteViewMargin = value;

				OnPropertyChanged ("AutoCompleteControlMargin");
			}
		}

		public bool IsPasswordRevealVisible {
			get { return View.IsPasswordRevealVisible; }
			set {
				// The change check means a binding that writes back the value it just read
				// produces no extra notification.
				if (View.IsPasswordRevealVisible != value) {
					View.IsPasswordRevealVisible = value;

					OnPropertyChanged ("IsPasswordRevealVisible");
				}
			}
		}
		/// <summary>
		/// Every Binding property follows the same pattern. The previous binding is disposed, the
		/// new one targets the matching property on this control, and UpdateTarget pulls the
		/// current source value in at once. Setting null only disposes the old binding and leaves
		/// the last value in place.
		/// </summary>
		public Dorladex.Data.Binding IsPasswordRevealVisibleBinding {
			get { return isPasswordRevealVisibleBinding; }
			set {
				if (isPasswordRevealVisibleBinding != value) {
					if (isPasswordRevealVisibleBinding != null) {
                        // The old binding is disposed before the field is replaced, so it cannot
                        // keep pushing values into IsPasswordRevealVisible after the swap.
                        isPasswordRevealVisibleBinding.Dispose();
                    }
                    isPasswordRevealVisibleBinding = value;
                    if (isPasswordRevealVisibleBinding != null) {
						// The target is this control, not the native view. Updates therefore pass
						// through the property setter with its change check and notification.
						isPasswordRevealVisibleBinding.Target = this;
						// The path is matched by name as a plain string. Renaming the property
						// also requires changing this string, or the binding no longer finds its
						// target.
						isPasswordRevealVisibleBinding.TargetPath = "IsPasswordRevealVisible";
						// UpdateTarget runs after Target and TargetPath are set, because the
						// binding needs both to know where to write.
						isPasswordRevealVisibleBinding.UpdateTarget ();
                    }

					// The notification for the binding itself comes last, after the new binding
					// has already pushed its first value into the control.
					OnPropertyChanged ("IsPasswordRevealVisibleBinding");
				}
			}
		}

		/// <summary>
		/// The enum is compared with !=, so only a different member reaches the view. Reassigning
		/// the current style does nothing.
		/// </summary>
		public MBFormBorderStyle BorderStyle {
			get { return View.BorderStyle; }
			set {
				if (View.BorderStyle != value) {
					View.BorderStyle = value;

					OnPropertyChanged ("BorderStyle");
				}
			}
		}
		/// <summary>
		/// Once this is bound, a direct assignment to BorderStyle still works, but the binding
		/// overwrites it the next time it updates its target.
		/// </summary>
		public Dorladex.Data.Binding BorderStyleBinding {
			get { return borderStyleBinding; }
			set {
				if (borderStyleBinding != value) {
					if (borderStyleBinding != null) {
                        borderStyleBinding.Dispose();
                    }
                    borderStyleBinding = value;
                    if (borderStyleBinding != null) {
						borderStyleBinding.Target = this;
						borderStyleBinding.TargetPath = "BorderStyle";
						borderStyleBinding.UpdateTarget ();
                    }

					OnPropertyChanged ("BorderStyleBinding");
				}
			}
		}

		/// <summary>
		/// Colours are compared with MBColor.Equals instead of a reference check, so an equal
		/// colour does not reach the view again and raises no notification.
		/// </summary>
		public MBColor CaretColor {
			get { return View.CaretColor; }
			set {
				// The comparison runs against the view's live colour. If the view changed the
				// colour itself, the next assignment is checked against that value, not an older
				// one.
				if (!MBColor.Equals (View.CaretColor, value)) {
					View.CaretColor = value;

					OnPropertyChanged ("CaretColor");
				}
			}
		}
		/// <summary>
		/// Assigning the binding that is already set is a no-op. It is not disposed or re-targeted,
		/// and UpdateTarget does not run again.
		/// </summary>
		public Dorladex.Data.Binding CaretColorBinding {
			get { return caretColorBinding; }
			set {
				if (caretColorBinding != value) {
					if (caretColorBinding != null) {
                        caretColorBinding.Dispose();
                    }
                    caretColorBinding = value;
                    if (caretColorBinding != null) {
						caretColorBinding.Target = this;
						caretColorBinding.TargetPath = "CaretColor";
						caretColorBinding.UpdateTarget ();
                    }

					OnPropertyChanged ("CaretColorBinding");
				}
			}
		}

		public MBColor DefaultActionColor {
			get { return View.DefaultActionColor; }
			set {
				if (!MBColor.Equals (View.DefaultActionColor, value)) {
					View.DefaultActionColor = value;

					OnPropertyChanged ("DefaultActionColor");
				}
			}
		}
		/// <summary>
		/// When the bound source yields a colour equal to the current one, UpdateTarget still runs,
		/// but the Equals check in DefaultActionColor stops the value before it reaches the view.
		/// </summary>
		public Dorladex.Data.Binding DefaultActionColorBinding {
			get { return defaultActionColorBinding; }
			set {
				if (defaultActionColorBinding != value) {
					if (defaultActionColorBinding != null) {
                        defaultActionColorBinding.Dispose();
                    }
                    defaultActionColorBinding = value;
                    if (defaultActionColorBinding != null) {
						defaultActionColorBinding.Target = this;
						defaultActionColorBinding.TargetPath = "DefaultActionColor";
						defaultActionColorBinding.UpdateTarget ();
                    }

					OnPropertyChanged ("DefaultActionColorBinding");
				}
			}
		}

		/// <summary>
		/// This is stored apart from DefaultActionColor, so setting one never changes the other.
		/// </summary>
		public MBColor DefaultActionPressColor {
			get { return View.DefaultActionPressColor; }
			set {
				if (!MBColor.Equals (View.DefaultActionPressColor, value)) {
					View.DefaultActionPressColor = value;

					OnPropertyChanged ("DefaultActionPressColor");
				}
			}
		}
		public Dorladex.Data.Binding DefaultActionPressColorBinding {
			get { return defaultActionPressColorBinding; }
			set {
				if (defaultActionPressColorBinding != value) {
					if (defaultActionPressColorBinding != null) {
                        defaultActionPressColorBinding.Dispose();
                    }
                    defaultActionPressColorBinding = value;
                    if (defaultActionPressColorBinding != null) {
						defaultActionPressColorBinding.Target = this;
						defaultActionPressColorBinding.TargetPath = "DefaultActionPressColor";
						defaultActionPressColorBinding.UpdateTarget ();
                    }

					OnPropertyChanged ("DefaultActionPressColorBinding");
				}
			}
		}

		/// <summary>
		/// The control exposes this as Notice while the view stores it as NoticeText. Bindings and
		/// notifications use the name Notice.
		/// </summary>
		public string Notice {
			get { return View.NoticeText; }
			set {
				// String != compares content, so a new string with the same characters raises
				// nothing. Null and "" are different values here, and switching between them does
				// raise a notification.
				if (View.NoticeText != value) {
					View.NoticeText = value;

					OnPropertyChanged ("Notice");
				}
			}
		}
		/// <summary>
		/// The target path is the control's name Notice, not the view's NoticeText, so the binding
		/// writes through the setter above.
		/// </summary>
		public Dorladex.Data.Binding NoticeBinding {
			get { return noticeBinding; }
			set {
				if (noticeBinding != value) {
					if (noticeBinding != null) {
                        noticeBinding.Dispose();
                    }
                    noticeBinding = value;
                    if (noticeBinding != null) {
						noticeBinding.Target = this;
						noticeBinding.TargetPath = "Notice";
						noticeBinding.UpdateTarget ();
                    }

					OnPropertyChanged ("NoticeBinding");
				}
			}
		}

		/// <summary>
		/// Images use MBImage.Equals for the same reason: an equal image does not trigger another
		/// view update.
		/// </summary>
		public MBImage NoticeImage {
			get { return View.NoticeImage; }
			set {
				if (!MBImage.Equals (View.NoticeImage, value)) {
					View.NoticeImage = value;

					OnPropertyChanged ("NoticeImage");
				}
			}
		}
		public Dorladex.Data.Binding NoticeImageBinding {
			get { return noticeImageBinding; }
			set {
				if (noticeImageBinding != value) {
					if (noticeImageBinding != null) {
                        noticeImageBinding.Dispose();
                    }
                    noticeImageBinding = value;
                    if (noticeImageBinding != null) {
						noticeImageBinding.Target = this;
						noticeImageBinding.TargetPath = "NoticeImage";
						noticeImageBinding.UpdateTarget ();
                    }

					OnPropertyChanged ("NoticeImageBinding");
				}
			}
		}

		/// <summary>
		/// The view never receives this command; it only reports taps. OnNoticeButtonTapped then
		/// runs whatever command is set at that moment.
		/// </summary>
		public ICommand NoticeCommand {
			get { return noticeCommand; }
			set {
				if (noticeCommand != value) {
					noticeCommand = value;

					OnPropertyChanged ("NoticeCommand");
				}
			}
		}

		/// <summary>
		/// Toggling validation only changes the current text binding when one is set. A binding
		/// assigned later picks up the current flag in the TextBinding setter, so both places must
		/// stay in step. The check against the old value keeps the handler from being added twice
		/// to the same binding.
		/// </summary>
		public bool IsValidationEnabled {
			get { return isValidationEnabled; }
			set {
				if (isValidationEnabled != value) {
					isValidationEnabled = value;

					// With no text binding, the flag is only stored. The TextBinding setter
					// applies it when a binding is assigned later.
					if (textBinding != null) {
						if (isValidationEnabled) {
							// NotifyOnValidationError and the handler are switched together, so
							// both are on or both are off on the current binding.
							textBinding.NotifyOnValidationError = true;
							textBinding.ValidationError += OnValidationError;
						} else {
							textBinding.NotifyOnValidationError = false;
							textBinding.ValidationError -= OnValidationError;
						}
					}

					OnPropertyChanged ("IsValidationEnabled");
				}
			}
		}

		/// <summary>
		/// This overrides the base member so the colour is read from and written to the native
		/// view, with the same Equals check used for the other colours.
		/// </summary>
		public override MBColor BackgroundColor {
			get { return View.BackgroundColor; }
			set {
				if (!MBColor.Equals (View.BackgroundColor, value)) {
					View.BackgroundColor = value;

					OnPropertyChanged ("BackgroundColor");
				}
			}
		}

		/// <summary>
		/// BorderColor and BorderFocusColor are compared and stored independently. Changing one
		/// leaves the other as it was, even if both held the same colour before.
		/// </summary>
		public MBColor BorderColor {
			get { return View.BorderColor; }
			set {
				if (!MBColor.Equals (View.BorderColor, value)) {
					View.BorderColor = value;

					OnPropertyChanged ("BorderColor");
				}
			}
		}
		public Dorladex.Data.Binding BorderColorBinding {
			get { return borderColorBinding; }
			set {
				if (borderColorBinding != value) {
					if (borderColorBinding != null) {
                        borderColorBinding.Dispose();
                    }
                    borderColorBinding = value;
                    if (borderColorBinding != null) {
						borderColorBinding.Target = this;
						borderColorBinding.TargetPath = "BorderColor";
						borderColorBinding.UpdateTarget ();
                    }

					OnPropertyChanged ("BorderColorBinding");
				}
			}
		}

		public MBColor BorderFocusColor {
			get { return View.BorderFocusColor; }
			set {
				if (!MBColor.Equals (View.BorderFocusColor, value)) {
					View.BorderFocusColor = value;

					OnPropertyChanged ("BorderFocusColor");
				}
			}
		}
		public Dorladex.Data.Binding BorderFocusColorBinding {
			get { return borderFocusColorBinding; }
			set {
				if (borderFocusColorBinding != value) {
					if (borderFocusColorBinding != null) {
                        borderFocusColorBinding.Dispose();
                    }
                    borderFocusColorBinding = value;
                    if (borderFocusColorBinding != null) {
						borderFocusColorBinding.Target = this;
						borderFocusColorBinding.TargetPath = "BorderFocusColor";
						borderFocusColorBinding.UpdateTarget ();
                    }

					OnPropertyChanged ("BorderFocusColorBinding");
				}
			}
		}

		/// <summary>
		/// OnAutoFillButtonTapped does not read this flag. Whether the button can still be tapped
		/// while autofill is off is decided by the view.
		/// </summary>
		public bool IsAutoFillEnabled {
			get { return View.IsAutoFillEnabled; }
			set {
				if (View.IsAutoFillEnabled != value) {
					View.IsAutoFillEnabled = value;

					OnPropertyChanged ("IsAutoFillEnabled");
				}
			}
		}
		public Dorladex.Data.Binding IsAutoFillEnabledBinding {
			get { return isAutoFillEnabledBinding; }
			set {
				if (isAutoFillEnabledBinding != value) {
					if (isAutoFillEnabledBinding != null) {
                        isAutoFillEnabledBinding.Dispose();
                    }
                    isAutoFillEnabledBinding = value;
                    if (isAutoFillEnabledBinding != null) {
						isAutoFillEnabledBinding.Target = this;
						isAutoFillEnabledBinding.TargetPath = "IsAutoFillEnabled";
						isAutoFillEnabledBinding.UpdateTarget ();
                    }

					OnPropertyChanged ("IsAutoFillEnabledBinding");
				}
			}
		}

		/// <summary>
		/// The command is held here and read by the tap handler each time, so replacing it affects
		/// the next tap at once.
		/// </summary>
		public ICommand AutoFillCommand {
			get { return autoFillCommand; }
			set {
				if (autoFillCommand != value) {
					autoFillCommand = value;

					OnPropertyChanged ("AutoFillCommand");
				}
			}
		}
		/// <summary>
		/// This binds the command object itself, so a data source can supply or swap the command.
		/// The tap handler always uses whichever command UpdateTarget wrote last.
		/// </summary>
		public Dorladex.Data.Binding AutoFillCommandBinding {
			get { return autoFillCommandBinding; }
			set {
				if (autoFillCommandBinding != value) {
					if (autoFillCommandBinding != null) {
                        autoFillCommandBinding.Dispose();
                    }
                    autoFillCommandBinding = value;
                    if (autoFillCommandBinding != null) {
						autoFillCommandBinding.Target = this;
						autoFillCommandBinding.TargetPath = "AutoFillCommand";
						autoFillCommandBinding.UpdateTarget ();
                    }

					OnPropertyChanged ("AutoFillCommandBinding");
				}
			}
		}

		/// <summary>
		/// Hiding the action does not clear ActionCommand. The command stays set and runs again if
		/// the view reports a tap after the action is shown.
		/// </summary>
		public bool IsActionVisible {
			get { return View.IsActionVisible; }
			set {
				if (View.IsActionVisible != value) {
					View.IsActionVisible = value;

					OnPropertyChanged ("IsActionVisible");
				}
			}
		}
		public Dorladex.Data.Binding IsActionVisibleBinding {
			get { return isActionVisibleBinding; }
			set {
				if (isActionVisibleBinding != value) {
					if (isActionVisibleBinding != null) {
                        isActionVisibleBinding.Dispose();
                    }
                    isActionVisibleBinding = value;
                    if (isActionVisibleBinding != null) {
						isActionVisibleBinding.Target = this;
						isActionVisibleBinding.TargetPath = "IsActionVisible";
						isActionVisibleBinding.UpdateTarget ();
                    }

					OnPropertyChanged ("IsActionVisibleBinding");
				}
			}
		}

		public bool IsAutoCapitalizationDisabled {
			get { return View.IsAutoCapitalizationDisabled; }
			set {
				if (View.IsAutoCapitalizationDisabled != value) {
					View.IsAutoCapitalizationDisabled = value;

					OnPropertyChanged ("IsAutoCapitalizationDisabled");
				}
			}
		}

		public bool IsAutoCorrectionDisabled {
			get { return View.IsAutoCorrectionDisabled; }
			set {
				if (View.IsAutoCorrectionDisabled != value) {
					View.IsAutoCorrectionDisabled = value;

					OnPropertyChanged ("IsAutoCorrectionDisabled");
				}
			}
		}

		public bool IsCaretHidden {
			get { return View.IsCaretHidden; }
			set {
				if (View.IsCaretHidden != value) {
					View.IsCaretHidden = value;

					OnPropertyChanged ("IsCaretHidden");
				}
			}
		}

		/// <summary>
		/// Enabling or disabling changes only the view. The command handlers here do not check
		/// IsEnabled before they execute.
		/// </summary>
		public bool IsEnabled {
			get { return View.IsEnabled; }
			set {
				if (View.IsEnabled != value) {
					View.IsEnabled = value;

					OnPropertyChanged ("IsEnabled");
				}
			}
		}
		public Dorladex.Data.Binding IsEnabledBinding {
			get { return isEnabledBinding; }
			set {
				// The operands are in the opposite order from the other binding setters. Reference
				// != is symmetric, so the behaviour is the same.
				if (value != isEnabledBinding) {
					if (isEnabledBinding != null) {
                        isEnabledBinding.Dispose();
                    }
                    isEnabledBinding = value;
                    if (isEnabledBinding != null) {
						isEnabledBinding.Target = this;
						isEnabledBinding.TargetPath = "IsEnabled";
						isEnabledBinding.UpdateTarget ();
                    }

					OnPropertyChanged ("IsEnabledBinding");
				}
			}
		}

		/// <summary>
		/// Like Padding and AutoCompleteControlMargin, this always forwards the value and raises a
		/// notification without comparing it first.
		/// </summary>
		public MBCorners Corners {
			get { return View.Corners; }
			set {
				View.Corners = value;

				OnPropertyChanged ("Corners");
			}
		}

		/// <summary>
		/// Floats are compared with !=, so even a tiny difference counts as a change. NaN never
		/// equals itself, so assigning NaN passes the check and raises a notification every time.
		/// </summary>
		public float CornerRadius {
			get { return View.CornerRadius; }
			set {
				if (View.CornerRadius != value) {
					View.CornerRadius = value;

					OnPropertyChanged ("CornerRadius");
				}
			}
		}

		public MBFont Font {
			get { return View.Font; }
			set {
				// This uses the != operator rather than MBFont.Equals. Whether two equal-looking
				// fonts count as the same therefore depends on how MBFont defines that operator.
				if (View.Font != value) {
					View.Font = value;

					OnPropertyChanged ("Font");
				}
			}
		}

		public MBImage Image {
			get { return View.Image; }
			set {
				if (!MBImage.Equals (View.Image, value)) {
					View.Image = value;

					OnPropertyChanged ("Icon");
				}
			}
		}

		/// <summary>
		/// The same float rule as CornerRadius applies: any difference, or NaN, gets past the
		/// check.
		/// </summary>
		public float ImageSpacing {
			get { return View.ImageSpacing; }
			set {
				if (value != View.ImageSpacing) {
					View.ImageSpacing = value;

					OnPropertyChanged ("IconSpacing");
				}
			}
		}

		/// <summary>
		/// The value is passed on without any check, so negative or duplicate indexes are left to
		/// the view to handle.
		/// </summary>
		public int TabIndex {
			get { return View.TabIndex; }
			set {
				if (View.TabIndex != value) {
					View.TabIndex = value;

					OnPropertyChanged ("TabIndex");
				}
			}
		}

		/// <summary>
		/// Only the enum is forwarded. Which key label or behaviour each member produces is decided
		/// by the view.
		/// </summary>
		public MBReturnKeyType ReturnKeyType {
			get { return View.ReturnKeyType; }
			set {
				if (View.ReturnKeyType != value) {
					View.ReturnKeyType = value;

					OnPropertyChanged ("ReturnKeyType");
				}
			}
		}
		public Dorladex.Data.Binding ReturnKeyTypeBinding {
			get { return returnKeyTypeBinding; }
			set {
				if (returnKeyTypeBinding != value) {
					if (returnKeyTypeBinding != null) {
                        returnKeyTypeBinding.Dispose();
                    }
                    returnKeyTypeBinding = value;
                    if (returnKeyTypeBinding != null) {
						returnKeyTypeBinding.Target = this;
						returnKeyTypeBinding.TargetPath = "ReturnKeyType";
						returnKeyTypeBinding.UpdateTarget ();
                    }

					OnPropertyChanged ("ReturnKeyTypeBinding");
				}
			}
		}

		/// <summary>
		/// The value is passed unchanged to the native view, which is the one that enforces any
		/// limit.
		/// </summary>
		public int MaxLength {
			get { return View.MaxLength; }
			set {
				// For example, setting 10 while the view already holds 10 returns without writing
				// to the view and without a notification.
				if (View.MaxLength != value) {
					View.MaxLength = value;

					OnPropertyChanged ("MaxLength");
				}
			}
		}
		public Dorladex.Data.Binding MaxLengthBinding {
			get { return maxLengthBinding; }
			set {
				if (maxLengthBinding != value) {
					if (maxLengthBinding != null) {
                        maxLengthBinding.Dispose();
                    }
                    maxLengthBinding = value;
                    if (maxLengthBinding != null) {
						maxLengthBinding.Target = this;
						maxLengthBinding.TargetPath = "MaxLength";
						maxLengthBinding.UpdateTarget ();
                    }

					OnPropertyChanged ("MaxLengthBinding");
				}
			}
		}

		/// <summary>
		/// The value is forwarded to the view next to MaxLength. This control only stores it and
		/// does nothing when the limit is reached.
		/// </summary>
		public bool IsDismissedOnMaxLength {
			get { return View.IsDismissedOnMaxLength; }
			set {
				if (View.IsDismissedOnMaxLength != value) {
					View.IsDismissedOnMaxLength = value;

					OnPropertyChanged ("IsDismissedOnMaxLength");
				}
			}
		}

		/// <summary>
		/// Having the new value first in the comparison makes no difference to the result.
		/// </summary>
		public MBFormPlaceholderMode PlaceholderMode {
			get { return View.PlaceholderMode; }
			set {
				if (value != View.PlaceholderMode) {
					View.PlaceholderMode = value;

					OnPropertyChanged ("PlaceholderMode");
				}
			}
		}

		public string PlaceholderText {
			get { return View.PlaceholderText; }
			set {
				if (View.PlaceholderText != value) {
					View.PlaceholderText = value;

					OnPropertyChanged ("PlaceholderText");
				}
			}
		}
		public Dorladex.Data.Binding PlaceholderTextBinding {
			get { return placeholderTextBinding; }
			set {
				if (placeholderTextBinding != value) {
					if (placeholderTextBinding != null) {
                        placeholderTextBinding.Dispose();
                    }
                    placeholderTextBinding = value;
                    if (placeholderTextBinding != null) {
						placeholderTextBinding.Target = this;
						placeholderTextBinding.TargetPath = "PlaceholderText";
						placeholderTextBinding.UpdateTarget ();
                    }

					OnPropertyChanged ("PlaceholderTextBinding");
				}
			}
		}

		/// <summary>
		/// The normal and focused placeholder colours are separate view properties. This control
		/// never picks between them and does not use HasFocus for that.
		/// </summary>
		public MBColor PlaceholderTextColor {
			get { return View.PlaceholderTextColor; }
			set {
				if (!MBColor.Equals (View.PlaceholderTextColor, value)) {
					View.PlaceholderTextColor = value;

					OnPropertyChanged ("PlaceholderTextColor");
				}
			}
		}
		public Dorladex.Data.Binding PlaceholderTextColorBinding {
			get { return placeholderTextColorBinding; }
			set {
				if (placeholderTextColorBinding != value) {
					if (placeholderTextColorBinding != null) {
                        placeholderTextColorBinding.Dispose();
                    }
                    placeholderTextColorBinding = value;
                    if (placeholderTextColorBinding != null) {
						placeholderTextColorBinding.Target = this;
						placeholderTextColorBinding.TargetPath = "PlaceholderTextColor";
						placeholderTextColorBinding.UpdateTarget ();
                    }

					OnPropertyChanged ("PlaceholderTextColorBinding");
				}
			}
		}


		public MBColor PlaceholderTextFocusColor {
			get { return View.PlaceholderTextFocusColor; }
			set {
				if (!MBColor.Equals (View.PlaceholderTextFocusColor, value)) {
					View.PlaceholderTextFocusColor = value;

					OnPropertyChanged ("PlaceholderTextFocusColor");
				}
			}
		}
		public Dorladex.Data.Binding PlaceholderTextFocusColorBinding {
			get { return placeholderTextFocusColorBinding; }
			set {
				if (placeholderTextFocusColorBinding != value) {
					if (placeholderTextFocusColorBinding != null) {
                        placeholderTextFocusColorBinding.Dispose();
                    }
                    placeholderTextFocusColorBinding = value;
                    if (placeholderTextFocusColorBinding != null) {
						placeholderTextFocusColorBinding.Target = this;
						placeholderTextFocusColorBinding.TargetPath = "PlaceholderTextFocusColor";
						placeholderTextFocusColorBinding.UpdateTarget ();
                    }

					OnPropertyChanged ("PlaceholderTextFocusColorBinding");
				}
			}
		}

		public MBTextFlow PlaceholderTextFlow {
			get { return View.PlaceholderTextFlow; }
			set {
				if (View.PlaceholderTextFlow != value) {
					View.PlaceholderTextFlow = value;

					OnPropertyChanged ("PlaceholderTextFlow");
				}
			}
		}
		public Dorladex.Data.Binding PlaceholderTextFlowBinding {
			get { return placeholderTextFlowBinding; }
			set {
				if (placeholderTextFlowBinding != value) {
					if (placeholderTextFlowBinding != null) {
                        placeholderTextFlowBinding.Dispose();
                    }
                    placeholderTextFlowBinding = value;
                    if (placeholderTextFlowBinding != null) {
						placeholderTextFlowBinding.Target = this;
						placeholderTextFlowBinding.TargetPath = "PlaceholderTextFlow";
						placeholderTextFlowBinding.UpdateTarget ();
                    }

					OnPropertyChanged ("PlaceholderTextFlowBinding");
				}
			}
		}

		/// <summary>
		/// The int is passed on without any check, so zero or negative counts reach the view
		/// exactly as given.
		/// </summary>
		public int PlaceholderTextMaxLines {
			get { return View.PlaceholderTextMaxLines; }
			set {
				if (View.PlaceholderTextMaxLines != value) {
					View.PlaceholderTextMaxLines = value;

					OnPropertyChanged ("PlaceholderTextMaxLines");
				}
			}
		}
		public Dorladex.Data.Binding PlaceholderTextMaxLinesBinding {
			get { return placeholderTextMaxLinesBinding; }
			set {
				if (placeholderTextMaxLinesBinding != value) {
					if (placeholderTextMaxLinesBinding != null) {
                        placeholderTextMaxLinesBinding.Dispose();
                    }
                    placeholderTextMaxLinesBinding = value;
                    if (placeholderTextMaxLinesBinding != null) {
						placeholderTextMaxLinesBinding.Target = this;
						placeholderTextMaxLinesBinding.TargetPath = "PlaceholderTextMaxLines";
						placeholderTextMaxLinesBinding.UpdateTarget ();
                    }

					OnPropertyChanged ("PlaceholderTextMaxLinesBinding");
				}
			}
		}
		/// <summary>
		/// The same string rule applies as for Notice: content equality, with null and "" treated
		/// as different values.
		/// </summary>
		public string ActionText {
			get { return View.ActionText; }
			set {
				if (View.ActionText != value) {
					View.ActionText = value;

					OnPropertyChanged ("ActionText");
				}
			}
		}
		public Dorladex.Data.Binding ActionTextBinding {
			get { return actionTextBinding; }
			set {
				if (actionTextBinding != value) {
					if (actionTextBinding != null) {
                        actionTextBinding.Dispose();
                    }
                    actionTextBinding = value;
                    if (actionTextBinding != null) {
						actionTextBinding.Target = this;
						actionTextBinding.TargetPath = "ActionText";
						actionTextBinding.UpdateTarget ();
                    }

					OnPropertyChanged ("ActionTextBinding");
				}
			}
		}

		/// <summary>
		/// MBImage.Equals stops an equal image from being written to the view again, which matters
		/// when a binding pushes the same image repeatedly.
		/// </summary>
		public MBImage ActionImage {
			get { return View.ActionImage; }
			set {
				if (!MBImage.Equals (View.ActionImage, value)) {
					View.ActionImage = value;

					OnPropertyChanged ("ActionImage");
				}
			}
		}
		public Dorladex.Data.Binding ActionImageBinding {
			get { return actionImageBinding; }
			set {
				if (actionImageBinding != value) {
					if (actionImageBinding != null) {
                        actionImageBinding.Dispose();
                    }
                    actionImageBinding = value;
                    if (actionImageBinding != null) {
						actionImageBinding.Target = this;
						actionImageBinding.TargetPath = "ActionImage";
						actionImageBinding.UpdateTarget ();
                    }

					OnPropertyChanged ("ActionImageBinding");
				}
			}
		}

		/// <summary>
		/// The plain action image colour and its press colour are separate values. Each has its own
		/// Equals check and binding.
		/// </summary>
		public MBColor ActionImageColor {
			get { return View.ActionImageColor; }
			set {
				if (!MBColor.Equals (View.ActionImageColor, value)) {
					View.ActionImageColor = value;

					OnPropertyChanged ("ActionImageColor");
				}
			}
		}
		public Dorladex.Data.Binding ActionImageColorBinding {
			get { return actionImageColorBinding; }
			set {
				if (actionImageColorBinding != value) {
					if (actionImageColorBinding != null) {
                        actionImageColorBinding.Dispose();
                    }
                    actionImageColorBinding = value;
                    if (actionImageColorBinding != null) {
						actionImageColorBinding.Target = this;
						actionImageColorBinding.TargetPath = "ActionImageColor";
						actionImageColorBinding.UpdateTarget ();
                    }

					OnPropertyChanged ("ActionImageColorBinding");
				}
			}
		}

		public MBColor ActionImagePressColor {
			get { return View.ActionImagePressColor; }
			set {
				if (!MBColor.Equals (View.ActionImagePressColor, value)) {
					View.ActionImagePressColor = value;

					OnPropertyChanged ("ActionImagePressColor");
				}
			}
		}
		public Dorladex.Data.Binding ActionImagePressColorBinding {
			get { return actionImagePressColorBinding; }
			set {
				if (actionImagePressColorBinding != value) {
					if (actionImagePressColorBinding != null) {
                        actionImagePressColorBinding.Dispose();
                    }
                    actionImagePressColorBinding = value;
                    if (actionImagePressColorBinding != null) {
						actionImagePressColorBinding.Target = this;
						actionImagePressColorBinding.TargetPath = "ActionImagePressColor";
						actionImagePressColorBinding.UpdateTarget ();
                    }

					OnPropertyChanged ("ActionImagePressColorBinding");
				}
			}
		}

		/// <summary>
		/// The command is kept here, not on the view. OnActionButtonTapped runs it with a null
		/// parameter when the view reports a tap.
		/// </summary>
		public ICommand ActionCommand {
			get { return actionCommand; }
			set {
				if (actionCommand != value) {
					actionCommand = value;

					OnPropertyChanged ("ActionCommand");
				}
			}
		}
		/// <summary>
		/// When bound, UpdateTarget writes the source's command into ActionCommand, replacing any
		/// command that was assigned directly before.
		/// </summary>
		public Dorladex.Data.Binding ActionCommandBinding {
			get { return actionCommandBinding; }
			set {
				if (actionCommandBinding != value) {
					if (actionCommandBinding != null) {
                        actionCommandBinding.Dispose();
                    }
                    actionCommandBinding = value;
                    if (actionCommandBinding != null) {
						actionCommandBinding.Target = this;
						actionCommandBinding.TargetPath = "ActionCommand";
						actionCommandBinding.UpdateTarget ();
                    }

					OnPropertyChanged ("ActionCommandBinding");
				}
			}
		}

		/// <summary>
		/// ActionAlignment and TextAlignment are forwarded to separate view properties and never
		/// influence each other here.
		/// </summary>
		public MBTextAlignment ActionAlignment {
			get { return View.ActionAlignment; }
			set {
				if (View.ActionAlignment != value) {
					View.ActionAlignment = value;

					OnPropertyChanged ("ActionAlignment");
				}
			}
		}
		public Dorladex.Data.Binding ActionAlignmentBinding {
			get { return actionAlignmentBinding; }
			set {
				if (actionAlignmentBinding != value) {
					if (actionAlignmentBinding != null) {
                        actionAlignmentBinding.Dispose();
                    }
                    actionAlignmentBinding = value;
                    if (actionAlignmentBinding != null) {
						actionAlignmentBinding.Target = this;
						actionAlignmentBinding.TargetPath = "ActionAlignment";
						actionAlignmentBinding.UpdateTarget ();
                    }

					OnPropertyChanged ("ActionAlignmentBinding");
				}
			}
		}

		public MBThickness Padding {
			get { return View.Padding; }
			set {
				View.Padding = value;

				OnPropertyChanged ("Padding");
			}
		}

		/// <summary>
		/// Changing the value here sets it on the view and raises the notification itself. Text
		/// typed by the user is reported through OnTextChanged instead.
		/// </summary>
		public string Text {
			get { return View.Text; }
			set {
				// If the value matches the view's current text, nothing is written and no
				// notification is raised. Otherwise the view is updated and "Text" is raised here.
				if (View.Text != value) {
					View.Text = value;

					OnPropertyChanged ("Text");
				}
			}
		}
		/// <summary>
		/// Replacing the text binding detaches the validation handler from the old binding before
		/// disposing it, so a disposed binding can no longer write error text into this view. The
		/// new binding is only wired for validation while IsValidationEnabled is true; the same
		/// rule is applied again whenever that flag changes later.
		/// </summary>
		public Dorladex.Data.Binding TextBinding {
			get { return textBinding; }
			set {
				if (textBinding != value) {
					if (textBinding != null) {
						textBinding.ValidationError -= OnValidationError;

						textBinding.Dispose ();
					}

					textBinding = value;

					if (textBinding != null) {
						// Validation is hooked up before the target is assigned and UpdateTarget
						// runs. Any error raised during that first update therefore already
						// reaches OnValidationError.
						if (isValidationEnabled) {
							textBinding.NotifyOnValidationError = true;
							textBinding.ValidationError += OnValidationError;
						}

                        textBinding.Target = this;
						textBinding.TargetPath = "Text";
						textBinding.UpdateTarget ();
                    }

					OnPropertyChanged ("TextBinding");
				}
			}
		}
		/// <summary>
		/// This binds the TextBinding property itself, so a data source can swap the text binding
		/// at run time. Each swap goes through the TextBinding setter and so keeps its dispose and
		/// validation wiring.
		/// </summary>
		public Dorladex.Data.Binding TextBindingBinding {
			get { return textBindingBinding; }
			set {
				if (textBindingBinding != value) {
					if (textBindingBinding != null) {
                        textBindingBinding.Dispose();
                    }
                    textBindingBinding = value;
                    if (textBindingBinding != null) {
						textBindingBinding.Target = this;
						textBindingBinding.TargetPath = "TextBinding";
						// UpdateTarget may assign TextBinding through its setter, which disposes
						// the previous text binding. That TextBinding notification therefore fires
						// before the TextBindingBinding notification below.
						textBindingBinding.UpdateTarget ();
                    }

					OnPropertyChanged ("TextBindingBinding");
				}
			}
		}

		public MBTextAlignment TextAlignment {
			get { return View.TextAlignment; }
			set {
				if (View.TextAlignment != value) {
					View.TextAlignment = value;

					OnPropertyChanged ("TextAlignment");
				}
			}
		}

		public MBColor TextColor {
			get { return View.TextColor; }
			set {
				if (!MBColor.Equals (View.TextColor, value)) {
					View.TextColor = value;

					OnPropertyChanged ("TextColor");
				}
			}
		}
		public Dorladex.Data.Binding TextColorBinding {
			get { return textColorBinding; }
			set {
				if (textColorBinding != value) {
					if (textColorBinding != null) {
                        textColorBinding.Dispose();
                    }
                    textColorBinding = value;
                    if (textColorBinding != null) {
						textColorBinding.Target = this;
						textColorBinding.TargetPath = "TextColor";
						textColorBinding.UpdateTarget ();
                    }

					OnPropertyChanged ("TextColorBinding");
				}
			}
		}

		/// <summary>
		/// KeyboardType and IsPassword are independent here. Neither setter changes the other.
		/// </summary>
		public MBKeyboardType KeyboardType {
			get { return View.KeyboardType; }
			set {
				if (View.KeyboardType != value) {
					View.KeyboardType = value;

					OnPropertyChanged ("KeyboardType");
				}
			}
		}
		public Dorladex.Data.Binding KeyboardTypeBinding {
			get { return keyboardTypeBinding; }
			set {
				if (keyboardTypeBinding != value) {
					if (keyboardTypeBinding != null) {
                        keyboardTypeBinding.Dispose();
                    }
                    keyboardTypeBinding = value;
                    if (keyboardTypeBinding != null) {
						keyboardTypeBinding.Target = this;
						keyboardTypeBinding.TargetPath = "KeyboardType";
						keyboardTypeBinding.UpdateTarget ();
                    }

					OnPropertyChanged ("KeyboardTypeBinding");
				}
			}
		}

		/// <summary>
		/// IsPassword, IsPasswordMasked and IsPasswordRevealVisible each go to their own view
		/// property. None of these setters changes another.
		/// </summary>
		public bool IsPassword {
			get { return View.IsPassword; }
			set {
				if (View.IsPassword != value) {
					View.IsPassword = value;

					OnPropertyChanged ("IsPassword");
				}
			}
		}

		public MBTextAutoFillType TextAutoFillType {
			get { return View.TextAutoFillType; }
			set {
				if (View.TextAutoFillType != value) {
					View.TextAutoFillType = value;

					OnPropertyChanged ("TextAutoFillType");
				}
			}
		}

		public Dorladex.Data.Binding IsPasswordBinding {
			get { return isPasswordBinding; }
			set {
				if (isPasswordBinding != value) {
					if (isPasswordBinding != null) {
                        isPasswordBinding.Dispose();
                    }
                    isPasswordBinding = value;
                    if (isPasswordBinding != null) {
						isPasswordBinding.Target = this;
						isPasswordBinding.TargetPath = "IsPassword";
						isPasswordBinding.UpdateTarget ();
                    }

					OnPropertyChanged ("IsPasswordBinding");
				}
			}
		}

		/// <summary>
		/// The getter reads the view. After a change made inside the view, it already returns the
		/// new state by the time the forwarded notification arrives.
		/// </summary>
		public bool IsPasswordMasked {
			get { return View.IsPasswordMasked; }
			set {
				if (View.IsPasswordMasked != value) {
					View.IsPasswordMasked = value;

					OnPropertyChanged ("IsPasswordMasked");
				}
			}
		}
		public Dorladex.Data.Binding IsPasswordMaskedBinding {
			get { return isPasswordMaskedBinding; }
			set {
				if (isPasswordMaskedBinding != value) {
					if (isPasswordMaskedBinding != null) {
                        isPasswordMaskedBinding.Dispose();
                    }
                    isPasswordMaskedBinding = value;
                    if (isPasswordMaskedBinding != null) {
						isPasswordMaskedBinding.Target = this;
						isPasswordMaskedBinding.TargetPath = "IsPasswordMasked";
						isPasswordMaskedBinding.UpdateTarget ();
                    }

					OnPropertyChanged ("IsPasswordMaskedBinding");
				}
			}
		}

		public bool IsClearHidden {
			get { return View.IsClearHidden; }
			set {
				if (View.IsClearHidden != value) {
					View.IsClearHidden = value;

					OnPropertyChanged ("IsClearHidden");
				}
			}
		}

		/// <summary>
		/// Only the focus handlers change this, so it always reflects the native view's last focus
		/// event.
		/// </summary>
		public bool HasFocus {
			get { return hasFocus; }
			private set {
				// Because of this check, a second got-focus event without a lost-focus event in
				// between raises no notification.
				if (hasFocus != value) {
					hasFocus = value;

					OnPropertyChanged ("HasFocus");
				}
			}
		}

		/// <summary>
		/// The enum is forwarded to the view. It is separate from ErrorText, which in this control
		/// only OnValidationError sets.
		/// </summary>
		public MBFormInputFieldErrorAppearence ErrorAppearence {
			get { return View.ErrorAppearence; }
			set {
				if (View.ErrorAppearence != value) {
					View.ErrorAppearence = value;

					OnPropertyChanged ("ErrorAppearence");
				}
			}
		}
		public Dorladex.Data.Binding ErrorAppearenceBinding {
			get { return errorAppearenceBinding; }
			set {
				if (errorAppearenceBinding != value) {
					if (errorAppearenceBinding != null) {
                        errorAppearenceBinding.Dispose();
                    }
                    errorAppearenceBinding = value;
                    if (errorAppearenceBinding != null) {
						errorAppearenceBinding.Target = this;
						errorAppearenceBinding.TargetPath = "ErrorAppearence";
						errorAppearenceBinding.UpdateTarget ();
                    }

					OnPropertyChanged ("ErrorAppearenceBinding");
				}
			}
		}

		/// <summary>
		/// The Error colours sit on the view next to their normal counterparts. This control does
		/// not decide when either set is shown.
		/// </summary>
		public MBColor ErrorBackgroundColor {
			get { return View.ErrorBackgroundColor; }
			set {
				if (!MBColor.Equals (View.ErrorBackgroundColor, value)) {
					View.ErrorBackgroundColor = value;

					OnPropertyChanged ("ErrorBackgroundColor");
				}
			}
		}
		public Dorladex.Data.Binding ErrorBackgroundColorBinding {
			get { return errorBackgroundColorBinding; }
			set {
				if (errorBackgroundColorBinding != value) {
					if (errorBackgroundColorBinding != null) {
                        errorBackgroundColorBinding.Dispose();
                    }
                    errorBackgroundColorBinding = value;
                    if (errorBackgroundColorBinding != null) {
						errorBackgroundColorBinding.Target = this;
						errorBackgroundColorBinding.TargetPath = "ErrorBackgroundColor";
						errorBackgroundColorBinding.UpdateTarget ();
                    }

					OnPropertyChanged ("ErrorBackgroundColorBinding");
				}
			}
		}

		public MBColor ErrorTextColor {
			get { return View.ErrorTextColor; }
			set {
				if (!MBColor.Equals (View.ErrorTextColor, value)) {
					View.ErrorTextColor = value;

					OnPropertyChanged ("ErrorTextColor");
				}
			}
		}
		public Dorladex.Data.Binding ErrorTextColorBinding {
			get { return errorTextColorBinding; }
			set {
				if (errorTextColorBinding != value) {
					if (errorTextColorBinding != null) {
                        errorTextColorBinding.Dispose();
                    }
                    errorTextColorBinding = value;
                    if (errorTextColorBinding != null) {
						errorTextColorBinding.Target = this;
						errorTextColorBinding.TargetPath = "ErrorTextColor";
						errorTextColorBinding.UpdateTarget ();
                    }

					OnPropertyChanged ("ErrorTextColorBinding");
				}
			}
		}

		public MBColor ErrorActionColor {
			get { return View.ErrorActionColor; }
			set {
				if (!MBColor.Equals (View.ErrorActionColor, value)) {
					View.ErrorActionColor = value;

					OnPropertyChanged ("ErrorActionColor");
				}
			}
		}
		public Dorladex.Data.Binding ErrorActionColorBinding {
			get { return errorActionColorBinding; }
			set {
				if (errorActionColorBinding != value) {
					if (errorActionColorBinding != null) {
                        errorActionColorBinding.Dispose();
                    }
                    errorActionColorBinding = value;
                    if (errorActionColorBinding != null) {
						errorActionColorBinding.Target = this;
						errorActionColorBinding.TargetPath = "ErrorActionColor";
						errorActionColorBinding.UpdateTarget ();
                    }

					OnPropertyChanged ("ErrorActionColorBinding");
				}
			}
		}

		public MBColor ErrorActionPressColor {
			get { return View.ErrorActionPressColor; }
			set {
				if (!MBColor.Equals (View.ErrorActionPressColor, value)) {
					View.ErrorActionPressColor = value;

					OnPropertyChanged ("ErrorActionPressColor");
				}
			}
		}
		public Dorladex.Data.Binding ErrorActionPressColorBinding {
			get { return errorActionPressColorBinding; }
			set {
				if (errorActionPressColorBinding != value) {
					if (errorActionPressColorBinding != null) {
                        errorActionPressColorBinding.Dispose();
                    }
                    errorActionPressColorBinding = value;
                    if (errorActionPressColorBinding != null) {
						errorActionPressColorBinding.Target = this;
						errorActionPressColorBinding.TargetPath = "ErrorActionPressColor";
						errorActionPressColorBinding.UpdateTarget ();
                    }

					OnPropertyChanged ("ErrorActionPressColorBinding");
				}
			}
		}

		public MBColor ErrorBorderColor {
			get { return View.ErrorBorderColor; }
			set {
				if (!MBColor.Equals (View.ErrorBorderColor, value)) {
					View.ErrorBorderColor = value;

					OnPropertyChanged ("ErrorBorderColor");
				}
			}
		}
		public Dorladex.Data.Binding ErrorBorderColorBinding {
			get { return errorBorderColorBinding; }
			set {
				if (errorBorderColorBinding != value) {
					if (errorBorderColorBinding != null) {
                        errorBorderColorBinding.Dispose();
                    }
                    errorBorderColorBinding = value;
                    if (errorBorderColorBinding != null) {
						errorBorderColorBinding.Target = this;
						errorBorderColorBinding.TargetPath = "ErrorBorderColor";
						errorBorderColorBinding.UpdateTarget ();
                    }

					OnPropertyChanged ("ErrorBorderColorBinding");
				}
			}
		}

		public MBColor ErrorImageColor {
			get { return View.ErrorImageColor; }
			set {
				if (!MBColor.Equals (View.ErrorImageColor, value)) {
					View.ErrorImageColor = value;

					OnPropertyChanged ("ErrorImageColor");
				}
			}
		}
		public Dorladex.Data.Binding ErrorImageColorBinding {
			get { return errorImageColorBinding; }
			set {
				if (errorImageColorBinding != value) {
					if (errorImageColorBinding != null) {
                        errorImageColorBinding.Dispose();
                    }
                    errorImageColorBinding = value;
                    if (errorImageColorBinding != null) {
						errorImageColorBinding.Target = this;
						errorImageColorBinding.TargetPath = "ErrorImageColor";
						errorImageColorBinding.UpdateTarget ();
                    }

					OnPropertyChanged ("ErrorImageColorBinding");
				}
			}
		}

		/// <summary>
		/// Focus is requested from the native view. HasFocus only changes once the view raises its
		/// focus event.
		/// </summary>
		public void Focus ()
		{
			// IsEnabled is not checked first; whether a disabled view accepts focus is up to the
			// view.
			View.Focus ();
		}

		/// <summary>
		/// Clearing each binding through its setter disposes it and, for the text binding, detaches
		/// the validation handler. The native view events are then unsubscribed so that this
		/// control no longer receives events from the view. The base cleanup runs last, after all
		/// of this control's own wiring is undone.
		/// </summary>
		protected override void OnDisposed ()
		{
			// Assigning null to a binding that is already null is a no-op with no notification.
			// Only bindings that were set raise a change to null here.
			ActionAlignmentBinding = null;
			ActionCommandBinding = null;
			ActionImageBinding = null;
			ActionImageColorBinding = null;
			ActionImagePressColorBinding = null;
			ActionTextBinding = null;
			AutoFillCommandBinding = null;
			BorderColorBinding = null;
			BorderFocusColorBinding = null;
			BorderStyleBinding = null;
			CaretColorBinding = null;
			DefaultActionColorBinding = null;
			DefaultActionPressColorBinding = null;
			ErrorActionColorBinding = null;
			ErrorActionPressColorBinding = null;
			ErrorAppearenceBinding = null;
			ErrorBackgroundColorBinding = null;
			ErrorBorderColorBinding = null;
			ErrorImageColorBinding = null;
			ErrorTextColorBinding = null;
			IsActionVisibleBinding = null;
			IsAutoFillEnabledBinding = null;
			IsEnabledBinding = null;
			IsPasswordBinding = null;
			IsPasswordMaskedBinding = null;
			IsPasswordRevealVisibleBinding = null;
			KeyboardTypeBinding = null;
			MaxLengthBinding = null;
			NoticeBinding = null;
			NoticeImageBinding = null;
			PlaceholderTextBinding = null;
			PlaceholderTextColorBinding = null;
			PlaceholderTextFocusColorBinding = null;
			PlaceholderTextFlowBinding = null;
			PlaceholderTextMaxLinesBinding = null;
			ReturnKeyTypeBinding = null;
			// Going through the TextBinding setter rather than the field also removes
			// OnValidationError from the binding before it is disposed.
			TextBinding = null;
			TextBindingBinding = null;
			TextColorBinding = null;

			// Each removal names the same method group that InitializeTheme added. If a removal
			// named a different handler, nothing would be removed and the view would keep a
			// delegate that references this control.
			View.Completed -= OnCompleted;
			View.FieldGotFocus -= OnGotFocus;
			View.FieldLostFocus -= OnLostFocus;
			View.ActionButtonTapped -= OnActionButtonTapped;
			View.AutoFillButtonTapped -= OnAutoFillButtonTapped;
			View.NoticeButtonTapped -= OnNoticeButtonTapped;
			View.TextChanged -= OnTextChanged;
			View.IsPasswordMaskedChanged -= OnIsPasswordMaskedChanged;
			View.TextChanging -= OnTextChanging;

			base.OnDisposed ();
		}

		/// <summary>
		/// Empty extension points for subclasses. They run after the control has done its own
		/// handling of each event.
		/// </summary>
		protected virtual void OnCompleted ()
		{
		}

		/// <summary>
		/// This is called after "Text" has been raised, so an override that reads Text gets the
		/// view's new value.
		/// </summary>
		protected virtual void OnTextChanged ()
		{
		}

		/// <summary>
		/// The override receives the arguments exactly as the view raised them, with nothing
		/// changed by this control.
		/// </summary>
		protected virtual void OnTextChanging (MBFormInputFieldTextChangingEventArgs e)
		{
		}

		protected virtual void OnGotFocus ()
		{
		}

		protected virtual void OnLostFocus ()
		{
		}

		/// <summary>
		/// Shows the validation errors reported by the text binding on the native view. An Add
		/// action replaces the error text with every error joined by newlines, so errors "Required"
		/// and "Too short" show as two lines. Any other action clears the error text completely
		/// rather than removing single messages.
		/// </summary>
		protected void OnValidationError (object sender, Data.ValidationErrorEventArgs e)
		{
			if (e.Action == Data.ValidationErrorEventAction.Added) {
				// string.Join puts newlines only between entries. A single error gives that text
				// alone, and an empty error list gives an empty string, not null.
				View.ErrorText = string.Join ("\n", e.Errors);
			} else {
				// After this, the view shows no error text, whichever errors were reported
				// earlier.
				View.ErrorText = null;
			}
		}

		/// <summary>
		/// The bound command runs before the overridable hook, so subclasses see completion only
		/// after the command has executed. A null command is skipped and the hook still runs.
		/// </summary>
		private void OnCompleted (object sender, EventArgs e)
		{
			if (completedCommand != null) {
				completedCommand.Execute (null);
			}

			OnCompleted ();
		}

		/// <summary>
		/// HasFocus is updated before the hook so subclasses read the new focus state. Its private
		/// setter only raises a notification when the value actually changes.
		/// </summary>
		private void OnGotFocus (object sender, EventArgs e)
		{
			HasFocus = true;

			OnGotFocus ();
		}

		/// <summary>
		/// Mirrors the focus handler: the state is cleared first and then the hook runs.
		/// </summary>
		private void OnLostFocus (object sender, EventArgs e)
		{
			HasFocus = false;

			OnLostFocus ();
		}

		/// <summary>
		/// The native view changes its text itself, so the Text setter never runs. Raising "Text"
		/// here is what lets listeners and bindings notice typed input.
		/// </summary>
		private void OnTextChanged (object sender, EventArgs e)
		{
			OnPropertyChanged ("Text");

			OnTextChanged ();
		}

		/// <summary>
		/// Passes the native event arguments straight to the overridable hook, so a subclass can
		/// inspect the pending change before it is applied.
		/// </summary>
		private void OnTextChanging (object sender, MBFormInputFieldTextChangingEventArgs e)
		{
            OnTextChanging (e);
		}

		/// <summary>
		/// Tapping a button whose command is null does nothing. Commands always run with a null
		/// parameter.
		/// </summary>
		private void OnActionButtonTapped (object sender, EventArgs e)
		{
			if (actionCommand != null) {
				actionCommand.Execute (null);
			}
		}

		private void OnAutoFillButtonTapped (object sender, EventArgs e)
		{
			// As with the action button, a null command makes the tap do nothing, and the command
			// always receives a null parameter.
			if (autoFillCommand != null) {
				autoFillCommand.Execute (null);
			}
		}

		/// <summary>
		/// Reads the command through the public property, which returns the same backing field as
		/// the other handlers use.
		/// </summary>
		private void OnNoticeButtonTapped (object sender, EventArgs e)
		{
			// The getter returns the backing field unchanged, so this behaves exactly like reading
			// noticeCommand directly.
			if (NoticeCommand != null) {
				NoticeCommand.Execute (null);
			}
		}

		/// <summary>
		/// Masking can be toggled from the native view, for example by the reveal button, so this
		/// forwards the change as a property notification on IsPasswordMasked.
		/// </summary>
		private void OnIsPasswordMaskedChanged (object sender, EventArgs e)
		{
			OnPropertyChanged ("IsPasswordMasked");
		}

		/// <summary>
		/// Subscribes this control to every native view event it forwards. Each subscription here
		/// has a matching removal in OnDisposed, and any event added here needs one there as well.
		/// </summary>
		private void InitializeTheme ()
		{
			// Validation starts enabled. The backing field is set directly so that no property
			// change is raised during construction and no binding exists yet to wire.
			isValidationEnabled = true;

			// The handlers are method groups, so each delegate created here compares equal to the
			// one created for the matching removal in OnDisposed.
			View.Completed += OnCompleted;
			View.FieldGotFocus += OnGotFocus;
			View.FieldLostFocus += OnLostFocus;
			View.ActionButtonTapped += OnActionButtonTapped;
			View.AutoFillButtonTapped += OnAutoFillButtonTapped;
			View.NoticeButtonTapped += OnNoticeButtonTapped;
			View.TextChanged += OnTextChanged;
			View.IsPasswordMaskedChanged += OnIsPasswordMaskedChanged;
            View.TextChanging += OnTextChanging;
		}

		#region Fields

		/// <summary>
		/// Each Binding field backs exactly one Binding property and is written only through that
		/// property's setter. That is why OnDisposed can release them all by assigning null to the
		/// properties.
		/// </summary>
		private Dorladex.Data.Binding isEnabledBinding;
		private Dorladex.Data.Binding isPasswordBinding;
		private Dorladex.Data.Binding isPasswordMaskedBinding;
		private Dorladex.Data.Binding maxLengthBinding;
		private Dorladex.Data.Binding placeholderTextBinding;
		private Dorladex.Data.Binding placeholderTextColorBinding;
		private Dorladex.Data.Binding placeholderTextFocusColorBinding;
		private Dorladex.Data.Binding actionTextBinding;
		private Dorladex.Data.Binding actionImageBinding;
		private Dorladex.Data.Binding actionImageColorBinding;
		private Dorladex.Data.Binding actionImagePressColorBinding;
		private Dorladex.Data.Binding isActionVisibleBinding;
		private Dorladex.Data.Binding textBinding;
		private Dorladex.Data.Binding textBindingBinding;
		private Dorladex.Data.Binding keyboardTypeBinding;
		private Dorladex.Data.Binding isAutoFillEnabledBinding;
		/// <summary>
		/// Command fields are plain references that are never handed to the view. Only the tap and
		/// completion handlers read them.
		/// </summary>
		private ICommand actionCommand;
		private Dorladex.Data.Binding actionCommandBinding;
		private ICommand autoFillCommand;
		private Dorladex.Data.Binding autoFillCommandBinding;
		/// <summary>
		/// This starts false, and only the focus handlers change it, through the private HasFocus
		/// setter.
		/// </summary>
		private bool hasFocus;
		/// <summary>
		/// The field defaults to false, but InitializeTheme sets it to true during construction,
		/// before any binding can be assigned.
		/// </summary>
		private bool isValidationEnabled;
		private Dorladex.Data.Binding noticeBinding;
		private Dorladex.Data.Binding noticeImageBinding;
		private ICommand noticeCommand;

		private Dorladex.Data.Binding returnKeyTypeBinding;
		private Dorladex.Data.Binding errorAppearenceBinding;
		private Dorladex.Data.Binding caretColorBinding;
		private Dorladex.Data.Binding borderStyleBinding;
		private Dorladex.Data.Binding textColorBinding;
		private Dorladex.Data.Binding defaultActionColorBinding;
		private Dorladex.Data.Binding defaultActionPressColorBinding;
		private Dorladex.Data.Binding isPasswordRevealVisibleBinding;
		/// <summary>
		/// This is the attached autocomplete control. While it is set, its Command writes the
		/// selected text into this control's view and completes input.
		/// </summary>
		private FormInputFieldAutoComplete autoCompleteControl;
		private Dorladex.Data.Binding placeholderTextFlowBinding;
		private Dorladex.Data.Binding placeholderTextMaxLinesBinding;
		private Dorladex.Data.Binding errorBackgroundColorBinding;
		private Dorladex.Data.Binding errorTextColorBinding;
		private Dorladex.Data.Binding errorActionColorBinding;
		private Dorladex.Data.Binding errorActionPressColorBinding;
		private Dorladex.Data.Binding errorBorderColorBinding;
		private Dorladex.Data.Binding errorImageColorBinding;
		private Dorladex.Data.Binding borderColorBinding;
		private Dorladex.Data.Binding borderFocusColorBinding;
		private Dorladex.Data.Binding actionAlignmentBinding;

		#endregion

		/// <summary>
		/// This sits outside the Fields region but is used like the other command fields: it is set
		/// through its property and read by the Completed handler.
		/// </summary>
		private ICommand completedCommand;
	}
}

/*
 * Wraps an Android EditText so that form-field settings (keyboard type, capitalization,
 * correction, password, multiline, length limit, return key, font, color, alignment) are kept in
 * fields and turned into Android input type, transformation method, IME options, gravity and input
 * filters whenever one of them changes. The keyboard, capitalization, correction and password
 * setters all rebuild InputType and TransformationMethod from the whole current state, not just
 * the changed flag. Focus, text and editor callbacks are raised again as .NET events. Every edit
 * passes through a nested input filter that raises TextChanging before it lands and can reject it.
 * While focused or full-height, OnMeasure sizes the view to Lines rows of the font's line height.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Views.InputMethods;
using Android.Text;
using Android.Text.Method;


namespace Dorladex.Controls
{
	internal class MBFormInputFieldBase : Android.Widget.EditText
	{

		#region Fields

		private MBColor caretColor;
		private bool isAutoCapitalizationDisabled;
		private bool isAutoCorrectionDisabled;
		private bool isCaretHidden;
		private bool isPassword;
		private bool isPasswordMasked;
		private bool isMultiline;
		private bool isFullHeight;
		private MBKeyboardType keyboardType;
		/// <summary>
		/// -1 means no length limit; any other value, including 0, installs a length filter.
		/// </summary>
		private int maxLength = -1;
		private MBReturnKeyType returnKeyType;

		private MBFont font;
		private MBColor textColor;
		/// <summary>
		/// Set to 1 by InitializeTheme and read by OnMeasure for the height and by OnTextChanged
		/// for scrolling, as well as being passed to SetMaxLines.
		/// </summary>
		private int lines;
		private MBTextAlignment textAlignment;

		#endregion Fields

		#region Constructors

		/// <summary>
		/// Wraps the application context in the app theme, then InitializeTheme applies defaults
		/// through the setters.
		/// </summary>
		public MBFormInputFieldBase() : base(new ContextThemeWrapper(Android.App.Application.Context, Resource.Style.Theme_MBTheme))
		{
			InitializeTheme();
		}

		public MBFormInputFieldBase(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership) : base(ptr, ownership)
		{
		}

		#endregion Constructors

		#region Events

		public event EventHandler Completed;
		public event EventHandler GotFocus;
		public event EventHandler LostFocus;
		public event EventHandler TextChanged;
		/// <summary>
		/// Raised from the input filter with the old text and the proposed full text; if the args
		/// report IsAllowed false afterwards, the edit is dropped.
		/// </summary>
		public event EventHandler<MBFormInputFieldTextChangingEventArgs> TextChanging;

		#endregion Events

		#region Properties

		public MBTextAlignment TextAlignment
		{
			get
			{
				return textAlignment;
			}

			// Only Left, Center and Right change Gravity; any other value is stored but leaves the
			// current gravity unchanged.
			set
			{
				if (textAlignment != value)
				{
					textAlignment = value;

					SetTextAlignment();
				}
			}
		}

		public MBFont Font
		{
			get
			{
				return font;
			}

			set
			{
				if (font != value)
				{
					font = value;

					// A null font is stored but nothing is applied, so the view keeps the typeface
					// it already had.
					if (font != null)
					{
						font.ApplyTo(this);
					}
				}
			}
		}

		public MBColor TextColor
		{
			get
			{
				return textColor;
			}

			set
			{
				if (textColor != value)
				{
					textColor = value;

					SetTextColor(value);
				}
			}
		}

		public bool IsAutoCapitalizationDisabled
		{
			get
			{
				return isAutoCapitalizationDisabled;
			}

			set
			{
				if (isAutoCapitalizationDisabled != value)
				{
					isAutoCapitalizationDisabled = value;

					SetInputType();
					SetTransformationMethod();
				}
			}
		}

		public bool IsAutoCorrectionDisabled
		{
			get
			{
				return isAutoCorrectionDisabled;
			}

			set
			{
				if (isAutoCorrectionDisabled != value)
				{
					isAutoCorrectionDisabled = value;

					SetInputType();
					SetTransformationMethod();
				}
			}
		}

		public bool IsCaretHidden
		{
			get
			{
				return isCaretHidden;
			}

			set
			{
				if (isCaretHidden != value)
				{
					isCaretHidden = value;

					SetCursorVisible(!value);
				}
			}
		}

		public bool IsEnabled
		{
			get
			{
				return Enabled;
			}

			set
			{
				Enabled = value;
			}
		}

		public bool IsMultiline
		{
			get
			{
				return isMultiline;
			}

			set
			{
				if (isMultiline != value)
				{
					isMultiline = value;

					SetSingleLine(!value);
				}
			}
		}

		public bool IsFullHeight
		{
			get
			{
				return isFullHeight;
			}

			set
			{
				if (isFullHeight != value)
				{
					isFullHeight = value;

					// OnMeasure reads IsFullHeight, so the ancestors must lay out again for the
					// new height to take effect.
					this.SetNeedsLayoutOnSuperviews();
				}
			}
		}

		public MBColor CaretColor
		{
			get
			{
				return caretColor;
			}

			set
			{
				if (caretColor != value)
				{
					caretColor = value;
				}
			}
		}

		public MBReturnKeyType ReturnKeyType
		{
			get
			{
				return returnKeyType;
			}

			set
			{
				if (returnKeyType != value)
				{
					returnKeyType = value;

					SetImeOptions();
				}
			}
		}

		public MBTextAutoFillType TextAutoFillType
		{
			get
			{
				// Autofill hints exist only from API 26. Below that, the getter returns None and
				// the setter does nothing. The getter maps only the first hint.
				if (DeviceInfo.IsLevelOreo)
				{
					var hints = GetAutofillHints();
					if (hints != null && hints.Length > 0)
					{
						return hints[0].ToMBTextAutoFillType();
					}
				}

				return MBTextAutoFillType.None;
			}

			set
			{
				if (DeviceInfo.IsLevelOreo)
				{
					SetAutofillHints(value.ToUITextAutoFillType());
					ImportantForAutofill = ImportantForAutofill.Yes;
				}
			}
		}

		public int MaxLength
		{
			get
			{
				return maxLength;
			}

			set
			{
				if (maxLength != value)
				{
					maxLength = value;

					// SetFilters replaces the whole filter array, so both branches put the
					// TextChanging filter back in.
					if (maxLength == -1)
					{
						SetEmptyFilter();
					}
					else
					{
						SetLengthFilter(maxLength);
					}
				}
			}
		}

		public MBKeyboardType KeyboardType
		{
			get
			{
				return keyboardType;
			}

			set
			{
				if (keyboardType != value)
				{
					keyboardType = value;

					SetInputType();
					SetTransformationMethod();
				}
			}
		}

		public bool IsPassword
		{
			get
			{
				return isPassword;
			}

			set
			{
				if (isPassword != value)
				{
					isPassword = value;

					SetInputType();
					SetTransformationMethod();
				}
			}
		}

		public bool IsPasswordMasked
		{
			get
			{
				return isPasswordMasked;
			}

			set
			{
				// Masking only matters when IsPassword is also true; see SetTransformationMethod.
				if (isPasswordMasked != value)
				{
					isPasswordMasked = value;

					SetInputType();
					SetTransformationMethod();
				}
			}
		}

		public int Lines
		{
			get
			{
				return lines;
			}

			set
			{
				if (lines != value)
				{
					lines = value;

					SetMaxLines(value);
				}
			}
		}

		#endregion Properties

		#region Methods

		public void Focus()
		{
			RequestFocus();
			this.ShowKeyboard();
		}

		public void RemoveFocus()
		{
			ClearFocus();
			this.HideKeyboard();
		}

		/// <summary>
		/// Collapses the selection to the text length, so the caret ends up after the last
		/// character.
		/// </summary>
		public void MoveCursorToEnd()
		{
			SetSelection(Length());
		}


		#endregion Methods

		#region Overridden Methods

		public override IInputConnection OnCreateInputConnection(EditorInfo outAttrs)
		{
			var connection = base.OnCreateInputConnection(outAttrs);
			// For multiline fields the editor info can carry NoEnterAction, which hides the
			// configured return action; the flag is cleared so the keyboard still shows the
			// ReturnKeyType action.
			if (isMultiline && ((int)outAttrs.ImeOptions & (int)ImeFlags.NoEnterAction) == (int)ImeFlags.NoEnterAction)
			{
				outAttrs.ImeOptions &= ~ImeFlags.NoEnterAction;
			}

			return connection;
		}

		protected override void OnFocusChanged(bool gainFocus, FocusSearchDirection direction, Android.Graphics.Rect previouslyFocusedRect)
		{
			base.OnFocusChanged(gainFocus, direction, previouslyFocusedRect);

			// The keyboard is shown on gaining focus but not hidden on losing it; RemoveFocus
			// hides it explicitly.
			if (gainFocus)
			{
				GotFocus?.Invoke(this, EventArgs.Empty);

				this.ShowKeyboard();
			}
			else
			{
				LostFocus?.Invoke(this, EventArgs.Empty);
			}
		}

		protected override void OnTextChanged(Java.Lang.ICharSequence text, int start, int lengthBefore, int lengthAfter)
		{
			base.OnTextChanged(text, start, lengthBefore, lengthAfter);

			TextChanged?.Invoke(this, EventArgs.Empty);

			if (isMultiline)
			{
				if (HasFocus || IsFullHeight)
				{
					var offset = LineCount * LineHeight - lines * LineHeight;
					if (offset > 0 && SelectionEnd == text.Length())
					{
						ScrollTo(ScrollX, offset);
					}
				}

				this.SetNeedsLayoutOnSuperviews();
			}
		}

		public void OnInputTextChanging(MBFormInputFieldTextChangingEventArgs e)
		{
			TextChanging?.Invoke(this, e);
		}

		public override void OnEditorAction(ImeAction actionCode)
		{
			Completed?.Invoke(this, EventArgs.Empty);

			// Completed fires for every action. The keyboard is then hidden only for Done, Search
			// and Send.
			if (actionCode == ImeAction.Done || actionCode == ImeAction.Search || actionCode == ImeAction.Send)
			{
				this.HideKeyboard();
			}

			// Base handling is skipped for Next, so the base editor's own response to Next does
			// not run.
			if (actionCode != ImeAction.Next)
			{
				base.OnEditorAction(actionCode);
			}
		}

		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			if (HasFocus || IsFullHeight)
			{
				heightMeasureSpec = (lines * font.GetLineHeight()).WrapExactSize();
			}

			base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
		}

		#endregion Overridden Methods

		#region Class Methods

		private void SetLengthFilter(int length)
		{
			// The length filter comes first, so the TextChanging filter sees the insertion after
			// it has been truncated.
			SetFilters(new IInputFilter[] { new InputFilterLengthFilter(length), new MBFormInputFieldTextChangingInputFilter(this) });
		}

		private void SetEmptyFilter()
		{
			SetFilters(new IInputFilter[] { new MBFormInputFieldTextChangingInputFilter(this) });
		}

		private InputTypes GetInputTypeClass()
		{
			switch (keyboardType)
			{
				case MBKeyboardType.NumberPad:
					return InputTypes.ClassNumber;
				case MBKeyboardType.PhonePad:
					return InputTypes.ClassPhone;
				case MBKeyboardType.DecimalPad:
					return InputTypes.NumberFlagDecimal | InputTypes.ClassNumber;
				default:
					// Text starts with sentence capitalization; SetInputType strips it when
					// capitalization is disabled.
					return InputTypes.ClassText | InputTypes.TextFlagCapSentences;
			}
		}

		private ImeAction GetImeOptions()
		{
			switch (returnKeyType)
			{
				case MBReturnKeyType.Done:
					return ImeAction.Done;
				case MBReturnKeyType.Send:
					return ImeAction.Send;
				case MBReturnKeyType.Search:
					return ImeAction.Search;
				case MBReturnKeyType.Next:
					return ImeAction.Next;
				default:
					return ImeAction.None;
			}
		}

		private void SetImeOptions()
		{
			ImeOptions = GetImeOptions();
		}

		private void SetInputType()
		{
			var type = GetInputTypeClass();

			if (keyboardType == MBKeyboardType.Url)
			{
				type = type | InputTypes.TextVariationUri;
			}
			else if (keyboardType == MBKeyboardType.Email)
			{
				type = type | InputTypes.TextVariationEmailAddress;
			}
			else if (keyboardType == MBKeyboardType.NumbersAndPunctuation)
			{
				// NumbersAndPunctuation uses the postal-address variation, and the checks below
				// also strip capitalization and suggestions for it.
				type = type | InputTypes.TextVariationPostalAddress;
			}

			if (isAutoCapitalizationDisabled || keyboardType == MBKeyboardType.NumbersAndPunctuation)
			{
				type = type & ~InputTypes.TextFlagCapCharacters & ~InputTypes.TextFlagCapWords & ~InputTypes.TextFlagCapSentences;
			}

			if (isAutoCorrectionDisabled || keyboardType == MBKeyboardType.NumbersAndPunctuation)
			{
				// Both the no-suggestions flag and the visible-password variation are added to
				// turn suggestions off.
				type = type | InputTypes.TextFlagNoSuggestions | InputTypes.TextVariationVisiblePassword;
			}

			if (isPassword)
			{
				type = type | InputTypes.TextVariationPassword;
			}

			// The multiline flag is added only for the text class, so number and phone input types
			// never get it.
			if (isMultiline && (type & InputTypes.MaskClass) == InputTypes.ClassText)
			{
				type = type | InputTypes.TextFlagMultiLine;
			}

			InputType = type;
		}

		private void SetTransformationMethod()
		{
			if (isPassword && isPasswordMasked)
			{
				TransformationMethod = PasswordTransformationMethod.Instance;
			}
			else
			{
				TransformationMethod = null;
			}

			// The font is applied again so the configured typeface stays in effect after
			// input-type and transformation changes.
			if (font != null)
			{
				font.ApplyTo(this);
			}
		}

		private void SetTextAlignment()
		{
			switch (textAlignment)
			{
				case MBTextAlignment.Left:
					Gravity = GravityFlags.Left | GravityFlags.Top;
					break;
				case MBTextAlignment.Center:
					Gravity = GravityFlags.CenterHorizontal | GravityFlags.Top;
					break;
				case MBTextAlignment.Right:
					Gravity = GravityFlags.Right | GravityFlags.Top;
					break;
			}
		}

		private void InitializeTheme()
		{
			this.SetBackground(Colors.Transparent);
			SetCursorVisible(true);
			SetPadding(0, 0, 0, 0);
			SetSingleLine(true);
			CompoundDrawablePadding = 0;
			Ellipsize = TextUtils.TruncateAt.End;
			Focusable = true;
			FocusableInTouchMode = true;

			// Font, ReturnKeyType and TextColor go through their setters, so they are applied to
			// the view. isPasswordMasked and lines below are set directly on the fields, with no
			// side effects.
			Font = Fonts.FontMediumLarge;
			Gravity = GravityFlags.Left | GravityFlags.Top;
			ReturnKeyType = MBReturnKeyType.Next;
			TextColor = Colors.BlackText;

			isPasswordMasked = true;

			lines = 1;

			// maxLength starts at -1, so the MaxLength setter would never install this filter; it
			// is installed here so TextChanging fires from the start.
			SetEmptyFilter();
			SetInputType();
		}

		#endregion Class Methods

		#region Classes

		private class MBFormInputFieldTextChangingInputFilter : Java.Lang.Object, IInputFilter
		{
			private MBFormInputFieldBase inputField;

			public MBFormInputFieldTextChangingInputFilter(MBFormInputFieldBase inputField)
			{
				this.inputField = inputField;
			}

			public Java.Lang.ICharSequence FilterFormatted(Java.Lang.ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend)
			{
				// Builds the text as it would look after the edit. For example, dest "abc" with
				// dstart 1, dend 2 and source "X" gives "aXc".
				var fullText = dest.SubSequenceFormatted(0, dstart).ToString() + source.SubSequenceFormatted(start, end).ToString() + dest.SubSequenceFormatted(dend, dest.Length()).ToString();
				var e = new MBFormInputFieldTextChangingEventArgs(dest.ToString(), fullText);
				inputField.OnInputTextChanging(e);

				if (e.IsAllowed)
				{
					return source;
				}

				// Returning the old slice of dest puts back the replaced range unchanged, which
				// rejects the edit.
				return dest.SubSequenceFormatted(dstart, dend);
			}
		}

		#endregion Classes
	}
}

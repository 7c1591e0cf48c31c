using System;
using System.ComponentModel.Design;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Text.Method;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Dorladex.Controllers;
using MR = Android.Resource;

namespace Dorladex.Controls
{
    /// <summary>
    /// Represents a text input with form grid styling.
    /// </summary>
    internal class MBFormInputField : MBView, IMBFormGridField
    {
        /// <summary>
        /// The thickness of the border.
        /// </summary>
        static readonly float BorderThickness = MBMetrics.Scale(0.5f);

        /// <summary>
        /// The empty space before the action button.
        /// </summary>
        static readonly float ActionSpacing = MBMetrics.Scale(3);

        /// <summary>
        /// The empty space before the error text.
        /// </summary>
        static readonly float ErrorSpacing = MBMetrics.Scale(5);

        /// <summary>
        /// The height of the notice button.
        /// </summary>
        static readonly float NoticeHeight = MBMetrics.Scale(25f);

        /// <summary>
        /// The empty space before the small placeholder.
        /// </summary>
        static readonly float SmallPlaceholderSpacing = MBMetrics.Scale(8);

        /// <summary>
        /// Whether the text is currently being changed by the subview.
        /// </summary>
        bool isTyping = false;

        /// <summary>
        /// Whether we have focus.
        /// </summary>
        bool hasFocus;

        /// <summary>
        /// The value of <see cref="Text"/>.
        /// </summary>
        string text;

        /// <summary>
        /// The value of <see cref="TextAlignment"/>.
        /// </summary>
        MBTextAlignment textAlignment;

        /// <summary>
        /// The value of <see cref="TextColor"/>.
        /// </summary>
        MBColor textColor;

        /// <summary>
        /// True if the text has changed at all.
        /// </summary>
        bool hasTextChanged;

        /// <summary>
        /// The input subview.
        /// </summary>
        MBFormInputFieldBase input;

        /// <summary>
        /// The clear subview.
        /// </summary>
        MBButton buttonClear;

        /// <summary>
        /// The value of <see cref="DefaultActionColor"/>.
        /// </summary>
        MBColor defaultActionColor;

        /// <summary>
        /// The value of <see cref="DefaultActionPressColor"/>.
        /// </summary>
        MBColor defaultActionPressColor;

        /// <summary>
        /// The autofill subview.
        /// </summary>
        MBButton buttonAutoFill;

        /// <summary>
        /// The action subview.
        /// </summary>
        MBTextButton buttonAction;

        /// <summary>
        /// The reveal subview.
        /// </summary>
        MBButton buttonReveal;

        /// <summary>
        /// The value of <see cref="IsClearHidden"/>.
        /// </summary>
        bool isClearHidden;

        /// <summary>
        /// The value of <see cref="IsActionVisible"/>.
        /// </summary>
        bool isActionVisible;

        /// <summary>
        /// The value of <see cref="IsAutoFillEnabled"/>.
        /// </summary>
        bool isAutoFillEnabled;

        /// <summary>
        /// The value of <see cref="TabIndex"/>.
        /// </summary>
        int tabIndex;

        /// <summary>
        /// The value of <see cref="ErrorText"/>.
        /// </summary>
        string errorText;

        /// <summary>
        /// The time from <see cref="MBAnimation.GetCurrentAnimationTime"/> when the error text was last displayed.
        /// </summary>
        long errorTime;

        /// <summary>
        /// The value of <see cref="ErrorVisibility"/>.
        /// </summary>
        MBFormInputFieldErrorVisibility errorVisibility;

        /// <summary>
        /// The value of <see cref="ErrorAppearence"/>.
        /// </summary>
        MBFormInputFieldErrorAppearence errorAppearence;

        /// <summary>
        /// The value of <see cref="PlaceholderMode"/>.
        /// </summary>
        MBFormPlaceholderMode placeholderMode;

        /// <summary>
        /// The value of <see cref="PlaceholderText"/>.
        /// </summary>
        string placeholderText;

        /// <summary>
        /// The value of <see cref="PlaceholderTextColor"/>.
        /// </summary>
        MBColor placeholderTextColor;

        /// <summary>
        /// The value of <see cref="PlaceholderTextFocusColor"/>.
        /// </summary>
        MBColor placeholderTextFocusColor;

        /// <summary>
        /// The value of <see cref="PlaceholderTextFlow"/>.
        /// </summary>
        MBTextFlow placeholderTextFlow;

        /// <summary>
        /// The value of <see cref="PlaceholderTextMaxLines"/>.
        /// </summary>
        int placeholderTextMaxLines;

        /// <summary>
        /// True if the placeholder should render in a smaller font because it has too many characters to render in the space available.
        /// </summary>
        bool isPlaceholderLargeFontSmaller;

        /// <summary>
        /// The value of <see cref="Padding"/>.
        /// </summary>
        MBThickness padding;

        /// <summary>
        /// The value of <see cref="Corners"/>.
        /// </summary>
        MBCorners corners;

        /// <summary>
        /// The value of <see cref="CornerRadius"/>.
        /// </summary>
        float cornerRadius;

        /// <summary>
        /// The value of <see cref="Image"/>.
        /// </summary>
        MBImage image;

        /// <summary>
        /// The value of <see cref="ImageSpacing"/>.
        /// </summary>
        float imageSpacing;

        /// <summary>
        /// The value of <see cref="CaretColor"/>.
        /// </summary>
        MBColor caretColor;

        /// <summary>
        /// The value of <see cref="BackgroundColor"/>.
        /// </summary>
        MBColor backgroundColor;

        /// <summary>
        /// The value of <see cref="BorderColor"/>.
        /// </summary>
        MBColor borderColor;

        /// <summary>
        /// The value of <see cref="BorderFocusColor"/>.
        /// </summary>
        MBColor borderFocusColor;

        /// <summary>
        /// The value of <see cref="BorderStyle"/>.
        /// </summary>
        MBFormBorderStyle borderStyle;

        /// <summary>
        /// The notice button.
        /// </summary>
        MBTextButton buttonNotice;

        /// <summary>
        /// The auto complete view.
        /// </summary>
        MBFormInputFieldAutoComplete autoCompleteView;

        /// <summary>
        /// The margin for <see cref="autoCompleteView"/>.
        /// </summary>
        MBThickness autoCompleteViewMargin;

        /// <summary>
        /// The auto complete animation.
        /// </summary>
        MBAnimationInOut animAutoComplete;

        /// <summary>
        /// The value of <see cref="IsPasswordRevealVisible"/>.
        /// </summary>
        bool isPasswordRevealVisible;

        /// <summary>
        /// The value of <see cref="IsDismissedOnMaxLength"/>.
        /// </summary>
        bool isDismissedOnMaxLength;

        /// <summary>
        /// The value of <see cref="ErrorBackgroundColor"/>.
        /// </summary>
        MBColor errorBackgroundColor;

        /// <summary>
        /// The value of <see cref="ErrorTextColor"/>.
        /// </summary>
        MBColor errorTextColor;

        /// <summary>
        /// The value of <see cref="ErrorActionColor"/>.
        /// </summary>
        MBColor errorActionColor;

        /// <summary>
        /// The value of <see cref="ErrorActionPressColor"/>.
        /// </summary>
        MBColor errorActionPressColor;

        /// <summary>
        /// The value of <see cref="ErrorBorderColor"/>.
        /// </summary>
        MBColor errorBorderColor;

        /// <summary>
        /// The value of <see cref="ErrorImageColor"/>.
        /// </summary>
        MBColor errorImageColor;

        /// <summary>
        /// The value of <see cref="Position"/>.
        /// </summary>
        MBFormGridFieldPosition position;

        /// <summary>
        /// The value of <see cref="IsNextSiblingPressed"/>.
        /// </summary>
        bool isNextSiblingPressed;

        /// <summary>
        /// The value of <see cref="IsPreviousSiblingPressed"/>.
        /// </summary>
        bool isPreviousSiblingPressed;

        /// <summary>
        /// The value of <see cref="IsNextSiblingFocused"/>.
        /// </summary>
        bool isNextSiblingFocused;

        /// <summary>
        /// The value of <see cref="IsPreviousSiblingFocused"/>.
        /// </summary>
        bool isPreviousSiblingFocused;

        /// <summary>
        /// The value of <see cref="ActionAlignment"/>.
        /// </summary>
        MBTextAlignment actionAlignment;

        /// <summary>
        /// The rectangle of the placeholder text.
        /// </summary>
        MBRectangleF rectPlaceholderText;

        /// <summary>
        /// The rectangle of the error.
        /// </summary>
        MBRectangleF rectErrorText;

        /// <summary>
        /// The rectangle of the image.
        /// </summary>
        MBRectangleF rectImage;

        /// <summary>
        /// Constructor.
        /// </summary>
        public MBFormInputField()
        {
            // Subviews are created here only; the handle constructor skips this, so a field made
            // that way has no subviews.
            InitializeTheme();
        }

        /// <summary>
        /// Internal constructor.
        /// </summary>
        public MBFormInputField(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership) : base(ptr, ownership)
        {
        }

        /// <summary>
        /// Occurs when <see cref="IsPasswordMasked"/> changes.
        /// </summary>
        public event EventHandler IsPasswordMaskedChanged;

        /// <summary>
        /// Occurs when text entry completes.
        /// </summary>
        public event EventHandler Completed;

        /// <summary>
        /// Occurs when the text changes.
        /// </summary>
        public event EventHandler TextChanged;

        /// <summary>
        /// Occurs when the text is changing.
        /// </summary>
        public event EventHandler<MBFormInputFieldTextChangingEventArgs> TextChanging;

        /// <summary>
        /// Occurs when the user completes text entry.
        /// </summary>
        public event EventHandler FieldCompleted;

        /// <summary>
        /// Occurs when the subview receives focus.
        /// </summary>
        public event EventHandler FieldGotFocus;

        /// <summary>
        /// Occurs when the subview loses focus.
        /// </summary>
        public event EventHandler FieldLostFocus;

        /// <summary>
        /// Occurs when the subview is touched.
        /// </summary>
        public event EventHandler FieldTouchDown;

        /// <summary>
        /// Occurs when the subview is un-touched.
        /// </summary>
        public event EventHandler FieldTouchUp;

        /// <summary>
        /// Occurs when the action button is tapped.
        /// </summary>
        public event EventHandler ActionButtonTapped
        {
            // These events forward to the buttons created in InitializeTheme, so subscribing after
            // the field is disposed fails because the button references are set to null then.
            add { this.buttonAction.Clicked += value; }
            remove { this.buttonAction.Clicked -= value; }
        }

        /// <summary>
        /// Occurs when the autofill button is tapped.
        /// </summary>
        public event EventHandler AutoFillButtonTapped
        {
            add { this.buttonAutoFill.Clicked += value; }
            remove { this.buttonAutoFill.Clicked -= value; }
        }

        /// <summary>
        /// Occurs when the notice button is tapped.
        /// </summary>
        public event EventHandler NoticeButtonTapped
        {
            add { this.buttonNotice.Clicked += value; }
            remove { this.buttonNotice.Clicked -= value; }
        }

        /// <summary>
        /// Gets whether <see cref="IMBView"/> currently executes an edge-to-edge layout.
        /// If true, <see cref="IMBView"/> invokes <see cref="IMBView.OnLayout()"/> when <see cref="IMBView.GetRelativeFrame"/> has a value other than <see cref="MBRectangleF.Zero"/>.
        /// </summary>
        public bool IsEdgeToEdge
        {
            get { return true; }
        }

        /// <summary>
        /// Gets whether the view is visible.
        /// </summary>
        public bool IsVisible
        {
            get { return this.GetVisibility(); }
        }

        /// <summary>
        /// Gets whether the visual view is visible.
        /// </summary>
        public bool IsVisuallyVisible
        {
            get { return this.GetVisualVisibility(); }
        }

        /// <summary>
        /// Gets or sets whether the next sibling is being pressed.
        /// </summary>
        public bool IsNextSiblingPressed
        {
            get { return isNextSiblingPressed; }
            set
            {
                if (isNextSiblingPressed != value)
                {
                    isNextSiblingPressed = value;
                    SetNeedsDisplay();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the previous siblng is being pressed.
        /// </summary>
        public bool IsPreviousSiblingPressed
        {
            get { return isPreviousSiblingPressed; }
            set
            {
                if (isPreviousSiblingPressed != value)
                {
                    isPreviousSiblingPressed = value;
                    SetNeedsDisplay();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the previous sibling has focus.
        /// </summary>
        public bool IsPreviousSiblingFocused
        {
            get { return isPreviousSiblingFocused; }
            set
            {
                if (isPreviousSiblingFocused != value)
                {
                    isPreviousSiblingFocused = value;
                    SetNeedsDisplay();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the next sibling has focus.
        /// </summary>
        public bool IsNextSiblingFocused
        {
            get { return isNextSiblingFocused; }
            set
            {
                if (isNextSiblingFocused != value)
                {
                    isNextSiblingFocused = value;
                    SetNeedsDisplay();
                }
            }
        }

        /// <summary>
        /// Gets or sets the position.
        /// </summary>
        public MBFormGridFieldPosition Position
        {
            get { return this.position; }
            set
            {
                if (value != position)
                {
                    position = value;
                    SetNeedsDisplay();
                }
            }
        }

        /// <summary>
        /// Gets or sets the auto complete view.
        /// </summary>
        public MBFormInputFieldAutoComplete AutoCompleteView
        {
            get { return autoCompleteView; }
            set
            {
                if (autoCompleteView != value)
                {
                    autoCompleteView = value;

                    // Initialize when the first auto complete view is set.
                    if (animAutoComplete == null)
                    {
                        // The animation is created once, on the first non-null assignment;
                        // ShowAutoCompleteView and HideAutoCompleteView depend on it existing
                        // whenever autoCompleteView is set.
                        animAutoComplete = new MBAnimationInOut(OnAnimateAutoCompleteIn, OnAnimateAutoCompleteOut);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the margin of <see cref="MBFormInputField.AutoCompleteView"/>.
        /// </summary>
        public MBThickness AutoCompleteViewMargin
        {
            get { return autoCompleteViewMargin; }
            set { autoCompleteViewMargin = value; }
        }

        /// <summary>
        /// Gets or sets whether to prevent automatic capitalization.
        /// </summary>
        public bool IsAutoCapitalizationDisabled
        {
            get { return input.IsAutoCapitalizationDisabled; }
            set { input.IsAutoCapitalizationDisabled = value; }
        }

        /// <summary>
        /// Gets or sets whether to prevent automatic correction.
        /// </summary>
        public bool IsAutoCorrectionDisabled
        {
            get { return input.IsAutoCorrectionDisabled; }
            set { input.IsAutoCorrectionDisabled = value; }
        }

        /// <summary>
        /// Gets or sets whether the caret is hidden.
        /// </summary>
        public bool IsCaretHidden
        {
            get { return input.IsCaretHidden; }
            set { input.IsCaretHidden = value; }
        }

        /// <summary>
        /// Gets or sets whether the subview is enabled.
        /// </summary>
        public bool IsEnabled
        {
            get { return input.IsEnabled; }
            set { input.IsEnabled = value; }
        }

        /// <summary>
        /// Gets or sets the color of the caret.
        /// </summary>
        public MBColor CaretColor
        {
            get { return caretColor; }
            set
            {
                if (caretColor != value)
                {
                    caretColor = value;
                    input.CaretColor = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the default action color.
        /// </summary>
        public MBColor DefaultActionColor
        {
            get { return defaultActionColor; }
            set
            {
                if (!MBColor.Equals(defaultActionColor, value))
                {
                    defaultActionColor = value;
                    UpdateSubviewAppearance();
                }
            }
        }

        /// <summary>
        /// Gets or sets the default action press color.
        /// </summary>
        public MBColor DefaultActionPressColor
        {
            get { return defaultActionPressColor; }
            set
            {
                if (!MBColor.Equals(defaultActionPressColor, value))
                {
                    defaultActionPressColor = value;
                    UpdateSubviewAppearance();
                }
            }
        }

        /// <summary>
        /// Gets or sets the color of the background.
        /// </summary>
        public MBColor BackgroundColor
        {
            get { return backgroundColor; }
            set
            {
                if (!MBColor.Equals(backgroundColor, value))
                {
                    backgroundColor = value;
                    SetNeedsDisplay();
                }
            }
        }

        /// <summary>
        /// Gets or sets the color of the border.
        /// </summary>
        public MBColor BorderColor
        {
            get { return borderColor; }
            set
            {
                if (!MBColor.Equals(borderColor, value))
                {
                    borderColor = value;
                    SetNeedsDisplay();
                }
            }
        }

        /// <summary>
        /// Gets or sets the color of the border when the subview is first responder.
        /// </summary>
        public MBColor BorderFocusColor
        {
            get { return borderFocusColor; }
            set
            {
                if (!MBColor.Equals(borderFocusColor, value))
                {
                    borderFocusColor = value;
                    SetNeedsDisplay();
                }
            }
        }

        /// <summary>
        /// Gets or sets the border style.
        /// </summary>
        public MBFormBorderStyle BorderStyle
        {
            get { return this.borderStyle; }
            set
            {
                if (borderStyle != value)
                {
                    borderStyle = value;
                    SetNeedsDisplay();
                }
            }
        }

        /// <summary>
        /// Gets or sets the corners that should be rounded.
        /// </summary>
        public MBCorners Corners
        {
            get { return corners; }
            set
            {
                if (corners != value)
                {
                    corners = value;
                    SetNeedsDisplay();
                }
            }
        }

        /// <summary>
        /// Gets or sets the corner radius.
        /// </summary>
        public float CornerRadius
        {
            get { return cornerRadius; }
            set
            {
                if (cornerRadius != value)
                {
                    cornerRadius = value;
                    SetNeedsDisplay();
                }
            }
        }

        /// <summary>
        /// Gets or sets the font for the text field.
        /// </summary>
        public MBFont Font
        {
            get { return input.Font; }
            set { input.Font = value; }
        }

        /// <summary>
        /// Gets or sets the image.
        /// </summary>
        public MBImage Image
        {
            get { return image; }
            set
            {
                if (!MBImage.Equals(image, value))
                {
                    image = value;
                    SetNeedsDisplay();
                    this.SetNeedsLayout();
                }
            }
        }

        /// <summary>
        /// Gets or sets the amount of empty space between the image and the text.
        /// </summary>
        public float ImageSpacing
        {
            get { return imageSpacing; }
            set
            {
                if (imageSpacing != value)
                {
                    imageSpacing = value;
                    SetNeedsDisplay();
                    this.SetNeedsLayout();
                }
            }
        }

        /// <summary>
        /// Gets or sets the index of the tab in the grid.
        /// </summary>
        public int TabIndex
        {
            get { return this.tabIndex; }
            set { this.tabIndex = value; }
        }

        /// <summary>
        /// Gets or sets the return key type.
        /// </summary>
        public MBReturnKeyType ReturnKeyType
        {
            get { return this.input.ReturnKeyType; }
            set { this.input.ReturnKeyType = value; }
        }

        /// <summary>
        /// Gets or sets the maximum length of the text.
        /// </summary>
        public int MaxLength
        {
            get { return this.input.MaxLength; }
            set { this.input.MaxLength = value; }
        }

        /// <summary>
        /// Gets or sets whether to dismiss the subview when <see cref="MBFormInputField.MaxLength"/> is reached.
        /// </summary>
        public bool IsDismissedOnMaxLength
        {
            get { return isDismissedOnMaxLength; }
            set { isDismissedOnMaxLength = value; }
        }

        /// <summary>
        /// Gets or sets the placeholder mode.
        /// </summary>
        public MBFormPlaceholderMode PlaceholderMode
        {
            get { return placeholderMode; }
            set
            {
                if (placeholderMode != value)
                {
                    placeholderMode = value;
                    SetNeedsDisplay();
                    this.SetNeedsLayout();
                }
            }
        }

        /// <summary>
        /// Gets or sets the placeholder text.
        /// </summary>
        public string PlaceholderText
        {
            get { return placeholderText; }
            set
            {
                if (placeholderText != value)
                {
                    placeholderText = value;
                    SetNeedsDisplay();
                    this.SetNeedsLayout();
                }
            }
        }

        /// <summary>
        /// Gets or sets the color of the placeholder text.
        /// </summary>
        public MBColor PlaceholderTextColor
        {
            get { return placeholderTextColor; }
            set
            {
                if (!MBColor.Equals(placeholderTextColor, value))
                {
                    placeholderTextColor = value;
                    SetNeedsDisplay();
                }
            }
        }

        /// <summary>
        /// Gets or sets the color of the placeholder text when focused.
        /// </summary>
        public MBColor PlaceholderTextFocusColor
        {
            get { return this.placeholderTextFocusColor; }
            set
            {
                if (!MBColor.Equals(placeholderTextFocusColor, value))
                {
                    this.placeholderTextFocusColor = value;
                    SetNeedsDisplay();
                }
            }
        }

        /// <summary>
        /// Gets or sets how to flow the placeholder text if it exceeds horizontal space.
        /// </summary>
        public MBTextFlow PlaceholderTextFlow
        {
            get { return placeholderTextFlow; }
            set
            {
                if (placeholderTextFlow != value)
                {
                    placeholderTextFlow = value;
                    this.SetNeedsLayoutOnSuperviews();
                    SetNeedsDisplay();
                }
            }
        }

        /// <summary>
        /// Gets or sets the maximum lines to use when drawing the placeholder text.
        /// </summary>
        public int PlaceholderTextMaxLines
        {
            get { return placeholderTextMaxLines; }
            set
            {
                if (placeholderTextMaxLines != value)
                {
                    placeholderTextMaxLines = value;
                    this.SetNeedsLayoutOnSuperviews();
                    SetNeedsDisplay();
                }
            }
        }

        /// <summary>
        /// Gets or sets the title of the action button.
        /// </summary>
        public string ActionText
        {
            get { return buttonAction.Text; }
            set
            {
                if (buttonAction.Text != value)
                {
                    buttonAction.Text = value;
                    UpdateButtonVisibility();
                    this.SetNeedsLayout();
                }
            }
        }

        /// <summary>
        /// Gets or sets the image of the action button.
        /// </summary>
        public MBImage ActionImage
        {
            get { return buttonAction.Image; }
            set
            {
                if (!MBImage.Equals(buttonAction.Image, value))
                {
                    buttonAction.Image = value;
                    UpdateButtonVisibility();
                    this.SetNeedsLayout();
                }
            }
        }

        /// <summary>
        /// Gets or sets the color of the image on the action button.
        /// </summary>
        public MBColor ActionImageColor
        {
            get { return this.buttonAction.ImageColor; }
            set { this.buttonAction.ImageColor = value; }
        }

        /// <summary>
        /// Gets or sets the color of the image on the action button when pressed.
        /// </summary>
        public MBColor ActionImagePressColor
        {
            get { return this.buttonAction.ImagePressColor; }
            set { this.buttonAction.ImagePressColor = value; }
        }

        /// <summary>
        /// Gets or sets the alignment of the action.
        /// </summary>
        public MBTextAlignment ActionAlignment
        {
            get { return this.actionAlignment; }
            set
            {
                if (actionAlignment != value)
                {
                    actionAlignment = value;
                    this.SetNeedsLayout();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the action button is visible.
        /// </summary>
        public bool IsActionVisible
        {
            get { return isActionVisible; }
            set
            {
                if (isActionVisible != value)
                {
                    isActionVisible = value;
                    UpdateButtonVisibility();
                    this.SetNeedsLayout();
                }
            }
        }

        /// <summary>
        /// Gets or sets the title of the notice button.
        /// </summary>
        public string NoticeText
        {
            get { return buttonNotice.Text; }
            set
            {
                if (buttonNotice.Text != value)
                {
                    buttonNotice.Text = value;
                    UpdateButtonVisibility();
                    SetNeedsDisplay();
                    this.SetNeedsLayout();
                }
            }
        }

        /// <summary>
        /// Gets or sets the image of the notice button.
        /// </summary>
        public MBImage NoticeImage
        {
            get { return buttonNotice.Image; }
            set
            {
                if (!MBImage.Equals(buttonNotice.Image, value))
                {
                    // The previous notice image is disposed before it is replaced, so an image
                    // given to this property must not be shared with anything else.
                    if (buttonNotice.Image != null)
                    {
                        buttonNotice.Image.Dispose();
                    }

                    buttonNotice.Image = value;
                    SetNeedsDisplay();
                    this.SetNeedsLayout();
                }
            }
        }

        /// <summary>
        /// Gets or sets the padding.
        /// </summary>
        public MBThickness Padding
        {
            get { return this.padding; }
            set
            {
                // There is no equality check, so every assignment triggers a redraw and a layout
                // of the superviews.
                this.padding = value;
                SetNeedsDisplay();
                this.SetNeedsLayoutOnSuperviews();
            }
        }

        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        public string Text
        {
            get { return this.text; }
            set
            {
                if (text != value)
                {
                    text = value;
                    UpdateButtonVisibility();
                    // The cached text is set before the subview, so when the subview raises
                    // TextChanged the handler sees matching values and buttons already reflect the
                    // new text.
                    input.Text = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the alignment of the text.
        /// </summary>
        public MBTextAlignment TextAlignment
        {
            get { return this.textAlignment; }
            set
            {
                if (textAlignment != value)
                {
                    textAlignment = value;
                    input.TextAlignment = value;
                    SetNeedsDisplay();
                }
            }
        }

        /// <summary>
        /// Gets or sets the color of the text.
        /// </summary>
        public MBColor TextColor
        {
            get { return this.textColor; }
            set
            {
                if (!MBColor.Equals(textColor, value))
                {
                    textColor = value;
                    UpdateSubviewAppearance();
                }
            }
        }

        /// <summary>
        /// Gets or sets the auto fill type.
        /// </summary>
        public MBTextAutoFillType TextAutoFillType
        {
            get { return input.TextAutoFillType; }
            set { input.TextAutoFillType = value; }
        }

        /// <summary>
        /// Gets or sets the keyboard type.
        /// </summary>
        public MBKeyboardType KeyboardType
        {
            get { return input.KeyboardType; }
            set { input.KeyboardType = value; }
        }

        /// <summary>
        /// Gets or sets whether the text is a password.
        /// </summary>
        public bool IsPassword
        {
            get { return input.IsPassword; }
            set
            {
                input.IsPassword = value;
                // The reveal button shows only when both the password flag and
                // IsPasswordRevealVisible are true.
                buttonReveal.SetVisibility(isPasswordRevealVisible && value);
            }
        }

        /// <summary>
        /// Gets or sets whether the text is a password and is masked with dots.
        /// </summary>
        public bool IsPasswordMasked
        {
            get { return this.input.IsPasswordMasked; }
            set
            {
                if (input.IsPasswordMasked != value)
                {
                    input.IsPasswordMasked = value;
                    // The icon shows the state that the next tap will switch to; the mask state is
                    // also stored on the application controller, and new fields start with that
                    // stored value.
                    buttonReveal.Image = value ? new MBImage("Images/input_password") : new MBImage("Images/input_password_visible");
                    DorladexApplication.Current.Controller.IsPasswordMasked = value;
                    IsPasswordMaskedChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the password reveal button should be visible.
        /// </summary>
        public bool IsPasswordRevealVisible
        {
            get { return isPasswordRevealVisible; }
            set 
            {
                if (isPasswordRevealVisible != value)
                {
                    isPasswordRevealVisible = value;
                    // This setter can only hide the reveal button; turning the flag back on leaves
                    // it hidden until IsPassword is set again.
                    buttonReveal.SetVisibility(buttonReveal.GetVisibility() && value);
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the clear button is hidden.
        /// </summary>
        public bool IsClearHidden
        {
            get { return isClearHidden; }
            set
            {
                if (isClearHidden != value)
                {
                    isClearHidden = value;
                    UpdateButtonVisibility();
                    PositionViews();
                }
            }
        }

        /// <summary>
        /// Gets or sets the current error.
        /// </summary>
        public string ErrorText
        {
            get { return errorText; }
            set
            {
                if (errorText != value)
                {
                    errorText = value;
                    // While the subview is reporting a text change, an empty error or an error set
                    // before any edit clears the error state immediately instead of waiting for
                    // the delay.
                    if ((string.IsNullOrEmpty(errorText) || !hasTextChanged) && isTyping)
                    {
                        this.ErrorVisibility = MBFormInputFieldErrorVisibility.None;
                    }
                    else
                    {
                        if (!input.HasFocus || string.IsNullOrEmpty(errorText))
                        {
                            // Without focus the error text is never drawn; Hidden still colours
                            // the field and border as an error, while None removes all error
                            // styling.
                            this.ErrorVisibility = string.IsNullOrEmpty(errorText) ? MBFormInputFieldErrorVisibility.None : MBFormInputFieldErrorVisibility.Hidden;
                        }
                        else
                        {
                            // Get the time
                            errorTime = MBAnimation.GetCurrentAnimationTime();

                            // Run after a delay
                            this.PostDelayed(() =>
                            {
                                // The delayed callback only acts if no later error assignment
                                // reset errorTime within the last 3000 ms, so rapid successive
                                // errors show only once typing pauses for three seconds; it also
                                // skips work once the view is disposed or the error has been
                                // cleared.
                                if (!IsDisposed && !string.IsNullOrEmpty(errorText) && MBAnimation.GetCurrentAnimationTime() - errorTime >= 3000)
                                {
                                    // Focus is checked again when the delay ends because the user
                                    // may have left the field in the meantime.
                                    this.ErrorVisibility = input.HasFocus ? MBFormInputFieldErrorVisibility.Visible : MBFormInputFieldErrorVisibility.Hidden;
                                }

                            }, 3000);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the error appearence.
        /// </summary>
        public MBFormInputFieldErrorAppearence ErrorAppearence
        {
            get { return this.errorAppearence; }
            set
            {
                if (errorAppearence != value)
                {
                    errorAppearence = value;
                    SetNeedsDisplay();
                }
            }
        }

        /// <summary>
        /// Gets or sets the error visibility.
        /// </summary>
        MBFormInputFieldErrorVisibility ErrorVisibility
        {
            get { return this.errorVisibility; }
            set
            {
                if (errorVisibility != value)
                {
                    errorVisibility = value;
                    UpdateSubviewAppearance();
                    SetNeedsDisplay();
                    this.SetNeedsLayoutOnSuperviews();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the auto fill button is enabled.
        /// </summary>
        public bool IsAutoFillEnabled
        {
            get { return isAutoFillEnabled; }
            set
            {
                if (isAutoFillEnabled != value)
                {
                    isAutoFillEnabled = value;
                    UpdateButtonVisibility();
                    PositionViews();
                }
            }
        }

        /// <summary>
        /// Gets or sets the error background color.
        /// </summary>
        public MBColor ErrorBackgroundColor
        {
            get { return this.errorBackgroundColor; }
            set
            {
                if (!MBColor.Equals(errorBackgroundColor, value))
                {
                    errorBackgroundColor = value;
                    SetNeedsDisplay();
                }
            }
        }

        /// <summary>
        /// Gets or sets the error text color.
        /// </summary>
        public MBColor ErrorTextColor
        {
            get { return this.errorTextColor; }
            set
            {
                if (!MBColor.Equals(errorTextColor, value))
                {
                    this.errorTextColor = value;
                    SetNeedsDisplay();
                }
            }
        }

        /// <summary>
        /// Gets or sets the error action color.
        /// </summary>
        public MBColor ErrorActionColor
        {
            get { return this.errorActionColor; }
            set
            {
                if (!MBColor.Equals(errorActionColor, value))
                {
                    errorActionColor = value;
                    UpdateSubviewAppearance();
                }
            }
        }

        /// <summary>
        /// Gets or sets the error action press color.
        /// </summary>
        public MBColor ErrorActionPressColor
        {
            get { return this.errorActionPressColor; }
            set
            {
                if (!MBColor.Equals(errorActionPressColor, value))
                {
                    errorActionPressColor = value;
                    UpdateSubviewAppearance();
                }
            }
        }

        /// <summary>
        /// Gets or sets the error border color.
        /// </summary>
        public MBColor ErrorBorderColor
        {
            get { return this.errorBorderColor; }
            set
            {
                if (!MBColor.Equals(errorBorderColor, value))
                {
                    errorBorderColor = value;
                    SetNeedsDisplay();
                }
            }
        }

        /// <summary>
        /// Gets or sets the error image color.
        /// </summary>
        public MBColor ErrorImageColor
        {
            get { return this.errorImageColor; }
            set
            {
                if (!MBColor.Equals(errorImageColor, value))
                {
                    errorImageColor = value;
                    SetNeedsDisplay();
                }
            }
        }

        /// <summary>
        /// Gets the subview.
        /// </summary>
        protected MBFormInputFieldBase Input
        {
            get { return this.input; }
        }

        /// <summary>
        /// Focuses the subview.
        /// </summary>
        public void Focus()
        {
            input.Focus();
        }

        /// <summary>
        /// Removes focus from the subview.
        /// </summary>
        public void RemoveFocus()
        {
            input.RemoveFocus();
        }

        /// <summary>
        /// Completes the text entry.
        /// </summary>
        public void Complete()
        {
            // Completion is blocked while any error state exists, including Hidden, so neither
            // Completed nor FieldCompleted fires for a field in error.
            if (this.ErrorVisibility == MBFormInputFieldErrorVisibility.None)
            {
                Completed?.Invoke(this, EventArgs.Empty);

                // When nobody handles FieldCompleted, focus is dropped instead, so the keyboard is
                // not left open with nothing to move focus to.
                if (FieldCompleted != null)
                {
                    FieldCompleted?.Invoke(this, EventArgs.Empty);
                }
                else
                {
                    RemoveFocus();
                }
            }
        }

        /// <summary>
        /// Moves the cursor to the end of the text.
        /// </summary>
        public void MoveCursorToEnd()
        {
            input.MoveCursorToEnd();
        }

        /// <summary>
        /// Positions the subviews after determining the bounds.
        /// </summary>
        protected override void OnLayout(bool changed)
        {
            PositionViews();

            base.OnLayout(changed);
        }

        /// <summary>
        /// Asks the view for its measurement.
        /// </summary>
        protected override MBSizeF OnMeasure(MBSizeF size)
        {
            // Start with the subview
            MBSizeF metrics = input.Measure(size);
            // ScaledHeight is taken as the top plus bottom padding; with the default padding of 20
            // and 20 this adds 40 scaled units.
            metrics.Height += padding.ScaledHeight;

            // Add error text height
            if (errorVisibility == MBFormInputFieldErrorVisibility.Visible)
            {
                // Determine available width
                float widthAvailable = size.Width - padding.ScaledWidth;
                MBTextSizeF sizeError = MeasureText(errorText, Fonts.FontSmall, widthAvailable, MBTextFlow.WordWrap);

                metrics.Height += ErrorSpacing;
                metrics.Height += sizeError.Height;
            }

            // Add notice height
            if (!string.IsNullOrEmpty(NoticeText))
            {
                metrics.Height += NoticeHeight;
            }

            // Make sure at least the clear button fits
            MBSizeF sizeClear = buttonClear.Measure(size);
            // The height is never less than the clear button, so the button fits even when the
            // input measures short.
            metrics.Height = Math.Max(sizeClear.Height, metrics.Height);

            // Make sure a wrapping placeholder fits
            if (placeholderTextFlow.HasFlag(MBTextFlow.WordWrap))
            {
                // Width starts as the full measure width without the padding, matching what the
                // placeholder needs when it is drawn large.
                float widthPlaceholder = size.Width;

                // Take out the width of the reveal button
                if (IsPassword)
                {
                    MBSizeF sizeReveal = buttonReveal.Measure(size);
                    widthPlaceholder -= sizeReveal.Width;
                    widthPlaceholder -= ActionSpacing;
                }

                MBTextSizeF sizePlaceholder = MeasureText(placeholderText, Font, widthPlaceholder, placeholderTextFlow, placeholderTextMaxLines);
                bool isSmaller = false;
                // A placeholder that wraps past two lines of the normal font is measured again
                // with the smaller font; the same rule in PositionViews sets
                // isPlaceholderLargeFontSmaller, so both places must change together.
                if (sizePlaceholder.Height > Font.GetLineHeight() * 2)
                {
                    // Flow text in smaller font
                    sizePlaceholder = MeasureText(placeholderText, Font.AsSmaller(), widthPlaceholder, placeholderTextFlow, placeholderTextMaxLines);
                    isSmaller = true;
                }

                // The padding is divided by three so a wrapped placeholder gets a third of the
                // vertical padding rather than all of it; the result is never lower than the
                // height already measured.
                float heightPlaceholder = Math.Max(sizePlaceholder.Height + (padding.ScaledHeight / 3), metrics.Height);

                // Add space when small font is used
                if (isSmaller)
                {
                    heightPlaceholder += SmallPlaceholderSpacing;
                }

                metrics.Height = heightPlaceholder;
            }

            return new MBSizeF(size.Width, metrics.Height);
        }

        // Draws the subview when the subview invalidates.
        protected override void OnDraw(MBCanvas canvas)
        {
            MBRectangleF rect = GetRelativeFrame();

            // Borders are drawn only for fields that have a grid position; a field with no
            // position gets the background alone.
            if (position == MBFormGridFieldPosition.None)
            {
                DrawBackground(rect, canvas);
            }
            else
            {
                DrawBackground(rect, canvas);
                DrawBorder(rect, canvas);
            }

            if (image != null)
            {
                DrawImage(rect, canvas);
            }

            if (!string.IsNullOrEmpty(placeholderText))
            {
                DrawPlaceholderText(rect, canvas);
            }

            if (errorVisibility == MBFormInputFieldErrorVisibility.Visible)
            {
                DrawErrorText(rect, canvas);
            }

            base.OnDraw(canvas);
        }

        protected override void OnDisposed()
        {
            // Handlers are detached before disposal so late events from the subview do not reach a
            // disposed field.
            if (input != null)
            {
                input.Completed -= OnInputCompleted;
                input.GotFocus -= OnInputGotFocus;
                input.LostFocus -= OnInputLostFocus;
                input.TextChanged -= OnInputTextChanged;
                input.RemoveFromSuperview();
                input.Dispose();
                input = null;
            }

            if (buttonClear != null)
            {
                buttonClear.Clicked -= OnClearClicked;
                buttonClear.RemoveFromSuperviewAndDispose();
                buttonClear = null;
            }

            if (buttonAction != null)
            {
                buttonAction.RemoveFromSuperviewAndDispose();
                buttonAction = null;
            }

            if (buttonNotice != null)
            {
                buttonNotice.RemoveFromSuperviewAndDispose();
                buttonNotice = null;
            }

            if (buttonReveal != null)
            {
                buttonReveal.Clicked -= OnRevealClicked;
                buttonReveal.RemoveFromSuperviewAndDispose();
                buttonReveal = null;
            }

            if (animAutoComplete != null)
            {
                animAutoComplete.Dispose();
                animAutoComplete = null;
            }

            base.OnDisposed();
        }

        /// <summary>
        /// Positions the subviews.
        /// </summary>
        void PositionViews()
        {
            // Get the bounds
            MBRectangleF rect = GetRelativeFrame();
            MBSizeF size = rect.Size;
            size.Width -= padding.ScaledWidth;
            float x = (float)padding.ScaledLeft;

            // Measure the input
            MBSizeF sizeInput = input.Measure(size);
            MBRectangleF rectForInput = MBRectangleF.Empty;

            // Measure the placeholder
            MBTextSizeF sizePlaceholder = MeasureText(placeholderText, Font, size.Width, placeholderTextFlow, placeholderTextMaxLines);
            // Setting isPlaceholderLargeFontSmaller here is what DrawLargePlaceholderText relies
            // on, so layout has to run before the large placeholder is drawn.
            if (sizePlaceholder.Height > this.Font.GetLineHeight() * 2)
            {
                // Flow text in smaller font
                sizePlaceholder = MeasureText(placeholderText, this.Font.AsSmaller(), size.Width, placeholderTextFlow, placeholderTextMaxLines);
                isPlaceholderLargeFontSmaller = true;
            }
            else
            {
                isPlaceholderLargeFontSmaller = false;
            }

            // Get the inner rect height
            float heightInner = Math.Max(sizeInput.Height + padding.ScaledHeight, sizePlaceholder.Height + (padding.ScaledHeight / 3));

            // Add space when drawing small placeholder and small font is used
            if (isPlaceholderLargeFontSmaller)
            {
                heightInner += SmallPlaceholderSpacing;
            }

            // Set the image
            if (image != null)
            {
                MBSizeF imageSize = image.IntrinsicSize;
                rectImage = new MBRectangleF(x, heightInner.Center(imageSize.Height), imageSize.Width, imageSize.Height);

                x += imageSize.Width;
                x += MBMetrics.Scale(imageSpacing);

                // Take out width of the image
                size.Width -= imageSize.Width;
                size.Width -= MBMetrics.Scale(imageSpacing);
            }

            // Measure the clear button
            MBSizeF sizeClear = buttonClear.Measure(size);

            // If the small placeholder is drawn
            if (placeholderMode == MBFormPlaceholderMode.Default && (input.HasFocus || !string.IsNullOrEmpty(text)))
            {
                // Determine the width of the text
                MBSizeF sizeForText = size;

                // Factor out the width of the clear button
                if (!isClearHidden && input.HasFocus)
                {
                    // The clear button is shown only while the field has focus, so the placeholder
                    // width is reduced only in that case.
                    sizeForText.Width = size.Width - sizeClear.Width - ActionSpacing;
                }

                sizePlaceholder = MeasureText(placeholderText, Fonts.FontExtraExtraSmallBold, sizeForText.Width, placeholderTextFlow, placeholderTextMaxLines);
                float heightTotal = sizeInput.Height + sizePlaceholder.Height;

                // The placeholder and the input are stacked and centred together within the inner
                // height, and the input starts at the bottom of the placeholder.
                rectPlaceholderText = new MBRectangleF(x, heightInner.Center(heightTotal), sizePlaceholder.Width, sizePlaceholder.Height);
                rectForInput = new MBRectangleF(x, rectPlaceholderText.Bottom, size.Width, sizeInput.Height);
            }
            else
            {
                // Center the placeholder but its rect is the entire input rect it needs for hit testing
                rectForInput = new MBRectangleF(x, size.Height.Center(sizeInput.Height), size.Width, sizeInput.Height);
                // The large placeholder rectangle is at least as wide as the input so it also
                // serves as the hit area; it is centred on the full frame height, not the inner
                // height.
                rectPlaceholderText = new MBRectangleF(x, rect.Height.Center(sizePlaceholder.Height), Math.Max(rectForInput.Width, sizePlaceholder.Width), sizePlaceholder.Height);
            }

            // Do we need to show the clear button?
            if (!string.IsNullOrEmpty(text) && !isClearHidden && input.HasFocus)
            {
                // The extra 1f moves the button down one unit, and Math.Max keeps it from starting
                // above the top edge when it is taller than the inner height.
                buttonClear.SetFrame(new MBRectangleF(rectForInput.Right - sizeClear.Width, Math.Max(0f, heightInner.Center(sizeClear.Height) + 1f), sizeClear.Width, sizeClear.Height));
                rectForInput.Width -= sizeClear.Width;
                rectForInput.Width -= ActionSpacing;

                // Modify the X position for input because we are tucking the button where the input is
                if (textAlignment == MBTextAlignment.Center)
                {
                    // For centred text the input is narrowed on both sides, once for the button
                    // and once more here, so the text stays centred between matching margins.
                    rectForInput.X += sizeClear.Width;
                    rectForInput.X += ActionSpacing;
                    rectForInput.Width -= sizeClear.Width;
                    rectForInput.Width -= ActionSpacing;
                }
            }
            else if (!IsPassword || IsClearHidden)
            {
                if (isActionVisible)
                {
                    if (!string.IsNullOrEmpty(buttonAction.Text) || buttonAction.Image != null)
                    {
                        MBSizeF sizeAction = buttonAction.Measure(size);
                        float xAction = 0f;

                        if (actionAlignment == MBTextAlignment.None)
                        {
                            // Measure the text
                            var sizeText = MeasureText(Text, Font);
                            // With no alignment the action button follows the typed text, placed
                            // 10 scaled units after the measured width of the text.
                            xAction = rectForInput.X + sizeText.Width + MBMetrics.Scale(10f);
                        }
                        else if (actionAlignment == MBTextAlignment.Right)
                        {
                            xAction = rectForInput.Right - sizeAction.Width;
                        }
                        else
                        {
                            // Only None and Right are handled for the action; any other alignment
                            // throws during layout.
                            throw new NotSupportedException();
                        }

                        buttonAction.SetFrame(new MBRectangleF(xAction, Math.Max(0f, heightInner.Center(sizeAction.Height) + 1f), sizeAction.Width, sizeAction.Height));
                        rectForInput.Width -= sizeAction.Width;
                        rectForInput.Width -= ActionSpacing;

                        // Modify the X position for input because we are tucking the button where the input is
                        if (textAlignment == MBTextAlignment.Center)
                        {
                            rectForInput.X += sizeAction.Width;
                            rectForInput.X += ActionSpacing;
                            rectForInput.Width -= sizeAction.Width;
                            rectForInput.Width -= ActionSpacing;
                        }
                    }
                }
                else if (isAutoFillEnabled)
                {
                    MBSizeF sizeAutoFill = buttonAutoFill.Measure(size);
                    buttonAutoFill.SetFrame(new MBRectangleF(rectForInput.Right - sizeAutoFill.Width, Math.Max(0f, heightInner.Center(sizeAutoFill.Height) + 1f), sizeAutoFill.Width, sizeAutoFill.Height));
                    rectForInput.Width -= sizeAutoFill.Width;
                    rectForInput.Width -= ActionSpacing;

                    // Modify the X position for input because we are tucking the button where the input is
                    if (textAlignment == MBTextAlignment.Center)
                    {
                        rectForInput.X += sizeAutoFill.Width;
                        rectForInput.X += ActionSpacing;
                        rectForInput.Width -= sizeAutoFill.Width;
                        rectForInput.Width -= ActionSpacing;
                    }
                }
            }

            // Position password reveal button
            if (IsPassword)
            {
                MBSizeF sizeReveal = buttonReveal.Measure(size);
                buttonReveal.SetFrame(new MBRectangleF(rectForInput.Right - sizeReveal.Width, Math.Max(0f, heightInner.Center(sizeReveal.Height) + 1f), sizeReveal.Width, sizeReveal.Height));
                rectForInput.Width -= sizeReveal.Width;
                rectForInput.Width -= ActionSpacing;
            }

            // Position it
            input.SetFrame(rectForInput);

            // Position the error text
            if (errorVisibility == MBFormInputFieldErrorVisibility.Visible)
            {
                MBTextSizeF sizeError = MeasureText(errorText, Fonts.FontSmall, size.Width, MBTextFlow.WordWrap);
                // The error text starts at the left padding, under the input rather than under the
                // image, ErrorSpacing below the bottom of the input.
                rectErrorText = new MBRectangleF(padding.ScaledLeft, rectForInput.Bottom + ErrorSpacing, sizeError.Width, sizeError.Height);

                // Add its height
                rectForInput.Height += sizeError.Height;
            }

            // Position the notice button
            if (!string.IsNullOrEmpty(NoticeText))
            {
                // Position notice button at the bottom, with a small space for the highlight color of the form's background color showing below
                float xNotice = padding.ScaledLeft;
                // The notice sits NoticeHeight above the bottom edge and is raised by only half of
                // the bottom padding, so some background shows below it.
                float yNotice = rect.Height - NoticeHeight - padding.ScaledBottom / 2;

                MBSizeF sizeNotice = buttonNotice.Measure(size);
                // The notice button is centred within NoticeHeight and then moved down 2 scaled
                // units.
                buttonNotice.SetFrame(new MBRectangleF(xNotice, yNotice + NoticeHeight.Center(sizeNotice.Height) + 2f.Scale(), sizeNotice.Width, sizeNotice.Height));
            }

            // Position the auto complete view
            if (hasFocus && autoCompleteView != null)
            {
                MBRectangleF rectShared = GetAbsoluteFrameToSharedParent(autoCompleteView);

                // Resize the view
                MBSizeF sizeAutoComplete = autoCompleteView.Measure(new MBSizeF(rectShared.Width, 130.Scale()), MBMeasureMode.None, MBMeasureMode.AtMost);
                // Here the left margin is added to X, while OnAnimateAutoCompleteIn subtracts it;
                // both reduce the width by the full margin.
                autoCompleteView.SetFrame(new MBRectangleF(rectShared.X + autoCompleteViewMargin.ScaledLeft, rectShared.Bottom + 4f.Scale(), rectShared.Width - autoCompleteViewMargin.ScaledWidth, sizeAutoComplete.Height));
            }
        }

        /// <summary>
        /// Updates whether the buttons are visible
        /// </summary>
        void UpdateButtonVisibility()
        {
            // Every button is hidden first, so each call rebuilds visibility from scratch and at
            // most one of clear, action or autofill ends up shown.
            buttonAction.SetVisibility(false);
            buttonAutoFill.SetVisibility(false);
            buttonClear.SetVisibility(false);
            buttonNotice.SetVisibility(false);

            // Clear button
            if (!string.IsNullOrEmpty(text) && !isClearHidden && input.HasFocus)
            {
                buttonClear.SetVisibility(true);
            }

            // Action visibility
            else
            {
                // Action button
                if (isActionVisible && (!string.IsNullOrEmpty(buttonAction.Text) || buttonAction.Image != null))
                {
                    buttonAction.SetVisibility(true);
                }

                // Auto fill button
                else if (isAutoFillEnabled)
                {
                    buttonAutoFill.SetVisibility(true);
                }
            }

            // Notice button
            if (!string.IsNullOrEmpty(NoticeText))
            {
                buttonNotice.SetVisibility(true);
            }
        }

        void DrawBackground(MBRectangleF rect, MBCanvas canvas)
        {
            canvas.SaveState();
            canvas.SetFillColor(backgroundColor);

            // Set the color for error appearence
            if (errorVisibility != MBFormInputFieldErrorVisibility.None && errorAppearence.HasFlag(MBFormInputFieldErrorAppearence.BackgroundIndicator))
            {
                canvas.SetFillColor(errorBackgroundColor);
            }

            // Rounded?
            if (corners != MBCorners.None && cornerRadius > 0)
            {
                Path path = canvas.CreateRoundedPath(rect, cornerRadius, corners, true);
                canvas.AddPath(path);
                canvas.FillPath();
            }
            else
            {
                canvas.FillRect(rect);
            }

            canvas.RestoreState();
        }

        void DrawBorder(MBRectangleF rect, MBCanvas canvas)
        {
            MBRectangleF rectOriginal = rect;

            // First line is always thinner
            rect.Height = BorderThickness;

            canvas.SaveState();
            canvas.SetFillColor(borderColor);

            // When the border style is the bottom, there are 4x more lines than the top border style
            bool isBottomStyle = borderStyle == MBFormBorderStyle.Bottom;

            // Set the color for error appearence
            if (errorVisibility != MBFormInputFieldErrorVisibility.None && errorAppearence.HasFlag(MBFormInputFieldErrorAppearence.BackgroundIndicator))
            {
                canvas.SetFillColor(errorBorderColor);
            }
            else if (isBottomStyle && hasFocus)
            {
                // Draw a thicker line
                rect.Height *= 4;

                canvas.SetFillColor(borderFocusColor);
            }

            // Top
            if (!isBottomStyle && position.HasFlag(MBFormGridFieldPosition.Top))
            {
                rect.X = 0;
                rect.Y = 0;
                canvas.FillRect(rect);
            }

            // Middle for both styles
            if (position.HasFlag(MBFormGridFieldPosition.Center))
            {
                // The separator starts at the left padding, like an inset, unless the previous
                // sibling is pressed or the Bottom style is used, in which case it spans the full
                // width.
                rect.X = (isPreviousSiblingPressed || isBottomStyle) ? 0 : padding.ScaledLeft;
                rect.Y = 0;
                rect.Width = rectOriginal.Width - rect.X;
                canvas.FillRect(rect);
            }

            // Bottom
            if (position.HasFlag(MBFormGridFieldPosition.Bottom))
            {
                rect.X = 0;
                // This uses the current line height, which may already be 4x for a focused
                // Bottom-style field, so the thicker line grows upward from the bottom edge.
                rect.Y = rectOriginal.Height - rect.Height;
                canvas.FillRect(rect);

                // Draw the second line to give the appearance of thicker bottom lines in the second group of a form grid
                if (!position.HasFlag(MBFormGridFieldPosition.Top))
                {
                    // Reset height
                    rect.Height = BorderThickness;

                    // Set previous sibling as focused
                    if (errorVisibility != MBFormInputFieldErrorVisibility.None && errorAppearence.HasFlag(MBFormInputFieldErrorAppearence.BackgroundIndicator))
                    {
                        canvas.SetFillColor(errorBorderColor);
                    }
                    else if (isBottomStyle && isPreviousSiblingFocused)
                    {
                        // Draw a thicker line
                        rect.Height *= 4;

                        canvas.SetFillColor(borderFocusColor);
                    }

                    rect.X = (isPreviousSiblingPressed || isBottomStyle) ? 0 : padding.ScaledLeft;
                    rect.Y = 0;
                    rect.Width = rectOriginal.Width - rect.X;
                    canvas.FillRect(rect);
                }
            }

            canvas.RestoreState();
        }

        void DrawPlaceholderText(MBRectangleF rect, MBCanvas canvas)
        {
            if (placeholderMode == MBFormPlaceholderMode.Classic)
            {
                // Only draw when there is no text
                if (string.IsNullOrEmpty(text))
                {
                    DrawLargePlaceholderText(rect, canvas);
                }
            }
            else if (placeholderMode == MBFormPlaceholderMode.Default)
            {
                // Draw when there is no text and not focused or
                // when there is text but no longer focused
                if (string.IsNullOrEmpty(text) && !input.HasFocus)
                {
                    DrawLargePlaceholderText(rect, canvas);
                }

                // Draw when focused and regardless if there is text
                else
                {
                    DrawSmallPlaceholderText(rect, canvas);
                }
            }
        }

        void DrawLargePlaceholderText(MBRectangleF rect, MBCanvas canvas)
        {
            // In Default mode the large placeholder uses the focus colour for the focus state; in
            // Classic mode it uses the normal colour even when focused.
            MBColor color = GetColorForState(placeholderMode == MBFormPlaceholderMode.Classic ? placeholderTextColor : placeholderTextFocusColor, placeholderTextColor, errorTextColor);

            DrawText(canvas, placeholderText, isPlaceholderLargeFontSmaller ? Font.AsSmaller() : Font, color, rectPlaceholderText, textAlignment, placeholderTextFlow, placeholderTextMaxLines);
        }

        void DrawSmallPlaceholderText(MBRectangleF rect, MBCanvas canvas)
        {
            MBColor color = GetColorForState(placeholderTextFocusColor, placeholderTextColor, errorTextColor);
            DrawText(canvas, placeholderText, Fonts.FontExtraExtraSmallBold, color, rectPlaceholderText, textAlignment, placeholderTextFlow, placeholderTextMaxLines);
        }

        void DrawErrorText(MBRectangleF rect, MBCanvas canvas)
        {
            DrawText(canvas, errorText, Fonts.FontSmall, errorTextColor, rectErrorText, MBTextFlow.WordWrap);
        }

        void DrawImage(MBRectangleF rect, MBCanvas canvas)
        {
            MBColor color = GetColorForState(Colors.InputFieldImage, Colors.InputFieldImage, errorImageColor);
            image.AddMask(color);
            image.SetBounds(rectImage);
            image.Draw(canvas);
        }

        MBColor GetColorForState(MBColor focus, MBColor normal, MBColor error)
        {
            // Any error state, including Hidden, takes priority over focus when choosing colours.
            if (this.ErrorVisibility != MBFormInputFieldErrorVisibility.None)
            {
                return error;
            }
            else if (input.HasFocus)
            {
                return focus;
            }
            else
            {
                return normal;
            }
        }

        /// <summary>
        /// Updates the appearance of subviews.
        /// </summary>
        void UpdateSubviewAppearance()
        {
            // Normal
            if (ErrorVisibility == MBFormInputFieldErrorVisibility.None)
            {
                // Error styling replaces the caret and text colours of the subview; the normal
                // branch restores the stored values, so both branches must list the same
                // properties.
                input.CaretColor = caretColor;
                input.TextColor = this.textColor;
                buttonClear.ImageColor = this.defaultActionColor;
                buttonClear.ImagePressColor = this.defaultActionPressColor;
                buttonReveal.ImageColor = this.defaultActionColor;
                buttonReveal.ImagePressColor = this.defaultActionPressColor;
                buttonAutoFill.ImageColor = this.defaultActionColor;
                buttonAutoFill.ImagePressColor = this.defaultActionPressColor;
            }

            // Error
            else
            {
                input.CaretColor = this.errorTextColor;
                input.TextColor = this.errorTextColor;
                buttonClear.ImageColor = this.errorActionColor;
                buttonClear.ImagePressColor = this.errorActionPressColor;
                buttonReveal.ImageColor = this.errorActionColor;
                buttonReveal.ImagePressColor = this.errorActionPressColor;
                buttonAutoFill.ImageColor = this.errorActionColor;
                buttonAutoFill.ImagePressColor = this.errorActionPressColor;
            }
        }

        void OnInputCompleted(object sender, EventArgs e)
        {
            Complete();
        }

        void OnInputGotFocus(object sender, EventArgs e)
        {
            this.hasFocus = true;

            // Gaining focus shows an existing error immediately, without the three second delay
            // used while typing.
            if (!string.IsNullOrEmpty(errorText))
            {
                this.ErrorVisibility = MBFormInputFieldErrorVisibility.Visible;
            }

            UpdateButtonVisibility();
            SetNeedsDisplay();
            this.SetNeedsLayout();
            // Showing the auto complete starts an animation that measures and places the view, so
            // the view must have a shared parent with this field.
            ShowAutoCompleteView();

            FieldGotFocus?.Invoke(this, EventArgs.Empty);
        }

        void OnInputLostFocus(object sender, EventArgs e)
        {
            this.hasFocus = false;

            // Losing focus keeps the error styling but hides the error text, which also changes
            // the measured height.
            if (!string.IsNullOrEmpty(errorText))
            {
                this.ErrorVisibility = MBFormInputFieldErrorVisibility.Hidden;
            }

            UpdateButtonVisibility();
            SetNeedsDisplay();
            this.SetNeedsLayout();
            HideAutoCompleteView();

            FieldLostFocus?.Invoke(this, EventArgs.Empty);
        }

        void OnInputTextChanged(object sender, EventArgs e)
        {
            // Ignores change notifications that go from empty to empty, so clearing an already
            // empty field does not mark the text as changed or hide the auto complete view.
            if (string.IsNullOrEmpty(text) && string.IsNullOrEmpty(input.Text))
            {
                return;
            }

            // isTyping is true only while TextChanged handlers run, so an ErrorText set from a
            // handler takes the immediate path in the ErrorText setter.
            isTyping = true;

            // Hide auto complete
            HideAutoCompleteView();

            hasTextChanged = true;
            // The cached text is taken from the subview rather than going through the Text setter,
            // so the value is not written back to the subview.
            text = input.Text;
            TextChanged?.Invoke(this, EventArgs.Empty);

            // Completes the entry once the length reaches MaxLength exactly; a null text or a
            // length other than MaxLength leaves focus where it is.
            if (isDismissedOnMaxLength && input.HasFocus && text != null && text.Length == MaxLength)
            {
                OnInputCompleted(sender, e);
            }

            // Reset before the layout updates so that later ErrorText assignments use the delayed
            // path again.
            isTyping = false;

            UpdateButtonVisibility();
            SetNeedsDisplay();
            this.SetNeedsLayout();
        }

        void OnInputTextChanging(object sender, MBFormInputFieldTextChangingEventArgs e)
        {
            TextChanging?.Invoke(sender, e);
        }

        void OnClearClicked(object sender, EventArgs e)
        {
            input.Text = string.Empty;
        }

        void OnRevealClicked(object sender, EventArgs e)
        {
            IsPasswordMasked = !IsPasswordMasked;
        }

        void ShowAutoCompleteView()
        {
            if (autoCompleteView != null)
            {
                animAutoComplete.AnimateIn();
            }
        }

        void HideAutoCompleteView()
        {
            // Hiding runs only when the view is currently visible, and visibility is turned off
            // after the fade ends; the null check covers a view removed during the animation.
            if (autoCompleteView != null && autoCompleteView.GetVisibility())
            {
                animAutoComplete.AnimateOut(() =>
                {
                    if (this.autoCompleteView != null)
                    {
                        this.autoCompleteView.SetVisibility(false);
                    }
                });
            }
        }

        IMBExecutable OnAnimateAutoCompleteIn()
        {
            // Get the position of the relatives
            MBRectangleF rect = GetAbsoluteFrameToSharedParent(autoCompleteView);

            // Resize the view
            MBSizeF size = autoCompleteView.Measure(new MBSizeF(rect.Width, 130.Scale()), MBMeasureMode.None, MBMeasureMode.AtMost);

            // Make suggestions hidden
            autoCompleteView.Opacity = 0;
            autoCompleteView.SetVisibility(true);
            // The view is made visible at zero opacity before being placed, so the delayed fade-in
            // starts from transparent.
            autoCompleteView.SetFrame(new MBRectangleF(rect.X - autoCompleteViewMargin.ScaledLeft, rect.Bottom + 4f.Scale(), rect.Width - autoCompleteViewMargin.ScaledWidth, size.Height));

            // Animation
            MBAnimation animAutoComplete = MBAnimation.FadeInView(autoCompleteView, TimeSpan.FromMilliseconds(250));
            // The fade-in waits 350 ms before its 250 ms fade, so it finishes about 600 ms after
            // focus arrives.
            animAutoComplete.Delay = TimeSpan.FromMilliseconds(350);
            animAutoComplete.Interpolator = new MBDecelerateInterpolator();
            // Touches stay enabled during the fade so the suggestions can be tapped right away.
            animAutoComplete.IsUserInteractionDisabled = false;

            return animAutoComplete;
        }

        IMBExecutable OnAnimateAutoCompleteOut()
        {
            MBAnimation animAutoComplete = MBAnimation.FadeOutView(autoCompleteView, TimeSpan.FromMilliseconds(250));
            // The fade-out starts after 50 ms and lasts 250 ms.
            animAutoComplete.Delay = TimeSpan.FromMilliseconds(50);
            animAutoComplete.IsUserInteractionDisabled = false;

            return animAutoComplete;
        }

        /// <summary>
        /// Initializes the default values.
        /// </summary>
        void InitializeTheme()
        {
            SetDrawingEnabled(true);
            autoCompleteViewMargin = MBThickness.Empty;
            backgroundColor = Colors.InputFieldBackground;
            borderColor = Colors.InputFieldBorder;
            borderFocusColor = Colors.InputFieldFocusBorder;
            caretColor = Colors.InputFieldCaret;
            corners = MBCorners.None;
            cornerRadius = 5;
            defaultActionColor = Colors.InputFieldClear;
            defaultActionPressColor = Colors.InputFieldClearPress;
            // Reaching MaxLength completes the entry by default, unless IsDismissedOnMaxLength is
            // turned off.
            isDismissedOnMaxLength = true;
            isPasswordRevealVisible = true;
            // Padding values are in unscaled units; the Scaled members are used wherever layout
            // needs device units.
            padding = new MBThickness(15, 20, 15, 20);
            errorActionColor = Colors.InputFieldClearError;
            errorActionPressColor = Colors.InputFieldClearPress;
            errorBackgroundColor = Colors.InputFieldErrorBackground;
            errorBorderColor = Colors.InputFieldErrorBorder;
            errorImageColor = Colors.InputFieldErrorImage;
            errorTextColor = Colors.ErrorText;
            placeholderMode = MBFormPlaceholderMode.Default;
            placeholderTextColor = Colors.InputFieldPlaceholder;
            placeholderTextFlow = MBTextFlow.None;
            placeholderTextFocusColor = Colors.InputFieldFocusPlaceholder;
            placeholderTextMaxLines = 1;
            textColor = Colors.BlackText;

            // Create input
            input = new MBFormInputFieldBase
            {
                CaretColor = caretColor,
                ReturnKeyType = MBReturnKeyType.Next,
                TextColor = textColor,
            };

            input.Completed += OnInputCompleted;
            input.GotFocus += OnInputGotFocus;
            input.LostFocus += OnInputLostFocus;
            input.TextChanged += OnInputTextChanged;
            input.TextChanging += OnInputTextChanging;
            AddSubview(input);

            // Create clear
            buttonClear = new MBButton
            {
                BackgroundColor = Colors.Transparent,
                BackgroundPressColor = Colors.Transparent,
                BorderThickness = MBThickness.Empty,
                Image = new MBImage("Images/input_clear"),
                ImageColor = this.defaultActionColor,
                ImagePressColor = this.defaultActionPressColor,
                IsKeyboardHiddenOnClick = false,
                Padding = new MBThickness(0, 10, 0, 0),
            };
            buttonClear.Clicked += OnClearClicked;
            // All auxiliary buttons start hidden; UpdateButtonVisibility and the IsPassword setter
            // decide when they appear.
            buttonClear.SetVisibility(false);
            AddSubview(buttonClear);

            // Create reveal
            buttonReveal = new MBButton
            {
                BackgroundColor = Colors.Transparent,
                BackgroundPressColor = Colors.Transparent,
                BorderThickness = MBThickness.Empty,
                Image = new MBImage("Images/input_password"),
                ImageColor = this.defaultActionColor,
                ImagePadding = MBThickness.Empty,
                ImagePressColor = this.defaultActionPressColor,
                IsKeyboardHiddenOnClick = false,
                Padding = new MBThickness(0, 10, 0, 0),
            };
            buttonReveal.Clicked += OnRevealClicked;
            buttonReveal.SetVisibility(false);
            DorladexController controller = DorladexApplication.Current.Controller;
            // The property setter runs before the button is added, so the icon and the event match
            // the stored controller state when it differs from the default.
            IsPasswordMasked = controller.IsPasswordMasked;
            AddSubview(buttonReveal);

            // Create action
            buttonAction = new MBTextButton
            {
                Font = Fonts.FontSmallBold,
                ImagePadding = MBThickness.Empty,
            };
            buttonAction.SetVisibility(false);
            AddSubview(buttonAction);
            actionAlignment = MBTextAlignment.Right;

            // Create autofill
            buttonAutoFill = new MBButton
            {
                BackgroundColor = Colors.Transparent,
                BackgroundPressColor = Colors.Transparent,
                BorderThickness = MBThickness.Empty,
                Image = new MBImage("Images/input_autofill"),
                ImageColor = this.defaultActionColor,
                ImagePadding = MBThickness.Empty,
                ImagePressColor = this.defaultActionPressColor,
                Padding = new MBThickness(0, 10, 0, 0),
            };
            buttonAutoFill.SetVisibility(false);
            AddSubview(buttonAutoFill);

            // Create notice
            buttonNotice = new MBTextButton
            {
                Font = Fonts.FontSmall,
                ImageColor = Colors.InputFieldNotice,
                TextColor = Colors.InputFieldNotice,
                ImagePadding = MBThickness.Empty,
                ImagePressColor = Colors.InputFieldNotice,
                TextPressColor = Colors.InputFieldNotice
            };
            buttonNotice.SetVisibility(false);
            AddSubview(buttonNotice);
        }

        /// <summary>
        /// The visibility of the error.
        /// </summary>
        enum MBFormInputFieldErrorVisibility
        {
            /// <summary>
            /// There is no error.
            /// </summary>
            None = 0,

            /// <summary>
            /// There is an error but its text is hidden.
            /// </summary>
            Hidden = 1,

            /// <summary>
            /// There is an error and its text is visible.
            /// </summary>
            Visible = 2,
        }
    }
}

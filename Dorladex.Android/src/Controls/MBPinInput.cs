/*
 * Draws a PIN keypad: a row of dots showing how many digits have been entered, a 3-by-3 grid of
 * digit buttons with 0 centred below it, a delete button to the right of 0 and a hidden biometrics
 * button to its left. Digit and delete clicks edit the pin string, request a redraw and raise
 * PinChanged, and both are ignored while IsPinInvalid is true. Setting IsPinInvalid to true shakes
 * the dot row sideways and buzzes the device. The child buttons and theme defaults are created
 * only in InitializeTheme, which only the parameterless constructor runs, and the color setters,
 * layout and BiometricsClicked all use those buttons.
 */
#region

using System;
using Android.Graphics;
using Android.Runtime;
using Dorladex.Resources;
using DeviceInfo = Dorladex.DeviceInfo;

#endregion

namespace Dorladex.Controls {
    internal class MBPinInput : MBView {
        /// <summary>
        /// This one-unit border on every side is given only to the digit buttons.
        /// </summary>
        private static readonly MBThickness ButtonBorderThickness = new MBThickness(1, 1, 1, 1);
        /// <summary>
        /// These metrics are computed once in the static constructor, in scaled units.
        /// </summary>
        private static readonly float ButtonSize;
        private static readonly float ButtonSpacing;
        private static readonly float DotBorder;
        private static readonly float DotDiameter;
        private static readonly float DotSpacing;

        static MBPinInput() {
            ButtonSize = MBMetrics.Scale(60);
            ButtonSpacing = MBMetrics.Select(15, 18, 20);
            DotBorder = MBMetrics.Scale(1f);
            DotDiameter = MBMetrics.Scale(15);
            DotSpacing = MBMetrics.Scale(5);
        }

        private int pinLength;
        private string pin;
        private bool isPinInvalid;
        private MBColor dotBorderColor;
        private MBColor dotFillColor;
        /// <summary>
        /// Horizontal shift applied to the whole dot row while the invalid-pin shake runs; the
        /// shake ends with it back at its starting value.
        /// </summary>
        private float dotOffset;
        private MBColor buttonBorderColor;
        private MBColor buttonTextColor;
        private MBColor buttonBackgroundPressColor;
        /// <summary>
        /// Ten digit buttons in layout order: indexes 0 to 8 show 1 to 9, and index 9 shows 0.
        /// </summary>
        private MBButton[] buttons;
        private MBButton buttonDelete;
        private MBButton buttonBiometrics;
        private bool isBiometricsEnabled;

        public MBPinInput() {
            InitializeTheme();
        }

        public MBPinInput(IntPtr ptr, JniHandleOwnership ownership) : base(ptr, ownership) {
        }

        public event EventHandler PinChanged;

        /// <summary>
        /// Subscriptions are forwarded straight to the biometrics button, so the button must
        /// already exist.
        /// </summary>
        public event EventHandler BiometricsClicked {
            add { buttonBiometrics.Clicked += value; }
            remove { buttonBiometrics.Clicked -= value; }
        }

        public bool IsBiometricsEnabled {
            get => isBiometricsEnabled;
            set {
                if (isBiometricsEnabled != value) {
                    isBiometricsEnabled = value;
                    // Only the visibility changes, because the button's frame is set on every
                    // layout anyway.
                    buttonBiometrics.SetVisibility(value);
                }
            }
        }

        public MBColor DotBorderColor {
            get => dotBorderColor;
            set {
                if (value != dotBorderColor) {
                    dotBorderColor = value;
                    SetNeedsDisplay();
                }
            }
        }

        public MBColor DotFillColor {
            get => dotFillColor;
            set {
                if (value != dotFillColor) {
                    dotFillColor = value;
                    SetNeedsDisplay();
                }
            }
        }

        public MBColor ButtonBackgroundPressColor {
            get => buttonBackgroundPressColor;
            set {
                if (value != buttonBackgroundPressColor) {
                    buttonBackgroundPressColor = value;

                    // Applied to the ten digit buttons and to the delete button.
                    for (var i = 0; i < 10; i++) {
                        buttons[i].BackgroundPressColor = value;
                    }

                    buttonDelete.BackgroundPressColor = value;
                    SetNeedsDisplay();
                }
            }
        }

        public MBColor ButtonBorderColor {
            get => buttonBorderColor;
            set {
                if (value != buttonBorderColor) {
                    buttonBorderColor = value;

                    // Only the digit buttons have a border; delete and biometrics use an empty
                    // thickness.
                    for (var i = 0; i < 10; i++) {
                        var button = buttons[i];
                        button.BorderColor = value;
                        button.BorderPressColor = value;
                    }

                    SetNeedsDisplay();
                }
            }
        }

        public MBColor ButtonTextColor {
            get => buttonTextColor;
            set {
                if (value != buttonTextColor) {
                    buttonTextColor = value;

                    for (var i = 0; i < 10; i++) {
                        var button = buttons[i];
                        button.TextColor = value;
                        button.TextPressColor = value;
                    }

                    buttonDelete.TextColor = value;
                    buttonDelete.TextPressColor = value;
                    SetNeedsDisplay();
                }
            }
        }

        public int PinLength {
            get => pinLength;
            set {
                if (value != pinLength) {
                    // The new length is not redrawn right away; the dot count changes on the next
                    // draw.
                    pinLength = value;
                }
            }
        }

        public string Pin {
            get => pin;
            set {
                // Setting Pin from outside redraws but does not raise PinChanged; only button
                // clicks raise it.
                if (value != pin) {
                    pin = value;
                    SetNeedsDisplay();
                }
            }
        }

        public bool IsPinInvalid {
            get => isPinInvalid;
            set {
                if (value != isPinInvalid) {
                    isPinInvalid = value;

                    // Only the change to true animates; setting it back to false just lets the
                    // buttons edit the pin again.
                    if (value) {
                        AnimateInvalidPin();
                    }
                }
            }
        }

        protected override void OnDisposed() {
            // Each child's click handler is unhooked before the child is removed and disposed, and
            // the fields are nulled so a second call skips them.
            if (buttons != null) {
                for (var i = 0; i < 10; i++) {
                    var button = buttons[i];
                    button.Clicked -= OnNumberButtonClicked;
                    button.RemoveFromSuperviewAndDispose();
                }

                buttons = null;
            }

            if (buttonDelete != null) {
                buttonDelete.Clicked -= OnDeleteButtonClicked;
                buttonDelete.RemoveFromSuperviewAndDispose();
                buttonDelete = null;
            }

            if (buttonBiometrics != null) {
                buttonBiometrics.RemoveFromSuperviewAndDispose();
                buttonBiometrics = null;
            }

            base.OnDisposed();
        }

        protected override MBSizeF OnMeasure(MBSizeF size) {
            // Height is the dot row plus four button rows, each preceded by one spacing gap; a dot
            // diameter of 15, spacing of 15 and button size of 60 give 15 + 60 + 240 = 315. The
            // width is whatever was offered.
            var height = DotDiameter;
            height += ButtonSpacing * 4;
            height += ButtonSize * 4;
            return new MBSizeF(size.Width, height);
        }

        protected override void OnLayout(bool changed) {
            var rect = GetRelativeFrame();
            // A full row is three buttons and the two gaps between them, e.g. 3 × 60 + 2 × 15 =
            // 210, and is used to centre each row.
            var row = ButtonSize * 3 + ButtonSpacing * 2;
            // The first button starts below the dot row plus one spacing gap.
            var button = new MBRectangleF(rect.Width.Center(row), DotDiameter + ButtonSpacing, ButtonSize, ButtonSize);

            for (var i = 0; i < 10; i++) {
                if (i > 0) {
                    // Every third index starts a new row one button plus one gap lower; index 9,
                    // the 0 key, sits alone and centred on the fourth row.
                    if (i % 3 == 0) {
                        button.Y += ButtonSize;
                        button.Y += ButtonSpacing;

                        if (i == 9) {
                            button.X = rect.Width.Center(ButtonSize);
                        }
                        else {
                            button.X = rect.Width.Center(row);
                        }
                    }
                    else {
                        // Within a row, the next button moves right by one button plus one gap.
                        button.X += ButtonSize;
                        button.X += ButtonSpacing;
                    }
                }

                buttons[i].SetFrame(button);
            }

            // After the loop, button holds the 0 key's frame; biometrics goes one slot to its left
            // on the same row.
            button.X -= ButtonSize;
            button.X -= ButtonSpacing;
            buttonBiometrics.SetFrame(button);

            // Two slots to the right undoes the left shift and adds one more, putting delete right
            // of the 0 key.
            button.X += ButtonSize * 2;
            button.X += ButtonSpacing * 2;
            buttonDelete.SetFrame(button);

            base.OnLayout(changed);
        }

        protected override void OnDraw(MBCanvas canvas) {
            var rect = GetRelativeFrame();

            DrawPin(rect, canvas);
            base.OnDraw(canvas);
        }

        private void DrawPin(MBRectangleF rect, MBCanvas canvas) {
            // Draws pinLength dots centred across the width; the first pin.Length of them are
            // filled with dotFillColor and the rest become rings.
            var pinCount = pinLength;
            var pinused = pin.Length;
            // Total row width; for 4 dots of 15 with spacing 5 this is 4 × 15 + 3 × 5 = 75.
            var wid = pinCount * DotDiameter + (pinCount - 1) * DotSpacing;
            var dot = new MBRectangleF(rect.Width.Center(wid), 0, DotDiameter, DotDiameter);

            // The shake offset moves the whole row at once.
            canvas.SetTranslation(dotOffset, 0);
            canvas.SetFillColor(dotBorderColor);

            for (var i = 0; i < pinCount; i++) {
                canvas.SetFillColor(i < pinused ? dotFillColor : dotBorderColor);
                canvas.FillEllipseInRect(dot);

                // An empty dot is first filled with the border color, then its inside, inset by
                // DotBorder on each side, is cleared, leaving a ring DotBorder thick.
                if (i >= pinused) {
                    var d = dot;
                    d.X += DotBorder;
                    d.Y += DotBorder;
                    d.Height -= DotBorder * 2;
                    d.Width -= DotBorder * 2;

                    canvas.ClearEllipseInRect(d);
                }

                // Advancing by one gap and one diameter reaches the next dot.
                dot.X += DotSpacing;
                dot.X += DotDiameter;
            }
        }

        private void AnimateInvalidPin() {
            // Starts the shake at step 0 and buzzes at once, without waiting for the animation.
            AnimateInvalidPin(0);
            MBDevice.Buzz();
        }

        /// <summary>
        /// One 25 ms leg of the shake, chained through the completion callback. Steps 0, 3 and 4
        /// move left by 15 scaled units, steps 1, 2 and 5 move right by 15, and step 6 moves
        /// nothing, so the offset goes 0, −15, 0, 15, 0, −15, 0 and ends where it started. The
        /// chain stops after step 6 or once the view is disposed.
        /// </summary>
        private void AnimateInvalidPin(int step) {
            // Each leg starts from wherever the previous leg left dotOffset.
            var start = dotOffset;
            float change = 0;

            if (step == 0 || step == 3 || step == 4) {
                change = MBMetrics.Scale(-15);
            }
            else if (step == 1 || step == 2 || step == 5) {
                change = MBMetrics.Scale(15);
            }

            MBAnimation.Custom(this, progress => {
                // The offset moves from start toward start + change as progress grows, redrawing
                // on every tick.
                dotOffset = start + change * progress;
                SetNeedsDisplay(true);
            }, TimeSpan.FromMilliseconds(25)).Execute(() => {
                if (!IsDisposed && step < 6) {
                    AnimateInvalidPin(step + 1);
                }
            }, null);
        }

        private void OnNumberButtonClicked(object sender, EventArgs e) {
            // The click is ignored while the pin is marked invalid or is already full; with a
            // length of 4, a fifth tap after "1234" does nothing.
            if (!isPinInvalid && pin.Length < pinLength) {
                var button = (MBButton)sender;
                // A button's text is its digit, so the pin grows by one character.
                pin += button.Text;
                SetNeedsDisplay();
                OnPinChanged();
            }
        }

        private void OnDeleteButtonClicked(object sender, EventArgs e) {
            // Removes the last character; the click is ignored on an empty pin or while the pin is
            // invalid.
            if (!isPinInvalid && pin.Length > 0) {
                pin = pin.Substring(0, pin.Length - 1);
                SetNeedsDisplay();
                OnPinChanged();
            }
        }

        private void OnPinChanged() {
            // Copying to a local first means an unsubscribe between the null check and the call
            // cannot leave a null delegate.
            var onPinChanged = PinChanged;
            onPinChanged?.Invoke(this, EventArgs.Empty);
        }

        private void InitializeTheme() {
            // Sets the default white-theme colors, an empty pin and a length of 4, then creates
            // the children that the setters and layout depend on.
            this.SetBackground(Colors.Transparent);
            SetDrawingEnabled(true);
            SetSoftwareLayerIfNeeded();

            dotBorderColor = Colors.PinInputWhiteDotBorder;
            dotFillColor = Colors.PinInputWhiteDotFill;
            buttonBackgroundPressColor = Colors.PinInputWhiteButtonBackgroundPress;
            buttonBorderColor = Colors.PinInputWhiteButtonBorder;
            buttonTextColor = Colors.PinInputWhiteButtonText;
            pin = string.Empty;
            pinLength = 4;

            buttons = new MBButton[10];

            for (var i = 0; i < 10; i++) {
                // Index 9 is the 0 key, and every other index shows i + 1.
                var text = i == 9 ? "0" : (i + 1).ToString();

                var button = new MBButton(MBButtonStyle.None) {
                    BackgroundColor = Colors.Transparent,
                    BackgroundPressColor = buttonBackgroundPressColor,
                    BorderColor = buttonBorderColor,
                    BorderPressColor = buttonBorderColor,
                    BorderThickness = ButtonBorderThickness,
                    CornerBorderRadius = ButtonSize / 2,
                    CornerRadius = ButtonSize / 2,
                    TextFont = Fonts.FontMediumLarge,
                    Text = text,
                    TextColor = buttonTextColor,
                    TextPressColor = buttonTextColor
                };

                button.Clicked += OnNumberButtonClicked;

                buttons[i] = button;
                AddSubview(button);
            }


            buttonDelete = new MBButton(MBButtonStyle.None) {
                BackgroundColor = Colors.Transparent,
                BackgroundPressColor = buttonBackgroundPressColor,
                BorderThickness = MBThickness.Empty,
                CornerRadius = ButtonSize / 2,
                TextFont = Fonts.FontNormal,
                Text = Strings.EnterPinDelete,
                TextColor = buttonTextColor,
                TextPressColor = buttonTextColor
            };

            buttonDelete.Clicked += OnDeleteButtonClicked;
            AddSubview(buttonDelete);

            buttonBiometrics = new MBButton(MBButtonStyle.None) {
                BackgroundColor = Colors.Transparent,
                BackgroundPressColor = buttonBackgroundPressColor,
                BorderThickness = MBThickness.Empty,
                CornerBorderRadius = ButtonSize / 2,
                CornerRadius = ButtonSize / 2,
                Image = new MBImage(DeviceInfo.IsIPhoneX ? "Images/pin_faceid" : "Images/pin_touchid")
            };

            // The image tint is applied only on iOS.
            if (DeviceInfo.IsIOS) {
                buttonBiometrics.ImageColor = buttonBorderColor;
            }

            // The button stays hidden until IsBiometricsEnabled is set to true.
            buttonBiometrics.SetVisibility(false);
            AddSubview(buttonBiometrics);
        }
    }
}

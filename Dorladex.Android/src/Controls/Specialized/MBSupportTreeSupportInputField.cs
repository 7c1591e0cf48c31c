/*
 * Message input row that wraps an inner input field with a fixed scaled padding on all sides, and
 * draws a background with thin border strips along its top and bottom edges. Lines, MaxLength,
 * Message and ReturnKeyType pass through to the inner field. Text changes are relayed as
 * MessageChanged after superviews are asked to lay out again, so the surrounding layout can follow
 * the field's new size. IsOptional switches the placeholder between the optional and the required
 * prompt.
 */
using Android.Runtime;
using Android.Views;
using Java.Lang;
using Dorladex.Resources;
using System;

namespace Dorladex.Controls.Specialized
{
    internal class MBSupportTreeSupportInputField : MBView
    {
        private static readonly float Padding = MBMetrics.Scale(17);
        private static readonly float BorderHeight = MBMetrics.Scale(0.5f);

        MBSupportInputField input;
        /// <summary>
        /// It starts true in InitializeTheme, matching the optional placeholder set there.
        /// </summary>
        bool optional;

        public MBSupportTreeSupportInputField()
            : base()
        {
            InitializeTheme();
        }

        public MBSupportTreeSupportInputField(IntPtr ptr, JniHandleOwnership ownership)
            : base(ptr, ownership)
        {
        }

        public event EventHandler MessageChanged;

        public int Lines
        {
            get
            {
                return input.Lines;
            }

            set
            {
                input.Lines = value;
            }
        }

        public int MaxLength
        {
            get
            {
                return input.MaxLength;
            }

            set
            {
                input.MaxLength = value;
            }
        }

        public string Message
        {
            get
            {
                return input.Text;
            }

            set
            {
                if (input.Text == value)
                    return;

                input.Text = value;
            }
        }

        public bool IsOptional
        {
            get
            {
                return optional;
            }

            set
            {
                if (optional == value)
                    return;

                optional = value;
                // Superviews are asked for layout after the placeholder changes, because a
                // different placeholder can change the measured size.
                input.PlaceholderText = value ? Strings.TypeAMessageOptional : Strings.TypeAMessage;

                this.SetNeedsLayoutOnSuperviews();
                SetNeedsDisplay();
            }
        }

        public MBReturnKeyType ReturnKeyType
        {
            get
            {
                return input.ReturnKeyType;
            }

            set
            {
                if (ReturnKeyType == value)
                    return;

                input.ReturnKeyType = value;
            }
        }

        /// <summary>
        /// The inner field is measured against the width less both side paddings, and the padding
        /// is then added back on both axes. With a Padding value of 17 and 300 offered, the field
        /// is measured at 266 wide and the result is its size plus 34 each way.
        /// </summary>
        protected override MBSizeF OnMeasure(MBSizeF size)
        {
            size.Width -= Padding * 2;

            MBSizeF resultSize = input.Measure(size);

            resultSize.Height += Padding * 2;
            resultSize.Width += Padding * 2;

            return resultSize;
        }

        protected override void OnLayout(bool changed)
        {
            MBRectangleF frame = GetRelativeFrame();
            MBSizeF size = frame.Size;

            size.Height -= Padding * 2;
            size.Width -= Padding * 2;

            // The top works out to frame height minus (frame height minus 2 × Padding) minus
            // Padding, which is Padding. So the field is inset by Padding on all four sides.
            input.SetFrame(new MBRectangleF(Padding, (frame.Height - size.Height) - Padding, size.Width, size.Height));

            base.OnLayout(changed);
        }

        /// <summary>
        /// The whole frame is filled with the background colour, then a BorderHeight strip is drawn
        /// at the top. The same rectangle is moved to the bottom edge and drawn again. This runs
        /// only because InitializeTheme enables drawing.
        /// </summary>
        protected override void OnDraw(MBCanvas canvas)
        {
            MBRectangleF frame = GetRelativeFrame();
            MBSizeF size = frame.Size;

            canvas.SaveState();
            {
                canvas.SetFillColor(Colors.InputFieldBackground);
                canvas.FillRect(frame);

                MBRectangleF r = frame;
                r.Height = BorderHeight;
                canvas.SetFillColor(Colors.InputFieldBorder);
                canvas.FillRect(r);

                r.Y = size.Height - r.Height;
                canvas.FillRect(r);
            }
            canvas.RestoreState();
        }

        protected override void OnDisposed()
        {
            if (input != null)
            {
                // The handler is removed before the field is disposed, so later TextChanged events
                // no longer reach this view.
                input.TextChanged -= OnTextChanged;

                input.RemoveFromSuperview();
                input.Dispose();
                input = null;
            }

            base.OnDisposed();
        }

        void OnTextChanged(object sender, EventArgs e)
        {
            // The row's height follows the field, so superviews are asked to lay out again before
            // listeners hear of the change.
            this.SetNeedsLayoutOnSuperviews();

            if (MessageChanged != null)
                MessageChanged(this, EventArgs.Empty);
        }

        void InitializeTheme()
        {
            SetDrawingEnabled(true);

            optional = true;
            // Short devices get two visible lines instead of four. The field starts in optional
            // mode, matching the optional flag set just above.
            input = new MBSupportInputField()
            {
                Font = Fonts.FontNormal,
                IsFullHeight = true,
                Lines = DeviceInfo.IsShort ? 2 : 4,
                PlaceholderMode = MBFormPlaceholderMode.Classic,
                PlaceholderText = Strings.TypeAMessageOptional,
                ReturnKeyType = MBReturnKeyType.Done
            };

            input.TextChanged += OnTextChanged;

            AddSubview(input);
        }
    }
}

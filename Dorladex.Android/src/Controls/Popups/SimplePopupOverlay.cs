/*
 * Builds a popup with an optional header, a content view and an optional done button, split into a
 * bindable control and the Android view it drives. SimplePopupOverlay forwards DoneText,
 * IsDoneEnabled and HeaderText to MBSimplePopupOverlay, raising a property change only when the
 * value differs, and each matching Binding property attaches a binding that writes into that
 * property. A done button click raises the view's DoneClicked event, which the control turns into
 * OnCompleted and then DoneCommand.Execute(null). The view lays out the header, content and button
 * inside a box positioned in its frame, and both draws and hit tests against that box.
 */
using Dorladex.Data;

namespace Dorladex.Controls.Popups
{
    internal class SimplePopupOverlay : PopupOverlay
    {
        public SimplePopupOverlay()
            : this(new MBSimplePopupOverlay())
        {
        }

        /// <summary>
        /// Subclasses can pass their own overlay view; the DoneClicked subscription made in
        /// InitializeTheme is removed in OnDisposed.
        /// </summary>
        protected SimplePopupOverlay(MBSimplePopupOverlay overlay)
            : base(overlay)
        {
            InitializeTheme();
        }

        /// <summary>
        /// Casts base.View back to the overlay type, relying on it being the MBSimplePopupOverlay
        /// given to the constructor.
        /// </summary>
        public new MBSimplePopupOverlay View { get { return (MBSimplePopupOverlay)base.View; } }

        ICommand _doneCommand;
        /// <summary>
        /// Stored only; the command runs from OnCompleted, with null as its parameter.
        /// </summary>
        public ICommand DoneCommand
        {
            get { return _doneCommand; }
            set
            {
                if (!ReferenceEquals(_doneCommand, value))
                {
                    _doneCommand = value;
                    OnPropertyChanged("DoneCommand");
                }
            }
        }

        /// <summary>
        /// No backing field: the value lives on the view's done button, where an empty text also
        /// hides the button.
        /// </summary>
        public string DoneText { get { return View.DoneText; } set { if (View.DoneText != value) { View.DoneText = value; OnPropertyChanged("DoneText"); } } }
        
        Binding _doneTextBinding;
        /// <summary>
        /// Replacing the binding disposes the previous one, points the new one at DoneText on this
        /// control and pushes the current source value at once; setting null only disposes, which
        /// OnDisposed relies on.
        /// </summary>
        public Binding DoneTextBinding
        {
            get
            {
                return _doneTextBinding;
            }
            set
            {
                if (!ReferenceEquals(_doneTextBinding, value))
                {
                    if (_doneTextBinding != null)
                        _doneTextBinding.Dispose();

                    _doneTextBinding = value;

                    if (_doneTextBinding != null)
                    {
                        _doneTextBinding.Target = this;
                        _doneTextBinding.TargetPath = "DoneText";
                        _doneTextBinding.UpdateTarget();
                    }

                    OnPropertyChanged("DoneTextBinding");
                }
            }
        }

        /// <summary>
        /// Also read from the button, which starts disabled.
        /// </summary>
        public bool IsDoneEnabled { get { return View.IsDoneEnabled; } set { if (View.IsDoneEnabled != value) { View.IsDoneEnabled = value; OnPropertyChanged("IsDoneEnabled"); } } }

        Binding _isDoneEnabledBinding;
        /// <summary>
        /// Same lifecycle as DoneTextBinding, targeting IsDoneEnabled.
        /// </summary>
        public Binding IsDoneEnabledBinding
        {
            get
            {
                return _isDoneEnabledBinding;
            }
            set
            {
                if (!ReferenceEquals(_isDoneEnabledBinding, value))
                {
                    if (_isDoneEnabledBinding != null)
                        _isDoneEnabledBinding.Dispose();

                    _isDoneEnabledBinding = value;

                    if (_isDoneEnabledBinding != null)
                    {
                        _isDoneEnabledBinding.Target = this;
                        _isDoneEnabledBinding.TargetPath = "IsDoneEnabled";
                        _isDoneEnabledBinding.UpdateTarget();
                    }

                    OnPropertyChanged("IsDoneEnabledBinding");
                }
            }
        }

        /// <summary>
        /// An empty header is skipped by the view's layout, so the content moves up.
        /// </summary>
        public string HeaderText { get { return View.HeaderText; } set { if (View.HeaderText != value) { View.HeaderText = value; OnPropertyChanged("HeaderText"); } } }
        
        Binding _headerTextBinding;
        /// <summary>
        /// Same lifecycle as DoneTextBinding, targeting HeaderText.
        /// </summary>
        public Binding HeaderTextBinding
        {
            get
            {
                return _headerTextBinding;
            }
            set
            {
                if (!ReferenceEquals(_headerTextBinding, value))
                {
                    if (_headerTextBinding != null)
                        _headerTextBinding.Dispose();

                    _headerTextBinding = value;

                    if (_headerTextBinding != null)
                    {
                        _headerTextBinding.Target = this;
                        _headerTextBinding.TargetPath = "HeaderText";
                        _headerTextBinding.UpdateTarget();
                    }

                    OnPropertyChanged("HeaderTextBinding");
                }
            }
        }

        /// <summary>
        /// Registers the control as a child through AddControl and hands its view to the overlay as
        /// the laid-out content.
        /// </summary>
        public void AddContent<TView>(Control<TView> control) where TView : MBView
        {
            AddControl(control);
            View.AddContent(control.View);
        }

        /// <summary>
        /// Clearing the three bindings through their setters disposes them; the view's event is
        /// then detached before base disposal.
        /// </summary>
        protected override void OnDisposed()
        {
            DoneTextBinding = null;
            HeaderTextBinding = null;
            IsDoneEnabledBinding = null;

            View.DoneClicked -= OnDoneClicked;

            base.OnDisposed();
        }

        /// <summary>
        /// Copies the command to a local before testing and running it; being virtual, subclasses
        /// can replace what completion does.
        /// </summary>
        protected virtual void OnCompleted()
        {
            var command = _doneCommand;
            if (command != null)
                command.Execute(null);
        }

        void OnDoneClicked(object sender, System.EventArgs e)
        {
            OnCompleted();
        }

        void InitializeTheme()
        {
            View.DoneClicked += OnDoneClicked;
        }
    }

    internal class MBSimplePopupOverlay : MBPopupOverlay
    {
        public MBSimplePopupOverlay()
        {
            InitializeTheme();
        }

        /// <summary>
        /// InitializeTheme is skipped here, so header and done stay null, while the properties and
        /// OnLayout dereference them.
        /// </summary>
        public MBSimplePopupOverlay(System.IntPtr ptr, Android.Runtime.JniHandleOwnership ownership)
            : base(ptr, ownership)
        {
        }

        /// <summary>
        /// Raised when the done button is clicked; SimplePopupOverlay listens to it.
        /// </summary>
        public event System.EventHandler DoneClicked;

        /// <summary>
        /// Outer inset from the frame: scaled 50 on tablets, 20 on narrow devices, 30 otherwise,
        /// fixed when the type is first used.
        /// </summary>
        static readonly float Margin = DeviceInfo.IsTablet ? MBMetrics.Scale(50) : DeviceInfo.IsNarrow ? MBMetrics.Scale(20) : MBMetrics.Scale(30);
        /// <summary>
        /// Spacing between the box edge and the header and button, and between stacked parts.
        /// </summary>
        static readonly float Padding = MBMetrics.Scale(10);
        
        MBLabel header;
        MBButton done;
        MBView content;

        /// <summary>
        /// The box computed by OnLayout; both drawing and tap hit testing use it, so it is empty
        /// until the first layout.
        /// </summary>
        MBRectangleF rectBackground;

        public bool IsDoneEnabled { get { return done.IsEnabled; } set { done.IsEnabled = value; } }
        /// <summary>
        /// Null or empty text hides the button, which drops its height and padding from the box on
        /// the next layout.
        /// </summary>
        public string DoneText
        {
            get
            {
                return done.Text;
            }
            set
            {
                if (done.Text != value)
                {
                    done.Text = value;
                    done.SetVisibility(!string.IsNullOrEmpty(value));

                    this.SetNeedsLayout();
                }
            }
        }
        public string HeaderText
        {
            get
            {
                return header.Text;
            }
            set
            {
                if (header.Text != value)
                {
                    header.Text = value;
                    this.SetNeedsLayout();
                }
            }
        }

        /// <summary>
        /// Only the latest content is kept in the field and sized by OnLayout.
        /// </summary>
        public void AddContent(MBView content)
        {
            this.content = content;
            AddSubview(this.content);
            this.SetNeedsLayout();
        }

        /// <summary>
        /// Because &amp;&amp; evaluates HideKeyboard first, a tap outside the box always tries to
        /// close the keyboard, and the popup is dismissed only when that call returns false and
        /// IsCancelOnTapOutsideEnabled is set. A tap inside only closes the keyboard, and every tap
        /// is reported as handled.
        /// </summary>
        public override bool OnTouchTap(float x, float y)
        {
            if (IsTouchOutsideContent(x, y, rectBackground))
            {
                if ((!this.HideKeyboard()) && IsCancelOnTapOutsideEnabled)
                    this.Dismiss();
            }
            else
            {
                this.HideKeyboard();
            }

            return true;
        }

        /// <summary>
        /// Header and button are created by this view and disposed here; content is not released.
        /// </summary>
        protected override void OnDisposed()
        {
            if (this.header != null)
            {
                this.header.RemoveFromSuperviewAndDispose();
                this.header = null;
            }

            if (this.done != null)
            {
                this.done.Clicked -= OnDoneClicked;
                this.done.RemoveFromSuperviewAndDispose();
                this.done = null;
            }

            base.OnDisposed();
        }

        /// <summary>
        /// Worked through with a 400 × 800 frame, Margin 30, Padding 10, header 30, button 40 and
        /// content measuring 200: the inner area is 340 × 740, header and button get width 320,
        /// content is offered 340 × 630, mHeight is 200 + 30 + 20 + 40 + 20 = 310, and the box is
        /// 310 tall, positioned within 740 and offset by Margin.
        /// </summary>
        protected override void OnLayout(bool changed)
        {
            var rect = this.GetRelativeFrame();

            rect.Height -= Margin * 2;
            rect.Width -= Margin * 2;

            var size = rect.Size;
            size.Width -= Padding * 2;

            MBSizeF headerSize = MBSizeF.Empty;
            if (!string.IsNullOrEmpty(header.Text))
                headerSize = this.header.Measure(size);
            
            MBSizeF doneSize = MBSizeF.Empty;
            if (this.done.GetVisibility())
                doneSize = this.done.Measure(size);

            MBSizeF contentSize = MBSizeF.Empty;
            if (this.content != null)
            {
                // The content is offered the inner height less header, button and four paddings,
                // at the full box width.
                contentSize = this.content.Measure(new MBSizeF(rect.Width, rect.Height - headerSize.Height - doneSize.Height - Padding * 4));
            }

            var mHeight = contentSize.Height + headerSize.Height + Padding * 2;
            if (done.GetVisibility())
            {
                mHeight += doneSize.Height;
                mHeight += Padding * 2;
            }

            var mx = Margin;
            var my = Margin + size.Height.Center(mHeight);

            this.rectBackground = new MBRectangleF(mx, my, rect.Width, mHeight);

            // The close button follows the box height, not the content.
            PositionClose(GetRelativeFrame(), this.rectBackground.Height);

            if (!string.IsNullOrEmpty(header.Text))
                this.header.SetFrame(new MBRectangleF(mx + Padding, my + Padding, size.Width, headerSize.Height), false);
            
            if (this.done.GetVisibility())
            {
                // The button sits Padding above the box bottom; then mHeight drops by it and its
                // two paddings, 310 to 250 in the example.
                this.done.SetFrame(new MBRectangleF(mx + Padding, my + mHeight - doneSize.Height - Padding, size.Width, doneSize.Height), false);
                mHeight -= Padding;
                mHeight -= doneSize.Height;
                mHeight -= Padding;
            }

            if (this.content != null)
            {
                my += Padding;

                // The header and its lower padding shift the content down only when the header has
                // height.
                if (headerSize.Height > 0)
                {
                    my += headerSize.Height;
                    my += Padding;
                }

                // Removes the top padding, header and second padding that entered mHeight, leaving
                // the measured content height, 200 in the example; the content spans the full box
                // width, not inset by Padding.
                mHeight -= Padding;
                mHeight -= headerSize.Height;
                mHeight -= Padding;

                this.content.SetFrame(new MBRectangleF(mx, my, rect.Width, mHeight), false);
            }
        }

        protected override void DrawContainer(MBRectangleF rect, MBCanvas canvas)
        {
            // Corner radius is a fixed 10 here, filled with OverlayColor over the laid-out box.
            var mPath = canvas.CreateRoundedPath(this.rectBackground, 10, MBCorners.All, true);
            canvas.SetFillColor(this.OverlayColor);
            canvas.AddPath(mPath);
            canvas.FillPath();
        }

        void OnDoneClicked(object sender, System.EventArgs e)
        {
            // Local copy of the delegate before the null test.
            var handler = DoneClicked;
            if (handler != null)
                handler(this, System.EventArgs.Empty);
        }

        void InitializeTheme()
        {
            // The header is centered and truncates; the button starts hidden and disabled until
            // DoneText and IsDoneEnabled change it.
            this.header = new MBLabel { Font = Fonts.FontMediumLargeNarrowBold, TextAlignment = MBTextAlignment.Center, TextFlow = MBTextFlow.Truncate };
            this.AddSubview(this.header);

            this.done = new MBButton(MBButtonStyle.Theme);
            this.done.Clicked += OnDoneClicked;
            this.done.IsEnabled = false;
            this.done.SetVisibility(false);
            this.AddSubview(done);
        }
    }
}

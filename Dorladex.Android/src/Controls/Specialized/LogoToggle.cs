/*
 * Wraps an MBLogoToggle view in the Control base and exposes its image, selection state, title,
 * details text, colours and fonts as properties. Each property raises PropertyChanged only when
 * the value actually changes. Every visual property has a companion binding property: assigning a
 * binding disposes the previous one, points the new one at this control's matching property and
 * pulls in its current value at once. The constructor subscribes to the view's Clicked event and
 * forwards clicks to Command. Disposal detaches every binding and that subscription before the
 * base cleanup runs.
 */
namespace Dorladex.Controls.Specialized
{
    using System;
    using Data;

    internal sealed class LogoToggle : Control<MBLogoToggle>
    {
        /// <summary>
        /// Executed with a null parameter whenever the view reports a click; while it is null,
        /// clicks do nothing.
        /// </summary>
        private ICommand command;
        /// <summary>
        /// One binding per bindable property. Each is owned by this control and is disposed when
        /// replaced or when the control is disposed.
        /// </summary>
        private BindingBase logoBinding;
        private Binding isSelectedBinding;
        private Binding detailsBinding;
        private Binding detailsColorBinding;
        private Binding detailsFontBinding;
        private Binding textBinding;
        private Binding textColorBinding;
        private Binding textFontBinding;

        public LogoToggle()
            : base(new MBLogoToggle())
        {
            // Hooks the view's Clicked event. OnDisposed removes this same handler, so the two
            // must stay paired.
            this.InitializeTheme();
        }

        #region Properties

        /// <summary>
        /// Hides the inherited View with one that returns base.View as MBLogoToggle; the property
        /// wrappers below read and write it.
        /// </summary>
        public new MBLogoToggle View => base.View;

        public ICommand Command
        {
            get => this.command;
            set
            {
                // Reference comparison: assigning the same command again raises no notification.
                if (this.command != value)
                {
                    this.command = value;

                    this.OnPropertyChanged(nameof(this.Command));
                }
            }
        }

        public MBImage Image
        {
            // There is no backing field. The value lives on the view, so a read always returns
            // what the view holds.
            get => this.View.Image;
            set
            {
                // MBImage.Equals keeps a redundant set from reaching the view, whose Image setter
                // disposes the image it replaces.
                if (!MBImage.Equals(this.View.Image, value))
                {
                    this.View.Image = value;

                    this.OnPropertyChanged(nameof(this.Image));
                }
            }
        }

        /// <summary>
        /// Typed as BindingBase, unlike the other binding properties, but setting it follows the
        /// same dispose, retarget and refresh sequence.
        /// </summary>
        public BindingBase ImageBinding
        {
            get => this.logoBinding;
            set
            {
                if (this.logoBinding != value)
                {
                    // This control owns its binding. The replaced one is disposed here, and
                    // assigning null simply disposes and clears it.
                    this.logoBinding?.Dispose();
                    this.logoBinding = value;

                    if (this.logoBinding != null)
                    {
                        // Target and TargetPath are set before UpdateTarget, so the first value
                        // pushed lands on the Image property above and from there reaches the
                        // view.
                        this.logoBinding.Target = this;
                        this.logoBinding.TargetPath = nameof(this.Image);
                        this.logoBinding.UpdateTarget();
                    }

                    this.OnPropertyChanged(nameof(this.ImageBinding));
                }
            }
        }

        public bool IsSelected
        {
            get => this.View.IsSelected;
            set
            {
                // Compared against the view's current state, so assigning a value the view already
                // shows raises no PropertyChanged.
                if (this.View.IsSelected != value)
                {
                    this.View.IsSelected = value;

                    this.OnPropertyChanged(nameof(this.IsSelected));
                }
            }
        }

        public Binding IsSelectedBinding
        {
            get => this.isSelectedBinding;
            set
            {
                // Same sequence as ImageBinding: dispose the old binding, aim the new one at
                // IsSelected, then refresh so the view matches the source straight away.
                if (this.isSelectedBinding != value)
                {
                    this.isSelectedBinding?.Dispose();
                    this.isSelectedBinding = value;

                    if (this.isSelectedBinding != null)
                    {
                        this.isSelectedBinding.Target = this;
                        this.isSelectedBinding.TargetPath = nameof(this.IsSelected);
                        this.isSelectedBinding.UpdateTarget();
                    }

                    this.OnPropertyChanged(nameof(this.IsSelectedBinding));
                }
            }
        }

        public string Details
        {
            get => this.View.Details;
            set
            {
                if (this.View.Details != value)
                {
                    this.View.Details = value;

                    this.OnPropertyChanged(nameof(this.Details));
                }
            }
        }

        /// <summary>
        /// Binds to Details. Because the view asks its parents to re-lay out when Details changes,
        /// an update through this binding can change the toggle's measured width.
        /// </summary>
        public Binding DetailsBinding
        {
            get => this.detailsBinding;
            set
            {
                if (this.detailsBinding != value)
                {
                    this.detailsBinding?.Dispose();
                    this.detailsBinding = value;

                    if (this.detailsBinding != null)
                    {
                        this.detailsBinding.Target = this;
                        this.detailsBinding.TargetPath = nameof(this.Details);
                        this.detailsBinding.UpdateTarget();
                    }

                    this.OnPropertyChanged(nameof(this.DetailsBinding));
                }
            }
        }

        public MBColor DetailsColor
        {
            get => this.View.DetailsColor;
            set
            {
                // Colours are compared by value through MBColor.Equals, the same way TextColor is
                // checked below.
                if (!MBColor.Equals(this.View.DetailsColor, value))
                {
                    this.View.DetailsColor = value;

                    this.OnPropertyChanged(nameof(this.DetailsColor));
                }
            }
        }

        public Binding DetailsColorBinding
        {
            get => this.detailsColorBinding;
            set
            {
                if (this.detailsColorBinding != value)
                {
                    this.detailsColorBinding?.Dispose();
                    this.detailsColorBinding = value;

                    if (this.detailsColorBinding != null)
                    {
                        this.detailsColorBinding.Target = this;
                        this.detailsColorBinding.TargetPath = nameof(this.DetailsColor);
                        this.detailsColorBinding.UpdateTarget();
                    }

                    this.OnPropertyChanged(nameof(this.DetailsColorBinding));
                }
            }
        }

        public MBFont DetailsFont
        {
            get => this.View.DetailsFont;
            set
            {
                if (this.View.DetailsFont != value)
                {
                    this.View.DetailsFont = value;

                    this.OnPropertyChanged(nameof(this.DetailsFont));
                }
            }
        }

        /// <summary>
        /// Targets DetailsFont with the same dispose, retarget and refresh order as the other
        /// bindings.
        /// </summary>
        public Binding DetailsFontBinding
        {
            get => this.detailsFontBinding;
            set
            {
                if (this.detailsFontBinding != value)
                {
                    this.detailsFontBinding?.Dispose();
                    this.detailsFontBinding = value;

                    if (this.detailsFontBinding != null)
                    {
                        this.detailsFontBinding.Target = this;
                        this.detailsFontBinding.TargetPath = nameof(this.DetailsFont);
                        this.detailsFontBinding.UpdateTarget();
                    }

                    this.OnPropertyChanged(nameof(this.DetailsFontBinding));
                }
            }
        }

        public string Text
        {
            get => this.View.Text;
            set
            {
                if (this.View.Text != value)
                {
                    this.View.Text = value;

                    this.OnPropertyChanged(nameof(this.Text));
                }
            }
        }

        /// <summary>
        /// Binds to Text. The view re-lays out its parents on every Text change, so each source
        /// update may resize the toggle.
        /// </summary>
        public Binding TextBinding
        {
            get => this.textBinding;
            set
            {
                if (this.textBinding != value)
                {
                    this.textBinding?.Dispose();
                    this.textBinding = value;

                    if (this.textBinding != null)
                    {
                        this.textBinding.Target = this;
                        this.textBinding.TargetPath = nameof(this.Text);
                        this.textBinding.UpdateTarget();
                    }

                    this.OnPropertyChanged(nameof(this.TextBinding));
                }
            }
        }

        public MBColor TextColor
        {
            get => this.View.TextColor;
            set
            {
                if (!MBColor.Equals(this.View.TextColor, value))
                {
                    this.View.TextColor = value;

                    this.OnPropertyChanged(nameof(this.TextColor));
                }
            }
        }

        /// <summary>
        /// Targets TextColor. The view redraws on a colour change but does not request a layout
        /// pass.
        /// </summary>
        public Binding TextColorBinding
        {
            get => this.textColorBinding;
            set
            {
                if (this.textColorBinding != value)
                {
                    this.textColorBinding?.Dispose();
                    this.textColorBinding = value;

                    if (this.textColorBinding != null)
                    {
                        this.textColorBinding.Target = this;
                        this.textColorBinding.TargetPath = nameof(this.TextColor);
                        this.textColorBinding.UpdateTarget();
                    }

                    this.OnPropertyChanged(nameof(this.TextColorBinding));
                }
            }
        }

        /// <summary>
        /// A font change reaches the view, which requests a parent layout pass because the measured
        /// text width depends on the font.
        /// </summary>
        public MBFont TextFont
        {
            get => this.View.TextFont;
            set
            {
                if (this.View.TextFont != value)
                {
                    this.View.TextFont = value;

                    this.OnPropertyChanged(nameof(this.TextFont));
                }
            }
        }

        public Binding TextFontBinding
        {
            get => this.textFontBinding;
            set
            {
                if (this.textFontBinding != value)
                {
                    this.textFontBinding?.Dispose();
                    this.textFontBinding = value;

                    if (this.textFontBinding != null)
                    {
                        this.textFontBinding.Target = this;
                        this.textFontBinding.TargetPath = nameof(this.TextFont);
                        this.textFontBinding.UpdateTarget();
                    }

                    this.OnPropertyChanged(nameof(this.TextFontBinding));
                }
            }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Assigning null through each binding setter disposes that binding and raises its
        /// PropertyChanged, so listeners see the bindings cleared before base disposal.
        /// </summary>
        protected override void OnDisposed()
        {
            this.DetailsBinding = null;
            this.DetailsColorBinding = null;
            this.DetailsFontBinding = null;
            this.ImageBinding = null;
            this.IsSelectedBinding = null;
            this.TextBinding = null;
            this.TextColorBinding = null;
            this.TextFontBinding = null;
            // Removes the handler added in InitializeTheme, so the view no longer calls back into
            // this control after disposal.
            this.View.Clicked -= this.OnViewClicked;

            base.OnDisposed();
        }
        #endregion

        #region Callbacks

        private void OnViewClicked(object sender, EventArgs e)
        {
            // The command parameter is always null; the sender and event args from the view are
            // not passed on.
            this.command?.Execute(null);
        }
        #endregion

        #region Metrics

        /// <summary>
        /// Only wires the click handler. The default colours and fonts come from the view's own
        /// initialisation.
        /// </summary>
        private void InitializeTheme()
        {
            this.View.Clicked += this.OnViewClicked;
        }
        #endregion
    }
}

/*
 * Exposes an MBBorder view as a bindable control. Each property reads through to the wrapped View;
 * on write it stores the value there and raises a property-changed notice under its own name, so
 * bindings and listeners see the update. The view does the measuring and drawing, and this class
 * only forwards values and reports changes. Some setters skip equal values, while BackgroundColor,
 * BackgroundGradient, BorderThickness, Margin and Padding notify on every assignment.
 */
namespace Dorladex.Controls
{
    internal class Border : Control<MBBorder>
    {
        public Border()
            : base(new MBBorder())
        {
        }

        /// <summary>
        /// Lets a subclass hand in its own MBBorder instance instead of the default one built by
        /// the public constructor.
        /// </summary>
        protected Border(MBBorder border)
            : base(border)
        {
        }

        /// <summary>
        /// Passes straight through with no equality check, so each set asks the view for a redraw
        /// and raises the notice even for the same colour.
        /// </summary>
        public override MBColor BackgroundColor
        {
            get => this.View.BackgroundColor;
            set
            {
                this.View.BackgroundColor = value;
                this.OnPropertyChanged(nameof(this.BackgroundColor));
            }
        }

        public override MBImage BackgroundImage
        {
            get => this.View.BackgroundImage;
            set {
                // MBImage.Equals is the static form, so a null on either side is compared without
                // calling a method on a null instance.
                if (!MBImage.Equals(this.View.BackgroundImage, value))
                {
                    this.View.BackgroundImage = value;
                    this.OnPropertyChanged(nameof(this.BackgroundImage));
                }
            }
        }

        public MBLinearGradient BackgroundGradient
        {
            get => this.View.BackgroundGradient;
            set
            {
                this.View.BackgroundGradient = value;
                this.OnPropertyChanged(nameof(this.BackgroundGradient));
            }
        }
        
        public MBColor BorderColor
        {
            get => this.View.BorderColor;
            set {
                if (this.View.BorderColor != value)
                {
                    this.View.BorderColor = value;
                    this.OnPropertyChanged(nameof(this.BorderColor));
                }
            }
        }

        public MBBorderStyle BorderStyle
        {
            get => this.View.BorderStyle;
            set
            {
                if (value != this.View.BorderStyle)
                {
                    this.View.BorderStyle = value;
                    this.OnPropertyChanged(nameof(BorderStyle));
                }
            }
        }

        public MBThickness BorderThickness
        {
            get => this.View.BorderThickness;
            set
            {
                this.View.BorderThickness = value;
                this.OnPropertyChanged(nameof(this.BorderThickness));
            }
        }

        public MBCorners Corners
        {
            get => this.View.Corners;
            set
            {
                if (this.View.Corners != value)
                {
                    this.View.Corners = value;
                    this.OnPropertyChanged(nameof(Corners));
                }
            }
        }

        /// <summary>
        /// The view shrinks this radius by the average border thickness when drawing the
        /// background, so the inner fill follows the outer curve.
        /// </summary>
        public float CornerRadius
        {
            get => this.View.CornerRadius;
            set {
                if (value != this.View.CornerRadius)
                {
                    this.View.CornerRadius = value;
                    this.OnPropertyChanged(nameof(this.CornerRadius));
                }
            }
        }

        public MBThickness Margin
        {
            get => this.View.Margin;
            set {
                this.View.Margin = value;
                this.OnPropertyChanged(nameof(this.Margin));
            }
        }

        public MBThickness Padding
        {
            get => this.View.Padding;
            set {
                this.View.Padding = value;
                this.OnPropertyChanged(nameof(this.Padding));
            }
        }

        /// <summary>
        /// Maps to the view's FixedHeight. The view treats -1 as no fixed height and then sizes to
        /// its children plus insets.
        /// </summary>
        public float Height
        {
            get => this.View.FixedHeight;
            set
            {
                if (value != this.View.FixedHeight)
                {
                    this.View.FixedHeight = value;
                    this.OnPropertyChanged(nameof(this.Height));
                }
            }
        }

        /// <summary>
        /// Given in unscaled units. The view scales it with MBMetrics.Scale and clamps the measured
        /// width to it unless it is -1.
        /// </summary>
        public float MaxWidth
        {
            get => this.View.MaxWidth;
            set {
                if (this.View.MaxWidth != value)
                {
                    this.View.MaxWidth = value;
                    this.OnPropertyChanged(nameof(this.MaxWidth));
                }
            }
        }

        public float MinWidth
        {
            get => this.View.MinWidth;
            set
            {
                if (this.View.MinWidth != value)
                {
                    this.View.MinWidth = value;
                    this.OnPropertyChanged(nameof(this.MinWidth));
                }
            }
        }
    }
}

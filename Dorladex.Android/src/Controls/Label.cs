/*
 * Wraps an MBLabel view as a bindable text control. Text, text colour and maximum line count can
 * each be bound: a Binding set on one of them is aimed at that property by name and fills it from
 * its source at once. Other properties forward to the view and raise a change notice only when the
 * value differs; the view then redraws or lays out again. Disposal clears the three bindings,
 * which disposes them.
 */
using Dorladex.Data;

namespace Dorladex.Controls
{
    internal class Label : Control<MBLabel>
    {
        private Binding textBinding, textColorBinding, textWrappingMaximumLinesBinding;

        public Label()
            : this(new MBLabel())
        {
        }

        /// <summary>
        /// Accepts an existing view so a caller can wrap one it built itself. The theme still sets
        /// the text colour on it.
        /// </summary>
        public Label(MBLabel label)
            : base(label)
        {
            this.InitializeTheme();
        }

        public MBThickness Padding
        {
            get => this.View.Padding;
            set {
                // Uses Equals rather than != for the thickness comparison, the same test the view
                // applies.
                if (!this.View.Padding.Equals(value))
                {
                    this.View.Padding = value;
                    this.OnPropertyChanged(nameof(this.Padding));
                }
            }
        }

        public MBColor TextColor
        {
            get => this.View.TextColor;
            set {
                if (this.View.TextColor != value)
                {
                    this.View.TextColor = value;
                    this.OnPropertyChanged(nameof(this.TextColor));
                }
            }
        }

        public Binding TextColorBinding
        {
            get => this.textColorBinding;
            set
            {
                if (value != this.textColorBinding)
                {
                    // Disposes the binding being replaced, then wires the new one to TextColor, so
                    // UpdateTarget pushes the source colour through the TextColor setter.
                    this.textColorBinding?.Dispose();
                    this.textColorBinding = value;
                    if (this.textColorBinding != null)
                    {
                        this.textColorBinding.Target = this;
                        this.textColorBinding.TargetPath = nameof(this.TextColor);
                        this.textColorBinding.UpdateTarget();
                    }
                }
            }
        }

        public MBTextAlignment TextAlignment
        {
            get => this.View.TextAlignment;
            set {
                if (this.View.TextAlignment != value)
                {
                    this.View.TextAlignment = value;
                    this.OnPropertyChanged(nameof(this.TextAlignment));
                }
            }
        }

        public MBFont Font
        {
            get => this.View.Font;
            set {
                if (this.View.Font != value)
                {
                    this.View.Font = value;
                    this.OnPropertyChanged(nameof(this.Font));
                }
            }
        }

        public MBTextFormat TextFormat
        {
            get => this.View.TextFormat;
            set
            {
                if (this.View.TextFormat != value)
                {
                    this.View.TextFormat = value;
                    this.OnPropertyChanged(nameof(this.TextFormat));
                }
            }
        }

        public string Text
        {
            get => this.View.Text;
            set
            {
                // Plain string comparison, so setting null over an empty string, or the reverse,
                // counts as a change.
                if (this.View.Text != value)
                {
                    this.View.Text = value;
                    this.OnPropertyChanged(nameof(this.Text));
                }
            }
        }

        public Binding TextBinding
        {
            get => this.textBinding;
            set
            {
                // Same pattern as the other bindings: the old one is disposed, the new one targets
                // Text by name, and UpdateTarget copies its source value in at once, before the
                // notice for TextBinding is raised.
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

        public MBTextFlow TextFlow
        {
            get => this.View.TextFlow;
            set
            {
                if (value != this.View.TextFlow)
                {
                    this.View.TextFlow = value;
                    // Notifies under the name TextFlow, so listeners
                    // on TextFlow get notice.
                    this.OnPropertyChanged(nameof(this.TextFlow));
                }
            }
        }

        /// <summary>
        /// Stored on the view as MaxLines. A view built by its parameterless constructor starts
        /// this at int.MaxValue, so the line count is effectively unbounded.
        /// </summary>
        public int TextWrappingMaximumLines
        {
            get => this.View.MaxLines;
            set
            {
                if (value != this.View.MaxLines)
                {
                    this.View.MaxLines = value;
                    this.OnPropertyChanged(nameof(this.TextWrappingMaximumLines));
                }
            }
        }

        public Binding TextWrappingMaximumLinesBinding
        {
            get => this.textWrappingMaximumLinesBinding;
            set {
                if (value != this.textWrappingMaximumLinesBinding)
                {
                    this.textWrappingMaximumLinesBinding?.Dispose();
                    this.textWrappingMaximumLinesBinding = value;
                    if (this.textWrappingMaximumLinesBinding != null)
                    {
                        this.textWrappingMaximumLinesBinding.Target = this;
                        this.textWrappingMaximumLinesBinding.TargetPath = nameof(this.TextWrappingMaximumLines);
                        this.textWrappingMaximumLinesBinding.UpdateTarget();
                    }

                    this.OnPropertyChanged(nameof(TextWrappingMaximumLinesBinding));
                }
            }
        }

        /// <summary>
        /// Setting each binding to null runs its setter, which disposes the current binding, before
        /// the base disposal runs.
        /// </summary>
        protected override void OnDisposed()
        {
            this.TextBinding = null;
            this.TextColorBinding = null;
            this.TextWrappingMaximumLinesBinding = null;

            base.OnDisposed();
        }

        /// <summary>
        /// Applies the default black text colour through the property, so the view receives it and
        /// a change notice is raised if the colour differs.
        /// </summary>
        private void InitializeTheme() => this.TextColor = Colors.BlackText;
    }
}

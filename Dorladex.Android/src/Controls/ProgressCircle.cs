/*
 * Wraps an MBProgressCircle view as a bindable control. Each property reads from the view; when
 * the new value differs, it writes the value there and raises a change notice under its own name.
 * The start and end colours can also be driven by Bindings, which are aimed at those properties by
 * name and fill them from their source as soon as they are set. Disposal clears both bindings.
 */
using Dorladex.Data;

namespace Dorladex.Controls
{
    internal class ProgressCircle : Control<MBProgressCircle>
    {
        private Binding colorEndBinding, colorStartBinding;

        public ProgressCircle()
         : base(new MBProgressCircle())
        {
        }

        public MBColor ColorEnd
        {
            get => this.View.ColorEnd;
            set {
                // MBColor.Equals is the static comparison, used here in place of the != operator
                // that ColorSync uses.
                if (!MBColor.Equals(this.View.ColorEnd, value))
                {
                    this.View.ColorEnd = value;
                    this.OnPropertyChanged(nameof(this.ColorEnd));
                }
            }
        }

        public Binding ColorEndBinding
        {
            get => this.colorEndBinding;
            set {
                if (this.colorEndBinding != value)
                {
                    // The previous binding is disposed before the replacement is stored.
                    // TargetPath must name a real property, which nameof keeps in step, and
                    // UpdateTarget pushes the current source value through ColorEnd's setter
                    // straight away.
                    this.colorEndBinding?.Dispose();

                    this.colorEndBinding = value;

                    if (this.colorEndBinding != null)
                    {
                        this.colorEndBinding.Target = this;
                        this.colorEndBinding.TargetPath = nameof(this.ColorEnd);
                        this.colorEndBinding.UpdateTarget();
                    }

                    this.OnPropertyChanged(nameof(this.ColorEndBinding));
                }
            }
        }

        public MBColor ColorStart
        {
            get => this.View.ColorStart;
            set {
                 if (!MBColor.Equals(this.View.ColorStart, value))
                 {
                    this.View.ColorStart = value;
                    this.OnPropertyChanged(nameof(this.ColorStart));
                }
            }
        }

        public Binding ColorStartBinding
        {
            get => this.colorStartBinding;
            set
            {
                if (this.colorStartBinding != value)
                {
                    // Same sequence as ColorEndBinding, aimed at ColorStart. Setting null only
                    // disposes the old binding and notifies.
                    this.colorStartBinding?.Dispose();

                    this.colorStartBinding = value;

                    if (this.colorStartBinding != null)
                    {
                        this.colorStartBinding.Target = this;
                        this.colorStartBinding.TargetPath = nameof(this.ColorStart);
                        this.colorStartBinding.UpdateTarget();
                    }

                    this.OnPropertyChanged(nameof(this.ColorStartBinding));
                }
            }
        }

        public float SquareSize
        {
            get => this.View.SquareSize;
            set {
                if (this.View.SquareSize != value)
                {
                    this.View.SquareSize = value;
                    this.OnPropertyChanged(nameof(this.SquareSize));
                }
            }
        }

        public float Stroke
        {
            get => this.View.Stroke;
            set {
                if (this.View.Stroke != value)
                {
                    this.View.Stroke = value;
                    this.OnPropertyChanged(nameof(this.Stroke));
                }
            }
        }

        public MBProgressCircleStyle Style
        {
            get => this.View.Style;
            set
            {
                // These setters skip both the write and the notice when the value is unchanged, so
                // a repeated assignment causes no extra view update.
                if (this.View.Style != value)
                {
                    this.View.Style = value;
                    this.OnPropertyChanged(nameof(this.Style));
                }
            }
        }

        public MBColor ColorSync
        {
            get => this.View.ColorSync;
            set
            {
                if (this.View.ColorSync != value)
                {
                    this.View.ColorSync = value;
                    this.OnPropertyChanged(nameof(ColorSync));
                }
            }
        }

        /// <summary>
        /// Nulling both bindings through their setters disposes them and raises their notices
        /// before the base class finishes disposal.
        /// </summary>
        protected override void OnDisposed()
        {
            this.ColorEndBinding = null;
            this.ColorStartBinding = null;

            base.OnDisposed();
        }
    }
}

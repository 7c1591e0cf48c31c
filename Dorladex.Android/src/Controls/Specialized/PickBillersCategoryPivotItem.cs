/*
 * Wraps a native pivot item view and exposes its colour, image and completed, selected and skipped
 * states as bindable properties. Each plain property reads from and writes to the wrapped view
 * with no field of its own. It raises a change notification only when the value actually differs.
 * Each matching *Binding property disposes the binding it replaces, points the new one at the
 * plain property by name and pushes the current source value in at once. Disposal clears all five
 * bindings before the base class runs.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Dorladex.Data;

namespace Dorladex.Controls.Specialized
{
    internal class PickBillersCategoryPivotItem : Control<MBPickBillersCategoryPivotItem>
    {
        Binding colorBinding;
        Binding imageBinding;
        Binding isCompletedBinding;
        Binding isSelectedBinding;
        Binding isSkippedBinding;

        /// <summary>
        /// Creates its own native view; no bindings exist until they are assigned.
        /// </summary>
        public PickBillersCategoryPivotItem()
            : base(new MBPickBillersCategoryPivotItem())
        {
        }

        /// <summary>
        /// The view holds the value, so the getter reports whatever the view currently has.
        /// </summary>
        public MBColor Color
        {
            get
            {
                return View.Color;
            }
            set
            {
                // Equal values are ignored, so a binding that repeats a value raises no
                // notification.
                if (View.Color != value)
                {
                    View.Color = value;
                    OnPropertyChanged("Color");
                }
            }
        }

        public Binding ColorBinding
        {
            get
            {
                return colorBinding;
            }
            set
            {
                // Assigning the current binding again does nothing: it is neither disposed nor
                // refreshed.
                if (colorBinding != value)
                {
                    if (colorBinding != null)
                    {
                        colorBinding.Dispose();
                    }

                    colorBinding = value;

                    if (colorBinding != null)
                    {
                        colorBinding.Target = this;
                        colorBinding.TargetPath = "Color";
                        // UpdateTarget writes the source value through Color straight away, so the
                        // view shows it without waiting for a source change.
                        colorBinding.UpdateTarget();
                    }

                    OnPropertyChanged("ColorBinding");
                }
            }
        }

        public MBImage Image
        {
            get
            {
                return View.Image;
            }
            set
            {
                // Compared through MBImage.Equals rather than !=, so an image that compares equal
                // to the current one is not reassigned to the view.
                if (!MBImage.Equals(View.Image, value))
                {
                    View.Image = value;
                    OnPropertyChanged("Image");
                }
            }
        }

        public Binding ImageBinding
        {
            get
            {
                return imageBinding;
            }
            set
            {
                if (imageBinding != value)
                {
                    if (imageBinding != null)
                    {
                        imageBinding.Dispose();
                    }

                    imageBinding = value;

                    // When null is assigned, only the old binding is disposed; the view keeps the
                    // last image it was given.
                    if (imageBinding != null)
                    {
                        imageBinding.Target = this;
                        imageBinding.TargetPath = "Image";
                        imageBinding.UpdateTarget();
                    }

                    OnPropertyChanged("ImageBinding");
                }
            }
        }

        public bool IsCompleted
        {
            get
            {
                return View.IsCompleted;
            }
            set
            {
                // Writes straight to the view; there is no separate field that could drift from
                // what the view shows.
                if (View.IsCompleted != value)
                {
                    View.IsCompleted = value;
                    OnPropertyChanged("IsCompleted");
                }
            }
        }

        public Binding IsCompletedBinding
        {
            get
            {
                return isCompletedBinding;
            }
            set
            {
                if (isCompletedBinding != value)
                {
                    if (isCompletedBinding != null)
                    {
                        isCompletedBinding.Dispose();
                    }

                    isCompletedBinding = value;

                    if (isCompletedBinding != null)
                    {
                        isCompletedBinding.Target = this;
                        isCompletedBinding.TargetPath = "IsCompleted";
                        isCompletedBinding.UpdateTarget();
                    }

                    OnPropertyChanged("IsCompletedBinding");
                }
            }
        }

        public bool IsSelected
        {
            get
            {
                return View.IsSelected;
            }
            set
            {
                if (View.IsSelected != value)
                {
                    View.IsSelected = value;
                    OnPropertyChanged("IsSelected");
                }
            }
        }

        public Binding IsSelectedBinding
        {
            get
            {
                return isSelectedBinding;
            }
            set
            {
                if (isSelectedBinding != value)
                {
                    if (isSelectedBinding != null)
                    {
                        isSelectedBinding.Dispose();
                    }

                    isSelectedBinding = value;

                    if (isSelectedBinding != null)
                    {
                        isSelectedBinding.Target = this;
                        isSelectedBinding.TargetPath = "IsSelected";
                        isSelectedBinding.UpdateTarget();
                    }

                    OnPropertyChanged("IsSelectedBinding");
                }
            }
        }

        /// <summary>
        /// Skipped is set independently of IsCompleted and IsSelected; this class applies no rule
        /// linking the three.
        /// </summary>
        public bool IsSkipped
        {
            get
            {
                return View.IsSkipped;
            }
            set
            {
                if (View.IsSkipped != value)
                {
                    View.IsSkipped = value;
                    OnPropertyChanged("IsSkipped");
                }
            }
        }

        public Binding IsSkippedBinding
        {
            get
            {
                return isSkippedBinding;
            }
            set
            {
                if (isSkippedBinding != value)
                {
                    if (isSkippedBinding != null)
                    {
                        isSkippedBinding.Dispose();
                    }

                    isSkippedBinding = value;

                    if (isSkippedBinding != null)
                    {
                        isSkippedBinding.Target = this;
                        isSkippedBinding.TargetPath = "IsSkipped";
                        isSkippedBinding.UpdateTarget();
                    }

                    OnPropertyChanged("IsSkippedBinding");
                }
            }
        }

        /// <summary>
        /// Setting each binding property to null disposes that binding and raises its change
        /// notification. The view keeps the last values it was given.
        /// </summary>
        protected override void OnDisposed()
        {
            ColorBinding = null;
            ImageBinding = null;
            IsCompletedBinding = null;
            IsSelectedBinding = null;
            IsSkippedBinding = null;

            base.OnDisposed();
        }
    }
}

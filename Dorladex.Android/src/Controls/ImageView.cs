/*
 * Exposes an image view's image, tint colour, overlay, scaling and size limits as properties that
 * notify listeners when they change. Every value except the path and the bindings lives in the
 * wrapped view. Setting a path builds a new image and passes it through the Image property. The
 * view then owns that image and disposes the one it replaces. Each binding setter disposes the
 * previous binding, points the new one at a property of this control and calls UpdateTarget.
 */
using System;
using Dorladex.Data;

namespace Dorladex.Controls
{
    /// <summary>
    /// Wrapper control that forwards each property to its MBImageView and raises a change
    /// notification only when the value actually changes.
    /// </summary>
    internal sealed class ImageView
        : Control<MBImageView>
    {
        /// <summary>
        /// ImagePath stays null after this constructor, so setting ImagePath to the same path loads
        /// the image again.
        /// </summary>
        public ImageView(string path)
            : base(new MBImageView(new MBImage(path)))
        {
        }

        /// <summary>
        /// The view starts with no image, so Image returns null until Image or ImagePath is set.
        /// </summary>
        public ImageView()
            : base(new MBImageView())
        {
        }

        public MBImage Image
        {
            get
            {
                return View.Image;
            }
            set
            {
                // The view disposes the image it replaces, so an image read from Image must not be
                // used after a new one is assigned.
                if (!MBImage.Equals(View.Image, value))
                {
                    View.Image = value;
                    OnPropertyChanged("Image");
                }
            }
        }

        public MBColor ImageColor
        {
            get
            {
                return View.ImageColor;
            }
            set
            {
                // This compares against the view's current colour through the getter, so assigning
                // the colour the view already holds raises no notification.
                if (ImageColor != value)
                {
                    View.ImageColor = value;
                    OnPropertyChanged("ImageColor");
                }
            }
        }

        public Binding ImageColorBinding
        {
            get
            {
                return imageColorBinding;
            }

            set
            {
                if (imageColorBinding != value)
                {
                    if (imageColorBinding != null)
                    {
                        // Replacing a binding disposes the previous one. The new binding is
                        // pointed at this control's property and pushes its current value straight
                        // away.
                        imageColorBinding.Dispose();
                    }

                    imageColorBinding = value;
                    if (imageColorBinding != null)
                    {
                        imageColorBinding.Target = this;
                        imageColorBinding.TargetPath = "ImageColor";
                        imageColorBinding.UpdateTarget();
                    }

                    OnPropertyChanged("ImageColorBinding");
                }
            }
        }

        /// <summary>
        /// This control owns the binding: it is disposed when replaced and when this control is
        /// disposed.
        /// </summary>
        Binding imageColorBinding;

        public BindingBase ImageBinding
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
                        // Same replace-and-dispose pattern, targeting Image.
                        imageBinding.Dispose();
                    }

                    imageBinding = value;
                    if (imageBinding != null)
                    {
                        // Target and TargetPath have to be set before UpdateTarget, so that the
                        // binding acts on the Image property of this control.
                        imageBinding.Target = this;
                        imageBinding.TargetPath = "Image";
                        imageBinding.UpdateTarget();
                    }
                }
            }
        }

        /// <summary>
        /// This returns the last string assigned here. Assigning Image directly does not change it,
        /// so it can name a different image from the one shown.
        /// </summary>
        public string ImagePath
        {
            get
            {
                return imagePath;
            }
            set
            {
                // Because strings compare by value, assigning the same path twice creates only one
                // image; the second assignment does nothing.
                if (imagePath != value)
                {
                    imagePath = value;
                    // Each new path creates a fresh MBImage, and the view disposes the previous
                    // image on assignment.
                    Image = new MBImage(imagePath);
                    // The Image setter raises its own notification first, so listeners see Image
                    // change before ImagePath.
                    OnPropertyChanged("ImagePath");
                }
            }
        }

        public Binding ImagePathBinding
        {
            get
            {
                return imagePathBinding;
            }

            set
            {
                if (imagePathBinding != value)
                {
                    if (imagePathBinding != null)
                    {
                        imagePathBinding.Dispose();
                    }

                    imagePathBinding = value;
                    if (imagePathBinding != null)
                    {
                        imagePathBinding.Target = this;
                        imagePathBinding.TargetPath = "ImagePath";
                        imagePathBinding.UpdateTarget();
                    }
                }
            }
        }

        public MBImageScaling Scaling
        {
            get
            {
                return View.Scaling;
            }
            set
            {
                // On a change, the view marks its superviews for layout and redraws itself.
                if (View.Scaling != value)
                {
                    View.Scaling = value;
                    OnPropertyChanged("Scaling");
                }
            }
        }

        /// <summary>
        /// The view starts at -1, meaning no limit. A limit only takes effect with Contain scaling,
        /// where measuring shrinks the image to fit it, keeping the aspect ratio.
        /// </summary>
        public float MaxHeight
        {
            get
            {
                return View.MaxHeight;
            }
            set
            {
                if (View.MaxHeight != value)
                {
                    View.MaxHeight = value;
                    OnPropertyChanged("MaxHeight");
                }
            }
        }

        public float MaxWidth
        {
            get
            {
                return View.MaxWidth;
            }
            set
            {
                if (View.MaxWidth != value)
                {
                    View.MaxWidth = value;
                    OnPropertyChanged("MaxWidth");
                }
            }
        }

        /// <summary>
        /// The view owns the overlay and disposes the one it replaces. With an overlay set, the
        /// view draws the image at its intrinsic size and ignores scaling; with Contain scaling,
        /// measuring throws NotSupportedException.
        /// </summary>
        public MBImage Overlay
        {
            get
            {
                return View.Overlay;
            }
            set
            {
                if (!MBImage.Equals(View.Overlay, value))
                {
                    View.Overlay = value;
                    OnPropertyChanged("Overlay");
                }
            }
        }

        public Binding OverlayBinding
        {
            get
            {
                return overlayBinding;
            }

            set
            {
                if (overlayBinding != value)
                {
                    if (overlayBinding != null)
                    {
                        overlayBinding.Dispose();
                    }

                    overlayBinding = value;
                    if (overlayBinding != null)
                    {
                        overlayBinding.Target = this;
                        overlayBinding.TargetPath = "Overlay";
                        overlayBinding.UpdateTarget();
                    }

                    OnPropertyChanged("OverlayBinding");
                }
            }
        }

        /// <summary>
        /// These fields belong to this control rather than the view, so they must be cleared here
        /// on disposal.
        /// </summary>
        BindingBase imageBinding;
        string imagePath;
        Binding imagePathBinding;
        Binding overlayBinding;

        protected override void OnDisposed()
        {
            // Assigning null through the setters disposes each binding before the base class tears
            // down.
            ImageBinding = null;
            ImageColorBinding = null;
            ImagePathBinding = null;
            OverlayBinding = null;
            base.OnDisposed();
        }
    }
}

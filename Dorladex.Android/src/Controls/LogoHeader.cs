/*
 * Wraps an MBLogoHeader view and exposes its margin, logo, name, name font, line limit and details
 * as properties. Each setter writes through to the view and raises a change notification only when
 * the value differs. Logo, name and details can also be fed by a Binding. Assigning a binding
 * disposes the previous one, points the new one at this control's matching property and pushes the
 * current value at once. Disposal clears all three bindings before the base cleanup runs.
 */
using System;
using Dorladex.Data;

namespace Dorladex.Controls
{
    internal class LogoHeader
        : Control<MBLogoHeader>
    {
        public LogoHeader()
            : base(new MBLogoHeader())
        {
        }

        public MBThickness Margin
        {
            get
            {
                return View.Margin;
            }
            set
            {
                // The static object.Equals copes with null on either side before it calls the
                // type's own Equals.
                if (!object.Equals(View.Margin, value))
                {
                    View.Margin = value;
                    OnPropertyChanged("Margin");
                }
            }
        }

        public MBImage Logo
        {
            get
            {
                return View.Logo;
            }
            set
            {
                if (!MBImage.Equals(View.Logo, value))
                {
                    View.Logo = value;
                    OnPropertyChanged("Logo");
                }
            }
        }

        public Binding LogoBinding
        {
            get
            {
                return logoBinding;
            }

            set
            {
                // Reassigning the same binding instance does nothing, so it is neither disposed
                // nor refreshed.
                if (value != logoBinding)
                {
                    if (logoBinding != null)
                    {
                        logoBinding.Dispose();
                    }

                    logoBinding = value;
                    if (logoBinding != null)
                    {
                        // Target and TargetPath are set before UpdateTarget so that the first
                        // update reaches the Logo property of this control.
                        logoBinding.Target = this;
                        logoBinding.TargetPath = "Logo";
                        logoBinding.UpdateTarget();
                    }
                }
            }
        }

        public string Name
        {
            get
            {
                return View.Name;
            }
            set
            {
                // String != compares by value, so assigning equal text raises no notification.
                if (value != View.Name)
                {
                    View.Name = value;
                    OnPropertyChanged("Name");
                }
            }
        }

        public Binding NameBinding
        {
            get
            {
                return nameBinding;
            }

            set
            {
                if (value != nameBinding)
                {
                    if (nameBinding != null)
                    {
                        nameBinding.Dispose();
                    }

                    nameBinding = value;
                    if (nameBinding != null)
                    {
                        nameBinding.Target = this;
                        // The path string must match the property name exactly, or the binding
                        // cannot reach Name.
                        nameBinding.TargetPath = "Name";
                        nameBinding.UpdateTarget();
                    }
                }
            }
        }

        public int NameMaxLines
        {
            get
            {
                return View.NameMaxLines;
            }
            set
            {
                if (View.NameMaxLines != value)
                {
                    View.NameMaxLines = value;
                    OnPropertyChanged("NameMaxLines");
                }
            }
        }

        public MBFont NameFont
        {
            get
            {
                return View.NameFont;
            }
            set
            {
                if (View.NameFont != value)
                {
                    View.NameFont = value;
                    OnPropertyChanged("NameFont");
                }
            }
        }

        public string Details
        {
            get
            {
                return View.Details;
            }
            set
            {
                if (value != View.Details)
                {
                    View.Details = value;
                    OnPropertyChanged("Details");
                }
            }
        }

        public Binding DetailsBinding
        {
            get
            {
                return detailsBinding;
            }

            set
            {
                if (value != detailsBinding)
                {
                    if (detailsBinding != null)
                    {
                        detailsBinding.Dispose();
                    }

                    detailsBinding = value;
                    if (detailsBinding != null)
                    {
                        detailsBinding.Target = this;
                        detailsBinding.TargetPath = "Details";
                        detailsBinding.UpdateTarget();
                    }
                }
            }
        }

        /// <summary>
        /// The control owns these bindings: the matching setter disposes any value that is replaced
        /// or cleared.
        /// </summary>
        Binding logoBinding;
        Binding nameBinding;
        Binding detailsBinding;

        protected override void OnDisposed()
        {
            // Setting the properties to null, rather than the fields, disposes each binding
            // through its setter and leaves the field null.
            DetailsBinding = null;
            LogoBinding = null;
            NameBinding = null;
            base.OnDisposed();
        }
    }
}

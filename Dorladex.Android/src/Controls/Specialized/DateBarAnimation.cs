/*
 * Wraps a native MBDateBarAnimationView and exposes its background, filled and text colors as
 * properties. Each property writes straight to the view and raises a change only when the color
 * differs by MBColor.Equals. FilledColor and TextColor each have a binding property that attaches
 * a binding to this control by property name; BackgroundColor has none. OnDisposed clears both
 * bindings before the base teardown.
 */
using System;

using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Widget;

using Java.Lang;

using MonoUri = Android.Net.Uri;

namespace Dorladex.Controls.Specialized
{
    internal class DateBarAnimation : Control<MBDateBarAnimationView>
    {
        /// <summary>
        /// These fields hold the owned bindings for FilledColor and TextColor; each is null when no
        /// binding is set.
        /// </summary>
        private Data.Binding filledColorBinding;
        private Data.Binding textColorBinding;

        public DateBarAnimation()
            : base(new MBDateBarAnimationView())
        {
        }

        public MBDateBarAnimationView View
        {
            // No cast is needed because the generic base already types View as
            // MBDateBarAnimationView.
            get { return base.View; }
        }

        /// <summary>
        /// Gets or sets the background color of this view.
        /// </summary>
        public override MBColor BackgroundColor
        {
            get { return View.BackgroundColor; }
            set
            {
                // An equal color leaves the native view untouched and raises no BackgroundColor
                // change.
                if (!MBColor.Equals(View.BackgroundColor, value))
                {
                    View.BackgroundColor = value;
                    OnPropertyChanged("BackgroundColor");
                }
            }
        }

        public MBColor FilledColor
        {
            get { return View.FilledColor; }
            set
            {
                if (!MBColor.Equals(View.FilledColor, value))
                {
                    View.FilledColor = value;
                    OnPropertyChanged("FilledColor");
                }
            }
        }

        /// <summary>
        /// Disposes the old binding before attaching the new one with TargetPath FilledColor, then
        /// calls UpdateTarget. Assigning null just removes and disposes the current binding.
        /// </summary>
        public Data.Binding FilledColorBinding
        {
            get { return filledColorBinding; }
            set
            {
                if (filledColorBinding != value)
                {
                    if (filledColorBinding != null)
                        filledColorBinding.Dispose();

                    filledColorBinding = value;

                    if (filledColorBinding != null)
                    {
                        filledColorBinding.Target = this;
                        filledColorBinding.TargetPath = "FilledColor";
                        filledColorBinding.UpdateTarget();
                    }

                    OnPropertyChanged("FilledColorBinding");
                }
            }
        }

        public MBColor TextColor
        {
            get { return View.TextColor; }
            set
            {
                if (!MBColor.Equals(View.TextColor, value))
                {
                    View.TextColor = value;
                    OnPropertyChanged("TextColor");
                }
            }
        }

        public Data.Binding TextColorBinding
        {
            get { return textColorBinding; }
            set
            {
                if (textColorBinding != value)
                {
                    if (textColorBinding != null)
                        textColorBinding.Dispose();

                    textColorBinding = value;

                    if (textColorBinding != null)
                    {
                        textColorBinding.Target = this;
                        textColorBinding.TargetPath = "TextColor";
                        textColorBinding.UpdateTarget();
                    }

                    OnPropertyChanged("TextColorBinding");
                }
            }
        }

        /// <summary>
        /// Assigning null disposes each held binding through its setter before base teardown.
        /// </summary>
        protected override void OnDisposed()
        {
            FilledColorBinding = null;
            TextColorBinding = null;

            base.OnDisposed();
        }
    }
}

/*
 * Defines the base for controls that wrap a single Android view: a non-generic root that exposes
 * the view, children, accessibility id and disposal, and a generic class that owns a typed view
 * and adds bindable appearance properties, child management and validation errors. Property
 * setters touch the native view only when the value differs, then raise PropertyChanged. Each
 * binding property disposes its previous binding, targets this control at the matching property
 * name and pushes the current value at once. Children are owned, so removing them or disposing the
 * parent disposes them. Dispose runs in a fixed order: native hooks first, then subclass state,
 * children, image and bindings, and the view last.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Views.Accessibility;
using Java.Lang.Reflect;
using Dorladex.Data;
using Debug = System.Diagnostics.Debug;

namespace Dorladex.Controls
{
    /// <summary>
    /// Non-generic root, so a parent can hold children whose view types differ.
    /// </summary>
    internal abstract class Control : IDisposable
    {
        public abstract IEnumerable<Control> Children { get; }
        public abstract string Id { get; set; }
        public abstract Android.Views.View UIView { get; }
        public abstract void Dispose();
    }

    /// <summary>
    /// Raises PropertyChanged for data binding and reports per-property validation errors through
    /// INotifyDataErrorInfo.
    /// </summary>
    internal abstract class Control<TView> : Control, INotifyPropertyChanged, INotifyDataErrorInfo where TView : Android.Views.View
    {
        private TView view;
        private bool isDisposed;
        private MBColor backgroundColor;
        private Binding backgroundColorBinding;
        private MBImage backgroundImage;
        private Binding backgroundImageBinding;
        private Binding opacityBinding;
        private BindingBase isVisibleBinding;
        /// <summary>
        /// Created on the first add, so Children returns null until a child has been added.
        /// </summary>
        private List<Control> controls;
        private float zposition;
        /// <summary>
        /// Created on the first validation call; a key stays only while that property has at least
        /// one error.
        /// </summary>
        private Dictionary<string, List<string>> errors;

        protected Control(TView view)
        {
            this.view = view;
        }

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;
        public event PropertyChangedEventHandler PropertyChanged;

        public TView View
        {
            get { return view; }
        }

        public override Android.Views.View UIView
        {
            get { return view; }
        }

        public override IEnumerable<Control> Children
        {
            get { return controls; }
        }

        public bool IsSensitive
        {
            get
            {
                // Only MBView carries sensitivity, so both accessors throw for any other view
                // type.
                MBView mbView = view as MBView;

                if (mbView == null)
                {
                    throw new InvalidOperationException("Cannot get IsSensitive from UIView");
                }

                return mbView.IsSensitive;
            }

            set
            {
                MBView mbView = view as MBView;

                if (mbView == null)
                {
                    throw new InvalidOperationException("Cannot set IsSensitive on UIView");
                }

                if (mbView.IsSensitive != value)
                {
                    mbView.IsSensitive = value;
                    OnPropertyChanged("IsSensitive");
                }
            }
        }

        public float Opacity
        {
            get
            {
                // As with IsSensitive, opacity is supported only on MBView.
                MBView mbView = view as MBView;

                if (mbView == null)
                {
                    throw new InvalidOperationException("Cannot get Opacity from UIView");
                }

                return mbView.Opacity;
            }

            set
            {
                MBView mbView = view as MBView;

                if (mbView == null)
                {
                    throw new InvalidOperationException("Cannot set Opacity on UIView");
                }

                if (mbView.Opacity != value)
                {
                    mbView.Opacity = value;
                    OnPropertyChanged("Opacity");
                }
            }
        }

        public Binding OpacityBinding
        {
            get { return opacityBinding; }
            set
            {
                if (opacityBinding != value)
                {
                    if (opacityBinding != null)
                    {
                        opacityBinding.Dispose();
                    }

                    opacityBinding = value;

                    if (opacityBinding != null)
                    {
                        opacityBinding.Target = this;
                        opacityBinding.TargetPath = "Opacity";
                        // UpdateTarget reads the source value now and assigns it through the
                        // Opacity setter, so the view matches the source before any change is
                        // reported.
                        opacityBinding.UpdateTarget();
                    }

                    OnPropertyChanged("OpacityBinding");
                }
            }
        }

        public virtual MBColor BackgroundColor
        {
            get { return backgroundColor; }
            set
            {
                if (backgroundColor != value)
                {
                    // Clearing the will-not-draw flag makes Android run this view's drawing, so
                    // the background gets painted.
                    view.SetWillNotDraw(false);
                    view.SetBackground(value);
                    backgroundColor = value;
                    OnPropertyChanged("BackgroundColor");
                }
            }
        }

        public Binding BackgroundColorBinding
        {
            get { return backgroundColorBinding; }
            set
            {
                if (backgroundColorBinding != value)
                {
                    if (backgroundColorBinding != null)
                    {
                        backgroundColorBinding.Dispose();
                    }

                    backgroundColorBinding = value;

                    if (backgroundColorBinding != null)
                    {
                        backgroundColorBinding.Target = this;
                        backgroundColorBinding.TargetPath = "BackgroundColor";
                        backgroundColorBinding.UpdateTarget();
                    }

                    OnPropertyChanged("BackgroundColorBinding");
                }
            }
        }

        public virtual MBImage BackgroundImage
        {
            get { return backgroundImage; }
            set
            {
                Android.Views.View uiView = UIView;

                // Throws when the view reference is gone, as it is after DetachView or Dispose.
                if (uiView == null)
                {
                    throw new InvalidOperationException();
                }

                // The static Equals compares without dereferencing either side, so a null current
                // or new image is handled.
                if (!MBImage.Equals(backgroundImage, value))
                {
                    if (backgroundImage != null)
                    {
                        // The control owns its background image: a replaced image is disposed
                        // here, and the current one is disposed in Dispose.
                        backgroundImage.Dispose();
                    }

                    backgroundImage = value;
                    uiView.SetWillNotDraw(false);
                    uiView.Background = value != null ? value.Drawable : null;
                    OnPropertyChanged("BackgroundImage");
                }
            }
        }

        public Binding BackgroundImageBinding
        {
            get { return backgroundImageBinding; }
            set
            {
                if (backgroundImageBinding != value)
                {
                    if (backgroundImageBinding != null)
                    {
                        backgroundImageBinding.Dispose();
                    }

                    backgroundImageBinding = value;

                    if (backgroundImageBinding != null)
                    {
                        backgroundImageBinding.Target = this;
                        backgroundImageBinding.TargetPath = "BackgroundImage";
                        backgroundImageBinding.UpdateTarget();
                    }

                    OnPropertyChanged("BackgroundImageBinding");
                }
            }
        }

        public bool ClipsToBounds
        {
            get
            {
                MBView mbView = this.View as MBView;
                // A view that is not an MBView reports false here instead of throwing; only the
                // setter rejects it.
                return mbView != null && mbView.ClipsToBounds;
            }

            set
            {
                MBView mbView = View as MBView;

                if (mbView != null)
                {
                    if (mbView.ClipsToBounds != value)
                    {
                        mbView.ClipsToBounds = value;
                        OnPropertyChanged("ClipsToBounds");
                    }
                }
                else
                {
                    throw new Exception(string.Format("ClipsToBounds not supported on {0}", View));
                }
            }
        }

        public virtual bool IsVisible
        {
            get { return view.GetVisibility(); }
            set
            {
                // Compares with the getter, which reads the native visibility, so the check
                // reflects the view's actual state.
                if (IsVisible != value)
                {
                    MBView mbView = view as MBView;

                    if (mbView != null)
                    {
                        mbView.SetVisibility(value);
                    }
                    else
                    {
                        view.SetVisibility(value);
                    }

                    // Asks the ancestors for a new layout pass after the visibility change.
                    view.SetNeedsLayoutOnSuperviews();
                    OnPropertyChanged("IsVisible");
                }
            }
        }

        public BindingBase IsVisibleBinding
        {
            get { return isVisibleBinding; }
            set
            {
                if (isVisibleBinding != value)
                {
                    if (isVisibleBinding != null)
                    {
                        isVisibleBinding.Dispose();
                    }

                    isVisibleBinding = value;

                    if (isVisibleBinding != null)
                    {
                        isVisibleBinding.Target = this;
                        isVisibleBinding.TargetPath = "IsVisible";
                        // Unlike the other binding setters, this one raises no PropertyChanged for
                        // itself.
                        isVisibleBinding.UpdateTarget();
                    }
                }
            }
        }

        public float ZPosition
        {
            get { return zposition; }
            set
            {
                // Only stored and reported; nothing in this class passes the value to the native
                // view.
                if (zposition != value)
                {
                    zposition = value;
                    OnPropertyChanged("ZPosition");
                }
            }
        }

        public override string Id
        {
            // The id is kept on the native view as its accessibility id.
            get { return UIView.GetAccessibilityId(); }
            set
            {
                if (Id != value)
                {
                    UIView.SetAccessibilityId(value);
                    OnPropertyChanged("Id");
                }
            }
        }

        public bool HasErrors
        {
            get { return errors != null && errors.Count > 0; }
        }

        public IEnumerable GetErrors(string propertyName)
        {
            if (errors != null && errors.ContainsKey(propertyName))
            {
                return errors[propertyName];
            }

            // With no errors for the property, an empty sequence is returned, never null.
            return new string[0];
        }

        /// <summary>
        /// Tracks the child only so that it is disposed with this control; its view is not added to
        /// this view's hierarchy.
        /// </summary>
        public void AddControl(Control control)
        {
            if (controls == null)
            {
                controls = new List<Control>(5);
            }

            controls.Add(control);
            OnControlAdded(control);
        }

        public void AddControlView(Control control)
        {
            if (controls == null)
            {
                controls = new List<Control>(5);
            }

            controls.Add(control);
            // The child's view joins this view, and layout and drawing are requested so it appears
            // on the next pass.
            view.AddSubview(control.UIView);
            view.SetNeedsLayout();
            view.SetNeedsDisplay();
            OnControlViewAdded(control);
        }

        public void InsertControlView(Control control, int index)
        {
            if (controls == null)
            {
                controls = new List<Control>(5);
            }

            controls.Add(control);
            view.InsertSubview(control.UIView, index);
            view.SetNeedsLayout();
            view.SetNeedsDisplay();
            OnControlViewAdded(control);
        }

        public void RemoveControl(Control control)
        {
            // Disposes the control only if it was one of this control's children; any other
            // control is left alone.
            if (controls != null && controls.Remove(control))
            {
                control.Dispose();
            }
        }

        public void RemoveAllControls()
        {
            if (controls != null)
            {
                foreach (Control control in controls)
                {
                    // For Control<TView> children, Dispose also removes their view from its
                    // parent, so the views leave the hierarchy as well.
                    control.Dispose();
                }

                controls.Clear();
            }
        }

        public void DetachView()
        {
            OnDetachingView();
            // With the reference cleared, Dispose no longer removes or disposes the view.
            view = default(TView);
        }

        public override void Dispose()
        {
            // Repeated Dispose calls return here and do nothing.
            if (isDisposed)
            {
                return;
            }

            isDisposed = true;

            // We need to notify MBViews to remove timers and gestures before the first OnDisposed is called. Gestures
            // may be defined with Control.AddControlView calls and will cause a crash before we can tell them to be
            // torn down.
            MBView mbView = view as MBView;

            if (mbView != null)
            {
                mbView.OnDisposing();
            }
        
            // Subclasses release their own state here while the view and the children still exist.
            OnDisposed();

            if (controls != null)
            {
                foreach (Control control in controls)
                {
                    control.Dispose();
                }

                controls.Clear();
                controls = null;
            }

            if (backgroundImage != null)
            {
                backgroundImage.Dispose();
                backgroundImage = null;
                if (view != null)
                {
                    view.Background = null;
                }
            }

            // Going through the setters disposes each binding; all but IsVisibleBinding also raise
            // PropertyChanged for the binding property.
            OpacityBinding = null;
            BackgroundColorBinding = null;
            BackgroundImageBinding = null;
            IsVisibleBinding = null;

            if (view != null)
            {
                ViewGroup viewGroup = view as ViewGroup;

                if (viewGroup != null)
                {
                    // Subviews are detached before the view itself is removed from its parent and
                    // disposed.
                    viewGroup.RemoveAllSubviews();
                }

                view.RemoveFromSuperview();
                view.Dispose();
                view = default(TView);
            }
        }

        /// <summary>
        /// CallerMemberName supplies the calling member's name when none is passed. The handler is
        /// copied to a local so that it cannot become null between the check and the call.
        /// </summary>
        protected virtual void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            PropertyChangedEventHandler handler = PropertyChanged;

            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Called from Dispose after MBView.OnDisposing and before the children, image, bindings
        /// and view are released.
        /// </summary>
        protected virtual void OnDisposed()
        {
        }

        protected virtual void OnDetachingView()
        {
        }

        /// <summary>
        /// Called after AddControl has recorded the child.
        /// </summary>
        protected virtual void OnControlAdded(Control control)
        {
        }

        /// <summary>
        /// Called after AddControlView or InsertControlView has attached the child's view.
        /// </summary>
        protected virtual void OnControlViewAdded(Control control)
        {
        }

        /// <summary>
        /// Replaces the errors for one property rather than appending to them. For example,
        /// ("Amount", ["Required"]) stores one error and HasErrors becomes true; a later ("Amount",
        /// []) removes the key, so HasErrors becomes false if no other property has errors.
        /// ErrorsChanged is raised in both cases.
        /// </summary>
        protected void OnValidationError(string propertyName, string[] errors)
        {
            if (this.errors == null)
            {
                this.errors = new Dictionary<string, List<string>>();
            }

            List<string> errorsForProperty;

            if (!this.errors.TryGetValue(propertyName, out errorsForProperty))
            {
                this.errors[propertyName] = errorsForProperty = new List<string>();
            }

            errorsForProperty.Clear();
            errorsForProperty.AddRange(errors);

            if (errorsForProperty.Count == 0)
            {
                this.errors.Remove(propertyName);
            }

            if (ErrorsChanged != null)
            {
                ErrorsChanged(this, new DataErrorsChangedEventArgs(propertyName));
            }
        }
    }
}

/*
 * Wraps a native MBBillShardTableViewCellV2 so that its action button and image-text settings can
 * be set directly or driven by data bindings. Each styled value is stored only on the native view.
 * A getter reads the value back from View, and a setter writes it there and raises a property
 * change only when the value differs. Each matching ...Binding property owns one binding object.
 * That binding targets this cell, with a target path naming the paired value property, so the
 * binding writes through the same setter. OnDisposed releases every binding by assigning null
 * through these setters.
 */
namespace Dorladex.Controls.Specialized
{
    /// <summary>
    /// Represents the table view cell of billshard.
    /// </summary>
    internal class BillShardTableViewCellV2 : DynamicTableViewCell
    {
        #region Private variables

        /// <summary>
        /// Each field holds the binding currently owned by its ...Binding property. It is null when
        /// no binding is set, and the binding is disposed when it is replaced or when the cell is
        /// disposed.
        /// </summary>
        private Data.BindingBase actionColorBinding;
        private Data.BindingBase actionPressColorBinding;
        private Data.BindingBase actionImageBinding;
        private Data.BindingBase actionTextBinding;
        private Data.BindingBase actionTextFontBinding;
        private Data.BindingBase isActionOutlinedBinding;
        private Data.BindingBase isActionVisibleBinding;
        private Data.BindingBase imageTextBinding;
        private Data.BindingBase imageTextColorBinding;
        private Data.BindingBase imageTextPressColorBinding;
        /// <summary>
        /// This field is typed Data.Binding rather than Data.BindingBase like the fields above, so
        /// ImageTextFontBinding accepts only Data.Binding instances.
        /// </summary>
        private Data.Binding imageTextFontBinding;

        #endregion // Private variables

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="BillShardTableViewCellV2"/> class.
        /// </summary>
        public BillShardTableViewCellV2()
            : base(new MBBillShardTableViewCellV2())
        {
        }

        #endregion // Constructors

        #region Properties

        /// <summary>
        /// Gets a native view.
        /// </summary>
        /// <value>The native view.</value>
        public MBBillShardTableViewCellV2 View
        {
            // The cast holds because the constructor hands a new MBBillShardTableViewCellV2 to the
            // base class as the view.
            get { return (MBBillShardTableViewCellV2)base.View; }
        }

        /// <summary>
        /// The value lives only on the native view, with no field here. Setting a color that
        /// MBColor.Equals judges equal to the current one writes nothing and raises no ActionColor
        /// change, so a binding that pushes the same value again triggers no notification.
        /// </summary>
        public MBColor ActionColor
        {
            get { return View.ActionColor; }
            set
            {
                if (!MBColor.Equals(View.ActionColor, value))
                {
                    View.ActionColor = value;
                    // The compiler does not check this string, and it must match the property
                    // name, so a rename must update it too.
                    OnPropertyChanged("ActionColor");
                }
            }
        }

        /// <summary>
        /// Replacing a binding runs four steps in order: dispose the old one, store the new one,
        /// point it at this cell and the ActionColor path, then call UpdateTarget. For example,
        /// swapping binding A for B disposes A before B's first UpdateTarget. Assigning null
        /// disposes the held binding and attaches nothing.
        /// </summary>
        public Data.BindingBase ActionColorBinding
        {
            get { return actionColorBinding; }
            set
            {
                // Assigning the binding already held does nothing: no dispose, no UpdateTarget and
                // no notification.
                if (actionColorBinding != value)
                {
                    if (actionColorBinding != null)
                        actionColorBinding.Dispose();

                    actionColorBinding = value;

                    if (actionColorBinding != null)
                    {
                        actionColorBinding.Target = this;
                        // TargetPath is a plain string and must equal the name of the ActionColor
                        // property. Target and TargetPath are both set before UpdateTarget, so the
                        // call has a destination.
                        actionColorBinding.TargetPath = "ActionColor";
                        actionColorBinding.UpdateTarget();
                    }

                    // This is raised for null as well, so listeners also learn when the binding is
                    // removed.
                    OnPropertyChanged("ActionColorBinding");
                }
            }
        }

        /// <summary>
        /// Uses the same change check as ActionColor, applied to the native view's
        /// ActionPressColor.
        /// </summary>
        public MBColor ActionPressColor
        {
            get { return View.ActionPressColor; }
            set
            {
                if (!MBColor.Equals(View.ActionPressColor, value))
                {
                    View.ActionPressColor = value;
                    OnPropertyChanged("ActionPressColor");
                }
            }
        }

        /// <summary>
        /// Follows the same dispose, store, attach and UpdateTarget order as ActionColorBinding,
        /// targeting the ActionPressColor path.
        /// </summary>
        public Data.BindingBase ActionPressColorBinding
        {
            get { return actionPressColorBinding; }
            set
            {
                if (actionPressColorBinding != value)
                {
                    if (actionPressColorBinding != null)
                        actionPressColorBinding.Dispose();

                    actionPressColorBinding = value;

                    if (actionPressColorBinding != null)
                    {
                        actionPressColorBinding.Target = this;
                        actionPressColorBinding.TargetPath = "ActionPressColor";
                        actionPressColorBinding.UpdateTarget();
                    }

                    OnPropertyChanged("ActionPressColorBinding");
                }
            }
        }

        /// <summary>
        /// MBImage.Equals decides whether the image changed. An equal image leaves the view
        /// untouched and raises nothing.
        /// </summary>
        public MBImage ActionImage
        {
            get { return View.ActionImage; }
            set
            {
                if (!MBImage.Equals(View.ActionImage, value))
                {
                    View.ActionImage = value;
                    OnPropertyChanged("ActionImage");
                }
            }
        }

        public Data.BindingBase ActionImageBinding
        {
            get { return actionImageBinding; }
            set
            {
                if (actionImageBinding != value)
                {
                    if (actionImageBinding != null)
                        actionImageBinding.Dispose();

                    actionImageBinding = value;

                    if (actionImageBinding != null)
                    {
                        actionImageBinding.Target = this;
                        actionImageBinding.TargetPath = "ActionImage";
                        actionImageBinding.UpdateTarget();
                    }

                    OnPropertyChanged("ActionImageBinding");
                }
            }
        }

        /// <summary>
        /// String != compares by value in C#. If the view already holds "Pay", setting "Pay" again
        /// raises no ActionText change, while "Pay now" is written to the view and raises one.
        /// </summary>
        public string ActionText
        {
            get { return View.ActionText; }
            set
            {
                if (View.ActionText != value)
                {
                    View.ActionText = value;
                    OnPropertyChanged("ActionText");
                }
            }
        }

        public Data.BindingBase ActionTextBinding
        {
            get { return actionTextBinding; }
            set
            {
                if (actionTextBinding != value)
                {
                    if (actionTextBinding != null)
                        actionTextBinding.Dispose();

                    actionTextBinding = value;

                    if (actionTextBinding != null)
                    {
                        actionTextBinding.Target = this;
                        actionTextBinding.TargetPath = "ActionText";
                        actionTextBinding.UpdateTarget();
                    }

                    OnPropertyChanged("ActionTextBinding");
                }
            }
        }

        /// <summary>
        /// Uses the != operator of MBFont rather than an Equals helper, unlike the color and image
        /// properties.
        /// </summary>
        public MBFont ActionTextFont
        {
            get { return View.ActionTextFont; }
            set
            {
                if (View.ActionTextFont != value)
                {
                    View.ActionTextFont = value;
                    OnPropertyChanged("ActionTextFont");
                }
            }
        }

        public Data.BindingBase ActionTextFontBinding
        {
            get { return actionTextFontBinding; }
            set
            {
                if (actionTextFontBinding != value)
                {
                    if (actionTextFontBinding != null)
                        actionTextFontBinding.Dispose();

                    actionTextFontBinding = value;

                    if (actionTextFontBinding != null)
                    {
                        actionTextFontBinding.Target = this;
                        actionTextFontBinding.TargetPath = "ActionTextFont";
                        actionTextFontBinding.UpdateTarget();
                    }

                    OnPropertyChanged("ActionTextFontBinding");
                }
            }
        }

        /// <summary>
        /// Boolean flags forward to the native view the same way. Starting from false, setting true
        /// twice raises IsActionOutlined only for the first assignment.
        /// </summary>
        public bool IsActionOutlined
        {
            get { return View.IsActionOutlined; }
            set
            {
                if (View.IsActionOutlined != value)
                {
                    View.IsActionOutlined = value;
                    OnPropertyChanged("IsActionOutlined");
                }
            }
        }

        /// <summary>
        /// The path string "IsActionOutlined" must stay equal to the flag property's name for the
        /// binding to reach it.
        /// </summary>
        public Data.BindingBase IsActionOutlinedBinding
        {
            get { return isActionOutlinedBinding; }
            set
            {
                if (isActionOutlinedBinding != value)
                {
                    if (isActionOutlinedBinding != null)
                        isActionOutlinedBinding.Dispose();

                    isActionOutlinedBinding = value;

                    if (isActionOutlinedBinding != null)
                    {
                        isActionOutlinedBinding.Target = this;
                        isActionOutlinedBinding.TargetPath = "IsActionOutlined";
                        isActionOutlinedBinding.UpdateTarget();
                    }

                    OnPropertyChanged("IsActionOutlinedBinding");
                }
            }
        }

        /// <summary>
        /// Visibility of the action is held by the native view; this property only forwards the
        /// value and notifies.
        /// </summary>
        public bool IsActionVisible
        {
            get { return View.IsActionVisible; }
            set
            {
                if (View.IsActionVisible != value)
                {
                    View.IsActionVisible = value;
                    OnPropertyChanged("IsActionVisible");
                }
            }
        }

        public Data.BindingBase IsActionVisibleBinding
        {
            get { return isActionVisibleBinding; }
            set
            {
                if (isActionVisibleBinding != value)
                {
                    if (isActionVisibleBinding != null)
                        isActionVisibleBinding.Dispose();

                    isActionVisibleBinding = value;

                    if (isActionVisibleBinding != null)
                    {
                        isActionVisibleBinding.Target = this;
                        isActionVisibleBinding.TargetPath = "IsActionVisible";
                        isActionVisibleBinding.UpdateTarget();
                    }

                    OnPropertyChanged("IsActionVisibleBinding");
                }
            }
        }

        /// <summary>
        /// Uses the same value comparison as ActionText, applied to the native view's ImageText.
        /// </summary>
        public string ImageText
        {
            get { return View.ImageText; }
            set
            {
                if (View.ImageText != value)
                {
                    View.ImageText = value;
                    OnPropertyChanged("ImageText");
                }
            }
        }

        public Data.BindingBase ImageTextBinding
        {
            get { return imageTextBinding; }
            set
            {
                if (imageTextBinding != value)
                {
                    if (imageTextBinding != null)
                        imageTextBinding.Dispose();

                    imageTextBinding = value;

                    if (imageTextBinding != null)
                    {
                        imageTextBinding.Target = this;
                        imageTextBinding.TargetPath = "ImageText";
                        imageTextBinding.UpdateTarget();
                    }

                    OnPropertyChanged("ImageTextBinding");
                }
            }
        }

        /// <summary>
        /// Uses the same MBColor.Equals check as the action colors, so equal colors cause no write.
        /// </summary>
        public MBColor ImageTextColor
        {
            get { return View.ImageTextColor; }
            set
            {
                if (!MBColor.Equals(View.ImageTextColor, value))
                {
                    View.ImageTextColor = value;
                    OnPropertyChanged("ImageTextColor");
                }
            }
        }

        public Data.BindingBase ImageTextColorBinding
        {
            get { return imageTextColorBinding; }
            set
            {
                if (imageTextColorBinding != value)
                {
                    if (imageTextColorBinding != null)
                        imageTextColorBinding.Dispose();

                    imageTextColorBinding = value;

                    if (imageTextColorBinding != null)
                    {
                        imageTextColorBinding.Target = this;
                        imageTextColorBinding.TargetPath = "ImageTextColor";
                        imageTextColorBinding.UpdateTarget();
                    }

                    OnPropertyChanged("ImageTextColorBinding");
                }
            }
        }

        public MBColor ImageTextPressColor
        {
            get { return View.ImageTextPressColor; }
            set
            {
                if (!MBColor.Equals(View.ImageTextPressColor, value))
                {
                    View.ImageTextPressColor = value;
                    OnPropertyChanged("ImageTextPressColor");
                }
            }
        }

        public Data.BindingBase ImageTextPressColorBinding
        {
            get { return imageTextPressColorBinding; }
            set
            {
                if (imageTextPressColorBinding != value)
                {
                    if (imageTextPressColorBinding != null)
                        imageTextPressColorBinding.Dispose();

                    imageTextPressColorBinding = value;

                    if (imageTextPressColorBinding != null)
                    {
                        imageTextPressColorBinding.Target = this;
                        imageTextPressColorBinding.TargetPath = "ImageTextPressColor";
                        imageTextPressColorBinding.UpdateTarget();
                    }

                    OnPropertyChanged("ImageTextPressColorBinding");
                }
            }
        }

        /// <summary>
        /// Gets or sets the font of the image text of this cell.
        /// </summary>
        public MBFont ImageTextFont
        {
            get { return View.ImageTextFont; }
            set
            {
                if (View.ImageTextFont != value)
                {
                    View.ImageTextFont = value;
                    OnPropertyChanged("ImageTextFont");
                }
            }
        }

        /// <summary>
        /// Gets or sets a binding object to the image text font of this cell.
        /// </summary>
        /// <value>
        /// A binding object to the image text font of this cell, or null if no current binding object.
        /// </value>
        public Data.Binding ImageTextFontBinding
        {
            // The binding field is exposed as is; it is null until a binding is assigned.
            get { return imageTextFontBinding; }
            set
            {
                if (imageTextFontBinding != value)
                {
                    if (imageTextFontBinding != null)
                        imageTextFontBinding.Dispose();

                    imageTextFontBinding = value;

                    if (imageTextFontBinding != null)
                    {
                        imageTextFontBinding.Target = this;
                        imageTextFontBinding.TargetPath = "ImageTextFont";
                        imageTextFontBinding.UpdateTarget();
                    }

                    OnPropertyChanged("ImageTextFontBinding");
                }
            }
        }

        #endregion // Properties

        /// <summary>
        /// Assigning null through each binding property disposes any held binding and raises its
        /// ...Binding change. A property that is already null is skipped by the setter's check. All
        /// eleven bindings are cleared before base.OnDisposed runs.
        /// </summary>
        protected override void OnDisposed()
        {
            ActionColorBinding = null;
            ActionPressColorBinding = null;
            ActionImageBinding = null;
            ActionTextBinding = null;
            ActionTextFontBinding = null;
            IsActionOutlinedBinding = null;
            IsActionVisibleBinding = null;
            ImageTextBinding = null;
            ImageTextColorBinding = null;
            ImageTextFontBinding = null;
            ImageTextPressColorBinding = null;

            // Base teardown runs last, after this cell has released its bindings.
            base.OnDisposed();
        }
    }
}

/*
 * Builds an add-service form as a vertical stack of rows. The rows are a container of proof input
 * fields, a loading circle, a security hint button, the add button, a forgot-password link, switch
 * and remove links, and a terms label. Each public value has a companion ...Binding property that
 * attaches an external binding to this form under the property's name. The controls built in
 * InitializeTheme bind back to these properties by name, and assigning Proofs rebuilds the field
 * rows through CreateProofField. IsBranded swaps a set of private color properties between a white
 * palette and the regular palette. OnDisposed detaches every binding and tears down the proof
 * controls.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Dorladex.Data;
using Dorladex.Models;
using Dorladex.Resources;
using Dorladex.ViewModels.Billers;

namespace Dorladex.Controls.Specialized
{
	/// <summary>
	/// The form's rows are created once in the constructor, except the rows inside proofsContainer,
	/// which are replaced each time Proofs is assigned. ProofViewModel is the only model type the
	/// form reads directly. Every other value arrives through a property or its Binding companion.
	/// </summary>
	internal class AddServiceBrandedForm : VerticalGrid
    {
        #region Members

        /// <summary>
        /// Commands are only stored and announced here. The buttons built in InitializeTheme bind
        /// to these properties by name, and no code in this class calls Execute on them.
        /// </summary>
        private ICommand addCommand;
        private string addCommandText;
        /// <summary>
        /// Each Binding field is owned by the form. Its setter disposes the previous instance, and
        /// OnDisposed sets each one to null, which disposes the last one attached.
        /// </summary>
        private Binding addCommandTextBinding;
		private ICommand autoFillCommand;
        private ICommand forgetPasswordCommand;
        private string forgetPasswordText;
        private Binding forgetPasswordTextBinding;
        private ICommand securityCommand;
        /// <summary>
        /// The collection the current fields were built from. It is kept so the setter can remove
        /// the old fields before switching to another collection.
        /// </summary>
        private ObservableCollection<ProofViewModel> proofs;
        private Binding proofsBinding;
        
		/// <summary>
		/// One entry per visible proof field created by AddAllProofs, in tab order. Both lists are
		/// created together on first use and cleared together.
		/// </summary>
		private List<Control> proofControls;
		/// <summary>
		/// Auto-complete controls for username proofs. They are tracked separately because they are
		/// added to the form with AddControlView rather than to proofsContainer, and must be
		/// removed one by one with RemoveControl.
		/// </summary>
		private List<Control> proofAutoCompleteControls;
        /// <summary>
        /// Created in InitializeTheme before anything outside can set Proofs. AddAllProofs and
        /// RemoveAllProofs use it without a null check.
        /// </summary>
        private VerticalGrid proofsContainer;

        private string termsOfServiceDescription;
        private Binding termsOfServiceDescriptionBinding;

        /// <summary>
        /// Selects, at read time, between the two palette entries returned by each private color
        /// property in the Colors region.
        /// </summary>
        private bool isBranded;
        private Binding isBrandedBinding;

        /// <summary>
        /// Starts as Colors.Theme in InitializeTheme and becomes the normal background of the add
        /// button.
        /// </summary>
        private MBColor brandAccentColor;
        private Binding brandAccentColorBinding;

        private MBColor brandAccentDarkColor;
        private Binding brandAccentDarkColorBinding;

        /// <summary>
        /// While true, the inverted visibility binding on proofsContainer hides the proof fields
        /// and the progress circle shows in their place.
        /// </summary>
        private bool isProofsLoading;
        private Binding isProofsLoadingBinding;

        /// <summary>
        /// Set to true in InitializeTheme, so the secure-and-encrypted button shows until a caller
        /// or binding turns it off.
        /// </summary>
        private bool isSecurityVisible;
        private Binding isSecurityVisibleBinding;

        private bool isAddCommandProgressVisible;
        /// <summary>
        /// Typed as BindingBase rather than Binding. This one property therefore accepts any
        /// binding subtype that has Target, TargetPath, UpdateTarget and Dispose.
        /// </summary>
        private BindingBase isAddCommandProgressVisibleBinding;

        private bool isAddCommandEnabled;
        private Binding isAddCommandEnabledBinding;

        /// <summary>
        /// The switch and remove members drive the row of secondary text buttons built near the end
        /// of InitializeTheme.
        /// </summary>
        private ICommand switchCommand;
        private bool isSwitchVisible;
        private Binding isSwitchVisibleBinding;

        private ICommand removeCommand;
        private bool isRemoveVisible;
        private Binding isRemoveVisibleBinding;

        #endregion

        #region Constructor

        /// <summary>
        /// Building the whole layout here means every child control and its bindings to this form
        /// exist before any property is set from outside.
        /// </summary>
        public AddServiceBrandedForm()
        {
            InitializeTheme();
        }

	    #endregion

        #region Property AddCommand

        /// <summary>
        /// Setter pattern shared by every plain property below. The inequality check skips both the
        /// assignment and the notification when the same value, or for commands the same reference,
        /// is set again.
        /// </summary>
        public ICommand AddCommand
        {
            get { return addCommand; }
            set
            {
                if (addCommand != value)
                {
                    addCommand = value;
                    OnPropertyChanged("AddCommand");
                }
            }
        }

        #endregion

        #region Property AddCommandText

        public string AddCommandText
        {
            get { return addCommandText; }
            set
            {
                if (addCommandText != value)
                {
                    addCommandText = value;
                    OnPropertyChanged("AddCommandText");
                }
            }
        }

        /// <summary>
        /// Pattern shared by every ...Binding property. The old binding is disposed before it is
        /// replaced, and the new one is pointed at this form with TargetPath naming the sibling
        /// property. TargetPath is a plain string, so renaming AddCommandText requires updating it
        /// too. Assigning null only disposes: the last value delivered stays in AddCommandText.
        /// </summary>
        public Binding AddCommandTextBinding
        {
            get { return addCommandTextBinding; }
            set
            {
                if (addCommandTextBinding != value)
                {
                    // Disposing before overwriting keeps the form at one live binding per property
                    // at most.
                    if (addCommandTextBinding != null)
                        addCommandTextBinding.Dispose();

                    addCommandTextBinding = value;

                    if (addCommandTextBinding != null)
                    {
                        // Target and TargetPath are both set before UpdateTarget is called, so
                        // that call has a destination for the value.
                        addCommandTextBinding.Target = this;
                        addCommandTextBinding.TargetPath = "AddCommandText";
                        addCommandTextBinding.UpdateTarget();
                    }

                    OnPropertyChanged("AddCommandTextBinding");
                }
            }
        }

        #endregion

        #region Property IsAddCommandProgressVisible

        /// <summary>
        /// Bound to IsProgressVisible of the add button built in InitializeTheme.
        /// </summary>
        public bool IsAddCommandProgressVisible
        {
            get { return isAddCommandProgressVisible; }
            set
            {
                if (isAddCommandProgressVisible != value)
                {
                    isAddCommandProgressVisible = value;
                    OnPropertyChanged("IsAddCommandProgressVisible");
                }
            }
        }

        /// <summary>
        /// Drives IsAddCommandProgressVisible. OnDisposed sets it to null like the Binding-typed
        /// properties, which disposes whatever BindingBase was attached last.
        /// </summary>
        public BindingBase IsAddCommandProgressVisibleBinding
        {
            get { return isAddCommandProgressVisibleBinding; }
            set
            {
                if (isAddCommandProgressVisibleBinding != value)
                {
                    if (isAddCommandProgressVisibleBinding != null)
                        isAddCommandProgressVisibleBinding.Dispose();

                    isAddCommandProgressVisibleBinding = value;

                    if (isAddCommandProgressVisibleBinding != null)
                    {
                        isAddCommandProgressVisibleBinding.Target = this;
                        isAddCommandProgressVisibleBinding.TargetPath = "IsAddCommandProgressVisible";
                        isAddCommandProgressVisibleBinding.UpdateTarget();
                    }

                    OnPropertyChanged("IsAddCommandProgressVisibleBinding");
                }
            }
        }

        #endregion

        #region Property IsAddCommandEnabled

        /// <summary>
        /// Drives IsEnabled of the add button. Nothing in this class links it to
        /// IsAddCommandProgressVisible or to the state of the proofs.
        /// </summary>
        public bool IsAddCommandEnabled
        {
            get { return isAddCommandEnabled; }
            set
            {
                if (isAddCommandEnabled != value)
                {
                    isAddCommandEnabled = value;
                    OnPropertyChanged("IsAddCommandEnabled");
                }
            }
        }

        /// <summary>
        /// Feeds IsAddCommandEnabled. On replacement, the old binding is disposed before the new
        /// one pushes its first value.
        /// </summary>
        public Binding IsAddCommandEnabledBinding
        {
            get { return isAddCommandEnabledBinding; }
            set
            {
                if (isAddCommandEnabledBinding != value)
                {
                    if (isAddCommandEnabledBinding != null)
                        isAddCommandEnabledBinding.Dispose();

                    isAddCommandEnabledBinding = value;

                    if (isAddCommandEnabledBinding != null)
                    {
                        isAddCommandEnabledBinding.Target = this;
                        isAddCommandEnabledBinding.TargetPath = "IsAddCommandEnabled";
                        isAddCommandEnabledBinding.UpdateTarget();
                    }

                    OnPropertyChanged("IsAddCommandEnabledBinding");
                }
            }
        }

        #endregion

		#region Property AutoFillCommand

		/// <summary>
		/// Bound by name through AutoFillCommandBinding on each phone, email and plain text field
		/// built in CreateProofField. Password fields and choice or date buttons do not bind it.
		/// </summary>
		public ICommand AutoFillCommand
		{
			get { return autoFillCommand; }
			set
			{
				if (autoFillCommand != value)
				{
					autoFillCommand = value;
					OnPropertyChanged("AutoFillCommand");
				}
			}
		}

		#endregion

        #region Property ForgetPasswordCommand

        /// <summary>
        /// Command of the forgot-password text button. That button's visibility comes from
        /// ForgetPasswordText, not from this command.
        /// </summary>
        public ICommand ForgetPasswordCommand
        {
            get { return forgetPasswordCommand; }
            set
            {
                if (forgetPasswordCommand != value)
                {
                    forgetPasswordCommand = value;
                    OnPropertyChanged("ForgetPasswordCommand");
                }
            }
        }

        #endregion

        #region Property ForgetPasswordText

        /// <summary>
        /// Supplies both the forgot-password button's text and, through EmptyToHiddenConverter, the
        /// visibility of its whole container.
        /// </summary>
        public string ForgetPasswordText
        {
            get { return forgetPasswordText; }
            set
            {
                if (forgetPasswordText != value)
                {
                    forgetPasswordText = value;
                    OnPropertyChanged("ForgetPasswordText");
                }
            }
        }

        /// <summary>
        /// Feeds ForgetPasswordText, which also decides whether the forgot-password block and its
        /// 15-unit spacer are shown.
        /// </summary>
        public Binding ForgetPasswordTextBinding
        {
            get { return forgetPasswordTextBinding; }
            set
            {
                if (forgetPasswordTextBinding != value)
                {
                    if (forgetPasswordTextBinding != null)
                        forgetPasswordTextBinding.Dispose();

                    forgetPasswordTextBinding = value;

                    if (forgetPasswordTextBinding != null)
                    {
                        forgetPasswordTextBinding.Target = this;
                        forgetPasswordTextBinding.TargetPath = "ForgetPasswordText";
                        forgetPasswordTextBinding.UpdateTarget();
                    }

                    OnPropertyChanged("ForgetPasswordTextBinding");
                }
            }
        }

        #endregion

        #region Property SecurityCommand

        /// <summary>
        /// Command of the lock-icon text button below the proof fields.
        /// </summary>
        public ICommand SecurityCommand
        {
            get { return securityCommand; }
            set
            {
                if (securityCommand != value)
                {
                    securityCommand = value;
                    OnPropertyChanged("SecurityCommand");
                }
            }
        }

        #endregion

        #region Property IsSecurityVisible

        /// <summary>
        /// Shows or hides the lock-icon button only. The fixed 10-unit spacers above and below it
        /// are separate rows and stay in the layout either way.
        /// </summary>
        public bool IsSecurityVisible
        {
            get { return isSecurityVisible; }
            set
            {
                if (isSecurityVisible != value)
                {
                    isSecurityVisible = value;
                    OnPropertyChanged("IsSecurityVisible");
                }
            }
        }

        /// <summary>
        /// Feeds IsSecurityVisible through the same dispose-and-attach sequence.
        /// </summary>
        public Binding IsSecurityVisibleBinding
        {
            get { return isSecurityVisibleBinding; }
            set
            {
                if (isSecurityVisibleBinding != value)
                {
                    if (isSecurityVisibleBinding != null)
                        isSecurityVisibleBinding.Dispose();

                    isSecurityVisibleBinding = value;

                    if (isSecurityVisibleBinding != null)
                    {
                        isSecurityVisibleBinding.Target = this;
                        isSecurityVisibleBinding.TargetPath = "IsSecurityVisible";
                        isSecurityVisibleBinding.UpdateTarget();
                    }

                    OnPropertyChanged("IsSecurityVisibleBinding");
                }
            }
        }

        #endregion

        #region Property IsBranded

        /// <summary>
        /// Switches the proof fields, text buttons, loading circle and labels between the branded
        /// and regular palettes. BrandAccentColor and BrandAccentDarkColor are separate properties
        /// and do not follow this flag.
        /// </summary>
        public bool IsBranded
        {
            get { return isBranded; }
            set
            {
                if (isBranded != value)
                {
                    isBranded = value;

                    // Update properties
                    OnPropertyChanged("IsBranded");
                    // An empty property name is the usual signal that every property changed. It
                    // is needed because the color properties derive from IsBranded and have no
                    // setters or notifications of their own. Example: setting IsBranded to true
                    // lets every field's ProofBorderColor binding re-read and change from
                    // Colors.InputFieldBorder to Colors.White.
                    OnPropertyChanged("");
                }
            }
        }

        /// <summary>
        /// Feeds IsBranded. When UpdateTarget delivers a different value, it triggers the full
        /// refresh raised in the IsBranded setter.
        /// </summary>
        public Binding IsBrandedBinding
        {
            get { return isBrandedBinding; }
            set
            {
                if (isBrandedBinding != value)
                {
                    if (isBrandedBinding != null)
                        isBrandedBinding.Dispose();

                    isBrandedBinding = value;

                    if (isBrandedBinding != null)
                    {
                        isBrandedBinding.Target = this;
                        isBrandedBinding.TargetPath = "IsBranded";
                        isBrandedBinding.UpdateTarget();
                    }

                    OnPropertyChanged("IsBrandedBinding");
                }
            }
        }

        #endregion

        #region Property BrandAccentColor

        /// <summary>
        /// Compared with MBColor.Equals instead of !=, so setting an equal color raises no
        /// notification.
        /// </summary>
        public MBColor BrandAccentColor
        {
            get { return brandAccentColor; }
            set
            {
                if (!MBColor.Equals(brandAccentColor, value))
                {
                    brandAccentColor = value;
                    OnPropertyChanged("BrandAccentColor");
                }
            }
        }

        /// <summary>
        /// Feeds BrandAccentColor, the add button's normal background.
        /// </summary>
        public Binding BrandAccentColorBinding
        {
            get { return brandAccentColorBinding; }
            set
            {
                if (brandAccentColorBinding != value)
                {
                    if (brandAccentColorBinding != null)
                        brandAccentColorBinding.Dispose();

                    brandAccentColorBinding = value;

                    if (brandAccentColorBinding != null)
                    {
                        brandAccentColorBinding.Target = this;
                        brandAccentColorBinding.TargetPath = "BrandAccentColor";
                        brandAccentColorBinding.UpdateTarget();
                    }

                    OnPropertyChanged("BrandAccentColorBinding");
                }
            }
        }

        #endregion

        #region Property BrandAccentDarkColor

        /// <summary>
        /// Pressed background of the add button. InitializeTheme starts it at Colors.ThemeDark.
        /// </summary>
        public MBColor BrandAccentDarkColor
        {
            get { return brandAccentDarkColor; }
            set
            {
                if (!MBColor.Equals(brandAccentDarkColor, value))
                {
                    brandAccentDarkColor = value;
                    OnPropertyChanged("BrandAccentDarkColor");
                }
            }
        }

        /// <summary>
        /// Feeds BrandAccentDarkColor through the same dispose-and-attach sequence.
        /// </summary>
        public Binding BrandAccentDarkColorBinding
        {
            get { return brandAccentDarkColorBinding; }
            set
            {
                if (brandAccentDarkColorBinding != value)
                {
                    if (brandAccentDarkColorBinding != null)
                        brandAccentDarkColorBinding.Dispose();

                    brandAccentDarkColorBinding = value;

                    if (brandAccentDarkColorBinding != null)
                    {
                        brandAccentDarkColorBinding.Target = this;
                        brandAccentDarkColorBinding.TargetPath = "BrandAccentDarkColor";
                        brandAccentDarkColorBinding.UpdateTarget();
                    }

                    OnPropertyChanged("BrandAccentDarkColorBinding");
                }
            }
        }

        #endregion

        #region Property Proofs

        /// <summary>
        /// Rebuilds the field rows. The old fields are removed while proofs still refers to the old
        /// collection, then the new collection is stored and its visible items are turned into
        /// fields. Assigning the same instance does nothing, so a rebuild needs a different
        /// instance or null in between, and null only removes. If a reverse-code proof makes
        /// CreateProofField throw, the exception leaves this setter after proofs has already been
        /// replaced and any earlier fields were added.
        /// </summary>
        public ObservableCollection<ProofViewModel> Proofs
        {
            get { return proofs; }
            set
            {
                if (proofs != value)
                {
                    if (proofs != null)
                        RemoveAllProofs();

                    proofs = value;

                    if (proofs != null)
                        AddAllProofs();

                    OnPropertyChanged("Proofs");
                }
            }
        }

        /// <summary>
        /// Feeds Proofs. A new collection arriving through this binding rebuilds the fields through
        /// the Proofs setter.
        /// </summary>
        public Binding ProofsBinding
        {
            get { return proofsBinding; }
            set
            {
                if (proofsBinding != value)
                {
                    if (proofsBinding != null)
                        proofsBinding.Dispose();

                    proofsBinding = value;

                    if (proofsBinding != null)
                    {
                        proofsBinding.Target = this;
                        proofsBinding.TargetPath = "Proofs";
                        proofsBinding.UpdateTarget();
                    }

                    OnPropertyChanged("ProofsBinding");
                }
            }
        }

        #endregion

        #region Property TermsOfServiceDescription

        /// <summary>
        /// Text of the centered, word-wrapped label at the bottom of the form.
        /// </summary>
        public string TermsOfServiceDescription
        {
            get { return termsOfServiceDescription; }
            set
            {
                if (termsOfServiceDescription != value)
                {
                    termsOfServiceDescription = value;
                    OnPropertyChanged("TermsOfServiceDescription");
                }
            }
        }

        /// <summary>
        /// Feeds TermsOfServiceDescription.
        /// </summary>
        public Binding TermsOfServiceDescriptionBinding
        {
            get { return termsOfServiceDescriptionBinding; }
            set
            {
                if (termsOfServiceDescriptionBinding != value)
                {
                    if (termsOfServiceDescriptionBinding != null)
                        termsOfServiceDescriptionBinding.Dispose();

                    termsOfServiceDescriptionBinding = value;

                    if (termsOfServiceDescriptionBinding != null)
                    {
                        termsOfServiceDescriptionBinding.Target = this;
                        termsOfServiceDescriptionBinding.TargetPath = "TermsOfServiceDescription";
                        termsOfServiceDescriptionBinding.UpdateTarget();
                    }

                    OnPropertyChanged("TermsOfServiceDescriptionBinding");
                }
            }
        }

        #endregion

        #region Property IsProofsLoading

        /// <summary>
        /// True shows the progress circle and hides proofsContainer, and false does the reverse.
        /// This comes from two opposite bindings made in InitializeTheme.
        /// </summary>
        public bool IsProofsLoading
        {
            get { return isProofsLoading; }
            set
            {
                if (isProofsLoading != value)
                {
                    isProofsLoading = value;
                    OnPropertyChanged("IsProofsLoading");
                }
            }
        }

        /// <summary>
        /// Feeds IsProofsLoading.
        /// </summary>
        public Binding IsProofsLoadingBinding
        {
            get { return isProofsLoadingBinding; }
            set
            {
                if (isProofsLoadingBinding != value)
                {
                    if (isProofsLoadingBinding != null)
                        isProofsLoadingBinding.Dispose();

                    isProofsLoadingBinding = value;

                    if (isProofsLoadingBinding != null)
                    {
                        isProofsLoadingBinding.Target = this;
                        isProofsLoadingBinding.TargetPath = "IsProofsLoading";
                        isProofsLoadingBinding.UpdateTarget();
                    }

                    OnPropertyChanged("IsProofsLoadingBinding");
                }
            }
        }

        #endregion

        #region Property SwitchCommand

        /// <summary>
        /// Bound to the switch text button. That button has no visibility binding of its own, so it
        /// shows whenever its wrapper row does.
        /// </summary>
        public ICommand SwitchCommand
        {
            get { return switchCommand; }
            set
            {
                if (switchCommand != value)
                {
                    switchCommand = value;
                    OnPropertyChanged("SwitchCommand");
                }
            }
        }

        #endregion

        #region Property IsSwitchVisible

        /// <summary>
        /// Controls the visibility of the whole secondary row, including the or label, the remove
        /// button and the row's 15-unit top spacer.
        /// </summary>
        public bool IsSwitchVisible
        {
            get { return isSwitchVisible; }
            set
            {
                if (isSwitchVisible != value)
                {
                    isSwitchVisible = value;
                    OnPropertyChanged("IsSwitchVisible");
                }
            }
        }

        /// <summary>
        /// Feeds IsSwitchVisible.
        /// </summary>
        public Binding IsSwitchVisibleBinding
        {
            get { return isSwitchVisibleBinding; }
            set
            {
                if (isSwitchVisibleBinding != value)
                {
                    if (isSwitchVisibleBinding != null)
                        isSwitchVisibleBinding.Dispose();

                    isSwitchVisibleBinding = value;

                    if (isSwitchVisibleBinding != null)
                    {
                        isSwitchVisibleBinding.Target = this;
                        isSwitchVisibleBinding.TargetPath = "IsSwitchVisible";
                        isSwitchVisibleBinding.UpdateTarget();
                    }

                    OnPropertyChanged("IsSwitchVisibleBinding");
                }
            }
        }

        #endregion

        #region Property RemoveCommand

        /// <summary>
        /// Command of the remove text button in the secondary row.
        /// </summary>
        public ICommand RemoveCommand
        {
            get { return removeCommand; }
            set
            {
                if (removeCommand != value)
                {
                    removeCommand = value;
                    OnPropertyChanged("RemoveCommand");
                }
            }
        }

        #endregion

        #region Property IsRemoveVisible

        /// <summary>
        /// Shows the or label and the remove button together, but only while IsSwitchVisible also
        /// shows their wrapper.
        /// </summary>
        public bool IsRemoveVisible
        {
            get { return isRemoveVisible; }
            set
            {
                if (isRemoveVisible != value)
                {
                    isRemoveVisible = value;
                    OnPropertyChanged("IsRemoveVisible");
                }
            }
        }

        /// <summary>
        /// Feeds IsRemoveVisible.
        /// </summary>
        public Binding IsRemoveVisibleBinding
        {
            get { return isRemoveVisibleBinding; }
            set
            {
                if (isRemoveVisibleBinding != value)
                {
                    if (isRemoveVisibleBinding != null)
                        isRemoveVisibleBinding.Dispose();

                    isRemoveVisibleBinding = value;

                    if (isRemoveVisibleBinding != null)
                    {
                        isRemoveVisibleBinding.Target = this;
                        isRemoveVisibleBinding.TargetPath = "IsRemoveVisible";
                        isRemoveVisibleBinding.UpdateTarget();
                    }

                    OnPropertyChanged("IsRemoveVisibleBinding");
                }
            }
        }

        #endregion

        #region Colors

        // Buttons
        private MBColor ButtonTextColor
        {
            // Each color property below picks one of two palette entries from IsBranded when it is
            // read, and nothing is cached. The form binds to them by name from InitializeTheme and
            // CreateProofField even though they are private.
            get { return IsBranded ? Colors.WhiteText : Colors.Theme; }
        }

        private MBColor ButtonTextPressColor
        {
            // Pressed text and icon color of the text buttons. When branded it is a transparent
            // white rather than the theme's dark color.
            get { return IsBranded ? Colors.WhiteTransparentText : Colors.ThemeDark; }
        }

        // Placeholder Text
        private MBColor PlaceholderTextColor
        {
            // Placeholder colors for proof fields. When branded, both the normal and the focused
            // state use WhiteText.
            get { return IsBranded ? Colors.WhiteText : Colors.InputFieldPlaceholder; }
        }

        private MBColor PlaceholderTextFocusColor
        {
            get { return IsBranded ? Colors.WhiteText : Colors.InputFieldFocusPlaceholder; }
        }

        // Proof Field
        private MBColor ProofActionColor
        {
            // Clear-action colors of proof input fields. When branded, the normal state is
            // WhiteText and the pressed state is a transparent white.
            get { return IsBranded ? Colors.WhiteText : Colors.InputFieldClear; }
        }

        private MBColor ProofActionPressColor
        {
            get { return IsBranded ? Colors.WhiteTransparentText : Colors.InputFieldClearPress; }
        }

        private MBColor ProofBackgroundColor
        {
            // Background of choice and date buttons. The input fields instead set BackgroundColor
            // to Colors.Transparent directly and do not bind this.
            get { return IsBranded ? Colors.Transparent : Colors.InputFieldBackground; }
        }

        private MBColor ProofBackgroundPressColor
        {
            // Pressed background of choice and date buttons.
            get { return IsBranded ? Colors.WhiteTransparentText : Colors.ButtonFormPressBackground; }
        }

        private MBColor ProofBorderColor
        {
            get { return IsBranded ? Colors.White : Colors.InputFieldBorder; }
        }

        private MBColor ProofBorderFocusColor
        {
            // Focused bottom border: white when branded, the theme color otherwise.
            get { return IsBranded ? Colors.White : Colors.Theme; }
        }

        private MBColor ProofCaretColor
        {
            get { return IsBranded ? Colors.WhiteText : Colors.Theme; }
        }

        private MBColor ProofErrorActionColor
        {
            get { return IsBranded ? Colors.WhiteText : Colors.InputFieldClearError; }
        }

        private MBColor ProofErrorActionPressColor
        {
            // When branded, the pressed error action keeps the same WhiteText as the normal one,
            // unlike the non-branded pair.
            get { return IsBranded ? Colors.WhiteText : Colors.InputFieldClearErrorPress; }
        }

        private MBColor ProofErrorBackgroundColor
        {
            // The branded error background is white passed through Transparent(0.25f). The pressed
            // version below uses 0.4f instead.
            get { return IsBranded ? Colors.White.Transparent(0.25f) : Colors.InputFieldErrorBackground; }
        }

        private MBColor ProofErrorBackgroundPressColor
        {
            get { return IsBranded ? Colors.White.Transparent(0.4f) : Colors.ButtonFormErrorPressBackground; }
        }

        private MBColor ProofErrorBorderColor
        {
            get { return IsBranded ? Colors.White : Colors.InputFieldErrorBorder; }
        }

        private MBColor ProofErrorTextColor
        {
            get { return IsBranded ? Colors.WhiteText : Colors.ErrorText; }
        }

        private MBColor ProofSeparatorColor
        {
            get { return IsBranded ? Colors.White : Colors.Theme; }
        }

        private MBColor ProofLoadingEndColor
        {
            // The two gradient ends of the progress circle shown while proofs load.
            get { return IsBranded ? Colors.ProgressCircleWhiteEnd : Colors.ProgressCircleGrayEnd; }
        }

        private MBColor ProofLoadingStartColor
        {
            get { return IsBranded ? Colors.ProgressCircleWhiteStart : Colors.ProgressCircleGrayStart; }
        }

        private MBColor ProofSuggestionBackground
        {
            // Overlay color of the username auto-complete suggestions, bound in CreateProofField.
            get { return IsBranded ? Colors.White : Colors.InputFieldInOverlayBackground; }
        }

        // Text
        private MBColor TextColor
        {
            // Main text color for field values and for the adorners and pressed text of the choice
            // and date buttons.
            get { return IsBranded ? Colors.WhiteText : Colors.BlackText; }
        }

        private MBColor TextHintColor
        {
            // Color of the terms label. When not branded it is BlackText, the same as TextColor.
            get { return IsBranded ? Colors.WhiteTransparentText : Colors.BlackText; }
        }
        #endregion

        #region Overrides

        /// <summary>
        /// Setting each Binding property to null goes through its setter, which disposes the
        /// attached binding before base disposal runs.
        /// </summary>
        protected override void OnDisposed()
        {
            AddCommandTextBinding = null;
            BrandAccentColorBinding = null;
            BrandAccentDarkColorBinding = null;
            ForgetPasswordTextBinding = null;
            IsAddCommandEnabledBinding = null;
            IsAddCommandProgressVisibleBinding = null;
            IsBrandedBinding = null;
            IsProofsLoadingBinding = null;
            IsSecurityVisibleBinding = null;
            IsRemoveVisibleBinding = null;
            IsSwitchVisibleBinding = null;
            TermsOfServiceDescriptionBinding = null;

            // This must run while proofControls and proofAutoCompleteControls are still set.
            // RemoveAllProofs does nothing when proofControls is null, so the auto-complete views
            // would otherwise stay attached.
            Proofs = null;
            // The Proofs binding is disposed only after the fields built from it have been
            // removed.
            ProofsBinding = null;
            
            // The lists are emptied and dropped. A second call finds them null and skips this
            // step.
            if (proofControls != null)
            {
                proofControls.Clear();
                proofControls = null;
            }

	        if (proofAutoCompleteControls != null)
	        {
		        proofAutoCompleteControls.Clear();
				proofAutoCompleteControls = null;
	        }

            // Base disposal runs last, after this class has released what it owns.
            base.OnDisposed();
        }

        #endregion

        #region Proofs

        /// <summary>
        /// Creates one field per visible proof, in collection order, and appends each one to
        /// proofsContainer as an auto-sized row.
        /// </summary>
        private void AddAllProofs()
        {
            // Both lists are created together, which RemoveAllProofs relies on when it walks
            // proofAutoCompleteControls.
            if (proofControls == null)
            {
                proofControls = new List<Control>();
                proofAutoCompleteControls = new List<Control>();
            }

            // Add separators and all fields
            int tabIndex = 0;
            // isLast compares each proof with the collection's final item by reference. With three
            // visible proofs, only the third is passed true, so it alone gets the Done return key.
            foreach (ProofViewModel proof in proofs)
            {
                // Hidden proofs get no field and use up no tab index. For A visible, B hidden and
                // C visible, A gets TabIndex 0 and C gets 1.
                if (!proof.IsVisible)
                    continue;

                // Add proof field
                Control proofField = CreateProofField(tabIndex++, proof, proofs[proofs.Count - 1] == proof);
                proofControls.Add(proofField);

                // Add to container
                proofsContainer.Add(MBGridSizing.Auto, proofField);
            }
        }

        /// <summary>
        /// Reverses AddAllProofs: auto-complete views are removed from the form, both lists are
        /// emptied, and every row is dropped from proofsContainer. If no field was ever created,
        /// the whole block is skipped.
        /// </summary>
        private void RemoveAllProofs()
        {
            if (proofControls != null && proofControls.Count > 0)
            {
				// Auto-complete views live outside proofsContainer, so the RemoveAll below would
				// not reach them.
				foreach (var control in proofAutoCompleteControls)
				{
					RemoveControl(control);
				}

                // Clear controls
                proofControls.Clear();
				proofAutoCompleteControls.Clear();

                // Remove from container
                proofsContainer.RemoveAll();
            }
        }

        /// <summary>
        /// Chooses a control from the proof's kind flags, checked in this order: username or text,
        /// password, reverse code, choice, date. A proof matching none of them returns null. Proof
        /// data such as value, description and max length binds to proof, while every color binds
        /// to this form's private color properties, so the IsBranded refresh repaints all fields at
        /// once.
        /// </summary>
        private Control CreateProofField(int index, ProofViewModel proof, bool isLast)
        {
            // Check based on proof type
            if (proof.IsUsername || proof.IsText)
            {
                // Determine field type
                FormInputField proofField = null;
                // Traits decides the input subclass. Phone and Email get dedicated field types,
                // and anything else gets a plain field whose keyboard type follows Traits through
                // ProofTraitsToKeyboardTypeConverter.
                if (proof.Traits == ProofTraits.Phone)
                {
                    proofField = new FormPhoneNumberInputField();
                }
                else if (proof.Traits == ProofTraits.Email)
                {
                    proofField = new FormEmailAddressInputField();
                }
                else
                {
                    // Auto-capitalization and auto-correction are turned off for plain fields
                    // only. They are not set on the Phone and Email fields here.
                    proofField = new FormInputField
                                     {
                                         IsAutoCapitalizationDisabled = true,
                                         IsAutoCorrectionDisabled = true,
                                         IsSensitive = true,
                                         KeyboardTypeBinding = new Binding(proof, "Traits", new ProofTraitsToKeyboardTypeConverter())
                                     };
                }

                // Add auto-complete
                if (proof.IsUsername)
                {
                    // Only username proofs get an auto-complete. Its items come from
                    // proof.SuggestedItems and a choice runs proof.ChooseSuggestionCommand.
                    FormInputFieldAutoComplete proofAutoComplete = new FormInputFieldAutoComplete
                                                                       {
                                                                           ChooseSuggestioncommand = proof.ChooseSuggestionCommand,
                                                                           ItemsBinding = new Binding(proof, "SuggestedItems"),
                                                                           OverlayColorBinding = new Binding(this, "ProofSuggestionBackground")
                                                                       };

	                // The control is recorded in proofAutoCompleteControls and added to the form
	                // itself, so RemoveAllProofs can later take it out with RemoveControl.
	                proofAutoCompleteControls.Add(proofAutoComplete);
					AddControlView(proofAutoComplete);

                    // The field keeps a reference to its auto-complete through this property.
                    proofField.AutoCompleteControl = proofAutoComplete;
                }

                // The settings from here on apply to phone, email and plain fields alike, after
                // the field type has been chosen.
                proofField.AutoFillCommandBinding = new Binding(this, "AutoFillCommand");
                proofField.BackgroundColor = Colors.Transparent;
                proofField.BorderColorBinding = new Binding(this, "ProofBorderColor");
                proofField.BorderFocusColorBinding = new Binding(this, "ProofBorderFocusColor");
                proofField.BorderStyle = MBFormBorderStyle.Bottom;
                proofField.CaretColorBinding = new Binding(this, "ProofCaretColor");
                proofField.DefaultActionColorBinding = new Binding(this, "ProofActionColor");
                proofField.DefaultActionPressColorBinding = new Binding(this, "ProofActionPressColor");
                // Errors show both a background and a border indicator, colored by the ProofError
                // properties.
                proofField.ErrorAppearence = MBFormInputFieldErrorAppearence.BackgroundIndicator | MBFormInputFieldErrorAppearence.BorderIndicator;
                proofField.ErrorActionColorBinding = new Binding(this, "ProofErrorActionColor");
                proofField.ErrorActionPressColorBinding = new Binding(this, "ProofErrorActionPressColor");
                proofField.ErrorBackgroundColorBinding = new Binding(this, "ProofErrorBackgroundColor");
                proofField.ErrorBorderColorBinding = new Binding(this, "ProofErrorBorderColor");
                proofField.ErrorTextColorBinding = new Binding(this, "ProofErrorTextColor");
                proofField.Font = Fonts.FontNormal;
                // Whether auto-fill is available comes from each proof, while the command comes
                // from the form's AutoFillCommand.
                proofField.IsAutoFillEnabledBinding = new Binding(proof, "IsAutoFillEnabled");
                proofField.MaxLengthBinding = new Binding(proof, "MaxLength");
                proofField.Padding = new MBThickness(18f, 5f, 15f, 5f);
                proofField.PlaceholderTextBinding = new Binding(proof, "Description");
                proofField.PlaceholderTextColorBinding = new Binding(this, "PlaceholderTextColor");
                proofField.PlaceholderTextFocusColorBinding = new Binding(this, "PlaceholderTextFocusColor");
                proofField.PlaceholderTextFlow = MBTextFlow.WordWrap;
                proofField.PlaceholderTextMaxLines = -1;
                proofField.ReturnKeyType = isLast ? MBReturnKeyType.Done : MBReturnKeyType.Next;
                proofField.TabIndex = index;
                // TwoWay, so typed text is written back into proof.Value, while changes to Value
                // from the model still reach the field.
                proofField.TextBinding = new Binding(proof, "Value", BindingMode.TwoWay);
                proofField.TextColorBinding = new Binding(this, "TextColor");
                
                // Return proof field
                return proofField;
            }
            else if (proof.IsPassword)
            {
                // Password fields share the text-field styling but set IsPassword. They get no
                // auto-fill binding and no auto-complete.
                FormInputField passwordField = new FormInputField
                                                   {
                                                       BackgroundColor = Colors.Transparent,
                                                       BorderColorBinding = new Binding(this, "ProofBorderColor"),
                                                       BorderFocusColorBinding = new Binding(this, "ProofBorderFocusColor"),
                                                       BorderStyle = MBFormBorderStyle.Bottom,
                                                       CaretColorBinding = new Binding(this, "ProofCaretColor"),
                                                       DefaultActionColorBinding = new Binding(this, "ProofActionColor"),
                                                       DefaultActionPressColorBinding = new Binding(this, "ProofActionPressColor"),
                                                       ErrorAppearence = MBFormInputFieldErrorAppearence.BackgroundIndicator | MBFormInputFieldErrorAppearence.BorderIndicator,
                                                       ErrorActionColorBinding = new Binding(this, "ProofErrorActionColor"),
                                                       ErrorActionPressColorBinding = new Binding(this, "ProofErrorActionPressColor"),
                                                       ErrorBackgroundColorBinding = new Binding(this, "ProofErrorBackgroundColor"),
                                                       ErrorBorderColorBinding = new Binding(this, "ProofErrorBorderColor"),
                                                       ErrorTextColorBinding = new Binding(this, "ProofErrorTextColor"),
                                                       Font = Fonts.FontNormal,
                                                       IsAutoCorrectionDisabled = true,
                                                       IsAutoCapitalizationDisabled = true,
                                                       IsPassword = true,
                                                       IsSensitive = true,
                                                       MaxLengthBinding = new Binding(proof, "MaxLength"),
                                                       Padding = new MBThickness(18f, 5f, 15f, 5f),
                                                       PlaceholderTextBinding = new Binding(proof, "Description"),
                                                       PlaceholderTextColorBinding = new Binding(this, "PlaceholderTextColor"),
                                                       PlaceholderTextFocusColorBinding = new Binding(this, "PlaceholderTextFocusColor"),
                                                       PlaceholderTextFlow = MBTextFlow.WordWrap,
                                                       PlaceholderTextMaxLines = -1,
                                                       ReturnKeyType = isLast ? MBReturnKeyType.Done : MBReturnKeyType.Next,
                                                       TabIndex = index,
                                                       TextBinding = new Binding(proof, "Value", BindingMode.TwoWay),
                                                       TextColorBinding = new Binding(this, "TextColor")
                                                   };

                // Return password field
                return passwordField;
            }
            else if (proof.IsReverseCode)
            {
                // Reverse-code proofs throw here. The exception leaves through AddAllProofs and
                // the Proofs setter, so such a proof has to be absent or not visible when the
                // collection is assigned.
                throw new NotSupportedException("Reverse ID code not supported.");
            }
            else if (proof.IsChoice)
            {
                // Choice proofs become buttons rather than inputs, and pressing one runs
                // proof.ChooseChoiceCommand. The text binding passes no mode, unlike the TwoWay
                // input fields. Buttons set no TabIndex or ReturnKeyType, so index and isLast go
                // unused for them.
                FormButton choiceButton = new FormButton
                                              {
                                                  AdornerColorBinding = new Binding(this, "TextColor"),
                                                  AdornerPressColorBinding = new Binding(this, "TextColor"),
                                                  BackgroundColorBinding = new Binding(this, "ProofBackgroundColor"),
                                                  BackgroundPressColorBinding = new Binding(this, "ProofBackgroundPressColor"),
                                                  BorderColorBinding = new Binding(this, "ProofBorderColor"),
                                                  BorderFocusColorBinding = new Binding(this, "ProofBorderFocusColor"),
                                                  BorderStyle = MBFormBorderStyle.Bottom,
                                                  Command = proof.ChooseChoiceCommand,
                                                  ErrorAppearence = MBFormButtonErrorAppearence.BackgroundIndicator | MBFormButtonErrorAppearence.BorderIndicator,
                                                  ErrorBackgroundColorBinding = new Binding(this, "ProofErrorBackgroundColor"),
                                                  ErrorBackgroundPressColorBinding = new Binding(this, "ProofErrorBackgroundPressColor"),
                                                  ErrorBorderColorBinding = new Binding(this, "ProofErrorBorderColor"),
                                                  ErrorTextColorBinding = new Binding(this, "ProofErrorTextColor"),
                                                  Font = Fonts.FontNormal,
                                                  IsSensitive = true,
                                                  IsValidationEnabled = true,
                                                  Padding = new MBThickness(18f, 5f, 15f, 0f),
                                                  PlaceholderTextBinding = new Binding(proof, "Description"),
                                                  PlaceholderTextColorBinding = new Binding(this, "PlaceholderTextColor"),
                                                  PlaceholderTextFlow = MBTextFlow.WordWrap,
                                                  PlaceholderTextMaxLines = -1,
                                                  TextBinding = new Binding(proof, "Value"),
                                                  TextColorBinding = new Binding(this, "TextColor"),
                                                  TextPressColorBinding = new Binding(this, "TextColor"),
                                              };

                // Return choice button
                return choiceButton;
            }
            else if (proof.IsDate)
            {
                // Same button setup as the choice case, with proof.ChooseDateCommand as the
                // command.
                FormButton dateButton = new FormButton
                                            {
                                                AdornerColorBinding = new Binding(this, "TextColor"),
                                                AdornerPressColorBinding = new Binding(this, "TextColor"),
                                                BackgroundColorBinding = new Binding(this, "ProofBackgroundColor"),
                                                BackgroundPressColorBinding = new Binding(this, "ProofBackgroundPressColor"),
                                                BorderColorBinding = new Binding(this, "ProofBorderColor"),
                                                BorderFocusColorBinding = new Binding(this, "ProofBorderFocusColor"),
                                                BorderStyle = MBFormBorderStyle.Bottom,
                                                Command = proof.ChooseDateCommand,
                                                ErrorAppearence = MBFormButtonErrorAppearence.BackgroundIndicator | MBFormButtonErrorAppearence.BorderIndicator,
                                                ErrorBackgroundColorBinding = new Binding(this, "ProofErrorBackgroundColor"),
                                                ErrorBackgroundPressColorBinding = new Binding(this, "ProofErrorBackgroundPressColor"),
                                                ErrorBorderColorBinding = new Binding(this, "ProofErrorBorderColor"),
                                                ErrorTextColorBinding = new Binding(this, "ProofErrorTextColor"),
                                                Font = Fonts.FontNormal,
                                                IsSensitive = true,
                                                IsValidationEnabled = true,
                                                Padding = new MBThickness(18f, 5f, 15f, 0f),
                                                PlaceholderTextBinding = new Binding(proof, "Description"),
                                                PlaceholderTextColorBinding = new Binding(this, "PlaceholderTextColor"),
                                                PlaceholderTextFlow = MBTextFlow.WordWrap,
                                                PlaceholderTextMaxLines = -1,
                                                TextBinding = new Binding(proof, "Value"),
                                                TextColorBinding = new Binding(this, "TextColor"),
                                                TextPressColorBinding = new Binding(this, "TextColor"),
                                            };

                // Return date button
                return dateButton;
            }

            // Return nothing
            return null;
        }

        #endregion

        #region Theme

        /// <summary>
        /// Builds every row once, top to bottom: proof container, loading circle, spacer, security
        /// button, spacer, add button, forgot-password block, secondary row, spacer, terms label.
        /// The controls bind to this form's properties by name, so they follow later property
        /// changes without this method running again.
        /// </summary>
        private void InitializeTheme()
        {
            // Top padding
            Padding = new MBThickness(0f, 20f, 0f, 20f);

            // Setup brand
            brandAccentColor = Colors.Theme;
            // Defaults are written to the fields directly, raising no notification, before any
            // child control or binding exists.
            brandAccentDarkColor = Colors.ThemeDark;

            // Setup security
            isSecurityVisible = true;

            // Proofs
            proofsContainer = new FormGrid
                                  {
                                      IsVisibleBinding = new Binding(this, "IsProofsLoading", new InvertBooleanConverter())
                                  };
            // proofsContainer exists from this point, so AddAllProofs can append rows to it. It
            // hides while IsProofsLoading is true.
            Add(MBGridSizing.Auto, proofsContainer);

            // Proofs loading
            Add(MBGridSizing.Auto,
                MBGridAlignment.Center,
                new MBThickness(30f, 0f, 35f, 0f),
                new ProgressCircle
                    {
                        ColorEndBinding = new Binding(this, "ProofLoadingEndColor"),
                        ColorStartBinding = new Binding(this, "ProofLoadingStartColor"),
                        IsVisibleBinding = new Binding(this, "IsProofsLoading"),
                        SquareSize = MBMetrics.Scale(45f)
                    });

            // Space
            Add(MBGridSizing.Fixed, 10f);

            // Security
            Add(MBGridSizing.Auto,
                MBGridAlignment.Center,
                new MBThickness(0f, 0f, 15f, 0f),
                new TextButton
                    {
                        CommandBinding = new Binding(this, "SecurityCommand"),
                        Font = Fonts.FontSmall,
                        Image = new MBImage("Images/lock_small"),
                        ImageColorBinding = new Binding(this, "ButtonTextColor"),
                        ImagePressColorBinding = new Binding(this, "ButtonTextPressColor"),
                        ImagePadding = new MBThickness(0, 0, 0, 4),
                        IsVisibleBinding = new Binding(this, "IsSecurityVisible"),
                        Text = Strings.SecureAndEncrypted,
                        TextColorBinding = new Binding(this, "ButtonTextColor"),
                        TextPressColorBinding = new Binding(this, "ButtonTextPressColor")
                    });

            // Space
            Add(MBGridSizing.Fixed, 10f);

            // Add service button
            Add(MBGridSizing.Fixed,
                45f,
                new Button(MBButtonStyle.Theme)
                    {
                        BackgroundColorBinding = new Binding(this, "BrandAccentColor"),
                        BackgroundPressColorBinding = new Binding(this, "BrandAccentDarkColor"),
                        CommandBinding = new Binding(this, "AddCommand"),
                        TextFont = Fonts.FontNormalNarrowBold,
                        IsEnabledBinding = new Binding(this, "IsAddCommandEnabled"),
                        IsProgressVisibleBinding = new Binding(this, "IsAddCommandProgressVisible"),
                        TextBinding = new Binding(this, "AddCommandText")
                    });

            // Forget password 
            VerticalGrid forgetPasswordContainer = new VerticalGrid
                                                    {
                                                        IsVisibleBinding = new Binding(this, "ForgetPasswordText", new EmptyToHiddenConverter())
                                                    };

            // Forget password padding            
            forgetPasswordContainer.Add(MBGridSizing.Fixed, 15f);

            // Forgot your password button
            forgetPasswordContainer.Add(MBGridSizing.Auto,
                                        MBGridAlignment.Center,
                                        new TextButton
                                        {
                                            CommandBinding = new Binding(this, "ForgetPasswordCommand"),
                                            Font = Fonts.FontSmallBold,
                                            TextBinding = new Binding(this, "ForgetPasswordText"),
                                            TextColorBinding = new Binding(this, "ButtonTextColor"),
                                            TextPressColorBinding = new Binding(this, "ButtonTextPressColor")
                                        });

            //add forget password container
            Add(MBGridSizing.Auto, forgetPasswordContainer);

            // Secondary buttons
            HorizontalGrid secondaryContainer = new HorizontalGrid();

            // Switch button
            secondaryContainer.Add(MBGridSizing.Auto,
                                   new TextButton
                                       {
                                           CommandBinding = new Binding(this, "SwitchCommand"),
                                           Font = Fonts.FontSmallBold,
                                           Text = Strings.AddServiceAddReminder,
                                           TextColorBinding = new Binding(this, "ButtonTextColor"),
                                           TextPressColorBinding = new Binding(this, "ButtonTextPressColor")
                                       });

            // Or
            secondaryContainer.Add(MBGridSizing.Auto,
                                   new Label
                                       {
                                           Font = Fonts.FontSmall,
                                           IsVisibleBinding = new Binding(this, "IsRemoveVisible"),                                           
                                           Padding = new MBThickness(0, 8, 0, 8),
                                           Text = Strings.Or
                                       });

            // Remove button
            secondaryContainer.Add(MBGridSizing.Auto,
                                   new TextButton
                                       {
                                           CommandBinding = new Binding(this, "RemoveCommand"),
                                           Font = Fonts.FontSmallBold,
                                           IsVisibleBinding = new Binding(this, "IsRemoveVisible"),
                                           Text = Strings.CommandDeleteService,
                                           TextColorBinding = new Binding(this, "ButtonTextColor"),
                                           TextPressColorBinding = new Binding(this, "ButtonTextPressColor")
                                       });

            // Space
            VerticalGrid secondaryWrap = new VerticalGrid
                                             {
                                                 IsVisibleBinding = new Binding(this, "IsSwitchVisible")
                                             };
            // The wrapper carries the visibility of the whole secondary row, so this 15-unit
            // spacer hides with it. The fixed spacers added directly to the form do not.
            secondaryWrap.Add(MBGridSizing.Fixed, 15f);

            // Add secondary buttons to secondary wrap
            secondaryWrap.Add(MBGridSizing.Auto, MBGridAlignment.Center, secondaryContainer);
            // Added after the forgot-password block and before the last spacer and the terms
            // label.
            Add(MBGridSizing.Auto, secondaryWrap);

            // Space
            Add(MBGridSizing.Fixed, 15f);
            
            // Terms of service
            Add(MBGridSizing.Auto,
                new Label
                    {
                        Font = Fonts.FontExtraExtraSmall,
                        TextAlignment = MBTextAlignment.Center,
                        TextBinding = new Binding(this, "TermsOfServiceDescription"),
                        TextColorBinding = new Binding(this, "TextHintColor"),
                        TextFlow = MBTextFlow.WordWrap
                    });
        }

        #endregion
    }
}

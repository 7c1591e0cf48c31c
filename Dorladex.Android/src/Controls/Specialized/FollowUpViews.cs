/*
 * Provides the panels shown inside a follow-up overlay, each built around a FollowUpViewModel. The
 * abstract base holds the model and re-exposes its fields as FollowUp-prefixed properties that
 * return defaults when no model is set. It also relays the model's change events under those
 * prefixed names, so the bindings in each layout refresh. The static factory picks a subclass from
 * the model's Type, and each subclass constructor lays out its grid once, binding labels and
 * buttons to the base properties by name. Buttons reach the model through base helpers that
 * execute its commands, while the Completed and Pending panels are driven by their own settable
 * text and images.
 */
using System;
using System.ComponentModel;
using MarkdownSharp;
using Dorladex.Data;
using Dorladex.Models;
using Dorladex.ViewModels;
using Dorladex.ViewModels.Billers;

namespace Dorladex.Controls.Specialized
{
	#region Follow-Ups

	/// <summary>
	/// Base for every follow-up panel, wrapping an MBFollowUpContent view. Each shown subclass
	/// builds its whole layout in its constructor, and the factory assigns FollowUp only
	/// afterwards. Every binding is therefore first evaluated against a null model, which is why
	/// each getter below falls back to null, 0, false or ProfileFields.None.
	/// </summary>
	abstract class FollowUpContent : Control<MBFollowUpContent>
	{
		/// <summary>
		/// The current model, replaced only through the FollowUp setter, so the PropertyChanged
		/// subscription stays on whichever instance is stored here.
		/// </summary>
		FollowUpViewModel _followUp;

		protected FollowUpContent() : base(new MBFollowUpContent())
		{
		}

		public FollowUpViewModel FollowUp
		{
			get
			{
				return _followUp;
			}

			set
			{
				// Assigning the same instance is ignored, so the handler is never added twice. The
				// old handler is removed before the field changes; otherwise the previous model
				// would keep raising into this control.
				if (_followUp != value)
				{
					if (_followUp != null) _followUp.PropertyChanged -= OnFollowUpPropertyChanged;
					_followUp = value;
					if (_followUp != null) _followUp.PropertyChanged += OnFollowUpPropertyChanged;
					OnPropertyChanged("FollowUp");
					// None of the derived FollowUp* getters raises anything of its own when the
					// whole model is swapped. This empty-named notification, raised after the
					// FollowUp one, is the only signal they get in that case.
					OnPropertyChanged("");
				}
			}
		}

		/// <summary>
		/// Has no backing field: reads and writes go straight to the underlying view's padding, and
		/// a write always raises Padding, even when the value is unchanged.
		/// </summary>
		public MBThickness Padding
		{
			get
			{
				return View.Padding;
			}
			set
			{
				View.Padding = value;
				OnPropertyChanged("Padding");
			}
		}

		protected Logo FollowUpLogo
		{
			get
			{
				// Each read-only wrapper from here on forwards one model field and yields null
				// when no model is set. Its change notification comes from
				// OnFollowUpPropertyChanged, which maps a model property X to FollowUpX.
				return _followUp?.Logo;
			}
		}

		protected string FollowUpLogoId
		{
			get
			{
				return _followUp?.LogoId;
			}
		}

		protected string FollowUpTitle
		{
			get
			{
				return _followUp?.Title;
			}
		}

		protected string FollowUpMessage
		{
			get
			{
				return _followUp?.Message;
			}
		}

		protected string FollowUpMarkdown
		{
			get
			{
				// Nothing is cached: every read builds a new MarkdownSharp converter and
				// transforms whatever Message holds at that moment.
				Markdown markdown = new Markdown();
				return markdown.Transform(_followUp?.Message);
			}
		}

		protected string FollowUpSecondaryMessage
		{
			get
			{
				return _followUp?.SecondaryMessage;
			}
		}

		protected string FollowUpCancelText
		{
			get
			{
				return _followUp?.CancelText;
			}
		}

		protected string FollowUpConfirmText
		{
			get
			{
				return _followUp?.ConfirmText;
			}
		}

		protected string FollowUpActionText
		{
			get
			{
				return _followUp?.ActionText;
			}
		}

		protected int FollowUpInputMaxLength
		{
			get
			{
				// Numeric and flag wrappers cannot return null, so a missing model reads as 0 here
				// and as false for FollowUpCanSubmit.
				if (_followUp == null) return 0;
				return _followUp.InputMaxLength;
			}
		}

		protected string FollowUpInputPlaceholderText
		{
			get
			{
				return _followUp?.InputPlaceholderText;
			}
		}

		protected string FollowUpInputText
		{
			get
			{
				return _followUp?.InputText;
			}
			set
			{
				// Writes go into the model only when one is set and the value differs, so only
				// real changes raise FollowUpInputText. If the model then raises its own InputText
				// change, the relay raises FollowUpInputText a second time. The profile name,
				// birth year and social security number setters below follow the same pattern.
				if ((_followUp != null) && (_followUp.InputText != value))
				{
					_followUp.InputText = value;
					OnPropertyChanged("FollowUpInputText");
				}
			}
		}

		protected string FollowUpSelectedAccountTitle
		{
			get
			{
				return _followUp?.SelectedAccountTitle;
			}
		}

		protected string FollowUpSelectedAccountDetails
		{
			get
			{
				return _followUp?.SelectedAccountDetails;
			}
		}

		protected bool FollowUpCanSubmit
		{
			get
			{
				if (_followUp == null) return false;
				return _followUp.CanSubmit;
			}
		}

		protected ProfileFields FollowUpProfileFields
		{
			get
			{
				// Without a model this yields ProfileFields.None rather than the enum's default
				// value.
				if (_followUp != null)
				{
					return _followUp.ProfileFields;
				}
				return ProfileFields.None;
			}
		}

		protected string FollowUpProfileName
		{
			get
			{
				return _followUp?.ProfileName;
			}
			set
			{
				if ((_followUp != null) && (_followUp.ProfileName != value))
				{
					_followUp.ProfileName = value;
					OnPropertyChanged("FollowUpProfileName");
				}
			}
		}

		protected string FollowUpProfileFirstName
		{
			get
			{
				return _followUp?.ProfileFirstName;
			}
			set
			{
				if ((_followUp != null) && (_followUp.ProfileFirstName != value))
				{
					_followUp.ProfileFirstName = value;
					OnPropertyChanged("FollowUpProfileFirstName");
				}
			}
		}

		protected string FollowUpProfileLastName
		{
			get
			{
				return _followUp?.ProfileLastName;
			}
			set
			{
				if ((_followUp != null) && (_followUp.ProfileLastName != value))
				{
					_followUp.ProfileLastName = value;
					OnPropertyChanged("FollowUpProfileLastName");
				}
			}
		}

		protected int FollowUpProfileNameMaxLength
		{
			get
			{
				if (_followUp != null)
				{
					return _followUp.ProfileNameMaxLength;
				}
				return 0;
			}
		}

		protected int FollowUpProfileBirthYear
		{
			get
			{
				if (_followUp != null)
				{
					return _followUp.ProfileBirthYear;
				}
				return 0;
			}
			set
			{
				// Compares as int, so writing the stored year again raises nothing, and without a
				// model a write is dropped while reads keep returning 0.
				if ((_followUp != null) && (_followUp.ProfileBirthYear != value))
				{
					_followUp.ProfileBirthYear = value;
					OnPropertyChanged("FollowUpProfileBirthYear");
				}
			}
		}

		protected string FollowUpProfileSocialSecurityNumber
		{
			get
			{
				return _followUp?.ProfileSocialSecurityNumber;
			}
			set
			{
				if ((_followUp != null) && (_followUp.ProfileSocialSecurityNumber != value))
				{
					_followUp.ProfileSocialSecurityNumber = value;
					OnPropertyChanged("FollowUpProfileSocialSecurityNumber");
				}
			}
		}

		protected int FollowUpProfileSocialSecurityNumberMaxLength
		{
			get
			{
				if (_followUp != null)
				{
					return _followUp.ProfileSocialSecurityNumberMaxLength;
				}
				return 0;
			}
		}

		protected System.Collections.ObjectModel.ObservableCollection<RecordViewModel> FollowUpRecords
		{
			get
			{
				// Each read copies the model's Records into a new ObservableCollection. Changes to
				// the returned collection never reach the model, and later changes to the model's
				// list appear only when this property is read again. Without a model an empty
				// collection is returned, never null.
				if (_followUp != null)
				{
					return new System.Collections.ObjectModel.ObservableCollection<RecordViewModel>(_followUp.Records);
				}
				return new System.Collections.ObjectModel.ObservableCollection<RecordViewModel>();
			}
		}

		/// <summary>
		/// Builds the panel matching the model's Type and binds the model to it. Error, Message and Rebar
		/// share one panel; any other type, including Completed and Pending, for which panels exist
		/// below, throws NotSupportedException. The model must not be null, because its Type is
		/// read before any check.
		/// </summary>
		public static FollowUpContent CreateContentFromFollowUp(FollowUpViewModel followUp)
		{
			// Stays null only until a case assigns it. The default case throws instead of falling
			// through, so the assignment after the switch never sees a null panel.
			FollowUpContent followUpContent = null;
			switch (followUp.Type)
			{
				case FollowUpType.Confirmation:
					{
						followUpContent = new FollowUpContentConfirmation();
						break;
					}
				case FollowUpType.Dismiss:
					{
						followUpContent = new FollowUpContentDismiss();
						break;
					}
				case FollowUpType.Error:
				case FollowUpType.Message:
				case FollowUpType.Rebar:
					{
						followUpContent = new FollowUpContentMessage();
						break;
					}
				case FollowUpType.NumericInput:
					{
						followUpContent = new FollowUpContentNumericInput();
						break;
					}
				case FollowUpType.Input:
					{
						followUpContent = new FollowUpContentInput();
						break;
					}
				case FollowUpType.PrismPlus:
					{
						followUpContent = new FollowUpContentPrismPlus();
						break;
					}
				case FollowUpType.SearchResults:
					{
						followUpContent = new FollowUpContentSearchResults();
						break;
					}
				case FollowUpType.HelpTopic:
					{
						followUpContent = new FollowUpContentHelpTopic();
						break;
					}
				case FollowUpType.Profile:
					{
						followUpContent = new FollowUpContentProfile();
						break;
					}
				default:
					{
						throw new NotSupportedException("followUp.Type");
					}
			}
			// Binding the model last means the setter's FollowUp and empty-named notifications are
			// what push real values into the bindings that the constructor created.
			followUpContent.FollowUp = followUp;
			return followUpContent;
		}

		/// <summary>
		/// Each of these helpers executes one command from the current model and does nothing if
		/// the model or that command is null. CanExecute is not consulted here, so any guard has to
		/// live inside the command itself.
		/// </summary>
		protected void Confirm()
		{
			_followUp?.ConfirmCommand?.Execute(null);
		}

		protected void Cancel()
		{
			_followUp?.CancelCommand?.Execute(null);
		}

		protected void TextAction()
		{
			_followUp?.TextActionCommand?.Execute(null);
		}

		protected void ChooseAccount()
		{
			_followUp?.ChooseAccountCommand?.Execute(null);
		}

		/// <summary>
		/// Passes the chosen record as the command parameter; HelpTopicNavigate likewise passes its
		/// path string unchanged.
		/// </summary>
		protected void ChooseSearchResult(RecordViewModel record)
		{
			_followUp?.ChooseSearchResultCommand?.Execute(record);
		}

		protected void HelpTopicNavigate(string path)
		{
			_followUp?.HelpTopicNavigateCommand?.Execute(path);
		}

		protected override void OnDisposed()
		{
			// Detaches from the model before base teardown, so the model's event list no longer
			// references this control once it is disposed.
			if (_followUp != null) _followUp.PropertyChanged -= OnFollowUpPropertyChanged;
			base.OnDisposed();
		}

		private void OnFollowUpPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Relays a model change under a prefixed name; for example, a model raising Title
			// produces FollowUpTitle, which is the name the layout bindings watch. Names with no
			// matching wrapper are relayed as well.
			OnPropertyChanged("FollowUp" + e.PropertyName);
		}
	}

	/// <summary>
	/// Panel for a finished operation, filled through its own public properties rather than the
	/// model. Each row's visibility is bound, through a converter, to the same property that row
	/// displays.
	/// </summary>
	class FollowUpContentCompleted : FollowUpContent
	{
		string _operationCompletedTooltip;
		MBImage _operationCompletedImage;
		MBImage _operationCompletedLogo;
		string _operationCompletedText;
		string _operationCompletedTitle;

		public FollowUpContentCompleted()
		{
			InitializeTheme();
		}

		public string OperationCompletedTooltip
		{
			get
			{
				return _operationCompletedTooltip;
			}
			set
			{
				if (_operationCompletedTooltip != value)
				{
					_operationCompletedTooltip = value;
					OnPropertyChanged("OperationCompletedTooltip");
				}
			}
		}

		public MBImage OperationCompletedImage
		{
			get
			{
				return _operationCompletedImage;
			}
			set
			{
				if (!MBImage.Equals(_operationCompletedImage, value))
				{
					_operationCompletedImage = value;
					OnPropertyChanged("OperationCompletedImage");
				}
			}
		}

		public MBImage OperationCompletedLogo
		{
			get
			{
				return _operationCompletedLogo;
			}
			set
			{
				if (!MBImage.Equals(_operationCompletedLogo, value))
				{
					// Replacing the logo disposes the previous one. An image assigned here
					// therefore belongs to this control from then on and must not also be shown by
					// another view.
					if (_operationCompletedLogo != null) _operationCompletedLogo.Dispose();
					_operationCompletedLogo = value;
					OnPropertyChanged("OperationCompletedLogo");
				}
			}
		}

		public string OperationCompletedText
		{
			get
			{
				return _operationCompletedText;
			}
			set
			{
				if (_operationCompletedText != value)
				{
					_operationCompletedText = value;
					OnPropertyChanged("OperationCompletedText");
				}
			}
		}

		public string OperationCompletedTitle
		{
			get
			{
				return _operationCompletedTitle;
			}
			set
			{
				if (_operationCompletedTitle != value)
				{
					_operationCompletedTitle = value;
					OnPropertyChanged("OperationCompletedTitle");
				}
			}
		}

		protected override void OnDisposed()
		{
			// Releases the image still held at teardown and clears the field before base disposal
			// runs.
			if (_operationCompletedImage != null)
			{
				_operationCompletedImage.Dispose(); _operationCompletedImage = null;
			}
			base.OnDisposed();
		}


		void InitializeTheme()
		{
			VerticalGrid vertical = new VerticalGrid();
			// Five rows, top to bottom: a theme-tinted image, the logo drawn with a completion
			// overlay, a title wrapped to at most two lines, body text, and a gray tooltip. The
			// MBThickness values set the spacing around each row.
			vertical.Add(MBGridSizing.Auto, MBGridAlignment.Center, new MBThickness(0, 0, 15, 0), new ImageView { ImageBinding = new Binding(this, "OperationCompletedImage"), ImageColor = Colors.Theme, IsVisibleBinding = new Binding(this, "OperationCompletedImage", new NullToBooleanConverter()) });
			vertical.Add(MBGridSizing.Auto, MBGridAlignment.Center, new MBThickness(0, 0, 15, 0), new ImageView { IsVisibleBinding = new Binding(this, "OperationCompletedLogo", new NullToBooleanConverter()), ImageBinding = new Binding(this, "OperationCompletedLogo"), Overlay = new MBImage("Images/chiclet_completed") });
			vertical.Add(MBGridSizing.Auto, MBGridAlignment.Stretch, new MBThickness(0, 0, 10, 0), new Label { Font = Fonts.FontMediumNarrowBold, IsVisibleBinding = new Binding(this, "OperationCompletedTitle", new EmptyToHiddenConverter()), TextAlignment = MBTextAlignment.Center, TextBinding = new Binding(this, "OperationCompletedTitle"), TextFlow = MBTextFlow.WordWrapAndTruncateLastLine, TextWrappingMaximumLines = 2 });
			vertical.Add(MBGridSizing.Auto, MBGridAlignment.Stretch, new MBThickness(0, 0, 25, 0), new Label { Font = Fonts.FontSmall, IsVisibleBinding = new Binding(this, "OperationCompletedText", new EmptyToHiddenConverter()), TextAlignment = MBTextAlignment.Center, TextBinding = new Binding(this, "OperationCompletedText") });
			vertical.Add(MBGridSizing.Auto, MBGridAlignment.Stretch, new Label { Font = Fonts.FontExtraExtraSmall, IsVisibleBinding = new Binding(this, "OperationCompletedTooltip", new EmptyToHiddenConverter()), TextAlignment = MBTextAlignment.Center, TextBinding = new Binding(this, "OperationCompletedTooltip"), TextColor = Colors.GrayText });
			AddControlView(vertical);
		}
	}

	class FollowUpContentConfirmation : FollowUpContent
	{
		public FollowUpContentConfirmation()
		{
			InitializeTheme();
		}

		void InitializeTheme()
		{
			// Title, a fixed 25 gap, the message, an optional gray secondary message, another 25
			// gap, then a button row 35 high. The message label formats the raw FollowUpMessage as
			// Markdown itself rather than reading FollowUpMarkdown.
			VerticalGrid vertical = new VerticalGrid();
			vertical.Add(MBGridSizing.Auto, new Label { Font = Fonts.FontMediumLargeNarrowBold, TextAlignment = MBTextAlignment.Center, TextBinding = new Binding(this, "FollowUpTitle"), TextFlow = MBTextFlow.Truncate });
			vertical.Add(MBGridSizing.Fixed, 25);
			vertical.Add(MBGridSizing.Auto, new Label { Font = Fonts.FontSmall, TextAlignment = MBTextAlignment.Center, TextBinding = new Binding(this, "FollowUpMessage"), TextFlow = MBTextFlow.WordWrap, TextFormat = MBTextFormat.Markdown });
			vertical.Add(MBGridSizing.Auto, MBGridAlignment.Stretch, new MBThickness(20, 0, 0, 0), new Label { Font = Fonts.FontExtraExtraSmall, IsVisibleBinding = new Binding(this, "FollowUpSecondaryMessage", new EmptyToHiddenConverter()), TextAlignment = MBTextAlignment.Center, TextBinding = new Binding(this, "FollowUpSecondaryMessage"), TextColor = Colors.GrayText, TextFlow = MBTextFlow.WordWrap });
			vertical.Add(MBGridSizing.Fixed, 25);
			// Confirm and cancel both use Star weight 1, so they take equal shares of the width
			// left beside the fixed 20 gap. Confirm uses the theme style and cancel uses gray.
			HorizontalGrid horizontal = new HorizontalGrid();
			horizontal.Add(MBGridSizing.Star, 1, new Button(MBButtonStyle.Theme) { Command = new Command(Confirm), Sound = null, TextFont = Fonts.FontMediumNarrowBold, Padding = new MBThickness(15, 0, 15, 0), TextBinding = new Binding(this, "FollowUpConfirmText") });
			horizontal.Add(MBGridSizing.Fixed, 20);
			horizontal.Add(MBGridSizing.Star, 1, new Button(MBButtonStyle.Gray) { Command = new Command(Cancel), Sound = null, TextFont = Fonts.FontMediumNarrowBold, Padding = new MBThickness(15, 0, 15, 0), TextBinding = new Binding(this, "FollowUpCancelText") });
			vertical.Add(MBGridSizing.Fixed, MBGridAlignment.Center, 35, horizontal);
			AddControlView(vertical);
		}
	}

	class FollowUpContentDismiss : FollowUpContent
	{
		public FollowUpContentDismiss()
		{
			InitializeTheme();
		}

		void InitializeTheme()
		{
			VerticalGrid vertical = new VerticalGrid();
			// The logo row is always visible, whatever the model supplies; only the title row has
			// a visibility binding, and the message row is always laid out.
			vertical.Add(MBGridSizing.Auto, MBGridAlignment.Center, new LogoProgress { IsVisible = true, LogoBinding = new Binding(this, "FollowUpLogo", new LogoToImageConverter()) });
			vertical.Add(MBGridSizing.Fixed, 15);
			vertical.Add(MBGridSizing.Auto, MBGridAlignment.Center, new MBThickness(0, 0, 10, 0), new Label { Font = Fonts.FontMediumNarrowBold, IsVisibleBinding = new Binding(this, "FollowUpTitle", new EmptyToHiddenConverter()), TextAlignment = MBTextAlignment.Center, TextBinding = new Binding(this, "FollowUpTitle"), TextFlow = MBTextFlow.WordWrapAndTruncateLastLine, TextWrappingMaximumLines = 2 });
			vertical.Add(MBGridSizing.Auto, new Label { Font = Fonts.FontSmall, TextAlignment = MBTextAlignment.Center, TextBinding = new Binding(this, "FollowUpMessage"), TextFlow = MBTextFlow.WordWrap });
			vertical.Add(MBGridSizing.Fixed, 25);
			// A text-style button runs Confirm. It sits above a security footer whose stage and
			// text are fixed here rather than taken from the model.
			vertical.Add(MBGridSizing.Auto, MBGridAlignment.Center, new TextButton { Command = new Command(Confirm), Font = Fonts.FontSmallBold, TextBinding = new Binding(this, "FollowUpConfirmText") });
			vertical.Add(MBGridSizing.Fixed, 35);
			vertical.Add(MBGridSizing.Auto, MBGridAlignment.Center, new SecureFollowUpOverlayFooter { Stage = 2, Text = Resources.Strings.SecurityFetching });
			AddControlView(vertical);
		}
	}

	class FollowUpContentMessage : FollowUpContent
	{
		public FollowUpContentMessage()
		{
			InitializeTheme();
		}

		void InitializeTheme()
		{
			VerticalGrid vertical = new VerticalGrid();
			// The image shows FollowUpLogo, but its visibility is bound to FollowUpLogoId. The two
			// are therefore refreshed by separate relayed notifications.
			vertical.Add(MBGridSizing.Auto, MBGridAlignment.Center, new MBThickness(0, 0, 20, 0), new ImageView { ImageBinding = new Binding(this, "FollowUpLogo", new LogoToImageConverter()), IsVisibleBinding = new Binding(this, "FollowUpLogoId", new NullToBooleanConverter()) });
			vertical.Add(MBGridSizing.Auto, new Label { Font = Fonts.FontMediumLargeNarrowBold, TextAlignment = MBTextAlignment.Center, TextBinding = new Binding(this, "FollowUpTitle"), TextFlow = MBTextFlow.Truncate });
			vertical.Add(MBGridSizing.Fixed, 35);
			vertical.Add(MBGridSizing.Auto, new Label { Font = Fonts.FontSmall, TextAlignment = MBTextAlignment.Center, TextBinding = new Binding(this, "FollowUpMessage"), TextFlow = MBTextFlow.WordWrap });
			vertical.Add(MBGridSizing.Fixed, 35);
			// The single confirm button sits in a fixed row 35 high, with a minimum width of
			// MBMetrics.Scale(135f).
			vertical.Add(MBGridSizing.Fixed, MBGridAlignment.Center, 35, new Button(MBButtonStyle.Theme) { Command = new Command(Confirm), Sound = null, TextFont = Fonts.FontMediumLargeNarrowBold, MinWidth = MBMetrics.Scale(135f), Padding = new MBThickness(15, 25, 15, 25), TextBinding = new Binding(this, "FollowUpConfirmText") });
			AddControlView(vertical);
		}
	}

	/// <summary>
	/// Panel for an operation still in progress, driven entirely by its own settable properties;
	/// nothing in its layout reads the FollowUp model.
	/// </summary>
	class FollowUpContentPending : FollowUpContent
	{
		bool _isOperationPendingProgressVisible;
		MBImage _operationPendingLogo;
		string _operationPendingText;
		string _operationPendingTitle;

		public FollowUpContentPending()
		{
			InitializeTheme();
		}

		public bool IsOperationPendingProgressVisible
		{
			get
			{
				return _isOperationPendingProgressVisible;
			}
			set
			{
				if (_isOperationPendingProgressVisible != value)
				{
					_isOperationPendingProgressVisible = value;
					OnPropertyChanged("IsOperationPendingProgressVisible");
				}
			}
		}

		public MBImage OperationPendingLogo
		{
			get
			{
				return _operationPendingLogo;
			}
			set
			{
				if (!MBImage.Equals(_operationPendingLogo, value))
				{
					// As in the completed panel, replacing the pending logo disposes the previous
					// one, so this control owns the logo assigned to it.
					if (_operationPendingLogo != null) _operationPendingLogo.Dispose();
					_operationPendingLogo = value;
					OnPropertyChanged("OperationPendingLogo");
				}
			}
		}

		public string OperationPendingText
		{
			get
			{
				return _operationPendingText;
			}
			set
			{
				if (_operationPendingText != value)
				{
					_operationPendingText = value;
					OnPropertyChanged("OperationPendingText");
				}
			}
		}

		public string OperationPendingTitle
		{
			get
			{
				return _operationPendingTitle;
			}
			set
			{
				if (_operationPendingTitle != value)
				{
					_operationPendingTitle = value;
					OnPropertyChanged("OperationPendingTitle");
				}
			}
		}

		void InitializeTheme()
		{
			// Set through the field rather than the property, because no binding exists yet. The
			// progress circle binding created next reads true, so the spinner starts visible
			// without any notification.
			_isOperationPendingProgressVisible = true;
			VerticalGrid vertical = new VerticalGrid();
			// Rows: a progress circle of scaled size 40, a logo progress view bound to
			// OperationPendingLogo, a title wrapped to at most two lines, and body text in black.
			vertical.Add(MBGridSizing.Auto, MBGridAlignment.Center, new MBThickness(0, 0, 15, 0), new ProgressCircle { IsVisibleBinding = new Binding(this, "IsOperationPendingProgressVisible"), SquareSize = MBMetrics.Scale(40f) });
			vertical.Add(MBGridSizing.Auto, MBGridAlignment.Center, new MBThickness(0, 0, 15, 0), new LogoProgress { IsVisibleBinding = new Binding(this, "OperationPendingLogo", new NullToBooleanConverter()), LogoBinding = new Binding(this, "OperationPendingLogo") });
			vertical.Add(MBGridSizing.Auto, MBGridAlignment.Stretch, new MBThickness(0, 0, 10, 0), new Label { Font = Fonts.FontMediumNarrowBold, IsVisibleBinding = new Binding(this, "OperationPendingTitle", new EmptyToHiddenConverter()), TextAlignment = MBTextAlignment.Center, TextBinding = new Binding(this, "OperationPendingTitle"), TextFlow = MBTextFlow.WordWrapAndTruncateLastLine, TextWrappingMaximumLines = 2 });
			vertical.Add(MBGridSizing.Auto, MBGridAlignment.Center, new Label { Font = Fonts.FontSmall, IsVisibleBinding = new Binding(this, "OperationPendingText", new EmptyToHiddenConverter()), TextAlignment = MBTextAlignment.Center, TextBinding = new Binding(this, "OperationPendingText"), TextColor = Colors.BlackText });
			AddControlView(vertical);
		}
	}

	class FollowUpContentPrismPlus : FollowUpContent
	{
		public FollowUpContentPrismPlus()
		{
			InitializeTheme();
		}

		void InitializeTheme()
		{
			// Goes through the base Padding property, so the view's padding is written before any
			// row is added.
			Padding = new MBThickness(30, 0, 30, 0);
			VerticalGrid vertical = new VerticalGrid();
			vertical.Add(MBGridSizing.Auto, new Label { Font = Fonts.FontMediumLargeNarrowBold, TextAlignment = MBTextAlignment.Center, TextBinding = new Binding(this, "FollowUpTitle") });
			vertical.Add(MBGridSizing.Fixed, 25);
			vertical.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView { Image = new MBImage("Images/upsell_plus") });
			vertical.Add(MBGridSizing.Fixed, 25);
			vertical.Add(MBGridSizing.Auto, new Label { Font = Fonts.FontSmall, TextAlignment = MBTextAlignment.Center, TextBinding = new Binding(this, "FollowUpMessage"), TextFlow = MBTextFlow.WordWrap, Padding = new MBThickness(0, 30, 0, 30) });
			vertical.Add(MBGridSizing.Fixed, 25);
			// Tapping this runs ChooseAccount. The button shows the selected account's title and
			// details from the model, plus a fixed placeholder string.
			vertical.Add(MBGridSizing.Auto, new FormButton { BackgroundColor = Colors.InputFieldInOverlayBackground, Command = new Command(ChooseAccount), TextBinding = new Binding(this, "FollowUpSelectedAccountTitle"), SubtitleBinding = new Binding(this, "FollowUpSelectedAccountDetails"), SubtitleColor = Colors.GrayText, SubtitleFont = Fonts.FontSmall, SubtitlePressColor = Colors.GrayText, PlaceholderText = Resources.Strings.SubscriptionPaymentAccount });
			vertical.Add(MBGridSizing.Fixed, 25);
			HorizontalGrid horizontal = new HorizontalGrid { Padding = new MBThickness(0, 30, 0, 30) };
			// Equal Star weights again; only the cancel button also carries a minimum width of
			// MBMetrics.Scale(135f).
			horizontal.Add(MBGridSizing.Star, 1, new Button(MBButtonStyle.Theme) { Command = new Command(Confirm), Sound = null, TextFont = Fonts.FontMediumLargeNarrowBold, Padding = new MBThickness(15, 0, 15, 0), TextBinding = new Binding(this, "FollowUpConfirmText") });
			horizontal.Add(MBGridSizing.Fixed, 20);
			horizontal.Add(MBGridSizing.Star, 1, new Button(MBButtonStyle.Gray) { Command = new Command(Cancel), Sound = null, TextFont = Fonts.FontMediumLargeNarrowBold, MinWidth = MBMetrics.Scale(135f), Padding = new MBThickness(15, 0, 15, 0), TextBinding = new Binding(this, "FollowUpCancelText") });
			vertical.Add(MBGridSizing.Fixed, MBGridAlignment.Center, 35, horizontal);
			AddControlView(vertical);
		}
	}

	#endregion
}

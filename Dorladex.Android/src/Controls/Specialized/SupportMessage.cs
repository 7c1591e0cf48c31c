/*
 * Presents one message of a support conversation as a list entry backed by an MBSupportMessage
 * view. Each plain property (action icon and text, message text, timestamp, sender name and image,
 * incoming, read, automated and rating flags, and the rating value) forwards to the view and
 * raises a change only when the value differs. Each one has a paired Binding property that aims
 * the binding at this entry under that property's name and pushes the source value in at once. The
 * Update methods either create that binding or retarget the existing one. A tap on the view's
 * action button runs ActionCommand, and a rating change in the view is re-raised as a Rating
 * change.
 */
using System;

namespace Dorladex.Controls.Specialized
{
	internal class SupportMessage : ListViewEntry
	{
		/// <summary>
		/// InitializeTheme subscribes to the view's two events here; OnDisposed removes exactly
		/// those two handlers.
		/// </summary>
		public SupportMessage() : base(new MBSupportMessage())
		{
			InitializeTheme();
		}

		/// <summary>
		/// Hides the base View with the concrete type. The cast holds because the constructor
		/// passes an MBSupportMessage.
		/// </summary>
		public new MBSupportMessage View { get { return (MBSupportMessage)base.View; } }

		/// <summary>
		/// The command is only stored here, never handed to the view. OnActionButtonTapped reads it
		/// at tap time, so a replacement takes effect on the next tap.
		/// </summary>
		public Dorladex.ICommand ActionCommand {
			get
			{
				return this.actionCommand;
			}

			set
			{
				if (this.actionCommand != value)
				{
					this.actionCommand = value;
					OnPropertyChanged("ActionCommand");
				}
			}
		}

		/// <summary>
		/// There is no backing field because the view holds the image. The change check goes
		/// through MBImage.Equals rather than reference inequality.
		/// </summary>
		public MBImage ActionIcon {
			get
			{
				return this.View.ActionIcon;
			}

			set
			{
				if (!MBImage.Equals(this.View.ActionIcon, value))
				{
					this.View.ActionIcon = value;
					OnPropertyChanged("ActionIcon");
				}
			}
		}

		/// <summary>
		/// This is the pattern of every Binding property in this class. The replaced binding is
		/// disposed, and the new one is aimed at this entry with TargetPath naming the property.
		/// UpdateTarget then copies the current source value in right away. Setting null only
		/// detaches and disposes.
		/// </summary>
		public Dorladex.Data.Binding ActionIconBinding {
			get
			{
				return this.actionIconBinding;
			}

			set
			{
				if (this.actionIconBinding != value)
				{
					if (this.actionIconBinding != null)
					{
						// A replaced binding is disposed here, so one binding object must not be
						// shared between two properties or two entries.
						this.actionIconBinding.Dispose();
					}

					this.actionIconBinding = value;

					if (this.actionIconBinding != null)
					{
						this.actionIconBinding.Target = this;
						// The path string must match the property name exactly; a mismatch is not
						// caught at compile time.
						this.actionIconBinding.TargetPath = "ActionIcon";
						this.actionIconBinding.UpdateTarget();
					}

					OnPropertyChanged("ActionIconBinding");
				}
			}
		}

		/// <summary>
		/// String != compares contents, so assigning an equal string raises no change.
		/// </summary>
		public string ActionText {
			get
			{
				return this.View.ActionText;
			}

			set
			{
				if (this.View.ActionText != value)
				{
					this.View.ActionText = value;
					OnPropertyChanged("ActionText");
				}
			}
		}

		public Dorladex.Data.Binding ActionTextBinding {
			get
			{
				return this.actionTextBinding;
			}

			set
			{
				if (this.actionTextBinding != value)
				{
					if (this.actionTextBinding != null)
					{
						this.actionTextBinding.Dispose();
					}

					this.actionTextBinding = value;

					if (this.actionTextBinding != null)
					{
						this.actionTextBinding.Target = this;
						this.actionTextBinding.TargetPath = "ActionText";
						this.actionTextBinding.UpdateTarget();
					}

					OnPropertyChanged("ActionTextBinding");
				}
			}
		}

		/// <summary>
		/// Like the other flags, this has no local state; reading it always asks the view.
		/// </summary>
		public bool IsIncoming {
			get
			{
				return this.View.IsIncoming;
			}

			set
			{
				if (this.View.IsIncoming != value)
				{
					this.View.IsIncoming = value;
					OnPropertyChanged("IsIncoming");
				}
			}
		}

		/// <summary>
		/// Same pattern as ActionIconBinding, but aimed at IsIncoming.
		/// </summary>
		public Dorladex.Data.Binding IsIncomingBinding {
			get
			{
				return this.isIncomingBinding;
			}

			set
			{
				if (this.isIncomingBinding != value)
				{
					if (this.isIncomingBinding != null)
					{
						this.isIncomingBinding.Dispose();
					}

					this.isIncomingBinding = value;

					if (this.isIncomingBinding != null)
					{
						this.isIncomingBinding.Target = this;
						this.isIncomingBinding.TargetPath = "IsIncoming";
						this.isIncomingBinding.UpdateTarget();
					}

					OnPropertyChanged("IsIncomingBinding");
				}
			}
		}

		public bool IsRead {
			get
			{
				return this.View.IsRead;
			}

			set
			{
				if (this.View.IsRead != value)
				{
					this.View.IsRead = value;
					OnPropertyChanged("IsRead");
				}
			}
		}

		public Dorladex.Data.Binding IsReadBinding {
			get
			{
				return this.isReadBinding;
			}

			set
			{
				if (this.isReadBinding != value)
				{
					if (this.isReadBinding != null)
					{
						this.isReadBinding.Dispose();
					}

					this.isReadBinding = value;

					if (this.isReadBinding != null)
					{
						this.isReadBinding.Target = this;
						this.isReadBinding.TargetPath = "IsRead";
						this.isReadBinding.UpdateTarget();
					}

					OnPropertyChanged("IsReadBinding");
				}
			}
		}

		public string MessageText {
			get
			{
				return this.View.MessageText;
			}

			set
			{
				if (this.View.MessageText != value)
				{
					this.View.MessageText = value;
					OnPropertyChanged("MessageText");
				}
			}
		}

		public Dorladex.Data.Binding MessageTextBinding {
			get
			{
				return this.messageTextBinding;
			}

			set
			{
				if (this.messageTextBinding != value)
				{
					if (this.messageTextBinding != null)
					{
						this.messageTextBinding.Dispose();
					}

					this.messageTextBinding = value;

					if (this.messageTextBinding != null)
					{
						this.messageTextBinding.Target = this;
						this.messageTextBinding.TargetPath = "MessageText";
						this.messageTextBinding.UpdateTarget();
					}

					OnPropertyChanged("MessageTextBinding");
				}
			}
		}

		/// <summary>
		/// The timestamp is held as ready-made text, so any date formatting has to happen in the
		/// source or in a converter.
		/// </summary>
		public string Timestamp {
			get
			{
				return this.View.Timestamp;
			}

			set
			{
				if (this.View.Timestamp != value)
				{
					this.View.Timestamp = value;
					OnPropertyChanged("Timestamp");
				}
			}
		}

		public Dorladex.Data.Binding TimestampBinding {
			get
			{
				return this.timestampBinding;
			}

			set
			{
				if (this.timestampBinding != value)
				{
					if (this.timestampBinding != null)
					{
						this.timestampBinding.Dispose();
					}

					this.timestampBinding = value;

					if (this.timestampBinding != null)
					{
						this.timestampBinding.Target = this;
						this.timestampBinding.TargetPath = "Timestamp";
						this.timestampBinding.UpdateTarget();
					}

					OnPropertyChanged("TimestampBinding");
				}
			}
		}

		public bool IsAutomated {
			get
			{
				return this.View.IsAutomated;
			}

			set
			{
				if (this.View.IsAutomated != value)
				{
					this.View.IsAutomated = value;
					OnPropertyChanged("IsAutomated");
				}
			}
		}

		public Dorladex.Data.Binding IsAutomatedBinding {
			get
			{
				return this.isAutomatedBinding;
			}

			set
			{
				if (this.isAutomatedBinding != value)
				{
					if (this.isAutomatedBinding != null)
					{
						this.isAutomatedBinding.Dispose();
					}

					this.isAutomatedBinding = value;

					if (this.isAutomatedBinding != null)
					{
						this.isAutomatedBinding.Target = this;
						this.isAutomatedBinding.TargetPath = "IsAutomated";
						this.isAutomatedBinding.UpdateTarget();
					}

					OnPropertyChanged("IsAutomatedBinding");
				}
			}
		}

		public bool IsRating {
			get
			{
				return this.View.IsRating;
			}

			set
			{
				if (this.View.IsRating != value)
				{
					this.View.IsRating = value;
					OnPropertyChanged("IsRating");
				}
			}
		}

		public Dorladex.Data.Binding IsRatingBinding {
			get
			{
				return this.isRatingBinding;
			}

			set
			{
				if (this.isRatingBinding != value)
				{
					if (this.isRatingBinding != null)
					{
						this.isRatingBinding.Dispose();
					}

					this.isRatingBinding = value;

					if (this.isRatingBinding != null)
					{
						this.isRatingBinding.Target = this;
						this.isRatingBinding.TargetPath = "IsRating";
						this.isRatingBinding.UpdateTarget();
					}

					OnPropertyChanged("IsRatingBinding");
				}
			}
		}

		/// <summary>
		/// The rating can also change inside the view without passing through this setter;
		/// OnRatingChanged raises the same Rating notification in that case.
		/// </summary>
		public int Rating {
			get
			{
				return this.View.Rating;
			}

			set
			{
				if (this.View.Rating != value)
				{
					this.View.Rating = value;
					OnPropertyChanged("Rating");
				}
			}
		}

		/// <summary>
		/// A Rating binding is the only one whose mode the Update methods set when creating it.
		/// </summary>
		public Dorladex.Data.Binding RatingBinding {
			get
			{
				return this.ratingBinding;
			}

			set
			{
				if (this.ratingBinding != value)
				{
					if (this.ratingBinding != null)
					{
						this.ratingBinding.Dispose();
					}

					this.ratingBinding = value;

					if (this.ratingBinding != null)
					{
						this.ratingBinding.Target = this;
						this.ratingBinding.TargetPath = "Rating";
						this.ratingBinding.UpdateTarget();
					}

					OnPropertyChanged("RatingBinding");
				}
			}
		}

		/// <summary>
		/// Gets or sets the sender's name
		/// </summary>
		public string SenderName {
			get
			{
				return this.View.SenderName;
			}

			set
			{
				if (this.View.SenderName != value)
				{
					this.View.SenderName = value;
					OnPropertyChanged("SenderName");
				}
			}
		}

		/// <summary>
		/// Gets or sets the binding for the sender's name
		/// </summary>
		public Dorladex.Data.Binding SenderNameBinding {
			get
			{
				return this.senderNameBinding;
			}

			set
			{
				if (this.senderNameBinding != value)
				{
					if (this.senderNameBinding != null)
					{
						this.senderNameBinding.Dispose();
					}

					this.senderNameBinding = value;

					if (this.senderNameBinding != null)
					{
						this.senderNameBinding.Target = this;
						this.senderNameBinding.TargetPath = "SenderName";
						this.senderNameBinding.UpdateTarget();
					}

					OnPropertyChanged("SenderNameBinding");
				}
			}
		}

		/// <summary>
		/// Gets or sets the sender's image
		/// </summary>
		public MBImage SenderImage {
			get
			{
				return this.View.SenderImage;
			}

			set
			{
				if (!MBImage.Equals(this.View.SenderImage, value))
				{
					this.View.SenderImage = value;
					OnPropertyChanged("SenderImage");
				}
			}
		}

		/// <summary>
		/// Gets or sets the binding for the sender's image
		/// </summary>
		public Dorladex.Data.Binding SenderImageBinding {
			get
			{
				return this.senderImageBinding;
			}

			set
			{
				if (this.senderImageBinding != value)
				{
					if (this.senderImageBinding != null)
					{
						this.senderImageBinding.Dispose();
					}

					this.senderImageBinding = value;

					if (this.senderImageBinding != null)
					{
						this.senderImageBinding.Target = this;
						this.senderImageBinding.TargetPath = "SenderImage";
						this.senderImageBinding.UpdateTarget();
					}

					OnPropertyChanged("SenderImageBinding");
				}
			}
		}

		/// <summary>
		/// Each two-argument Update overload passes a null converter to its three-argument form.
		/// </summary>
		public void UpdateActionTextBinding(object source, string sourcePath)
		{
			UpdateActionTextBinding(source, sourcePath, (Dorladex.Data.IValueConverter)null);
		}

		/// <summary>
		/// The first call creates the binding through the property setter, which wires Target and
		/// TargetPath. Later calls reuse that binding, replace its converter, source and path, and
		/// refresh it. Example: calling this for message A and then for message B leaves one
		/// binding that reads from B.
		/// </summary>
		public void UpdateActionTextBinding(object source, string sourcePath, Dorladex.Data.IValueConverter converter)
		{
			if (this.actionTextBinding == null)
			{
				ActionTextBinding = new Dorladex.Data.Binding
				{
					Converter = converter,
					Source = source,
					SourcePath = sourcePath
				};
			}

			else
			{
				// The converter is overwritten as well, so a later call without one clears a
				// converter given earlier.
				this.actionTextBinding.Converter = converter;
				this.actionTextBinding.Source = source;
				this.actionTextBinding.SourcePath = sourcePath;
				// The binding already targets ActionText, so only a refresh is needed.
				this.actionTextBinding.UpdateTarget();
			}
		}

		public void UpdateIsIncomingBinding(object source, string sourcePath)
		{
			UpdateIsIncomingBinding(source, sourcePath, (Dorladex.Data.IValueConverter)null);
		}

		public void UpdateIsIncomingBinding(object source, string sourcePath, Dorladex.Data.IValueConverter converter)
		{
			if (this.isIncomingBinding == null)
			{
				IsIncomingBinding = new Dorladex.Data.Binding
				{
					Converter = converter,
					Source = source,
					SourcePath = sourcePath
				};
			}

			else
			{
				this.isIncomingBinding.Converter = converter;
				this.isIncomingBinding.Source = source;
				this.isIncomingBinding.SourcePath = sourcePath;
				this.isIncomingBinding.UpdateTarget();
			}
		}

		public void UpdateIsReadBinding(object source, string sourcePath)
		{
			UpdateIsReadBinding(source, sourcePath, (Dorladex.Data.IValueConverter)null);
		}

		public void UpdateIsReadBinding(object source, string sourcePath, Dorladex.Data.IValueConverter converter)
		{
			if (this.isReadBinding == null)
			{
				IsReadBinding = new Dorladex.Data.Binding
				{
					Converter = converter,
					Source = source,
					SourcePath = sourcePath
				};
			}

			else
			{
				this.isReadBinding.Converter = converter;
				this.isReadBinding.Source = source;
				this.isReadBinding.SourcePath = sourcePath;
				this.isReadBinding.UpdateTarget();
			}
		}

		public void UpdateMessageTextBinding(object source, string sourcePath)
		{
			UpdateMessageTextBinding(source, sourcePath, (Dorladex.Data.IValueConverter)null);
		}

		public void UpdateMessageTextBinding(object source, string sourcePath, Dorladex.Data.IValueConverter converter)
		{
			if (this.messageTextBinding == null)
			{
				MessageTextBinding = new Dorladex.Data.Binding
				{
					Converter = converter,
					Source = source,
					SourcePath = sourcePath
				};
			}

			else
			{
				this.messageTextBinding.Converter = converter;
				this.messageTextBinding.Source = source;
				this.messageTextBinding.SourcePath = sourcePath;
				this.messageTextBinding.UpdateTarget();
			}
		}

		public void UpdateTimestampBinding(object source, string sourcePath)
		{
			UpdateTimestampBinding(source, sourcePath, (Dorladex.Data.IValueConverter)null);
		}

		public void UpdateTimestampBinding(object source, string sourcePath, Dorladex.Data.IValueConverter converter)
		{
			if (this.timestampBinding == null)
			{
				TimestampBinding = new Dorladex.Data.Binding
				{
					Converter = converter,
					Source = source,
					SourcePath = sourcePath
				};
			}

			else
			{
				this.timestampBinding.Converter = converter;
				this.timestampBinding.Source = source;
				this.timestampBinding.SourcePath = sourcePath;
				this.timestampBinding.UpdateTarget();
			}
		}

		public void UpdateActionIconBinding(object source, string sourcePath)
		{
			UpdateActionIconBinding(source, sourcePath, (Dorladex.Data.IValueConverter)null);
		}

		public void UpdateActionIconBinding(object source, string sourcePath, Dorladex.Data.IValueConverter converter)
		{
			if (this.actionIconBinding == null)
			{
				ActionIconBinding = new Dorladex.Data.Binding
				{
					Converter = converter,
					Source = source,
					SourcePath = sourcePath
				};
			}

			else
			{
				this.actionIconBinding.Converter = converter;
				this.actionIconBinding.Source = source;
				this.actionIconBinding.SourcePath = sourcePath;
				this.actionIconBinding.UpdateTarget();
			}
		}

		public void UpdateIsAutomatedBinding(object source, string sourcePath)
		{
			UpdateIsAutomatedBinding(source, sourcePath, (Dorladex.Data.IValueConverter)null);
		}

		public void UpdateIsAutomatedBinding(object source, string sourcePath, Dorladex.Data.IValueConverter converter)
		{
			if (this.isAutomatedBinding == null)
			{
				IsAutomatedBinding = new Dorladex.Data.Binding
				{
					Converter = converter,
					Source = source,
					SourcePath = sourcePath
				};
			}

			else
			{
				this.isAutomatedBinding.Converter = converter;
				this.isAutomatedBinding.Source = source;
				this.isAutomatedBinding.SourcePath = sourcePath;
				this.isAutomatedBinding.UpdateTarget();
			}
		}

		public void UpdateIsRatingBinding(object source, string sourcePath)
		{
			UpdateIsRatingBinding(source, sourcePath, (Dorladex.Data.IValueConverter)null);
		}

		public void UpdateIsRatingBinding(object source, string sourcePath, Dorladex.Data.IValueConverter converter)
		{
			if (this.isRatingBinding == null)
			{
				IsRatingBinding = new Dorladex.Data.Binding
				{
					Converter = converter,
					Source = source,
					SourcePath = sourcePath
				};
			}

			else
			{
				this.isRatingBinding.Converter = converter;
				this.isRatingBinding.Source = source;
				this.isRatingBinding.SourcePath = sourcePath;
				this.isRatingBinding.UpdateTarget();
			}
		}

		public void UpdateRatingBinding(object source, string sourcePath)
		{
			UpdateRatingBinding(source, sourcePath, (Dorladex.Data.IValueConverter)null);
		}

		/// <summary>
		/// Without an explicit mode, the binding is created OneWay.
		/// </summary>
		public void UpdateRatingBinding(object source, string sourcePath, Dorladex.Data.IValueConverter converter)
		{
			UpdateRatingBinding(source, sourcePath, converter, Dorladex.Data.BindingMode.OneWay);
		}

		/// <summary>
		/// A caller that wants a mode but no converter comes through here.
		/// </summary>
		public void UpdateRatingBinding(object source, string sourcePath, Dorladex.Data.BindingMode bindingMode)
		{
			UpdateRatingBinding(source, sourcePath, (Dorladex.Data.IValueConverter)null, bindingMode);
		}

		public void UpdateRatingBinding(object source, string sourcePath, Dorladex.Data.IValueConverter converter, Dorladex.Data.BindingMode bindingMode)
		{
			if (this.ratingBinding == null)
			{
				// Mode is set only in this initializer, when no Rating binding exists yet.
				RatingBinding = new Dorladex.Data.Binding
				{
					Converter = converter,
					Source = source,
					SourcePath = sourcePath,
					Mode = bindingMode,
				};
			}

			else
			{
				this.ratingBinding.Converter = converter;
				this.ratingBinding.Source = source;
				this.ratingBinding.SourcePath = sourcePath;
				this.ratingBinding.UpdateTarget();
			}
		}

		public void UpdateSenderNameBinding(object source, string sourcePath)
		{
			UpdateSenderNameBinding(source, sourcePath, (Dorladex.Data.IValueConverter)null);
		}

		public void UpdateSenderNameBinding(object source, string sourcePath, Dorladex.Data.IValueConverter converter)
		{
			if (this.senderNameBinding == null)
			{
				SenderNameBinding = new Dorladex.Data.Binding
				{
					Converter = converter,
					Source = source,
					SourcePath = sourcePath
				};
			}

			else
			{
				this.senderNameBinding.Converter = converter;
				this.senderNameBinding.Source = source;
				this.senderNameBinding.SourcePath = sourcePath;
				this.senderNameBinding.UpdateTarget();
			}
		}

		/// <summary>
		/// Same create-or-retarget behaviour as UpdateActionTextBinding, for the sender image.
		/// </summary>
		public void UpdateSenderImageBinding(object source, string sourcePath)
		{
			UpdateSenderImageBinding(source, sourcePath, (Dorladex.Data.IValueConverter)null);
		}

		public void UpdateSenderImageBinding(object source, string sourcePath, Dorladex.Data.IValueConverter converter)
		{
			if (this.senderImageBinding == null)
			{
				SenderImageBinding = new Dorladex.Data.Binding
				{
					Converter = converter,
					Source = source,
					SourcePath = sourcePath
				};
			}

			else
			{
				this.senderImageBinding.Converter = converter;
				this.senderImageBinding.Source = source;
				this.senderImageBinding.SourcePath = sourcePath;
				this.senderImageBinding.UpdateTarget();
			}
		}

		/// <summary>
		/// Each Binding property is set to null through its setter, which disposes the binding. The
		/// view handlers are then removed before the base disposal runs.
		/// </summary>
		protected override void OnDisposed()
		{
			ActionIconBinding = null;
			ActionTextBinding = null;
			IsAutomatedBinding = null;
			IsIncomingBinding = null;
			IsReadBinding = null;
			MessageTextBinding = null;
			TimestampBinding = null;
			SenderNameBinding = null;
			SenderImageBinding = null;
			IsRatingBinding = null;
			RatingBinding = null;

			// This matches the two subscriptions in InitializeTheme; without it the view's events
			// would keep referencing this entry.
			View.ActionButtonTapped -= OnActionButtonTapped;
			View.RatingChanged -= OnRatingChanged;

			base.OnDisposed();
		}

		void OnActionButtonTapped(object sender, EventArgs e)
		{
			// Copied to a local so the same instance is null-checked and executed even if
			// ActionCommand changes in between.
			var command = this.actionCommand;

			if (command != null)
			{
				// The parameter is always null, so the command cannot learn from it which message
				// was tapped.
				command.Execute(null);
			}
		}

		void OnRatingChanged(object sender, EventArgs e)
		{
			// Re-raises a rating change made within the view as a Rating property change on this
			// entry, so its listeners see it.
			OnPropertyChanged("Rating");
		}

		/// <summary>
		/// Only wires the two view events; it is called once, from the constructor.
		/// </summary>
		void InitializeTheme()
		{
			View.ActionButtonTapped += OnActionButtonTapped;
			View.RatingChanged += OnRatingChanged;
		}

		/// <summary>
		/// Only the command and the bindings are stored here; the displayed values live in the
		/// view.
		/// </summary>
		Dorladex.ICommand actionCommand;
		Dorladex.Data.Binding actionIconBinding;
		Dorladex.Data.Binding actionTextBinding;
		Dorladex.Data.Binding isIncomingBinding;
		Dorladex.Data.Binding isReadBinding;
		Dorladex.Data.Binding senderNameBinding;
		Dorladex.Data.Binding senderImageBinding;
		Dorladex.Data.Binding messageTextBinding;
		Dorladex.Data.Binding timestampBinding;
		Dorladex.Data.Binding isAutomatedBinding;
		Dorladex.Data.Binding isRatingBinding;
		Dorladex.Data.Binding ratingBinding;
	}
}

/*
 * Drives a native overlay that shows a pending panel, an optional follow-up panel and a completed
 * panel in turn. The constructor builds the native view and adds the pending and completed
 * contents once; from then on the plain properties forward their values to those contents.
 * IsOperationPending shows or hides the whole overlay, FollowUp swaps follow-up panels in and out,
 * and IsOperationCompleted hands over to the completed panel. The native overlay queues a
 * completion request that arrives during a follow-up animation and replays it afterwards. Every
 * Binding property disposes its old binding, points the new one at this control under the matching
 * property name and pulls the current source value, and OnDisposed releases them all.
 */
using System;
using Dorladex.Resources;
using Dorladex.ViewModels;
using Dorladex.Data;

namespace Dorladex.Controls.Specialized
{
	/// <summary>
	/// Bindable wrapper around MBFollowUpOverlay; every property pushes its value into the matching
	/// native content view, and each Binding property wires a binding to that property.
	/// </summary>
	internal class FollowUpOverlay : PageOverlay
	{
		/// <summary>
		/// Created once in InitializeTheme and never replaced, so the forwarding setters can use it
		/// without a null check.
		/// </summary>
		private FollowUpContentPending contentPending;
		private FollowUpContentCompleted contentCompleted;
		/// <summary>
		/// Null whenever no follow-up panel is shown. UpdateFollowUpContent sets it, and it is
		/// cleared by completion, by a null FollowUp or when the hide animation ends.
		/// </summary>
		private FollowUpContent contentFollowUp;
		private FollowUpViewModel followUp;
		/// <summary>
		/// Each value field is paired with a Binding field; the binding is kept so it can be
		/// disposed when replaced or in OnDisposed.
		/// </summary>
		private Binding followUpBinding;
		private bool isOperationPending;
		private Binding isOperationPendingBinding;
		private bool isOperationPendingProgressVisible;
		private Binding isOperationPendingProgressVisibleBinding;
		private bool isOperationCompleted;
		private Binding isOperationCompletedBinding;
		private MBImage operationCompletedLogo;
		private Binding operationCompletedLogoBinding;
		private string operationCompletedTooltip;
		private Binding operationCompletedTooltipBinding;
		private MBImage operationCompletedImage;
		private Binding operationCompletedImageBinding;
		private string operationCompletedText;
		private Binding operationCompletedTextBinding;
		private string operationCompletedTitle;
		private Binding operationCompletedTitleBinding;
		private MBImage operationPendingLogo;
		private Binding operationPendingLogoBinding;
		private string operationPendingText;
		private Binding operationPendingTextBinding;
		private string operationPendingTitle;
		private Binding operationPendingTitleBinding;

		/// <summary>
		/// Casts the view passed to the base constructor; only valid because the constructor always
		/// supplies an MBFollowUpOverlay.
		/// </summary>
		public MBFollowUpOverlay View {
			get {
				return ( MBFollowUpOverlay )base.View;
			}
		}

		/// <summary>
		/// A non-null view model replaces the pending content with a follow-up panel built from it;
		/// null brings the pending panel back.
		/// </summary>
		public FollowUpViewModel FollowUp {
			get {
				return followUp;
			}
			set {
				// A value that compares equal to the current one does nothing, so the follow-up
				// panel is not rebuilt or re-animated.
				if ( followUp != value ) {
					followUp = value;

					// Runs before the change notification, so listeners see the panels already
					// swapped.
					UpdateFollowUpContent();

					OnPropertyChanged( "FollowUp" );
				}
			}
		}

		public Binding FollowUpBinding {
			get {
				return followUpBinding;
			}
			set {
				// The old binding is disposed before it is replaced so it stops writing into this
				// control; UpdateTarget then pushes the current source value at once.
				if ( followUpBinding != value ) {
					if ( followUpBinding != null )
						followUpBinding.Dispose();

					followUpBinding = value;

					if ( followUpBinding != null ) {
						followUpBinding.Target = this;
						// This string must name the FollowUp property exactly and be kept in step
						// if that property is renamed; the same holds for every binding setter
						// below.
						followUpBinding.TargetPath = "FollowUp";
						followUpBinding.UpdateTarget();
					}

					// The notification names the Binding property itself, separately from the
					// notification the bound value raises through its own setter.
					OnPropertyChanged( "FollowUpBinding" );
				}
			}
		}

		/// <summary>
		/// True opens the overlay and false hides it. Changing the flag only affects the view on a
		/// real change, because of the equality check.
		/// </summary>
		public bool IsOperationPending {
			get {
				return isOperationPending;
			}
			set {
				if ( isOperationPending != value ) {
					isOperationPending = value;

					if ( isOperationPending ) {
						// The native Show resets the completed panel to hidden and transparent and
						// the pending panel and footer to opaque, so a reused overlay starts on
						// the pending panel.
						View.Show( true, null );
					} else {
						
						// Follow-up content is disposed only after the hide animation ends, so it
						// stays on screen while the overlay fades out.
						View.Hide(() => {
							// The lambda reads the field when the hide finishes, not when Hide is
							// called. It disposes whichever follow-up control is current at that
							// point, and does nothing if completion or a null FollowUp already
							// cleared it.
							if(contentFollowUp != null) {
								contentFollowUp.Dispose();
								contentFollowUp = null;
							}
						});
					}

					OnPropertyChanged( "IsOperationPending" );
				}
			}
		}

		public Binding IsOperationPendingBinding {
			get {
				return isOperationPendingBinding;
			}
			set {
				if ( isOperationPendingBinding != value ) {
					if ( isOperationPendingBinding != null )
						isOperationPendingBinding.Dispose();

					isOperationPendingBinding = value;

					if ( isOperationPendingBinding != null ) {
						isOperationPendingBinding.Target = this;
						isOperationPendingBinding.TargetPath = "IsOperationPending";
						isOperationPendingBinding.UpdateTarget();
					}

					OnPropertyChanged( "IsOperationPendingBinding" );
				}
			}
		}

		public bool IsOperationPendingProgressVisible {
			get {
				return isOperationPendingProgressVisible;
			}
			set {
				if ( isOperationPendingProgressVisible != value ) {
					isOperationPendingProgressVisible = value;
					// contentPending is created in InitializeTheme, so this setter can forward
					// without a null check.
					contentPending.IsOperationPendingProgressVisible = value;

					OnPropertyChanged( "IsOperationPendingProgressVisible" );
				}
			}
		}

		public Binding IsOperationPendingProgressVisibleBinding {
			get {
				return isOperationPendingProgressVisibleBinding;
			}
			set {
				if ( isOperationPendingProgressVisibleBinding != value ) {
					if ( isOperationPendingProgressVisibleBinding != null )
						isOperationPendingProgressVisibleBinding.Dispose();

					isOperationPendingProgressVisibleBinding = value;

					if ( isOperationPendingProgressVisibleBinding != null ) {
						isOperationPendingProgressVisibleBinding.Target = this;
						isOperationPendingProgressVisibleBinding.TargetPath = "IsOperationPendingProgressVisible";
						isOperationPendingProgressVisibleBinding.UpdateTarget();
					}

					OnPropertyChanged( "IsOperationPendingProgressVisibleBinding" );
				}
			}
		}

		/// <summary>
		/// Only the change to true touches the view. Setting false just updates the field, and the
		/// completed panel stays until the next Show resets it.
		/// </summary>
		public bool IsOperationCompleted {
			get {
				return isOperationCompleted;
			}
			set {
				if ( isOperationCompleted != value ) {
					isOperationCompleted = value;

					if ( isOperationCompleted ) {

						// Follow-up control is detached here while the native panel remains;
						// MBFollowUpOverlay fades it out and disposes it at the end of the
						// completed animation.
						if ( contentFollowUp != null ) {
							contentFollowUp.DetachView();
							RemoveControl( contentFollowUp );
							contentFollowUp = null;
						}

						// If a follow-up panel is still fading in or out, the native overlay
						// queues this request and runs it when that animation's callback fires;
						// otherwise it plays the completion sound and cross-fades straight away.
						View.ShowCompletedContent();
					}

					OnPropertyChanged( "IsOperationCompleted" );
				}
			}
		}

		public Binding IsOperationCompletedBinding {
			get {
				return isOperationCompletedBinding;
			}
			set {
				if ( isOperationCompletedBinding != value ) {
					if ( isOperationCompletedBinding != null )
						isOperationCompletedBinding.Dispose();

					isOperationCompletedBinding = value;

					if ( isOperationCompletedBinding != null ) {
						isOperationCompletedBinding.Target = this;
						isOperationCompletedBinding.TargetPath = "IsOperationCompleted";
						isOperationCompletedBinding.UpdateTarget();
					}

					OnPropertyChanged( "IsOperationCompletedBinding" );
				}
			}
		}

		public string OperationCompletedTooltip {
			get {
				return operationCompletedTooltip;
			}
			set {
				// Strings compare by value, so assigning an equal string raises no notification
				// and does not touch the completed panel.
				if ( operationCompletedTooltip != value ) {
					operationCompletedTooltip = value;
					contentCompleted.OperationCompletedTooltip = value;

					OnPropertyChanged( "OperationCompletedTooltip" );
				}
			}
		}

		public Binding OperationCompletedTooltipBinding {
			get {
				return operationCompletedTooltipBinding;
			}
			set {
				if ( operationCompletedTooltipBinding != value ) {
					if ( operationCompletedTooltipBinding != null )
						operationCompletedTooltipBinding.Dispose();

					operationCompletedTooltipBinding = value;

					if ( operationCompletedTooltipBinding != null ) {
						operationCompletedTooltipBinding.Target = this;
						operationCompletedTooltipBinding.TargetPath = "OperationCompletedTooltip";
						operationCompletedTooltipBinding.UpdateTarget();
					}

					OnPropertyChanged( "OperationCompletedTooltipBinding" );
				}
			}
		}

		public MBImage OperationCompletedImage {
			get {
				return operationCompletedImage;
			}
			set {
				// Compared with MBImage.Equals instead of by reference; the old image is disposed
				// when replaced, so this control owns the images assigned to it.
				if ( !MBImage.Equals( operationCompletedImage, value ) ) {
					if ( operationCompletedImage != null )
						operationCompletedImage.Dispose();

					operationCompletedImage = value;
					// The completed panel receives the same instance that this setter disposes on
					// the next replacement, so callers must not dispose it themselves or reuse it
					// elsewhere after assigning it.
					contentCompleted.OperationCompletedImage = value;

					OnPropertyChanged( "OperationCompletedImage" );
				}
			}
		}

		public Binding OperationCompletedImageBinding {
			get {
				return operationCompletedImageBinding;
			}
			set {
				if ( operationCompletedImageBinding != value ) {
					if ( operationCompletedImageBinding != null )
						operationCompletedImageBinding.Dispose();

					operationCompletedImageBinding = value;

					if ( operationCompletedImageBinding != null ) {
						operationCompletedImageBinding.Target = this;
						operationCompletedImageBinding.TargetPath = "OperationCompletedImage";
						operationCompletedImageBinding.UpdateTarget();
					}

					OnPropertyChanged( "OperationCompletedImageBinding" );
				}
			}
		}

		public MBImage OperationCompletedLogo {
			get {
				return operationCompletedLogo;
			}
			set {
				// Same ownership rule as OperationCompletedImage: the old logo is disposed once a
				// logo that is not equal replaces it, and null is allowed and clears it.
				if ( !MBImage.Equals( operationCompletedLogo, value ) ) {
					if ( operationCompletedLogo != null )
						operationCompletedLogo.Dispose();

					operationCompletedLogo = value;
					contentCompleted.OperationCompletedLogo = value;

					OnPropertyChanged( "OperationCompletedLogo" );
				}
			}
		}

		public Binding OperationCompletedLogoBinding {
			get {
				return operationCompletedLogoBinding;
			}
			set {
				if ( operationCompletedLogoBinding != value ) {
					if ( operationCompletedLogoBinding != null )
						operationCompletedLogoBinding.Dispose();

					operationCompletedLogoBinding = value;

					if ( operationCompletedLogoBinding != null ) {
						operationCompletedLogoBinding.Target = this;
						operationCompletedLogoBinding.TargetPath = "OperationCompletedLogo";
						operationCompletedLogoBinding.UpdateTarget();
					}

					OnPropertyChanged( "OperationCompletedLogoBinding" );
				}
			}
		}

		/// <summary>
		/// Null is stored and forwarded unchanged; the completed panel decides how an empty text is
		/// shown.
		/// </summary>
		public string OperationCompletedText {
			get {
				return operationCompletedText;
			}
			set {
				if ( operationCompletedText != value ) {
					operationCompletedText = value;
					contentCompleted.OperationCompletedText = value;

					OnPropertyChanged( "OperationCompletedText" );
				}
			}
		}

		public Binding OperationCompletedTextBinding {
			get {
				return operationCompletedTextBinding;
			}
			set {
				if ( operationCompletedTextBinding != value ) {
					if ( operationCompletedTextBinding != null )
						operationCompletedTextBinding.Dispose();

					operationCompletedTextBinding = value;

					if ( operationCompletedTextBinding != null ) {
						operationCompletedTextBinding.Target = this;
						operationCompletedTextBinding.TargetPath = "OperationCompletedText";
						operationCompletedTextBinding.UpdateTarget();
					}

					OnPropertyChanged( "OperationCompletedTextBinding" );
				}
			}
		}

		public string OperationCompletedTitle {
			get {
				return operationCompletedTitle;
			}
			set {
				if ( operationCompletedTitle != value ) {
					operationCompletedTitle = value;
					contentCompleted.OperationCompletedTitle = value;

					OnPropertyChanged( "OperationCompletedTitle" );
				}
			}
		}

		public Binding OperationCompletedTitleBinding {
			get {
				return operationCompletedTitleBinding;
			}
			set {
				if ( operationCompletedTitleBinding != value ) {
					if ( operationCompletedTitleBinding != null )
						operationCompletedTitleBinding.Dispose();

					operationCompletedTitleBinding = value;

					if ( operationCompletedTitleBinding != null ) {
						operationCompletedTitleBinding.Target = this;
						operationCompletedTitleBinding.TargetPath = "OperationCompletedTitle";
						operationCompletedTitleBinding.UpdateTarget();
					}

					OnPropertyChanged( "OperationCompletedTitleBinding" );
				}
			}
		}

		public MBImage OperationPendingLogo {
			get {
				return operationPendingLogo;
			}
			set {
				// Unlike the completed images, the pending logo is compared by reference and the
				// old one is not disposed.
				if ( operationPendingLogo != value ) {
					operationPendingLogo = value;
					contentPending.OperationPendingLogo = value;

					OnPropertyChanged( "OperationPendingLogo" );
				}
			}
		}

		public Binding OperationPendingLogoBinding {
			get {
				return operationPendingLogoBinding;
			}
			set {
				if ( operationPendingLogoBinding != value ) {
					if ( operationPendingLogoBinding != null )
						operationPendingLogoBinding.Dispose();

					operationPendingLogoBinding = value;

					if ( operationPendingLogoBinding != null ) {
						operationPendingLogoBinding.Target = this;
						operationPendingLogoBinding.TargetPath = "OperationPendingLogo";
						operationPendingLogoBinding.UpdateTarget();
					}

					OnPropertyChanged( "OperationPendingLogoBinding" );
				}
			}
		}

		public string OperationPendingText {
			get {
				return operationPendingText;
			}
			set {
				if ( operationPendingText != value ) {
					operationPendingText = value;
					// Changes are forwarded at once even while the pending panel is hidden behind
					// a follow-up, so the text is current when that panel fades back in.
					contentPending.OperationPendingText = value;

					OnPropertyChanged( "OperationPendingText" );
				}
			}
		}

		public Binding OperationPendingTextBinding {
			get {
				return operationPendingTextBinding;
			}
			set {
				if ( operationPendingTextBinding != value ) {
					if ( operationPendingTextBinding != null )
						operationPendingTextBinding.Dispose();

					operationPendingTextBinding = value;

					if ( operationPendingTextBinding != null ) {
						operationPendingTextBinding.Target = this;
						operationPendingTextBinding.TargetPath = "OperationPendingText";
						operationPendingTextBinding.UpdateTarget();
					}

					OnPropertyChanged( "OperationPendingTextBinding" );
				}
			}
		}

		public string OperationPendingTitle {
			get {
				return operationPendingTitle;
			}
			set {
				if ( operationPendingTitle != value ) {
					operationPendingTitle = value;
					contentPending.OperationPendingTitle = value;

					OnPropertyChanged( "OperationPendingTitle" );
				}
			}
		}

		public Binding OperationPendingTitleBinding {
			get {
				return operationPendingTitleBinding;
			}
			set {
				if ( operationPendingTitleBinding != value ) {
					if ( operationPendingTitleBinding != null )
						operationPendingTitleBinding.Dispose();

					operationPendingTitleBinding = value;

					if ( operationPendingTitleBinding != null ) {
						operationPendingTitleBinding.Target = this;
						operationPendingTitleBinding.TargetPath = "OperationPendingTitle";
						operationPendingTitleBinding.UpdateTarget();
					}

					OnPropertyChanged( "OperationPendingTitleBinding" );
				}
			}
		}

		/// <summary>
		/// Wraps a new native overlay; InitializeTheme must run before any setters that forward to
		/// contentPending or contentCompleted.
		/// </summary>
		public FollowUpOverlay() : base( new MBFollowUpOverlay() )
		{
			InitializeTheme();	
		}

		public void AddFooter( FollowUpOverlayFooter footer )
		{
			// The managed footer is registered with this control first, then its native view is
			// handed to the overlay. The overlay places the footer near the bottom of the
			// fixed-height panel and fades it out together with the pending content.
			AddControl( footer );
			View.AddFooter( footer.View );
		}

		/// <summary>
		/// Setting each binding to null runs the setters, which dispose the bindings before the
		/// base cleanup.
		/// </summary>
		protected override void OnDisposed()
		{
			// Each null assignment goes through its setter, which disposes the old binding and
			// raises a change notification before the base cleanup runs.
			FollowUpBinding = null;

			IsOperationPendingBinding = null;
			IsOperationPendingProgressVisibleBinding = null;

			IsOperationCompletedBinding = null;
			OperationCompletedTooltipBinding = null;
			OperationCompletedImageBinding = null;
			OperationCompletedLogoBinding = null;
			OperationCompletedTextBinding = null;
			OperationCompletedTitleBinding = null;

			OperationPendingLogoBinding = null;
			OperationPendingTextBinding = null;
			OperationPendingTitleBinding = null;

			// Runs last, after every binding is released, so no binding can write into this
			// control during base cleanup.
			base.OnDisposed();
		}

		private void UpdateFollowUpContent()
		{
			// Called from the FollowUp setter only after the field has changed, so it always
			// reflects the newest view model.
			if ( followUp == null )
			{
				// Detaches the managed control first; the native overlay then animates the panel
				// out and disposes its view itself.
				if ( contentFollowUp != null )
				{
					contentFollowUp.DetachView();
					RemoveControl( contentFollowUp );
					contentFollowUp = null;

					// The native overlay fades this panel out and the pending panel and footer
					// back in, and animates the background back to the fixed panel height. If no
					// native follow-up panel is shown, it does nothing.
					View.RemoveFollowUpContent();
				}
			}
			else
			{
				// Replaces any existing follow-up: the old control is disposed here, while its
				// native view is disposed when the new one finishes fading in.
				if ( contentFollowUp != null ) {
					contentFollowUp.DetachView();
					contentFollowUp.Dispose();
				}

				// A new control is built for every non-null view model, even when the view model
				// is of the same kind as the previous one.
				contentFollowUp = FollowUpContent.CreateContentFromFollowUp( followUp );
				AddControl( contentFollowUp );

				// The native overlay measures the new panel and fades out the old follow-up, or
				// the pending panel and footer if there is none. It then fades the new panel in
				// after a delay and animates the background towards the new panel's height.
				View.AddFollowUpContent( contentFollowUp.View );
			}
		}

		private void InitializeTheme()
		{
			// Progress starts visible, matching the pending panel's default, so setting true later
			// raises no change.
			isOperationPendingProgressVisible = true;

			// Both contents are created before any property setter can run, because the
			// constructor calls this method before returning.
			contentPending = new FollowUpContentPending();
			contentCompleted = new FollowUpContentCompleted();

			// Pending and completed views are added up front; MBFollowUpOverlay skips layout until
			// both exist.
			View.AddPendingContent( contentPending.View );
			// Pending is added before completed so the native layout, which needs both, first runs
			// once the second call completes. The completed view is hidden as it is added.
			View.AddCompletedContent( contentCompleted.View );
		}
	}
}

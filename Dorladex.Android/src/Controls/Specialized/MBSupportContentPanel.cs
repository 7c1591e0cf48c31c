/*
 * Stacks the parts of a support screen: a header at the top, an optional input at the bottom, and
 * a message list between them. A built-in empty view replaces the header and the list while
 * IsEmpty is set. Header, list and input arrive later through the Add methods, and PositionViews
 * lays nothing out until all three are present. After that, each add, each IsEmpty change and each
 * layout pass repositions them.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Views;

namespace Dorladex.Controls.Specialized {
	internal class MBSupportContentPanel : MBView {
		private static readonly float MessagesSpacing = MBMetrics.Scale(6);

		private bool isEmpty;
		private bool isSending;
		private bool isInputVisible;
		private MBSupportHeader header;
		private MBSupportInput input;
		private MBListView messages;
		private MBSupportEmpty empty;

		public MBSupportContentPanel() {
			this.InitializeTheme();
		}

		public MBSupportContentPanel(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership) : base(ptr, ownership) {
		}

		#region Public properties

		public bool IsEmpty {
			get {
				return this.isEmpty;
			}
			set {
				if (this.isEmpty != value) {
					this.isEmpty = value;

					this.empty.SetVisibility(value);

					if (this.header != null) {
						this.header.SetVisibility(!value);
					}

					if (this.messages != null) {
						this.messages.SetVisibility(!value);
					}

					this.PositionViews();
				}
			}
		}

		/// <summary>
		/// The value is only stored; nothing in this class reads it.
		/// </summary>
		public bool IsSending {
			get {
				return this.isSending;
			}
			set {
				if (this.isSending != value) {
					this.isSending = value;
				}
			}
		}

		public bool IsInputVisible {
			get {
				return this.isInputVisible;
			}
			set {
				if (this.isInputVisible != value) {
					this.isInputVisible = value;

					if (this.input != null) {
						this.input.SetVisibility(value);
					}

					// A relayout is requested, since this changes the space left for the
					// messages and the empty view.
					this.SetNeedsLayout();
				}
			}
		}

		#endregion

		#region Public methods

		public void AddHeader(MBSupportHeader header) {
			this.header = header;
			this.header.SetVisibility(!this.isEmpty);
			this.AddSubview(this.header);

			this.PositionViews();
		}

		public void AddMessages(MBListView messages) {
			this.messages = messages;
			this.messages.SetVisibility(!this.isEmpty);
			this.AddSubview(this.messages);

			this.PositionViews();
		}

		public void AddInput(MBSupportInput input) {
			this.input = input;
			this.AddSubview(this.input);

			this.PositionViews();
		}

		#endregion

		/// <summary>
		/// Only the empty view is disposed here, since this class created it. The header, list and
		/// input passed to the Add methods are not disposed here.
		/// </summary>
		protected override void OnDisposed() {
			if (this.empty != null) {
				this.empty.RemoveFromSuperview();
				this.empty.Dispose();
				this.empty = null;
			}

			base.OnDisposed ();
		}

		protected override MBSizeF OnMeasure(MBSizeF size) {
			return size;
		}

		protected override void OnLayout(bool changed) {
			this.PositionViews();
		}

		#region Private methods

		private void PositionViews() {
			if (this.header == null || this.input == null || this.messages == null) {
				return;
			}

			MBRectangleF rect = this.GetRelativeFrame();
			MBSizeF size = rect.Size;

			MBSizeF headerSize = this.header.Measure(size);
			this.header.SetFrame(new MBRectangleF(0, 0, headerSize.Width, headerSize.Height), false);

			MBSizeF inputSize = MBSizeF.Empty;
			if (this.isInputVisible) {
				inputSize = this.input.Measure(size);
				this.input.SetFrame(new MBRectangleF(0, size.Height - inputSize.Height, size.Width, inputSize.Height), false);
			}

			// The list starts one spacing below the header and ends one spacing above the input.
			// Height 600, header 36, input 66 and spacing 6 give a list at Y 42 that is 486 tall.
			this.messages.SetFrame(new MBRectangleF(0, headerSize.Height + MessagesSpacing, size.Width, size.Height - headerSize.Height - inputSize.Height - MessagesSpacing * 2), false);
			// The empty view covers everything above the input, including the header area.
			this.empty.SetFrame(new MBRectangleF(0, 0, size.Width, size.Height - inputSize.Height), false);
		}

		private void InitializeTheme() {
			this.SetBackground(Colors.White);

			// Set on the field directly, so no layout is requested before any subviews exist.
			this.isInputVisible = true;

			this.empty = new MBSupportEmpty();
			this.empty.SetVisibility(false);
			this.AddSubview(this.empty);
		}

		#endregion
	}
}

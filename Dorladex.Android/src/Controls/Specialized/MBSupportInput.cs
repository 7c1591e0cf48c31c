/*
 * Renders a tappable add-message bar: a transparent button fills the area inside the padding and
 * holds a label centred vertically by a star-auto-star grid. Button clicks are raised again as
 * this view's Clicked event, with this view as the sender. OnDraw paints thin separators whose
 * placement depends on IsStandalone.
 */
using Android.Content;
using Android.Text;
using Android.Text.Method;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Dorladex.Resources;
using AView = Android.Views.View;

namespace Dorladex.Controls.Specialized {
	internal class MBSupportInput : MBView {
		private static readonly float Padding = MBMetrics.Scale(18);
		private static readonly float Separator = MBMetrics.Scale(1);
		private static readonly float InputHeight = MBMetrics.Scale(30);

		private MBButton button;
		private bool standalone;
		private MBSound sound;

		public MBSupportInput() {
			this.InitializeTheme();
		}

		public MBSupportInput(System.IntPtr ptr, Android.Runtime.JniHandleOwnership ownership) : base(ptr, ownership) {
		}

		#region Events

		public event System.EventHandler Clicked;

		#endregion

		#region Public methods

		public bool IsStandalone {
			get {
				return this.standalone;
			}
			set {
				if (this.standalone != value) {
					this.standalone = value;
					// The redraw picks up the new separator placement, and the superviews are also
					// marked for layout.
					this.SetNeedsLayoutOnSuperviews();
					this.SetNeedsDisplay();
				}
			}
		}

		#endregion

		#region MBView

		protected override MBSizeF OnMeasure(MBSizeF size) {
			size.Width -= Padding * 2;

			// Height is fixed at the input height plus padding on both sides (30 + 2 × 18 scaled
			// units). Width follows the button, measured within the padded width.
			return new MBSizeF(this.button.Measure(size).Width + Padding * 2, InputHeight + Padding * 2);
		}

		protected override void OnLayout(bool changed) {
			MBRectangleF rect = this.GetRelativeFrame();
			MBSizeF size = rect.Size;

			size.Height -= Padding * 2;
			size.Width -= Padding * 2;

			this.button.SetFrame(new MBRectangleF(Padding, Padding, size.Width, size.Height), false);

			base.OnLayout(changed);
		}

		protected override void OnDraw(MBCanvas canvas) {
			MBRectangleF rect = this.GetRelativeFrame();

			MBRectangleF separatorRect = rect;
			separatorRect.Height = Separator;

			// When standalone, a single separator runs along the top, inset by the padding on both
			// sides. Otherwise full-width separators are drawn at both the top and the bottom.
			if (this.standalone) {
				separatorRect.X = Padding;
				separatorRect.Width -= Padding * 2;
			}

			canvas.SaveState();
			canvas.SetFillColor(Colors.SupportSeparator);

			canvas.FillRect(separatorRect);

			if (!this.standalone) {
				separatorRect.Y = rect.Height - separatorRect.Height;
				canvas.FillRect(separatorRect);
			}

			canvas.RestoreState();
		}

		protected override void OnDisposed() {
			if (this.button != null) {
				// The handler is removed before disposal, so the button no longer reaches this
				// view.
				this.button.Clicked -= this.OnButtonClicked;
				this.button.RemoveFromSuperviewAndDispose();
				this.button = null;
			}

			base.OnDisposed();
		}

		#endregion

		#region Private methods

		private void OnButtonClicked(object sender, System.EventArgs e) {
			if (this.Clicked != null) {
				this.Clicked(this, System.EventArgs.Empty);
			}
		}
		
		private void PlaySound() {
			this.sound.Play();
		}

		#region Layout

		private void InitializeTheme() {
			this.SetDrawingEnabled(true);

			// Set on the field directly, so construction does not request a relayout of
			// superviews.
			this.standalone = true;

			this.sound = Sounds.SendMessageCompleted;

			this.button = new MBButton(MBButtonStyle.ContentTransparent);

			MBVerticalGrid verticalGrid = new MBVerticalGrid();

			MBLabel label = new MBLabel() {
				Text = Strings.SupportAddMessage,
				Font = Fonts.FontNormal,
				TextColor = Colors.GrayText,
				TextAlignment = MBTextAlignment.Left
			};

			verticalGrid.Add(new MBGridCell(MBGridSizing.Star, 1));
			verticalGrid.Add(new MBGridCell(MBGridSizing.Auto, label));
			verticalGrid.Add(new MBGridCell(MBGridSizing.Star, 1));

			this.button.AddSubview(verticalGrid);
			this.AddSubview(this.button);

			this.button.Clicked += this.OnButtonClicked;
		}

		#endregion

		#endregion
	}
}

/*
 * Shows a support case title as a single bold, truncated line in a fixed-height header. The height
 * is always twice the padding. OnLayout measures the title and caches its rectangle, and OnDraw
 * paints into that rectangle, so a title change requests both a layout and a redraw.
 */
using Android.Content;
using Android.Text;
using Android.Views.InputMethods;

namespace Dorladex.Controls.Specialized {
	internal class MBSupportHeader : MBView {
		private static readonly float Padding = MBMetrics.Scale(18);
		private static readonly float Spacing = MBMetrics.Scale(10);

		private string caseTitle;
		private MBRectangleF rectName;

		public MBSupportHeader() {
			this.InitializeTheme();
		}

		public MBSupportHeader(System.IntPtr ptr, Android.Runtime.JniHandleOwnership ownership) : base(ptr, ownership) {
		}

		#region Public methods

		public string CaseTitle {
			get {
				return this.caseTitle;
			}
			set {
				if (this.caseTitle != value) {
					this.caseTitle = value;

					this.SetNeedsDisplay();
					this.SetNeedsLayout();
				}
			}
		}

		#endregion

		#region MBView

		protected override MBSizeF OnMeasure(MBSizeF size) {
			float height = Padding * 2;

			return new MBSizeF(size.Width, height);
		}

		protected override void OnLayout(bool changed) {
			MBRectangleF rect = this.GetRelativeFrame();
			MBSizeF size = rect.Size;

			if (!string.IsNullOrEmpty(this.caseTitle)) {
				MBTextSizeF textSize = this.MeasureText(this.caseTitle, Fonts.FontLargeNarrowBold, size.Width, MBTextFlow.Truncate);
				// The title starts one padding in from the left and is centred vertically, then
				// nudged down by two scaled units.
				this.rectName = new MBRectangleF(Padding, rect.Height.Center(textSize.Height) + MBMetrics.Scale(2), textSize.Width, textSize.Height);
			}
			else {
				// A null or empty title gets an empty rect, and DrawCaseTitle skips that case
				// anyway.
				this.rectName = MBRectangleF.Empty;
			}
		}

		protected override void OnDraw(MBCanvas canvas) {
			MBRectangleF rect = this.GetRelativeFrame();

			this.DrawCaseTitle(rect, canvas);
		}

		#endregion

		#region Private methods

		private void DrawCaseTitle(MBRectangleF rect, MBCanvas canvas) {
			if (!string.IsNullOrEmpty(this.caseTitle)) {
				this.DrawText(canvas, this.caseTitle, Fonts.FontLargeNarrowBold, Colors.BlackText, this.rectName, MBTextFlow.Truncate);
			}
		}

		private void InitializeTheme() {
			this.SetDrawingEnabled(true);
			this.SetSoftwareLayerIfNeeded();
		}

		#endregion
	}
}

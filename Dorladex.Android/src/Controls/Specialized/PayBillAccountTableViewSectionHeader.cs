/*
 * Draws a pay-bill account section header whose band under the title shows a message built from a
 * format string and the biller's display name. The message sits in a fixed-height content area.
 * The wrapper class exposes BillerDisplayName and a binding for it, and forwards the name to the
 * native view, which requests a content update when the name changes.
 */
using System;
using Dorladex.Resources;

namespace Dorladex.Controls.Specialized
{
	internal class PayBillAccountTableViewSectionHeader : TableViewSectionHeader
	{
		public new MBPayBillAccountTableSectionHeaderView View
		{
			get
			{
				return (MBPayBillAccountTableSectionHeaderView)base.View;
			}
		}

		public string BillerDisplayName
		{
			get
			{
				return View.BillerDisplayName;
			}
			set
			{
				if (View.BillerDisplayName != value)
				{
					View.BillerDisplayName = value;
					OnPropertyChanged("BillerDisplayName");
				}
			}
		}

		/// <summary>
		/// A new binding disposes the old one, is pointed at BillerDisplayName and pushes its value
		/// at once. Setting null only detaches.
		/// </summary>
		public Dorladex.Data.Binding BillerDisplayNameBinding
		{
			get
			{
				return billerDisplayNameBinding;
			}
			set
			{
				if (billerDisplayNameBinding != value)
				{
					if (billerDisplayNameBinding != null)
						billerDisplayNameBinding.Dispose();
					billerDisplayNameBinding = value;
					if (billerDisplayNameBinding != null)
					{
						billerDisplayNameBinding.Target = this;
						billerDisplayNameBinding.TargetPath = "BillerDisplayName";
						billerDisplayNameBinding.UpdateTarget();
					}
					OnPropertyChanged("BillerDisplayNameBinding");
				}
			}
		}

		private Dorladex.Data.Binding billerDisplayNameBinding;

		public PayBillAccountTableViewSectionHeader() : base(new MBPayBillAccountTableSectionHeaderView())
		{
		}

		/// <summary>
		/// Setting the binding to null through its setter disposes it before the base teardown.
		/// </summary>
		protected override void OnDisposed()
		{
			BillerDisplayNameBinding = null;
			base.OnDisposed();
		}
	}

	internal class MBPayBillAccountTableSectionHeaderView : MBTableViewSectionHeader
	{
		public static readonly float HeaderHeight = MBMetrics.Scale(35);

		public static readonly float ContentHeight = MBMetrics.Scale(90);

		public static readonly float ContentPadding = MBMetrics.Scale(50);

		public string BillerDisplayName
		{
			get
			{
				return billerDisplayName;
			}
			set
			{
				if (billerDisplayName != value)
				{
					billerDisplayName = value;
					UpdateContent(true);
				}
			}
		}

		public MBPayBillAccountTableSectionHeaderView()
		{
		}

		public MBPayBillAccountTableSectionHeaderView(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership) : base (ptr, ownership)
		{
		}

		protected override MBRectangleF GetHeaderFrame()
		{
			var frame = base.GetHeaderFrame();
			frame.Height = HeaderHeight;
			return frame;
		}

		/// <summary>
		/// The content area is a fixed 90 units tall, starting just under the 35-unit title band,
		/// whatever the view's own height.
		/// </summary>
		protected virtual MBRectangleF GetContentFrame()
		{
			var frame = GetRelativeFrame();
			frame.Y = HeaderHeight;
			frame.Height = ContentHeight;
			return frame;
		}

		/// <summary>
		/// The message wraps within the content width minus 50 units on each side and is centered
		/// both ways in the space that remains.
		/// </summary>
		protected override void UpdateContentLayout()
		{
			var frame = GetContentFrame();
			frame.X += ContentPadding;
			frame.Width -= ContentPadding * 2;
			// The string formatted here must match the one in DrawText, or the drawn text will not
			// match the measured rectangle.
			var textSize = MeasureText(string.Format(Strings.PayBillAccountPickerNoFreeMethod, billerDisplayName), Fonts.FontSmall, frame.Width, MBTextFlow.WordWrap);
			rectEmpty = new MBRectangleF
			(
				frame.X + frame.Width.Center(textSize.Width),
				frame.Y + frame.Height.Center(textSize.Height),
				textSize.Width,
				textSize.Height
			);
			base.UpdateContentLayout();
		}

		/// <summary>
		/// The content band is filled before the base background is drawn.
		/// </summary>
		protected override void DrawBackground(MBRectangleF rect, MBCanvas canvas)
		{
			var frame = GetContentFrame();
			canvas.SetFillColor(Colors.TableViewHeaderContentBackground);
			canvas.FillRect(frame);
			base.DrawBackground(rect, canvas);
		}

		protected override void DrawText(MBRectangleF rect, MBCanvas canvas)
		{
			DrawText(canvas, string.Format(Strings.PayBillAccountPickerNoFreeMethod, billerDisplayName), Fonts.FontSmall, Colors.TableViewHeaderText, rectEmpty, MBTextAlignment.Center, MBTextFlow.WordWrap);
			base.DrawText(rect, canvas);
		}

		private string billerDisplayName;

		private MBRectangleF rectEmpty;
	}
}

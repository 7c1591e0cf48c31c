/*
 * Draws a service summary row that can stack up to three extra blocks: balance, bill and payment.
 * Each block is an optional image with a bold one-line title and up to two lines of details. The
 * row also has an add-nickname button, a pay button and a palette-tinted checkmark. Every property
 * setter ignores unchanged values and otherwise calls UpdateContent(true).
 * PositionAdditionalContent fills the private rectangles that DrawContent reads, and both use the
 * same hasBill/hasBalance/hasPayment and IsLinkBillers checks, so a block is drawn only where it
 * was placed. IsLinkBillers switches to a mode with no main image or checkmark, with the title and
 * details shifted right and the blocks placed under the details.
 */
using System;
using Android.Graphics;
using Dorladex.Models;
using Dorladex.ViewModels;
using Dorladex.Resources;

namespace Dorladex.Controls.Specialized
{
	internal class MBServiceSummaryTableViewCell : MBTableViewCell
	{
		/// <summary>
		/// Handlers are attached directly to the nickname button's Clicked event, so they are held
		/// by the button, not by the cell.
		/// </summary>
		public event EventHandler AddNicknamedClicked
		{
			add {
				buttonNickname.Clicked += value;
			}
			remove {
				buttonNickname.Clicked -= value;
			}
		}

		public event EventHandler PayBillClicked
		{
			add {
				buttonPay.Clicked += value;
			}
			remove {
				buttonPay.Clicked -= value;
			}
		}

		public bool HasPayment {
			get
			{
				return hasPayment;
			}
			set
			{
				if (hasPayment != value)
				{
					hasPayment = value;
					UpdateContent(true);
				}
			}
		}

		/// <summary>
		/// A new image disposes the one held before, so callers must not keep using the replaced
		/// image. Setting an image that MBImage.Equals reports as the same does nothing.
		/// </summary>
		public MBImage PaymentImage
		{
			get
			{
				return paymentImage;
			}
			set
			{
				if (!MBImage.Equals(paymentImage, value))
				{
					if (paymentImage != null)
						paymentImage.Dispose();
					paymentImage = value;
					UpdateContent(true);
				}
			}
		}

		public string PaymentText
		{
			get
			{
				return paymentText;
			}
			set
			{
				if (paymentText != value)
				{
					paymentText = value;
					UpdateContent(true);
				}
			}
		}

		public string PaymentDetails
		{
			get
			{
				return paymentDetails;
			}
			set
			{
				if (paymentDetails != value)
				{
					paymentDetails = value;
					UpdateContent(true);
				}
			}
		}

		public bool HasBalance
		{
			get
			{
				return hasBalance;
			}
			set
			{
				if (hasBalance != value)
				{
					hasBalance = value;
					UpdateContent(true);
				}
			}
		}

		public bool HasBill
		{
			get
			{
				return hasBill;
			}
			set
			{
				if (hasBill != value)
				{
					hasBill = value;
					UpdateContent(true);
				}
			}
		}

		public MBImage BalanceImage
		{
			get
			{
				return balanceImage;
			}
			set
			{
				if (!MBImage.Equals(balanceImage, value))
				{
					if (balanceImage != null)
						balanceImage.Dispose();
					balanceImage = value;
					UpdateContent(true);
				}
			}
		}

		public string BalanceText
		{
			get
			{
				return balanceText;
			}
			set
			{
				if (balanceText != value)
				{
					balanceText = value;
					UpdateContent(true);
				}
			}
		}

		public string BalanceDetails
		{
			get
			{
				return balanceDetails;
			}
			set
			{
				if (balanceDetails != value)
				{
					balanceDetails = value;
					UpdateContent(true);
				}
			}
		}

		public MBImage BillImage
		{
			get
			{
				return billImage;
			}
			set
			{
				if (!MBImage.Equals(billImage, value))
				{
					if (billImage != null)
						billImage.Dispose();
					billImage = value;
					UpdateContent(true);
				}
			}
		}

		public string BillText
		{
			get
			{
				return billText;
			}
			set
			{
				if (billText != value)
				{
					billText = value;
					UpdateContent(true);
				}
			}
		}

		public string BillDetails
		{
			get
			{
				return billDetails;
			}
			set
			{
				if (billDetails != value)
				{
					billDetails = value;
					UpdateContent(true);
				}
			}
		}

		/// <summary>
		/// The text is stored on the pay button itself. A change also triggers a relayout, because
		/// PositionBill sizes the button's frame from its measured text.
		/// </summary>
		public string PayBillText
		{
			get
			{
				return buttonPay.Text;
			}
			set
			{
				if (buttonPay.Text != value)
				{
					buttonPay.Text = value;
					UpdateContent(true);
				}
			}
		}

		/// <summary>
		/// Visibility is read from and written to the button, and the cell keeps no separate flag.
		/// </summary>
		public bool IsAddNicknameVisible
		{
			get
			{
				return buttonNickname.GetVisibility();
			}
			set
			{
				if (buttonNickname.GetVisibility() != value)
				{
					buttonNickname.SetVisibility(value);
					UpdateContent(true);
				}
			}
		}

		public bool IsPayBillVisible
		{
			get
			{
				return buttonPay.GetVisibility();
			}
			set
			{
				if (buttonPay.GetVisibility() != value)
				{
					buttonPay.SetVisibility(value);
					UpdateContent(true);
				}
			}
		}

		/// <summary>
		/// Hides the base image while in link mode. Layout then moves the title and details right
		/// and stacks the blocks under the details, and the checkmark is neither placed nor drawn.
		/// </summary>
		public bool IsLinkBillers
		{
			get
			{
				return isLinkBillers;
			}
			set
			{
				if (isLinkBillers != value)
				{
					IsImageVisible = !value;
					isLinkBillers = value;
					UpdateContent(true);
				}
			}
		}

		/// <summary>
		/// Both buttons take the palette color as their text color and a darker variant from
		/// Colors.CreateDarkColor for the pressed state.
		/// </summary>
		protected override void OnPaletteColorChanged()
		{
			MBColor paletteColor = PaletteColor;
			MBColor pressColor = Colors.CreateDarkColor(paletteColor);
			buttonNickname.TextColor = paletteColor;
			buttonNickname.TextPressColor = pressColor;
			buttonPay.TextColor = paletteColor;
			buttonPay.TextPressColor = pressColor;
		}

		/// <summary>
		/// Each block gets a 60-unit slot. The spacing separates the first slot from the details
		/// only in link mode, and the pay button sits 8 units to the right of the bill text.
		/// </summary>
		private static readonly float BillBalanceHeight = MBMetrics.Scale(60);
		private static readonly float BillBalanceSpacing = MBMetrics.Scale(10);
		private static readonly float BillPaySpacing = MBMetrics.Scale(8);
		/// <summary>
		/// Margins measured from the cell's bottom-right corner to the checkmark.
		/// </summary>
		private static readonly float MarginBottomCheck = MBMetrics.Scale(20);
		private static readonly float MarginRightCheck = MBMetrics.Scale(25);

		public MBServiceSummaryTableViewCell ()
		{
			InitializeTheme();
		}

		public MBServiceSummaryTableViewCell(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership) : base(ptr, ownership)
		{
		}

		/// <summary>
		/// Creates both buttons as subviews and loads the checkmark image. Only the parameterless
		/// constructor calls it.
		/// </summary>
		private void InitializeTheme()
		{
			buttonNickname = new MBTextButton
			{
				Font = Fonts.FontSmallBold,
				Text = Strings.CommandAddNickname,
			};
			AddSubview(buttonNickname);
			buttonPay = new MBTextButton
			{
				Font = Fonts.FontSmallBold,
			};
			AddSubview(buttonPay);
			check = new MBImage("Images/balance_checkmark");
		}

		/// <summary>
		/// The image and text are kept within the top 60 scaled units, whatever bottom the base
		/// passes in, which leaves the space below for the blocks.
		/// </summary>
		protected override float PositionImage(MBRectangleF rect, float top, float bottom, float left, float right)
		{
			return base.PositionImage(rect, top, top + MBMetrics.Scale(60), left, right);
		}

		protected override void PositionText(MBRectangleF rect, float top, float bottom, float left, float right)
		{
			base.PositionText(rect, top, top + MBMetrics.Scale(60), left, right);
		}

		/// <summary>
		/// The nickname button and details are placed first because the link-mode blocks start
		/// under RectDetails as PositionDetails sets it.
		/// </summary>
		protected override void PositionAdditionalContent(MBRectangleF rect)
		{
			PositionNicknameButton(rect);
			PositionDetails(rect);
			if (hasBill)
				PositionBill(rect);
			if (hasBalance)
				PositionBalance(rect);
			if (hasPayment)
				PositionPayment(rect);
			if (!IsLinkBillers)
				PositionCheckmark(rect);
		}

		/// <summary>
		/// The nickname button sits directly below the title at its measured size.
		/// </summary>
		protected virtual void PositionNicknameButton(MBRectangleF rect)
		{
			var size = rect.Size;
			var buttonSize = buttonNickname.Measure(size);
			var rectTitle = RectTitle;
			buttonNickname.SetFrame
			(
				new MBRectangleF
				(
					rectTitle.X,
					rectTitle.Bottom,
					buttonSize.Width,
					buttonSize.Height
				)
			);
		}

		/// <summary>
		/// In link mode the title and details both start at 4.5 times the left padding, with the
		/// details 45 units down. Otherwise only the details move, to twice the padding and 65
		/// units down.
		/// </summary>
		protected virtual void PositionDetails(MBRectangleF rect)
		{
			var padding = Padding;
			if (isLinkBillers)
			{
				var paddingLeft = padding.ScaledLeft;
				var rectTitle = RectTitle;
				rectTitle.X = paddingLeft * 4.5f;
				RectTitle = rectTitle;
				var rectDetails = RectDetails;
				rectDetails.X = paddingLeft * 4.5f;
				rectDetails.Y = MBMetrics.Scale(45);
				RectDetails = rectDetails;
			}
			else
			{
				var rectDetails = RectDetails;
				rectDetails.X = padding.ScaledLeft * 2;
				rectDetails.Y = MBMetrics.Scale(65);
				RectDetails = rectDetails;
			}
		}

		/// <summary>
		/// Slots stack downward from 90 scaled units, or from below the details in link mode:
		/// balance first, then bill, then payment. With all three blocks the slot tops fall at 90,
		/// 150 and 210. itemBottom holds the top of the slot.
		/// </summary>
		protected virtual void PositionBill(MBRectangleF rect)
		{
			var padding = Padding;
			var paddingLeft = padding.ScaledLeft;
			var itemLeft = paddingLeft * 2;
			var itemBottom = MBMetrics.Scale(90);
			if (isLinkBillers)
			{
				itemBottom = RectDetails.Bottom + BillBalanceSpacing;
			}
			var itemHeight = BillBalanceHeight;
			// The width leaves out the padding on both sides, one extra left padding and the
			// adorner bar. An image takes its own width plus one more padding and pushes the text
			// right.
			var itemWidth = rect.Width - padding.ScaledWidth - paddingLeft;
			itemWidth -= AdornerBarWidth;
			if (hasBalance)
				itemBottom += BillBalanceHeight;
			var imageSize = MBSizeF.Empty;
			if (billImage != null)
			{
				imageSize = billImage.IntrinsicSize;
				rectBillImage = new MBRectangleF
				(
					itemLeft,
					itemBottom + IntExtensions.Center(itemHeight, imageSize.Height),
					imageSize.Width,
					imageSize.Height
				);
				itemLeft += imageSize.Width;
				itemLeft += paddingLeft;
				itemWidth -= imageSize.Width;
				itemWidth -= paddingLeft;
			}
			var textSize = MeasureText(billText, Fonts.FontSmallBold, itemWidth, MBTextFlow.Truncate);
			var detailsSize = MeasureText(billDetails, Fonts.FontSmall, itemWidth, MBTextFlow.WordWrapAndTruncateLastLine, 2);
			// The title and details are centered together in the 60-unit slot, with the details
			// directly under the title.
			rectBillText = new MBRectangleF
			(
				itemLeft,
				itemBottom + IntExtensions.Center(itemHeight, textSize.Height + detailsSize.Height),
				textSize.Width,
				textSize.Height
			);
			rectBillDetails = new MBRectangleF
			(
				itemLeft,
				rectBillText.Bottom,
				detailsSize.Width,
				detailsSize.Height
			);
			var buttonSize = buttonPay.Measure(rect.Size);
			// On extra-narrow devices the pay button drops below the bill details. Otherwise it
			// sits beside the bill title, aligned to its top.
			if (DeviceInfo.IsExtraNarrow)
				buttonPay.SetFrame
				(
					new MBRectangleF
					(
						itemLeft,
						rectBillDetails.Bottom,
						buttonSize.Width,
						buttonSize.Height
					)
				);
			else
				buttonPay.SetFrame
				(
					new MBRectangleF
					(
						rectBillText.Right + BillPaySpacing,
						rectBillText.Y,
						buttonSize.Width,
						buttonSize.Height
					)
				);
		}

		/// <summary>
		/// Balance always takes the first slot, so it adds no offset for the other blocks.
		/// </summary>
		protected virtual void PositionBalance(MBRectangleF rect)
		{
			var padding = Padding;
			var paddingLeft = padding.ScaledLeft;
			var itemLeft = paddingLeft * 2;
			var itemBottom = MBMetrics.Scale(90);
			if (isLinkBillers)
			{
				itemBottom = RectDetails.Bottom + BillBalanceSpacing;
			}
			var itemHeight = BillBalanceHeight;
			var itemWidth = rect.Width - padding.ScaledWidth - paddingLeft;
			itemWidth -= AdornerBarWidth;
			var imageSize = MBSizeF.Empty;
			if (balanceImage != null)
			{
				imageSize = balanceImage.IntrinsicSize;
				rectBalanceImage = new MBRectangleF
				(
					itemLeft,
					itemBottom + IntExtensions.Center(itemHeight, imageSize.Height),
					imageSize.Width,
					imageSize.Height
				);
				itemLeft += imageSize.Width;
				itemLeft += paddingLeft;
				itemWidth -= imageSize.Width;
				itemWidth -= paddingLeft;
			}
			var textSize = MeasureText(balanceText, Fonts.FontSmallBold, itemWidth, MBTextFlow.Truncate);
			var detailsSize = MeasureText(balanceDetails, Fonts.FontSmall, itemWidth, MBTextFlow.WordWrapAndTruncateLastLine, 2);
			rectBalanceText = new MBRectangleF
			(
				itemLeft,
				itemBottom + IntExtensions.Center(itemHeight, textSize.Height + detailsSize.Height),
				textSize.Width,
				textSize.Height
			);
			rectBalanceDetails = new MBRectangleF
			(
				itemLeft,
				rectBalanceText.Bottom,
				detailsSize.Width,
				detailsSize.Height
			);
		}

		protected virtual void PositionPayment(MBRectangleF rect)
		{
			var padding = Padding;
			var paddingLeft = padding.ScaledLeft;
			var itemLeft = paddingLeft * 2;
			var itemBottom = MBMetrics.Scale(90);
			if (isLinkBillers)
			{
				itemBottom = RectDetails.Bottom + BillBalanceSpacing;
			}
			var itemHeight = BillBalanceHeight;
			var itemWidth = rect.Width - padding.ScaledWidth - paddingLeft;
			itemWidth -= AdornerBarWidth;
			// Payment goes under the bill and balance slots. When the pay button is visible on an
			// extra-narrow device it hangs below the bill details, so 20 more units are skipped:
			// with a bill only, the top is 90 + 60 + 20 = 170.
			if (hasBill)
			{
				itemBottom += BillBalanceHeight;
				if (IsPayBillVisible && DeviceInfo.IsExtraNarrow)
					itemBottom += MBMetrics.Scale(20);
			}
			if (hasBalance)
				itemBottom += BillBalanceHeight;
			var imageSize = MBSizeF.Empty;
			if (paymentImage != null)
			{
				imageSize = paymentImage.IntrinsicSize;
				rectPaymentImage = new MBRectangleF
				(
					itemLeft,
					itemBottom + IntExtensions.Center(itemHeight, imageSize.Height),
					imageSize.Width,
					imageSize.Height
				);
				itemLeft += imageSize.Width;
				itemLeft += paddingLeft;
				itemWidth -= imageSize.Width;
				itemWidth -= paddingLeft;
			}
			var textSize = MeasureText(paymentText, Fonts.FontSmallBold, itemWidth, MBTextFlow.Truncate);
			var detailsSize = MeasureText(paymentDetails, Fonts.FontSmall, itemWidth, MBTextFlow.WordWrapAndTruncateLastLine, 2);
			rectPaymentText = new MBRectangleF
			(
				itemLeft,
				itemBottom + IntExtensions.Center(itemHeight, textSize.Height + detailsSize.Height),
				textSize.Width,
				textSize.Height
			);
			rectPaymentDetails = new MBRectangleF
			(
				itemLeft,
				rectPaymentText.Bottom,
				detailsSize.Width,
				detailsSize.Height
			);
		}

		/// <summary>
		/// Anchors the checkmark's bottom-right corner 25 units from the right edge and 20 units
		/// from the bottom of the cell.
		/// </summary>
		protected virtual void PositionCheckmark(MBRectangleF rect)
		{
			var size = check.IntrinsicSize;
			rectCheckmark = new MBRectangleF
			(
				rect.Width - size.Width - MarginRightCheck,
				rect.Height - size.Height - MarginBottomCheck,
				size.Width,
				size.Height
			);
		}

		/// <summary>
		/// Blocks are drawn under the same flags that chose their layout, so a stale rectangle from
		/// a hidden block is never used.
		/// </summary>
		protected override void DrawContent(MBRectangleF rect, MBCanvas canvas)
		{
			base.DrawContent(rect, canvas);
			if (hasBill)
				DrawBill(rect, canvas);
			if (hasBalance)
				DrawBalance (rect, canvas);
			if (hasPayment)
				DrawPayment(rect, canvas);
			if (!IsLinkBillers)
				DrawCheckmark(rect, canvas);
		}

		/// <summary>
		/// The title and details pick pressed or normal colors through SelectTextColor. The details
		/// are drawn with the same two-line limit they were measured with.
		/// </summary>
		protected virtual void DrawBill(MBRectangleF rect, MBCanvas canvas)
		{
			if (billImage != null)
			{
				billImage.SetBounds(rectBillImage);
				billImage.Draw(canvas);
			}
			DrawText
			(
				canvas,
				billText,
				Fonts.FontSmallBold,
				SelectTextColor(TextPressColor, TextColor),
				rectBillText,
				MBTextFlow.Truncate
			);
			DrawText
			(
				canvas,
				billDetails,
				Fonts.FontSmall,
				SelectTextColor(DetailsTextPressColor, DetailsTextColor),
				rectBillDetails,
				MBTextAlignment.Left,
				MBTextFlow.WordWrapAndTruncateLastLine,
				2
			);
		}

		protected virtual void DrawBalance(MBRectangleF rect, MBCanvas canvas)
		{
			if (balanceImage != null)
			{
				balanceImage.SetBounds(rectBalanceImage);
				balanceImage.Draw(canvas);
			}
			DrawText
			(
				canvas,
				balanceText,
				Fonts.FontSmallBold,
				SelectTextColor(TextPressColor, TextColor),
				rectBalanceText,
				MBTextFlow.Truncate
			);
			DrawText
			(
				canvas,
				balanceDetails,
				Fonts.FontSmall,
				SelectTextColor(DetailsTextPressColor, DetailsTextColor),
				rectBalanceDetails,
				MBTextAlignment.Left,
				MBTextFlow.WordWrapAndTruncateLastLine,
				2
			);
		}

		protected virtual void DrawPayment(MBRectangleF rect, MBCanvas canvas)
		{
			if (paymentImage != null)
			{
				paymentImage.SetBounds(rectPaymentImage);
				paymentImage.Draw(canvas);
			}
			DrawText
			(
				canvas,
				paymentText,
				Fonts.FontSmallBold,
				SelectTextColor(TextPressColor, TextColor),
				rectPaymentText,
				MBTextFlow.Truncate
			);
			DrawText
			(
				canvas,
				paymentDetails,
				Fonts.FontSmall,
				SelectTextColor(DetailsTextPressColor, DetailsTextColor),
				rectPaymentDetails,
				MBTextAlignment.Left,
				MBTextFlow.WordWrapAndTruncateLastLine,
				2
			);
		}

		protected virtual void DrawCheckmark(MBRectangleF rect, MBCanvas canvas)
		{
			// The mask is applied on every draw from the current PaletteColor.
			check.AddMask(PaletteColor);
			check.SetBounds(rectCheckmark);
			check.Draw(canvas);
		}

		private bool hasBalance;

		private bool hasBill;

		private MBImage balanceImage;

		private string balanceText;

		private string balanceDetails;

		private MBImage billImage;

		private string billText;

		private string billDetails;

		private MBTextButton buttonNickname;

		private MBTextButton buttonPay;

		private bool hasPayment;

		private MBImage paymentImage;

		private string paymentText;

		private string paymentDetails;

		private MBImage check;

    	/// <summary>
    	/// These rectangles are written by the Position methods and read by the matching Draw
    	/// methods. A block's rectangles are refreshed only while its flag is on.
    	/// </summary>
    	MBRectangleF rectBalanceImage;

		MBRectangleF rectBalanceText;

		MBRectangleF rectBalanceDetails;

		MBRectangleF rectBillImage;

		MBRectangleF rectBillText;

		MBRectangleF rectBillDetails;

		MBRectangleF rectPaymentImage;

		MBRectangleF rectPaymentText;

		MBRectangleF rectPaymentDetails;

		MBRectangleF rectCheckmark;

		private bool isLinkBillers;
	}
}

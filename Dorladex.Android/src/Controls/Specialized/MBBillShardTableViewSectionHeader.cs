/*
 * Draws a bill section header: a fixed title band over an empty-state area that shows a themed
 * image beside a message about the section's date. The wrapper class exposes Date and a
 * DateBinding to the data layer and forwards Date to the native view. On each real change the view
 * rebuilds its message and requests a content update. UpdateContentLayout fills the rectangles
 * that OnDraw and DrawText read. The image is only loaded there, so OnDraw skips it until a layout
 * pass has run with a positive content height.
 */
using System;
using Android.Graphics;
using Dorladex.Data;
using Dorladex.Models;
using Dorladex.ViewModels;
using Dorladex.Resources;

namespace Dorladex.Controls.Specialized
{
	internal class BillShardTableViewSectionHeader : TableViewSectionHeader
	{
		public new MBBillShardTableViewSectionHeader View
		{
			get
			{
				return (MBBillShardTableViewSectionHeader)base.View;
			}
		}

		public DateTime? Date
		{
			get
			{
				return View.Date;
			}
			set
			{
				var current = View.Date;
				// Counts a change when exactly one side is null or both hold different dates, so
				// null to null or the same date raises no change event.
				if ((current != null) != (value != null) || (current != null && current.Value != value.Value))
				{
					View.Date = value;
					OnPropertyChanged("Date");
				}
			}
		}

		/// <summary>
		/// A new binding disposes the old one, is pointed at the Date property and pushes its
		/// current source value right away. Setting null only detaches.
		/// </summary>
		public Binding DateBinding
		{
			get
			{
				return dateBinding;
			}
			set
			{
				if (dateBinding != value)
				{
					if (dateBinding != null)
						dateBinding.Dispose();
					dateBinding = value;
					if (dateBinding != null)
					{
						dateBinding.Target = this;
						dateBinding.TargetPath = "Date";
						dateBinding.UpdateTarget();
					}
					OnPropertyChanged("DateBinding");
				}
			}
		}

		private Binding dateBinding;

		public BillShardTableViewSectionHeader() : this(new MBBillShardTableViewSectionHeader())
		{
		}

		protected BillShardTableViewSectionHeader(MBBillShardTableViewSectionHeader view) : base(view)
		{
		}

		/// <summary>
		/// Clearing DateBinding goes through its setter, so the active binding is disposed before
		/// the base teardown.
		/// </summary>
		protected override void OnDisposed()
		{
			DateBinding = null;
			base.OnDisposed();
		}
	}

	internal class MBBillShardTableViewSectionHeader : MBTableViewSectionHeader
	{
		public static readonly float HeaderHeight = MBMetrics.Scale(40);

		public static readonly float ContentHeight = MBMetrics.Scale(60);

		private static readonly float ImageSpacing = MBMetrics.Scale(10);

		public DateTime? Date
		{
			get
			{
				return date;
			}
			set
			{
				var current = date;
				if ((current != null) != (value != null) || (current != null && current.Value != value.Value))
				{
					date = value;
					// The message is rebuilt before the content update so the next layout measures
					// the new text.
					emptyText = GetEmptyText();
					UpdateContent(true);
				}
			}
		}

		public MBBillShardTableViewSectionHeader ()
		{
			InitializeTheme();
		}

		public MBBillShardTableViewSectionHeader(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership) : base(ptr, ownership)
		{
		}

		protected override MBRectangleF GetHeaderFrame()
		{
			var frame = base.GetHeaderFrame();
			frame.Height = HeaderHeight;
			return frame;
		}

		/// <summary>
		/// The content area is everything below the title band: it starts at HeaderHeight and loses
		/// that much height.
		/// </summary>
		protected virtual MBRectangleF GetContentFrame()
		{
			var frame = GetRelativeFrame();
			frame.Height -= HeaderHeight;
			frame.Y = HeaderHeight;
			return frame;
		}

		protected override void UpdateContentLayout()
		{
			var frame = GetContentFrame();
			if (frame.Height > 0)
			{
				if (image == null)
				{
					// Day of month modulo 5 picks one of five images; the 17th, for example, gives
					// 2. The choice is made once and kept until disposal.
					var day = DateTime.Today.Day % 5;
					image = new MBImage("Images/bills_empty_" + day);
				}
				var size = image.IntrinsicSize;
				var width = frame.Width;
				// Text may wrap only in the width left after the image and spacing. The group
				// width is then rebuilt from the measured text so that text and image can be
				// centered as one block.
				width -= size.Width;
				width -= ImageSpacing;
				var textSize = MeasureText(emptyText, Fonts.FontSmall, width, MBTextFlow.WordWrap);
				width = size.Width + ImageSpacing + textSize.Width;
				rectEmpty = new MBRectangleF
				(
					frame.Width.Center(width),
					frame.Y + frame.Height.Center(textSize.Height),
					textSize.Width,
					textSize.Height
				);
				// The image sits to the right of the message and is centered vertically in the
				// content area on its own height.
				rectImage = new MBRectangleF
				(
					rectEmpty.Right + ImageSpacing,
					frame.Y + frame.Height.Center(size.Height),
					size.Width,
					size.Height
				);
			}
			base.UpdateContentLayout();
		}
		

		protected override void OnDisposed()
		{
			if (image != null)
			{
				image.Dispose();
				image = null;
			}
			base.OnDisposed();
		}

		protected override void OnDraw(MBCanvas canvas)
		{
			base.OnDraw(canvas);
			if (image != null && !rectImage.IsEmpty)
			{
				image.AddMask(Colors.Theme);
				image.SetBounds(rectImage);
				image.Draw(canvas);
			}
		}

		protected override void DrawBackground(MBRectangleF rect, MBCanvas canvas)
		{
			var frame = GetContentFrame();
			canvas.SetFillColor(Colors.TableViewHeaderContentBackground);
			canvas.FillRect(frame);
			base.DrawBackground(rect, canvas);
		}

		/// <summary>
		/// Only the last header in the table gets a border line, along the bottom edge of its
		/// content area.
		/// </summary>
		protected override void DrawBorder(MBRectangleF rect, MBCanvas canvas)
		{
			base.DrawBorder(rect, canvas);
			if (IsLastInTable)
			{
				var frame = GetContentFrame();
				canvas.SetFillColor(Colors.TableViewHeaderBorder);
				canvas.FillRect
				(
					new MBRectangleF
					(
						0,
						frame.Bottom - BorderThickness,
						rect.Width,
						BorderThickness
					)
				);
			}
		}

		protected override void DrawText(MBRectangleF rect, MBCanvas canvas)
		{
			DrawText(canvas, emptyText, Fonts.FontSmall, Colors.TableViewHeaderText, rectEmpty, MBTextAlignment.Center, MBTextFlow.WordWrap);
			base.DrawText(rect, canvas);
		}

		/// <summary>
		/// A null date falls back to the today message. Otherwise today, past and future dates each
		/// get their own message, and the past and future ones have the date filled in.
		/// </summary>
		private string GetEmptyText()
		{
			if (date != null)
			{
				var value = date.Value;
				if (value.IsToday())
					return Strings.ShardSectionTodayEmpty;
				if (value.IsPast())
					return string.Format(Strings.ShardSectionDayPastEmpty, value.ToMonthDateOrdinalString());
				else
					return string.Format(Strings.ShardSectionDayFutureEmpty, value.ToMonthDateOrdinalString());
			}
			return Strings.ShardSectionTodayEmpty;
		}

		private void InitializeTheme()
		{
			this.SetBackground(Colors.AppBackground);
			SetDrawingEnabled(true);
			emptyText = GetEmptyText();
		}

		private DateTime? date;

		private MBImage image;

		private MBRectangleF rectEmpty;

		private MBRectangleF rectImage;

		private string emptyText;
	}
}

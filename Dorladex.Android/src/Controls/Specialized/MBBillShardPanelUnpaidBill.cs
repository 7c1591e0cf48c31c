/*
 * Native panel for planning a payment on an unpaid bill: an amount slider, or a notice with a
 * button in its place, above a date picker, each with a warning label that can fade in beneath it.
 * The property setters store values and call UpdateSlider or UpdatePicker, which turn nullable
 * inputs into the controls' ranges and mode and then re-evaluate the warnings. User edits flow the
 * other way: the slider and picker handlers write plannedAmount and plannedDate directly and raise
 * PlannedAmountChanged or PlannedDateChanged. rectSlider and rectPicker are recorded during layout
 * and read by the warning animations, and layout is skipped while either animation runs.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Dorladex.Models;
using Dorladex.Resources;

namespace Dorladex.Controls.Specialized
{
	internal class MBBillShardPanelUnpaidBill : MBDynamicTableViewPanel
	{
		private MBBillShardAmountSlider slider;
		private MBBillShardAmountSliderNotice sliderNotice;
		private MBLabel sliderWarning;
		private MBAnimationInOut sliderWarningAnimation;
		private MBBillShardDatePicker datePicker;
		private MBLabel datePickerWarning;
		private MBAnimationInOut datePickerWarningAnimation;
		private decimal? minimumDue;
		private decimal? minimumPaymentAmount;
		private decimal? amountDue;
		private decimal? plannedAmount;
		private DateTime? dueDate;
		private IEnumerable<DateTime> paydayDates;
		private DateTime? minimumPaymentDate;
		private DateTime? hardMaximumPaymentDate;
		private DateTime? softMaximumPaymentDate;
		private DateTime? plannedDate;
		/// <summary>
		/// These are the boxes laid out by PositionViews. They stay empty until the first layout,
		/// and while empty the warning updates set opacity at once instead of animating.
		/// </summary>
		private MBRectangleF rectPicker;
		private MBRectangleF rectSlider;

		public MBBillShardPanelUnpaidBill(MBDynamicTableViewCell cell) : base(cell)
		{
			InitializeTheme();
		}

		public MBBillShardPanelUnpaidBill(IntPtr ptr, JniHandleOwnership ownership) : base(ptr, ownership)
		{
		}

		public event EventHandler PlannedAmountChanged;

		/// <summary>
		/// Subscribers attach straight to sliderNotice's ButtonTapped event.
		/// </summary>
		public event EventHandler AmountNoticeCommandTapped
		{
			add { sliderNotice.ButtonTapped += value; }
			remove { sliderNotice.ButtonTapped -= value; }
		}

		public event EventHandler PlannedDateChanged;

		public DateTime? DueDate
		{
			get { return dueDate; }
			set
			{
				if (dueDate != value)
				{
					dueDate = value;
					UpdatePicker();
				}
			}
		}

		public IEnumerable<DateTime> PaydayDates
		{
			get { return paydayDates; }
			set
			{
				if (paydayDates != value)
				{
					paydayDates = value;
					UpdatePicker();
				}
			}
		}

		public DateTime? MinimumPaymentDate
		{
			get { return minimumPaymentDate; }
			set
			{
				if (minimumPaymentDate != value)
				{
					minimumPaymentDate = value;
					UpdatePicker();
				}
			}
		}

		public DateTime? HardMaximumPaymentDate
		{
			get { return hardMaximumPaymentDate; }
			set
			{
				if (hardMaximumPaymentDate != value)
				{
					hardMaximumPaymentDate = value;
					UpdatePicker();
				}
			}
		}

		public DateTime? SoftMaximumPaymentDate
		{
			get { return softMaximumPaymentDate; }
			set
			{
				if (softMaximumPaymentDate != value)
				{
					softMaximumPaymentDate = value;
					// The soft maximum does not limit the picker's range. It only decides whether
					// the date warning shows.
					UpdatePickerWarning();
				}
			}
		}

		public DateTime? PlannedDate
		{
			get { return plannedDate; }
			set
			{
				if (plannedDate != value)
				{
					plannedDate = value;
					UpdatePicker();
					UpdatePickerWarning();
				}
			}
		}

		public decimal? AmountDue
		{
			get { return amountDue; }
			set
			{
				if (amountDue != value)
				{
					amountDue = value;
					UpdateSlider();
				}
			}
		}

		public decimal? PlannedAmount
		{
			get { return plannedAmount; }
			set
			{
				if (plannedAmount != value)
				{
					plannedAmount = value;
					UpdateSlider();
				}
			}
		}

		public string AmountNoticeText
		{
			get { return sliderNotice.Text; }
			set
			{
				if (sliderNotice.Text != value)
				{
					sliderNotice.Text = value;

					// Null or empty text shows the slider and its warning label and hides the
					// notice; any other text does the reverse. Layout is requested either way
					// because the measured height changes.
					if (string.IsNullOrEmpty(value))
					{
						slider.SetVisibility(true);
						sliderWarning.SetVisibility(true);
						sliderNotice.SetVisibility(false);
					}
					else
					{
						slider.SetVisibility(false);
						sliderWarning.SetVisibility(false);
						sliderNotice.SetVisibility(true);
					}

					this.SetNeedsLayout();
				}
			}
		}

		public string AmountNoticeCommandText
		{
			get { return sliderNotice.ButtonText; }
			set
			{
				if (sliderNotice.ButtonText != value)
				{
					sliderNotice.ButtonText = value;
					this.SetNeedsLayout();
				}
			}
		}

		/// <summary>
		/// Gets/sets the value that represents the minimum amount in the slider.
		/// The slider thumb will not go below this amount.
		/// </summary>
		public decimal? MinimumPaymentAmount
		{
			get { return minimumPaymentAmount; }
			set
			{
				// Null is stored as 1, so a value cleared through this setter never reaches
				// UpdateSlider as null.
				if (value == null)
					value = 1;

				if (minimumPaymentAmount != value)
				{
					minimumPaymentAmount = value;
					UpdateSlider();
				}
			}
		}

		public decimal? MinimumDue
		{
			get { return minimumDue; }
			set
			{
				if (minimumDue != value)
				{
					minimumDue = value;
					UpdateSlider();
				}
			}
		}

		protected override void PositionViews(MBSizeF size, float x, float y)
		{
			// While a warning animates, layout is skipped so it does not overwrite the frames the
			// animation is moving.
			if (sliderWarningAnimation.IsAnimating || datePickerWarningAnimation.IsAnimating)
				return;

			if (slider.GetVisibility())
			{
				var sliderSize = slider.Measure(size);
				var sliderWarningSize = sliderWarning.Measure(size);
				// The slider's box is tall enough for the slider, its warning and an 8-unit scaled
				// gap. The slider is placed at the offset that Center gives for its height within
				// that box.
				rectSlider = new MBRectangleF(x, y, size.Width, sliderSize.Height + sliderWarningSize.Height + MBMetrics.Scale(8));
				slider.SetFrame(new MBRectangleF(rectSlider.X, rectSlider.Y + rectSlider.Height.Center(sliderSize.Height), sliderSize.Width, sliderSize.Height));

				// When the warning is fully shown, the slider is lifted by that same offset. This
				// matches where AnimateIn leaves it.
				if (sliderWarning.Opacity == 1f)
					slider.TranslationY = -rectSlider.Height.Center(sliderSize.Height);

				sliderWarning.SetFrame(new MBRectangleF(rectSlider.X, rectSlider.Bottom - sliderWarningSize.Height, sliderSize.Width, sliderWarningSize.Height));
			}
			else if (sliderNotice.GetVisibility())
			{
				// The notice is measured at the padded width and placed at ContentPaddingLeft
				// rather than at x.
				var sliderNoticeSize = new MBSizeF(size.Width - ContentPaddingWidth, size.Height);
				var sliderNoticeMeasuredSize = sliderNotice.Measure(sliderNoticeSize);
				rectSlider = new MBRectangleF(ContentPaddingLeft, y, sliderNoticeMeasuredSize.Width, sliderNoticeMeasuredSize.Height);
				sliderNotice.SetFrame(rectSlider);
			}

			var pickerSize = datePicker.Measure(size);
			var pickerWarningSize = datePickerWarning.Measure(size);
			// The picker box starts 20 scaled units below the slider or notice box and is laid out
			// the same way, with its warning set 10 scaled units above the box bottom.
			rectPicker = new MBRectangleF(x, rectSlider.Bottom + MBMetrics.Scale(20), size.Width, pickerSize.Height + pickerWarningSize.Height + MBMetrics.Scale(8, 10));
			datePicker.SetFrame(new MBRectangleF(rectPicker.X, rectPicker.Y + rectPicker.Height.Center(pickerSize.Height), pickerSize.Width, pickerSize.Height));

			if (datePickerWarning.Opacity == 1f)
				datePicker.TranslationY = -rectPicker.Height.Center(pickerSize.Height);

			datePickerWarning.SetFrame(new MBRectangleF(rectPicker.X, rectPicker.Bottom - pickerWarningSize.Height - MBMetrics.Scale(10), pickerSize.Width, pickerWarningSize.Height));
			// The base content starts 10 scaled units above the picker box bottom, level with the
			// bottom of the date warning.
			y = rectPicker.Bottom;
			y -= MBMetrics.Scale(10);

			base.PositionViews(size, x, y);
		}

		protected override MBSizeF MeasureViews(MBSizeF size)
		{
			var measuredSize = base.MeasureViews(size);
			// The height builds on the base content's height and adds each visible section's parts
			// in the order PositionViews stacks them.
			var measuredY = measuredSize.Height;

			if (slider.GetVisibility())
			{
				var sliderSize = slider.Measure(size);
				var sliderWarningSize = sliderWarning.Measure(size);
				measuredY += sliderSize.Height;
				measuredY += MBMetrics.Scale(8);
				measuredY += sliderWarningSize.Height;
			}
			else if (sliderNotice.GetVisibility())
			{
				var sliderNoticeSize = new MBSizeF(size.Width - ContentPaddingWidth, size.Height);
				var sliderNoticeMeasuredSize = sliderNotice.Measure(sliderNoticeSize);
				measuredY += sliderNoticeMeasuredSize.Height;
			}

			var pickerSize = datePicker.Measure(size);
			var pickerWarningSize = datePickerWarning.Measure(size);
			measuredY += MBMetrics.Scale(20);
			measuredY += pickerSize.Height;
			measuredY += MBMetrics.Scale(8);
			measuredY += pickerWarningSize.Height;
			measuredSize.Height = measuredY;

			return measuredSize;
		}

		protected override void OnDraw(MBCanvas canvas)
		{
			var bounds = GetRelativeFrame();
			// The divider sits under the slider warning when the slider's visibility flag is set,
			// otherwise under the notice. The flag is checked, not the warning's opacity.
			var warningFrame = sliderWarning.GetVisibility() ? sliderWarning.GetFrame() : sliderNotice.GetFrame();
			var sectionLine = Cell.PaletteColor.Transparent(0.5f);
			var line = new MBRectangleF(ContentPaddingLeft, warningFrame.Bottom + MBMetrics.Scale(10), bounds.Width - (ContentPaddingWidth), MBMetrics.Scale(1));

			// Saving and restoring the canvas state keeps the fill colour and antialiasing setting
			// from reaching the base panel's drawing.
			canvas.SaveState();
			canvas.SetFillColor(sectionLine);
			canvas.SetShouldAntialias(false);
			canvas.FillRect(line);
			canvas.RestoreState();

			base.OnDraw(canvas);
		}

		protected override void OnDisposed()
		{
			if (slider != null)
			{
				// Handlers are detached before each control is removed and disposed, and every
				// field is nulled so a repeated call skips it.
				slider.AmountChanged -= OnSliderAmountChanged;
				slider.RemoveFromSuperview();
				slider.Dispose();
				slider = null;
			}

			if (sliderNotice != null)
			{
				sliderNotice.RemoveFromSuperview();
				sliderNotice.Dispose();
				sliderNotice = null;
			}

			if (sliderWarning != null)
			{
				sliderWarning.RemoveFromSuperview();
				sliderWarning.Dispose();
				sliderWarning = null;
			}

			if (sliderWarningAnimation != null)
			{
				sliderWarningAnimation.Dispose();
				sliderWarningAnimation = null;
			}

			if (datePicker != null)
			{
				datePicker.DateChanged -= OnDatePickerDateChanged;
				datePicker.RemoveFromSuperview();
				datePicker.Dispose();
				datePicker = null;
			}

			if (datePickerWarning != null)
			{
				datePickerWarning.RemoveFromSuperview();
				datePickerWarning.Dispose();
				datePickerWarning = null;
			}

			if (datePickerWarningAnimation != null)
			{
				datePickerWarningAnimation.Dispose();
				datePickerWarningAnimation = null;
			}

			base.OnDisposed();
		}

		protected override void OnUpdateContent()
		{
			// The notice button and picker colours are refreshed from the cell's current palette.
			var paletteColor = Cell.PaletteColor;
			sliderNotice.ButtonTextColor = paletteColor;
			sliderNotice.ButtonTextPressColor = paletteColor.Transparent(0.5f);
			datePicker.PressColor = paletteColor;

			base.OnUpdateContent();
		}

		private void UpdateSlider()
		{
			// Modes, worked through. Minimum payment 25 with minimum due 40 gives Continuous, min
			// 25, mid 40. Minimum payment null or -1 with minimum due 40 gives Step, min 40, mid
			// -1. Both missing gives Locked, min 1, mid -1.
			var sliderMode = MBBillShardAmountSliderMode.Continuous;
			var minValue = minimumPaymentAmount;
			var midValue = this.minimumDue;

			if ((minValue == null) || (minValue == -1))
			{
				if (midValue == null)
				{
					sliderMode = MBBillShardAmountSliderMode.Locked;
					minValue = 1;
					midValue = -1;
				}
				else
				{
					minValue = midValue;
					midValue = -1;
					sliderMode = MBBillShardAmountSliderMode.Step;
				}
			}

			if (midValue == null)
				midValue = -1;

			var value = plannedAmount ?? decimal.Zero;

			// A planned amount below 1, including a missing one read as 0, lowers the minimum to
			// 0.01 in every mode. For example, a planned amount of 0.50 with minimum payment 25
			// gives min 0.01.
			if (value < 1)
				minValue = (decimal)0.01;

			slider.MaxValue = (amountDue ?? decimal.Zero);
			slider.MidValue = (midValue ?? decimal.Zero);
			slider.MinValue = (minValue ?? decimal.Zero);
			slider.Value = value;
			slider.Mode = sliderMode;

			UpdateSliderWarning();
		}

		private void UpdateSliderWarning()
		{
			// The threshold is MidValue when the slider reports MidEnabled, otherwise MaxValue.
			// With mid 40 and value 30 the warning is shown, and at 40 or above it is hidden.
			var warningValue = slider.MidEnabled ? slider.MidValue : slider.MaxValue;

			if (slider.Value < warningValue)
			{
				if (sliderWarning.Opacity != 1)
				{
					// Opacity checks stop an animation from restarting when the warning is already
					// in the target state.
					if (rectSlider.IsEmpty)
						sliderWarning.Opacity = 1;
					else
						sliderWarningAnimation.AnimateIn();
				}
			}
			else if (sliderWarning.Opacity != 0)
			{
				if (rectSlider.IsEmpty)
					sliderWarning.Opacity = 0;
				else
					sliderWarningAnimation.AnimateOut();
			}
		}

		private void UpdatePicker()
		{
			// A missing minimum becomes today and a missing hard maximum becomes
			// DateTime.MaxValue. A maximum earlier than the minimum is raised to it, so a minimum
			// on the 10th and a maximum on the 5th both end up on the 10th.
			var minimumDate = minimumPaymentDate ?? DateTime.Today;
			var maximumDate = hardMaximumPaymentDate ?? DateTime.MaxValue;
			var selectedDate = plannedDate ?? DateTime.MinValue;
			var dueDate = this.dueDate ?? DateTime.MinValue;

			if (maximumDate < minimumDate)
				maximumDate = minimumDate;

			datePicker.MinValue = minimumDate;
			datePicker.MaxValue = maximumDate;
			datePicker.PayValues = paydayDates;
			datePicker.DueValue = dueDate;

			// A missing planned date becomes DateTime.MinValue, and any planned date reaches the
			// picker only if IsTodayOrFuture accepts it.
			if (selectedDate.IsTodayOrFuture())
				datePicker.Value = selectedDate;

			UpdatePickerWarning();
		}

		private void UpdatePickerWarning()
		{
			var softMaximumDate = softMaximumPaymentDate ?? DateTime.MinValue;
			var dueDate = this.dueDate ?? DateTime.MinValue;
			var selectedDate = plannedDate ?? DateTime.MinValue;

			// With no planned date, the date used for the check is the one GetInitialDate returns
			// for the due date and minimum date.
			if (plannedDate == null)
			{
				var minimumDate = minimumPaymentDate ?? DateTime.Today;
				selectedDate = MBBillShardDatePicker.GetInitialDate(dueDate, minimumDate, selectedDate);
			}

			// The warning hides when the due date passes IsNowOrSoon or the selected date is on or
			// before the soft maximum. A missing soft maximum becomes DateTime.MinValue, so only a
			// selected date of DateTime.MinValue passes that test.
			if (dueDate.IsNowOrSoon() || (selectedDate <= softMaximumDate))
			{
				if (datePickerWarning.Opacity != 0)
				{
					if (rectPicker.IsEmpty)
						datePickerWarning.Opacity = 0;
					else
						datePickerWarningAnimation.AnimateOut();
				}
			}
			else if (datePickerWarning.Opacity != 1)
			{
				if (rectPicker.IsEmpty)
					datePickerWarning.Opacity = 1;
				else
					datePickerWarningAnimation.AnimateIn();
			}
		}

		private string FormatSliderText(decimal v)
		{
			return v.ToCurrencyUsdTruncated();
		}

		private void OnSliderAmountChanged(object sender, EventArgs e)
		{
			// The field is written directly, so UpdateSlider does not run and the slider's range
			// and value stay as the user left them.
			plannedAmount = slider.Value;

			if (PlannedAmountChanged != null)
				PlannedAmountChanged(this, EventArgs.Empty);
		}

		private void OnSliderDraggingEnded(object sender, EventArgs e)
		{
			// The amount warning is re-evaluated when dragging ends, not on each amount change.
			UpdateSliderWarning();
		}

		private void OnDatePickerDateChanged(object sender, EventArgs e)
		{
			// Only the warning is re-evaluated after a date pick. The picker's range stays as
			// UpdatePicker last set it.
			plannedDate = datePicker.Value;

			if (PlannedDateChanged != null)
				PlannedDateChanged(this, EventArgs.Empty);

			UpdatePickerWarning();
		}

		private void InitializeTheme()
		{
			// Drawing is enabled so OnDraw is able to paint the divider line.
			SetDrawingEnabled(true);
			InitializeSlider();
			InitializeSliderNotice();
			InitializeDatePicker();
		}

		private void InitializeSlider()
		{
			slider = new MBBillShardAmountSlider();
			slider.AmountChanged += OnSliderAmountChanged;
			slider.DraggingEnded += OnSliderDraggingEnded;
			slider.MinText = Strings.ShardSliderMinimum;
			slider.MidText = Strings.ShardSliderMinimumDue;
			slider.MaxText = Strings.ShardSliderMaximum;
			AddSubview(slider);

			var duration = TimeSpan.FromMilliseconds(250);
			sliderWarning = new MBLabel
			{
				Alpha = 0,
				Font = Fonts.FontExtraExtraSmall,
				Text = Strings.ShardsSliderMinimumWarning,
				TextAlignment = MBTextAlignment.Center,
				TextColor = Colors.ShardSliderWarningText
			};
			// Both animation factories read the frames when they are invoked. For the in
			// animation, a slider at Y 120 in a box at Y 100 gives a move of (0, -20) while the
			// warning fades in. The out animation fades the warning out and moves the slider by
			// the centring offset.
			sliderWarningAnimation = new MBAnimationInOut(
				() =>
				{
					var sliderFrame = slider.GetFrame();
					var moveY = sliderFrame.Y - rectSlider.Y;
					return new MBAnimationSet(MBAnimation.FadeInView(sliderWarning, duration), MBAnimation.MoveView(slider, new MBPointF(0, -moveY), duration));
				},
				() =>
				{
					var sliderFrame = slider.GetFrame();
					var moveToY = rectSlider.Height.Center(sliderFrame.Height);
					return new MBAnimationSet(MBAnimation.FadeOutView(sliderWarning, duration), MBAnimation.MoveView(slider, new MBPointF(0, moveToY), duration));
				});
			AddSubview(sliderWarning);
		}

		private void InitializeSliderNotice()
		{
			var paletteColor = Cell.PaletteColor;
			sliderNotice = new MBBillShardAmountSliderNotice();
			sliderNotice.ButtonTextColor = paletteColor;
			sliderNotice.ButtonTextPressColor = paletteColor.Transparent(0.5f);
			// The notice starts hidden and appears only when AmountNoticeText is given non-empty
			// text.
			sliderNotice.SetVisibility(false);
			AddSubview(sliderNotice);
		}

		private void InitializeDatePicker()
		{
			datePicker = new MBBillShardDatePicker();
			datePicker.DateChanged += OnDatePickerDateChanged;
			datePicker.PressColor = Cell.PaletteColor;
			AddSubview(datePicker);

			var duration = TimeSpan.FromMilliseconds(250);
			// The warning starts at alpha 0 and is revealed only by UpdatePickerWarning.
			datePickerWarning = new MBLabel
			{
				Alpha = 0,
				Font = Fonts.FontExtraExtraSmall,
				Text = Strings.ShardsDatePickerWarning,
				TextAlignment = MBTextAlignment.Center,
				TextColor = Colors.ShardDatePickerWarningText
			};
			// These factories mirror the slider's: the in animation moves the picker by the
			// negative of its distance below the top of rectPicker, and the out animation moves it
			// by the centring offset within that box.
			datePickerWarningAnimation = new MBAnimationInOut(
				() =>
				{
					var pickerFrame = datePicker.GetFrame();
					var moveY = pickerFrame.Y - rectPicker.Y;
					return new MBAnimationSet(MBAnimation.FadeInView(datePickerWarning, duration), MBAnimation.MoveView(datePicker, new MBPointF(0, -moveY), duration));
				},
				() =>
				{
					var pickerFrame = datePicker.GetFrame();
					var moveToY = rectPicker.Height.Center(pickerFrame.Height);
					return new MBAnimationSet(MBAnimation.FadeOutView(datePickerWarning, duration), MBAnimation.MoveView(datePicker, new MBPointF(0, moveToY), duration));
				});
			AddSubview(datePickerWarning);
		}
	}
}

/*
 * Stacks the form's visible sections vertically, then places a full-width add button and, when
 * shown, a switch button beneath it. PositionViews does both jobs: OnMeasure calls it only to
 * total the heights, and OnLayout calls it again to set frames, so measuring and layout share the
 * same arithmetic. Sections must come in through AddSection, which both lists them and adds them
 * as subviews. The parameterless constructor builds the list and both buttons, and the events,
 * visibility and layout all rely on them.
 */
using System;
using System.Collections.Generic;
using Dorladex.Controls;

namespace Dorladex.Controls.Specialized
{
	/// <summary>
	/// Native side of the reminder form: the visible sections top to bottom, then the add button,
	/// then the switch-to-service button centred under it when shown.
	/// </summary>
	internal class MBAddReminderForm : MBView, IMBForm
	{

#region Variables
		private static readonly float SpacingSections = MBMetrics.Scale(20.0f);
		private static readonly float SpacingButton = MBMetrics.Scale(20.0f);
		private static readonly float SpacingSwitch = MBMetrics.Scale(10.0f);

		private List<MBView> sections;

		private MBButton buttonAdd;
		private MBTextButton buttonSwitch;
#endregion

#region Public
		public MBAddReminderForm()
		{
			// Initialize
			InitializeTheme();
		}

		public MBAddReminderForm(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership) : base(ptr, ownership)
		{
		}
#endregion

#region MBAddReminderForm
		public event EventHandler AddButtonClicked
		{
			add
			{
				buttonAdd.Clicked += value;
			}
			remove
			{
				buttonAdd.Clicked -= value;
			}
		}

		public event EventHandler SwitchButtonClicked
		{
			add
			{
				buttonSwitch.Clicked += value;
			}
			remove
			{
				buttonSwitch.Clicked -= value;
			}
		}

		public bool IsSwitchCommandVisible
		{
			get
			{
				return buttonSwitch.GetVisibility();
			}
			set
			{
				// Relayout happens only on a real change, because the switch's height and its
				// 10-unit gap count toward the measured height only while it is visible.
				if (buttonSwitch.GetVisibility() != value)
				{
					// Set Visibility
					buttonSwitch.SetVisibility(value);

					// Invalidate
					this.SetNeedsLayout();
				}
			}
		}

		/// <summary>
		/// Sections are laid out in the order they were added.
		/// </summary>
		public void AddSection(MBView section)
		{
			// Add
			sections.Add(section);
			this.AddSubview(section);

			// Invalidate
			this.SetNeedsLayout();
		}
#endregion

		protected override MBSizeF OnMeasure(MBSizeF size)
		{
			return PositionViews(size, false);
		}

		protected override void OnLayout(bool changed)
		{
			// Custom Layout
			MBRectangleF frame = GetRelativeFrame();
			MBSizeF size = frame.Size;
			PositionViews(size, true);
		}

		protected override void OnDisposed()
		{
			// Clear
			sections = null;

			base.OnDisposed();
		}

		/// <summary>
		/// With position false it only measures; with true it also sets frames. Sections span the
		/// full width. The buttons start 20 scaled units in and stop before the right page padding,
		/// and the returned width adds those margins back.
		/// </summary>
		private MBSizeF PositionViews(MBSizeF size, bool position)
		{
			float offsetX = 0.0f;
			float offsetY = 0.0f;
			bool sectionStart = true;

			int length = sections.Count;
			for (int i = 0; i < length; i ++)
			{
				MBView section = sections[i];
				// A hidden section takes no space and no gap, so SpacingSections falls only
				// between two visible sections.
				if (!section.GetVisibility()) continue;

				if (!sectionStart)
				{
					// Update
					offsetY += SpacingSections;
				}

				// No Longer At Beginning
				sectionStart = false;

				// Measure Section
				MBSizeF sectionSize = section.Measure(size);

				if (position) section.SetFrame(new MBRectangleF(offsetX, offsetY, size.Width, sectionSize.Height), false);

				// Update Height
				offsetY += sectionSize.Height;
			}

			// Update Size
			offsetX = MBMetrics.Scale(20);
			offsetY += SpacingButton;
			// For example, at scale 1 with a width of 360 and a right padding p, the buttons run
			// from x = 20 to x = 340 − p.
			size.Width -= MBMetrics.Scale(20);
			size.Width -= MBMetrics.Scale(Paddings.PageRight);

			var sizeButton = buttonAdd.Measure(size);
			if (position) buttonAdd.SetFrame(new MBRectangleF(offsetX, offsetY, size.Width, sizeButton.Height), false);

			// Update Height
			offsetY += sizeButton.Height;

			// Switch
			if (buttonSwitch.GetVisibility())
			{
				// Update
				offsetY += SpacingSwitch;

				var sizeSwitch = buttonSwitch.Measure(size);
				// The x offset is measured from the button column's left edge, which centres the
				// switch under the add button's span.
				if (position) buttonSwitch.SetFrame(new MBRectangleF(offsetX + size.Width.Center(sizeSwitch.Width), offsetY, sizeSwitch.Width, sizeSwitch.Height), false);

				// Update Height
				offsetY += sizeSwitch.Height;
			}

			// Return
			return new MBSizeF(size.Width + MBMetrics.Scale(20) + MBMetrics.Scale(Paddings.PageRight),
				offsetY);
		}

		private void InitializeTheme()
		{
			// Initialize
			sections = new List<MBView>();
			this.buttonAdd = new MBButton(MBButtonStyle.Theme)
			{
				Text = Dorladex.Resources.Strings.CommandAddReminder,
			};
			AddSubview(buttonAdd);

			this.buttonSwitch = new MBTextButton()
			{
				Font = Fonts.FontNormalBold,
				Text = Dorladex.Resources.Strings.AddServiceAddService,
			};
			AddSubview(buttonSwitch);
		}
	}
}

/*
 * Lays out the bank entry form. Caller-supplied section views are stacked top to bottom, followed
 * by a full-width add button and an optional centered text button for switching forms. A single
 * PositionViews pass serves both OnMeasure, where it only sums heights, and OnLayout, where it
 * also sets frames, so the measured height and the laid-out height agree. The buttons are private;
 * callers reach their click events, enabled state and visibility through forwarding members.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Util;
using Dorladex.Controls;

namespace Dorladex.Controls.Specialized
{
	internal class MBAddAccountBankForm : MBView, IMBForm
	{

#region Variables
		/// <summary>
		/// Scaled gaps: between visible sections, above the add button, and above the switch
		/// button.
		/// </summary>
		private static readonly float SpacingSections = MBMetrics.Scale(20.0f);
		private static readonly float SpacingButton = MBMetrics.Scale(20.0f);
		private static readonly float SpacingSwitch = MBMetrics.Scale(10.0f);

		private List<MBView> sections;

		private MBButton buttonAdd;
		private MBTextButton buttonSwitch;
#endregion

#region Public
		public MBAddAccountBankForm()
		{
			// Initialize
			InitializeTheme();
		}

		/// <summary>
		/// This constructor skips InitializeTheme, so an instance built through it keeps sections
		/// and both buttons null.
		/// </summary>
		public MBAddAccountBankForm(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership) : base(ptr, ownership)
		{
		}
#endregion

#region MBAddAccountBankForm
		/// <summary>
		/// The accessors attach and detach handlers directly on the add button's Clicked event.
		/// </summary>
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

		public bool IsAddEnabled
		{
			get
			{
				return buttonAdd.IsEnabled;
			}
			set
			{
				buttonAdd.IsEnabled = value;
			}
		}

		public bool IsSwitchVisible
		{
			get
			{
				return buttonSwitch.GetVisibility();
			}
			set
			{
				// A layout pass is requested only on a real change. Hiding the switch also removes
				// its spacing and height in PositionViews.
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
		/// Sections are laid out in the order they are added.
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
		/// Hidden sections are skipped, and SpacingSections is added only between visible ones.
		/// With s = Scale(20), two visible sections of heights 100 and 50 end at offsetY = 100 + s
		/// + 50. SpacingButton and the add button's height are added next, and then, if the switch
		/// is visible, SpacingSwitch and its height.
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
			// The buttons are inset Scale(20) from the left and narrowed by Scale(20) plus the
			// scaled right page padding. The return value adds both back, so the reported width
			// equals the width passed in.
			offsetY += SpacingButton;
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

				var sizeAddBank = buttonSwitch.Measure(size);
				// The switch keeps its own measured width and is centered within the inset button
				// column using the float Center helper.
				if (position) buttonSwitch.SetFrame(new MBRectangleF(offsetX + size.Width.Center(sizeAddBank.Width), offsetY, sizeAddBank.Width, sizeAddBank.Height), false);

				// Update Height
				offsetY += sizeAddBank.Height;
			}

			// Return
			return new MBSizeF(size.Width + MBMetrics.Scale(20) + MBMetrics.Scale(Paddings.PageRight),
				offsetY);
		}

		/// <summary>
		/// The add button starts disabled and stays so until IsAddEnabled is set. The switch text
		/// comes from the AddAccountAddCard resource.
		/// </summary>
		private void InitializeTheme()
		{
			// Initialize
			sections = new List<MBView>();
			this.buttonAdd = new MBButton(MBButtonStyle.Theme)
			{
				IsEnabled = false,
				Text = Dorladex.Resources.Strings.CommandAddBank,
			};
			AddSubview(buttonAdd);

			this.buttonSwitch = new MBTextButton()
			{
				Font = Fonts.FontNormalBold,
				Text = Dorladex.Resources.Strings.AddAccountAddCard,
			};
			AddSubview(buttonSwitch);
		}
	}
}

/*
 * Lays out the card entry form with the same structure as the bank form. Visible caller-supplied
 * sections are stacked first, then the add button and an optional switch button below them. One
 * PositionViews pass measures the content in OnMeasure and also sets frames in OnLayout, so both
 * report the same height. Click events, the enabled state and the switch visibility are exposed
 * through forwarding members on the private buttons.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Util;
using Dorladex.Controls;

namespace Dorladex.Controls.Specialized
{
	internal class MBAddAccountCardForm : MBView, IMBForm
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
		public MBAddAccountCardForm()
		{
			// Initialize
			InitializeTheme();
		}

		/// <summary>
		/// This constructor does not run InitializeTheme, so sections and both buttons stay null.
		/// </summary>
		public MBAddAccountCardForm(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership) : base(ptr, ownership)
		{
		}
#endregion

#region MBAddAccountCardForm
		/// <summary>
		/// Handlers are attached to and detached from the add button itself.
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
				// Relayout happens only on a real change; a hidden switch contributes neither
				// spacing nor height.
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
		/// Insertion order is the top-to-bottom order in the layout.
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
		/// Invisible sections add nothing, and SpacingSections is added only before the second and
		/// later visible sections. For example, three sections of heights 80, 60 and 40, the middle
		/// one hidden, give 80 + Scale(20) + 40 before the button area is added.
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
			// Button width is the offered width minus Scale(20) and the scaled right page padding.
			// The return value restores both, so the reported width matches the input width.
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

				var sizeAddCard = buttonSwitch.Measure(size);
				// The switch is centered in the inset column at its measured width.
				if (position) buttonSwitch.SetFrame(new MBRectangleF(offsetX + size.Width.Center(sizeAddCard.Width), offsetY, sizeAddCard.Width, sizeAddCard.Height), false);

				// Update Height
				offsetY += sizeAddCard.Height;
			}

			// Return
			return new MBSizeF(size.Width + MBMetrics.Scale(20) + MBMetrics.Scale(Paddings.PageRight),
				offsetY);
		}

		/// <summary>
		/// The add button is created disabled. The switch button's text comes from the
		/// AddAccountAddBank resource.
		/// </summary>
		private void InitializeTheme()
		{
			// Initialize
			sections = new List<MBView>();
			this.buttonAdd = new MBButton(MBButtonStyle.Theme)
			{
				IsEnabled = false,
				Text = Dorladex.Resources.Strings.CommandAddCard,
			};
			AddSubview(buttonAdd);

			this.buttonSwitch = new MBTextButton()
			{
				Font = Fonts.FontNormalBold,
				Text = Dorladex.Resources.Strings.AddAccountAddBank,
			};
			AddSubview(buttonSwitch);
		}
	}
}

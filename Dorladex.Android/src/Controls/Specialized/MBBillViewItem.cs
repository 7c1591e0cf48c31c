/*
 * Builds one row of a bill view from nested grids. A vertical grid holds a fixed spacer and a
 * horizontal row made of padding, icon, a 7-wide gap, the text label and padding. Below that sit
 * up to three text buttons, with a divider label between the first two. ActionPosition moves the
 * actions cell into the horizontal row or back below it, and on narrow devices the second and
 * third buttons sit in a row of their own. The row stays hidden until it has text, an image and
 * IsItemVisible. OnLayout can reveal the primary button when the label text is truncated. All
 * child views are created in InitializeTheme, which only the parameterless constructor calls.
 */
using System;
using System.Collections.Generic;
using Android.Animation;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using Object = Java.Lang.Object;

namespace Dorladex.Controls.Specialized
{
    internal class MBBillViewItem : MBVerticalGrid
    {
        /// <summary>
        /// ItemPadding sizes the fixed padding cells of the horizontal row and also goes into the
        /// buttons' text padding. That lets button text line up with the label: ItemPadding + icon
        /// width + 7, where 7 is the gap cell after the icon.
        /// </summary>
        private static readonly float ItemPadding = Dorladex.DeviceInfo.IsTablet ? 20 : 15;

        private MBHorizontalGrid horizontal;
        private MBImageView icon;
        private MBGridCell iconCell;
        private MBLabel text;
        private MBGridCell textCell;
        private MBHorizontalGrid actions;
        private MBGridCell actionsCell;
        private MBTextButton actionPrimary;
        private MBTextButton actionSecondary;
        private MBTextButton actionTertiary;
        private MBLabel actionDivider;
        private MBBillViewItemActionPosition actionPosition;
        private MBColor actionTextColor;
        private MBColor actionTextPressColor;
        private MBColor boxBackgroundColor;
        private MBColor boxBorderColor;
        private bool isItemBoxed;
        private bool isItemVisible;
        private bool isPrimaryActionVisible;
        private bool isSecondaryActionVisible;
        private bool isTertiaryActionVisible;
        private bool imageCentered;

        public MBBillViewItem()
        {
            this.InitializeTheme();            
        }

        public MBBillViewItem(IntPtr ptr, JniHandleOwnership ownership)
            : base(ptr, ownership)
        {
            
        }

        /// <summary>
        /// These events forward directly to the buttons' Clicked events. Handlers can therefore be
        /// attached only after InitializeTheme has created the buttons.
        /// </summary>
        public event EventHandler PrimaryActionTapped
        {
            add { this.actionPrimary.Clicked += value; }
            remove { this.actionPrimary.Clicked -= value; }
        }

        public event EventHandler SecondaryActionTapped
        {
            add { this.actionSecondary.Clicked += value; }
            remove { this.actionSecondary.Clicked -= value; }
        }

        public event EventHandler TertiaryActionTapped
        {
            add { this.actionTertiary.Clicked += value; }
            remove { this.actionTertiary.Clicked -= value; }
        }

        public MBBillViewItemActionPosition ActionPosition
        {
            get
            {
                return this.actionPosition;
            }
            set
            {
                if (this.actionPosition != value)
                {
                    this.actionPosition = value;
    
                    // For Inline, the actions cell leaves the vertical grid and is inserted at
                    // index 4 of the horizontal row. The row's cells are padding, icon, gap, text,
                    // padding, so this places the actions after the text and before the trailing
                    // padding. Otherwise the cell is appended to the end of the vertical grid,
                    // which on narrow devices puts it after the secondary/tertiary row. Button
                    // padding depends on the position, so it is recomputed.
                    if (this.actionPosition == MBBillViewItemActionPosition.Inline)
                    {
                        this.Remove(this.actionsCell);
                        this.horizontal.Insert(this.actionsCell, 4);
                    }
                    else
                    {
                        this.horizontal.Remove(this.actionsCell);
                        this.Add(this.actionsCell);
                    }
    
                    this.UpdatePrimaryActionPadding();
                }
            }
        }

        public MBColor ActionTextColor
        {
            get
            {
                return this.actionTextColor;
            }
            set
            {
                if (!MBColor.Equals(this.actionTextColor, value))
                {
                    this.actionTextColor = value;
    
                    // The colour goes to all three buttons. The divider label instead follows
                    // TextColor.
                    this.actionPrimary.TextColor = value;
                    this.actionSecondary.TextColor = value;
                    this.actionTertiary.TextColor = value;
                }
            }
        }

        public MBColor ActionTextPressColor
        {
            get
            {
                return this.actionTextPressColor;
            }
            set
            {
                if (!MBColor.Equals(this.actionTextPressColor, value))
                {
                    this.actionTextPressColor = value;
    
                    this.actionPrimary.TextPressColor = value;
                    this.actionSecondary.TextPressColor = value;
                    this.actionTertiary.TextPressColor = value;
                }
            }
        }

        public MBColor BoxBackgroundColor
        {
            get
            {
                return this.boxBackgroundColor;
            }
            set
            {
                if (!MBColor.Equals(this.boxBackgroundColor, value))
                {
                    this.boxBackgroundColor = value;
    
                    this.SetNeedsDisplay();
                }
            }
        }

        public MBColor BoxBorderColor
        {
            get
            {
                return this.boxBorderColor;
            }
            set
            {
                if (!MBColor.Equals(this.boxBorderColor, value))
                {
                    this.boxBorderColor = value;
    
                    this.SetNeedsDisplay();
                }
            }
        }

        public MBImage Image
        {
            get
            {
                return this.icon.Image;
            }
            set
            {
                // A new image can change the primary button's padding, which uses the icon width,
                // and whether the row is visible at all.
                if (!MBImage.Equals(this.icon.Image, value))
                {
                    this.icon.Image = value;
                    this.UpdatePrimaryActionPadding();
                    this.UpdateVisibility();
                }
            }
        }

        public bool ImageCentered
        {
            get
            {
                return this.imageCentered;
            }
            set
            {
                if (this.imageCentered != value)
                {
                    this.imageCentered = value;
                    if (this.imageCentered)
                    {
                        this.iconCell.Alignment = MBGridAlignment.Center;
                    }
                    else
                    {
                        this.iconCell.Alignment = MBGridAlignment.Start;
                    }
                    // Only layout is invalidated, because alignment moves the icon within its cell
                    // without changing any content.
                    this.SetNeedsLayout();
                }
            }
        }

        public MBColor ImageColor
        {
            get
            {
                return this.icon.ImageColor;
            }
            set
            {
                this.icon.ImageColor = value;
            }
        }

        public bool IsItemBoxed
        {
            get
            {
                return this.isItemBoxed;
            }
            set
            {
                if (this.isItemBoxed != value)
                {
                    this.isItemBoxed = value;
                    // A boxed item gains 5 of padding in MBThickness's first slot, matching the
                    // Scale(5) strip that DrawBox leaves above the box.
                    this.Padding = new MBThickness(value ? 5 : 0, 0, 0, 0);
                    this.SetNeedsDisplay();
                    this.SetNeedsLayout();
                }
            }
        }

        public bool IsItemVisible
        {
            get
            {
                return this.isItemVisible;
            }
            set
            {
                if (this.isItemVisible != value)
                {
    
                    this.isItemVisible = value;
    
                    this.UpdateVisibility();
                }
            }
        }

        public bool IsPrimaryActionVisible
        {
            get
            {
                return this.isPrimaryActionVisible;
            }
            set
            {
                if (this.isPrimaryActionVisible != value)
                {
                    this.isPrimaryActionVisible = value;
    
                    this.actionPrimary.SetVisibility(value);
                    // The divider shows only while both the primary and secondary buttons are
                    // visible. The secondary setter re-evaluates the same expression.
                    this.actionDivider.SetVisibility(this.actionPrimary.GetVisibility() && this.actionSecondary.GetVisibility());
                }
            }
        }

        public bool IsSecondaryActionVisible
        {
            get
            {
                return this.isSecondaryActionVisible;
            }
            set
            {
                if (this.isSecondaryActionVisible != value)
                {
                    this.isSecondaryActionVisible = value;
    
                    this.actionSecondary.SetVisibility(value);
                    this.actionDivider.SetVisibility(this.actionPrimary.GetVisibility() && this.actionSecondary.GetVisibility());
                }
            }
        }

        public bool IsTertiaryActionVisible
        {
            get
            {
                return this.isTertiaryActionVisible;
            }
            set
            {
                if (this.isTertiaryActionVisible != value)
                {
                    this.isTertiaryActionVisible = value;
    
                    // The tertiary button has no divider next to it, so only its own visibility
                    // changes.
                    this.actionTertiary.SetVisibility(value);
                }
            }
        }

        public string PrimaryActionText
        {
            get
            {
                return this.actionPrimary.Text;
            }
            set
            {
                this.actionPrimary.Text = value;
            }
        }

        public string SecondaryActionText
        {
            get
            {
                return this.actionSecondary.Text;
            }
            set
            {
                this.actionSecondary.Text = value;
            }
        }

        public string TertiaryActionText
        {
            get
            {
                return this.actionTertiary.Text;
            }
            set
            {
                this.actionTertiary.Text = value;
            }
        }

        public string Text
        {
            get
            {
                return this.text.Text;
            }
            set
            {
                if (this.text.Text != value)
                {
    
                    this.text.Text = value;
    
                    this.UpdateVisibility();
                }
            }
        }

        public MBColor TextColor
        {
            get
            {
                return this.text.TextColor;
            }
            set
            {
                this.text.TextColor = value;
                // The divider shares the label's colour and font so that it matches the row text.
                this.actionDivider.TextColor = value;
            }
        }

        public MBFont TextFont
        {
            get
            {
                return this.text.Font;
            }
            set
            {
                this.text.Font = value;
                this.actionDivider.Font = value;
            }
        }

        public MBTextFlow TextFlow
        {
            get
            {
                return this.text.TextFlow;
            }
            set
            {
                this.text.TextFlow = value;
                // When the Truncate flag is set, the label is limited to the line count
                // MBMetrics.SelectUnscaled picks from 1, 2 or 3; otherwise MaxLines becomes -1.
                // OnLayout passes MaxLines to MeasureText, so this value decides when the text
                // counts as truncated.
                if ((value & MBTextFlow.Truncate) != 0)
                {
                    this.text.MaxLines = MBMetrics.SelectUnscaled(1, 2, 3);
                }
                else
                {
                    this.text.MaxLines = -1;
                }
            }
        }

        public MBTextFormat TextFormat
        {
            get
            {
                return this.text.TextFormat;
            }
            set
            {
                this.text.TextFormat = value;
            }
        }
        
        protected override void OnDisposed()
        {
            // Each child is removed from its parent, disposed and set to null, so a repeated call
            // skips it. The buttons are disposed before the actions grid that contains them.
            if (icon != null)
            {
                icon.RemoveFromSuperviewAndDispose();
                icon = null;
            }

            if (text != null)
            {
                text.RemoveFromSuperviewAndDispose();
                text = null;
            }

            if (actionPrimary != null)
            {
                actionPrimary.RemoveFromSuperviewAndDispose();
                actionPrimary = null;
            }

            if (actionSecondary != null)
            {
                actionSecondary.RemoveFromSuperviewAndDispose();
                actionSecondary = null;
            }

            if (actionTertiary != null)
            {
                actionTertiary.RemoveFromSuperviewAndDispose();
                actionTertiary = null;
            }

            if (actions != null)
            {
                actions.RemoveFromSuperviewAndDispose();
                actions = null;
            }
    
            if (horizontal != null)
            {
                horizontal.RemoveFromSuperviewAndDispose();
                horizontal = null;
            }
    
            base.OnDisposed();
        }

        protected override void OnDraw(MBCanvas canvas)
        {
            var rect = GetRelativeFrame();
    
            this.DrawBackground(rect, canvas);
            this.DrawBox(rect, canvas);
    
            base.OnDraw(canvas);
        }

        protected override void OnLayout(bool changed)
        {
            // Base layout runs first so that the label has a frame to measure against.
            base.OnLayout(changed);
            if (this.text != null && this.actionPrimary != null)
            {
                var rectText = this.text.GetRelativeFrame();
                // Re-measures the label text at its laid-out width less its padding, using the
                // same flow and line limit. IsTruncated reports whether the text did not fit.
                var measuredSize = this.MeasureText(this.text.Text, this.text.Font, rectText.Width - this.text.Padding.ScaledWidth, this.text.TextFlow, this.text.MaxLines);
                if (measuredSize.IsTruncated)
                {
                    // When the text is truncated, the text cell takes the remaining space and the
                    // primary button is shown whenever it has text, even if IsPrimaryActionVisible
                    // is false. If that changes the button's visibility, layout runs once more and
                    // the method returns. On the next call the visibility already matches, so no
                    // further pass is forced.
                    this.textCell.Sizing = MBGridSizing.Star;    
                    var isVisible = !String.IsNullOrEmpty(this.actionPrimary.Text);
                    if (this.actionPrimary.GetVisibility() != isVisible)
                    {
                        this.actionPrimary.SetVisibility(isVisible);
            
                        base.OnLayout(changed);
                        return;
                    }
                }
                else if (!this.isPrimaryActionVisible)
                {
                    // The text fits and no primary action is requested, so a button revealed
                    // earlier by the truncated case is hidden again, followed by one more base
                    // layout.
                    if (this.actionPrimary.GetVisibility())
                    {
                        this.actionPrimary.SetVisibility(false);
            
                        base.OnLayout(changed);
                        return;
                    }
                }
                else if (this.actionPosition == MBBillViewItemActionPosition.Inline)
                {
                    // The text fits, a primary action is requested and actions are inline. The
                    // text cell shrinks to its content so the inline actions follow the text
                    // directly.
                    this.textCell.Sizing = MBGridSizing.Auto;
                }
            }
        }

        private void DrawBackground(MBRectangleF rect, MBCanvas canvas)
        {        
            canvas.SetFillColor(Colors.White);
            canvas.FillRect(rect);
        }
        private void DrawBox(MBRectangleF rect, MBCanvas canvas)
        {
            if (isItemBoxed)
            {
                // The box starts Scale(5) below the top, leaving the strip that IsItemBoxed
                // reserves through padding.
                rect.Y += MBMetrics.Scale(5);
                rect.Height -= MBMetrics.Scale(5);
                
                canvas.SetFillColor(boxBackgroundColor);
                canvas.FillRect(rect);
    
                canvas.SetFillColor(boxBorderColor);
                // Draws an 8-wide border strip along the right edge, then half-unit lines along
                // the box's top and bottom edges.
                canvas.FillRect(new MBRectangleF(rect.Width - 8, rect.Y, 8, rect.Height));
    
                canvas.SetFillColor(boxBorderColor);
                canvas.FillRect(new MBRectangleF(0, rect.Y, rect.Width, .5f));
                canvas.FillRect(new MBRectangleF(0, rect.Bottom - 0.5f, rect.Width, 0.5f));
            }
        }

        private void UpdatePrimaryActionPadding()
        {
            if (this.actionPosition == MBBillViewItemActionPosition.Inline)
            {
                this.actionPrimary.TextPadding = new MBThickness(0, 7, 0, 0);
            }
            else
            {
                // Without an image the icon width counts as 20. With one, its intrinsic width is
                // unscaled before it is added to ItemPadding and the 7 gap. For example, on a
                // phone with no image the value is 15 + 20 + 7 = 42, the same as the initial
                // ItemPadding + 27.
                float iconWidth = 20;
                if (this.icon != null && this.icon.Image != null)
                {
                    iconWidth = MBMetrics.Unscale(this.icon.Image.IntrinsicWidth);
                }
    
                this.actionPrimary.TextPadding = new MBThickness(2, ItemPadding + iconWidth + 7, MBMetrics.SelectUnscaled(3, 4, 5), 0);
            }
        }

        private void UpdateVisibility()
        {
            // The row is visible only when it has non-empty text, an image and isItemVisible. For
            // example, clearing Text hides the row even while IsItemVisible is true.
            var visible = !String.IsNullOrEmpty(this.text.Text) && icon.Image != null && this.isItemVisible;
            if (visible != this.GetVisibility())
            {
                // Showing or hiding the row changes its height, so the horizontal grid and every
                // superview are asked to lay out again.
                this.SetVisibility(visible);
                this.horizontal.SetNeedsLayout();
                this.SetNeedsLayoutOnSuperviews();
            }
        }

        private void InitializeTheme()
        {
            this.SetDrawingEnabled(true);
            
            this.horizontal = new MBHorizontalGrid();
            this.Add(new MBGridCell(MBGridSizing.Fixed, MBMetrics.SelectUnscaled(3, 4, 5)));
            this.Add(new MBGridCell(MBGridSizing.Auto, horizontal));
    
            this.icon = new MBImageView()
            {
                ImageColor = Colors.GrayText
            };
            this.text = new MBLabel()
            {
                Font = Fonts.FontSmall,
                TextColor = Colors.GrayText,
                TextFlow = MBTextFlow.Truncate,
            };
            
            // The text cell starts as Star so that it takes the remaining width and pushes the
            // trailing padding to the right edge. OnLayout later switches it between Star and
            // Auto.
            this.textCell = new MBGridCell(MBGridSizing.Star, MBGridAlignment.Start, 1f, this.text);
            this.iconCell = new MBGridCell(MBGridSizing.Auto, MBGridAlignment.Start, this.icon);
            this.horizontal.Add(new MBGridCell(MBGridSizing.Fixed, ItemPadding));
            this.horizontal.Add(this.iconCell);
            this.horizontal.Add(new MBGridCell(MBGridSizing.Fixed, 7f));
            this.horizontal.Add(this.textCell);
            this.horizontal.Add(new MBGridCell(MBGridSizing.Fixed, ItemPadding));
    
            this.actions = new MBHorizontalGrid();
            this.actionsCell = new MBGridCell(MBGridSizing.Auto, this.actions);
            this.Add(this.actionsCell);
            this.actionPrimary = new MBTextButton()
            {
                Font = Fonts.FontSmallBold,
                TextPadding = new MBThickness(2, ItemPadding + 27, MBMetrics.SelectUnscaled(2, 3, 4), 0)
            };
            this.actionDivider = new MBLabel()
            {
                Font = Fonts.FontSmall,
                Padding = new MBThickness(2, 5, 0, 5),
                Text = Dorladex.Resources.Strings.Or,
                TextColor = Colors.GrayText
            };
    
            // On narrow devices the secondary and tertiary buttons get their own row below the
            // actions grid, with the tertiary one right-aligned.
            if (Dorladex.DeviceInfo.IsNarrow)
            {
                this.actionSecondary = new MBTextButton()
                {
                    Font = Fonts.FontSmallBold,
                    TextPadding = new MBThickness(0, ItemPadding + 27, MBMetrics.SelectUnscaled(2, 3, 4), 20)
                };
                this.actionTertiary = new MBTextButton()
                {
                    Font = Fonts.FontSmallBold,
                    TextPadding = new MBThickness(0, 20, 0, 0),
                    TextAlignment = MBTextAlignment.Right
                };
            } else {
               //this should force the buttons to be side by side, no just stacked (without this it works the same for iOS and wrong for Android)
               this.actionSecondary = new MBTextButton()
                {
                    Font = Fonts.FontSmallBold,
                    TextPadding = new MBThickness(2, 0, 0, 0)
                };
               this.actionTertiary = new MBTextButton()
               {
                   Font = Fonts.FontSmallBold,
                   TextPadding = new MBThickness(2, ItemPadding + 27, MBMetrics.SelectUnscaled(2, 3, 4), 0),
                   TextAlignment = MBTextAlignment.Right
               };
            }
            // All buttons and the divider start hidden. The visibility properties and OnLayout
            // reveal them later.
            this.actionPrimary.SetVisibility(false);
            this.actionDivider.SetVisibility(false);
            this.actionSecondary.SetVisibility(false);
            this.actionTertiary.SetVisibility(false);
    
            this.actions.Add(new MBGridCell(MBGridSizing.Auto, this.actionPrimary));
            this.actions.Add(new MBGridCell(MBGridSizing.Auto, this.actionDivider));
    
            // On narrow devices the vertical grid ends with the actions cell (primary, divider)
            // followed by a second row (secondary, tertiary). Otherwise the actions grid holds all
            // four.
            if (Dorladex.DeviceInfo.IsNarrow)
            {
                var horizontal2 = new MBHorizontalGrid();
                var cell2 = new MBGridCell(MBGridSizing.Auto, horizontal2);
                this.Add(cell2);
                horizontal2.Add(new MBGridCell(MBGridSizing.Auto, this.actionSecondary));
                horizontal2.Add(new MBGridCell(MBGridSizing.Auto, this.actionTertiary));
            }
            else
            {
               this.actions.Add(new MBGridCell(MBGridSizing.Auto, this.actionSecondary));
               this.actions.Add(new MBGridCell(MBGridSizing.Auto, this.actionTertiary));
            }
    
            // isItemVisible starts true while the row itself starts hidden, because text and image
            // are still missing. UpdateVisibility reconciles the two once both are set.
            this.isItemVisible = true;
            this.SetVisibility(false);
        }
        
    }
}

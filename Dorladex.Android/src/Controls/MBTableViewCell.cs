/*
 * Implements a self-drawing table row view that keeps its content and styling in fields and turns
 * each property change into either a repaint or a deferred layout pass. Setters ignore unchanged
 * values and call UpdateContent. Setters that change measured sizes pass includeLayout, so
 * ScheduleUpdateLayout posts one UpdateContentLayout call; the others only mark the view for
 * redraw. UpdateContentLayout shrinks a working box by padding and border, places the leading
 * image from the left and the adorner image, adorner text and then progress or annotation image
 * from the right, and gives the title and details what remains, storing every result in the rect
 * fields. OnDraw reruns a pending layout, then DrawContent paints background, border, images, bar
 * and text from those stored rectangles, so layout must run before drawing reads them.
 */
#region using directives

using System;
using Android.Content;
using System.Runtime.CompilerServices;

#endregion

namespace Dorladex.Controls
{
	/// <summary>
	/// Table row view whose layout and drawing steps are virtual, so a derived cell can replace
	/// GetContentFrame, any Position* step or any Draw* step while keeping the fixed order that
	/// UpdateContentLayout and DrawContent call them in.
	/// </summary>
	internal class MBTableViewCell : MBView
	{
		/// <summary>
		/// Width of the coloured bar. In the PaletteV2 style the bar sits at the left edge and
		/// layout moves the content's left edge right by this amount; otherwise the bar is drawn at
		/// the right edge and no space is reserved for it.
		/// </summary>
		protected static readonly float AdornerBarWidth = MBMetrics.Scale(9);
		/// <summary>
		/// Height of a border line. When borders are visible, layout always takes it off the bottom
		/// of the content box, and takes it off the top as well only for row 0, which also draws a
		/// top line.
		/// </summary>
		protected static readonly float BorderThickness = MBMetrics.Scale(0.5f);
		/// <summary>
		/// Gap left between the progress circle and the content to its left; PositionProgress
		/// returns the circle size plus this gap.
		/// </summary>
		protected static readonly float ProgressSpacing = MBMetrics.Scale(8);
		/// <summary>
		/// Edge length of the square progress circle frame.
		/// </summary>
		protected static readonly float ProgressSize = MBMetrics.Scale(20);

		/// <summary>
		/// Added once to the width that PositionAdornerText reserves, keeping the adorner text
		/// clear of the title.
		/// </summary>
		protected static readonly float AdornerTextSpacing = MBMetrics.Scale(10);
		/// <summary>
		/// Gap returned after both the normal and the large annotation image, so the title width
		/// shrinks by the image width plus this.
		/// </summary>
		protected static readonly float AnnotationImageSpacing = MBMetrics.Scale(8);
		protected static readonly float LargeAnnotationImageSpacing = MBMetrics.Scale(16);
		/// <summary>
		/// Added to the annotation rectangle's width, so the details text, which is measured
		/// against width minus that rectangle's width, stays clear of the annotation.
		/// </summary>
		protected static readonly float AnnotationTextSpacing = MBMetrics.Scale(10);
		/// <summary>
		/// Vertical gap between the bottom of the primary adorner label and the secondary adorner
		/// text; it is also counted in the height used to centre the adorner stack.
		/// </summary>
		protected static readonly float SecondaryAdornerTextSpacing = MBMetrics.Scale(12);

		/// <summary>
		/// Cell padding in unscaled units; the Scaled* members of MBThickness give the pixel values
		/// that layout uses.
		/// </summary>
		private MBThickness padding;
		private int section;
		private int row;
		/// <summary>
		/// Together with row, decides whether this is the last row of its section (IsLast, last-row
		/// border rules).
		/// </summary>
		private int rowCount;
		/// <summary>
		/// Row height in unscaled units, scaled in OnMeasure and in DrawAdornerBar.
		/// </summary>
		private int rowHeight;
		private MBImage adornerImage;
		private MBColor adornerImageColor;
		private MBColor adornerImagePressColor;
		private bool isAdornerImageVisible;
		private bool isAdornerImageCentered;
		private bool isAdornerImageRotating;
		private MBThickness adornerImagePadding;
		private MBImage image;
		private MBColor imageColor;
		private MBColor imagePressColor;
		private MBTableViewCellImageAlignment imageAlignment;
		private bool isImageVisible;
		private bool isSelected;
		private bool isHighlighted;
		private bool isPreviousSiblingCellPressed;
		private bool isNextSiblingCellPressed;
		private bool isPreviousSiblingSelected;
		private bool isNextSiblingSelected;
		private bool isNextSiblingHeader;
		private bool isPreviousSiblingHeader;
		private bool isFirstInTable;
		private bool isLastInTable;
		private string text;
		private MBTableViewCellTextAlignment textAlignment;
		private MBColor textColor;
		private MBColor textPressColor;
		private MBFont textFont;
		private MBTextFlow textFlow;
		private MBThickness textPadding;
		private string detailsText;
		/// <summary>
		/// Maximum number of lines for the details text, used for both measuring and drawing;
		/// defaults to 1.
		/// </summary>
		private int detailsMaxLines;
		private MBColor detailsTextColor;
		private MBColor detailsTextPressColor;
		private MBFont detailsTextFont;
		private MBTextFlow detailsTextFlow;
		private string adornerText;
		private string adornerExtraText;
		private MBColor adornerTextColor;
		private MBColor adornerTextPressColor;
		private MBFont adornerTextFont;
		private bool isAdornerTextVisible;
		private string annotationText;
		private MBColor annotationTextColor;
		private MBColor annotationTextPressColor;
		private MBFont annotationTextFont;
		private bool isGrayedOut;
		private MBColor grayedOutTextColor;
		private MBTableViewCellGrayedOutStyle grayedOutStyle;
		private MBColor backgroundColor;
		private MBColor backgroundPressColor;
		private MBColor borderColor;
		private MBColor borderPressColor;
		private MBTableViewCellBorderStyle borderStyle;
		private bool isAdornerBarVisible;
		private MBColor adornerBarColor;
		private bool isBorderVisible;
		/// <summary>
		/// Unmodified palette colour; the PaletteColor getter returns a grayscale copy when the
		/// cell is grayed out.
		/// </summary>
		private MBColor paletteColor;
		private MBTableViewCellStyle style;
		private MBTableViewCellStyle previousSiblingCellStyle;
		private MBTableViewCellStyle nextSiblingCellStyle;
		private MBTableViewCellBorderStyle nextSiblingCellBorderStyle;
		private MBTableViewCellBorderStyle previousSiblingCellBorderStyle;
		private bool isEnabled;
		private bool isProgressVisible;
		private MBProgressCircleStyle progressStyle;
		private MBColor progressColorEnd;
		private MBColor progressColorStart;
		private MBImage annotationImage;
		private MBColor annotationImageColor;
		private bool isAnnotationImageVisible;
		private string secondaryAdornerText;
		private string secondaryAdornerExtraText;
		private string adornerTextLabel;
		private string secondaryAdornerTextLabel;
		private bool isTransparent;
		/// <summary>
		/// Progress circle subview; created on the first layout pass that finds progress visible
		/// and kept, only hidden, afterwards.
		/// </summary>
		private MBProgressCircle progress;
		/// <summary>
		/// Layout results written by UpdateContentLayout and its Position* steps and read by the
		/// Draw* methods; they hold pixel rectangles in the content frame's coordinates.
		/// </summary>
		private MBRectangleF rectImage;
		private MBRectangleF rectTitle;
		private MBRectangleF rectDetails;
		private MBRectangleF rectAnnotation;
		private MBRectangleF rectAnnotationImage;
		private MBRectangleF rectAdorner;
		private MBRectangleF rectAdornerLabel;
		private MBRectangleF rectAdornerExtra;
		private MBRectangleF rectAdornerImage;
		private MBRectangleF rectSecondaryAdorner;
		private MBRectangleF rectSecondaryAdornerLabel;
		private MBRectangleF rectSecondaryAdornerExtra;
		/// <summary>
		/// Non-null while the adorner rotation animation is running; RotateAdornerImage uses this
		/// to avoid starting a second animation.
		/// </summary>
		private MBAnimation animAdornerImage;
		/// <summary>
		/// Current adorner rotation in degrees; it keeps growing past 360 while the animation runs.
		/// </summary>
		private float rotationAdornerImage;
		/// <summary>
		/// Animation clock value at which the current rotation started; elapsed time is measured
		/// from here.
		/// </summary>
		private long rotationTimeAdornerImage;
		/// <summary>
		/// Set when a layout pass has been requested and cleared only when UpdateContentLayout runs
		/// against a non-empty frame.
		/// </summary>
		private bool isLayoutPending;
		/// <summary>
		/// When set, the annotation image is aligned to the bottom of the full frame instead of
		/// being centred in the padded area.
		/// </summary>
		private bool hasLargeAnnotationImage;

		/// <summary>
		/// Raised through OnClick, OnPressDown and OnPressUp with this cell as sender and
		/// EventArgs.Empty.
		/// </summary>
		public event EventHandler Clicked;
		public event EventHandler PressDown;
		public event EventHandler PressUp;

		/// <summary>
		/// Caller-assigned identifier; within this class it is only read by ToString.
		/// </summary>
		public int Key { get; set; }

		/// <summary>
		/// Only requests a repaint. UpdateContentLayout also reads the style to reserve the
		/// PaletteV2 bar width, and that reservation changes on the next layout pass.
		/// </summary>
		public MBTableViewCellStyle Style
		{
			get { return this.style; }
			set
			{
				if (this.style != value)
				{
					this.style = value;
					this.UpdateContent(false, false);
				}
			}
		}

		/// <summary>
		/// Neighbour state is pushed in from outside so this cell can draw its borders to match the
		/// cells around it; each of these setters only requests a repaint.
		/// </summary>
		public MBTableViewCellStyle NextSiblingCellStyle
		{
			get { return this.nextSiblingCellStyle; }
			set
			{
				if (this.nextSiblingCellStyle != value)
				{
					this.nextSiblingCellStyle = value;
					this.UpdateContent(false, false);
				}
			}
		}

		public MBTableViewCellStyle PreviousSiblingCellStyle
		{
			get { return this.previousSiblingCellStyle; }
			set
			{
				if (value != this.previousSiblingCellStyle)
				{
					this.previousSiblingCellStyle = value;
					this.UpdateContent(false, false);
				}
			}
		}

		/// <summary>
		/// When the next cell's border style is Full, DrawBorder runs this cell's bottom line
		/// across the full width instead of insetting it to the title.
		/// </summary>
		public MBTableViewCellBorderStyle NextSiblingCellBorderStyle
		{
			get { return this.nextSiblingCellBorderStyle; }
			set
			{
				if (this.nextSiblingCellBorderStyle != value)
				{
					this.nextSiblingCellBorderStyle = value;
					this.UpdateContent(false, false);
				}
			}
		}

		public MBTableViewCellBorderStyle PreviousSiblingCellBorderStyle
		{
			get { return this.previousSiblingCellBorderStyle; }
			set
			{
				if (this.previousSiblingCellBorderStyle != value)
				{
					this.previousSiblingCellBorderStyle = value;
					this.UpdateContent(false, false);
				}
			}
		}

		/// <summary>
		/// Derived from Row and RowCount: for example Row 4 with RowCount 5 gives true, because 4 +
		/// 1 == 5.
		/// </summary>
		public bool IsLast
		{
			get { return this.Row + 1 == this.RowCount; }
		}

		/// <summary>
		/// Stored flag set by the owner, independent of Row and RowCount.
		/// </summary>
		public bool IsLastInTable
		{
			get { return this.isLastInTable; }
			set 
			{
				if (this.isLastInTable != value)
				{
					this.isLastInTable = value;
					this.UpdateContent(false, false);
				}
			}
		}

		/// <summary>
		/// True for row 0, the row that also gets a top border line.
		/// </summary>
		public bool IsFirst
		{
			get { return this.Row == 0; }
		}

		public bool IsFirstInTable
		{
			get { return this.isFirstInTable; }
			set
			{
				if (this.isFirstInTable != value)
				{
					this.isFirstInTable = value;
					this.UpdateContent(false, false);
				}
			}
		}

		/// <summary>
		/// Switches the view's own background and does not request a repaint; DrawBackground still
		/// fills the content frame with BackgroundColor or BackgroundPressColor.
		/// </summary>
		public bool IsTransparent
		{
			get
			{
				return this.isTransparent;
			}
			set
			{
				if (isTransparent != value)
				{
					isTransparent = value;

					if (this.isTransparent)
					{
						this.SetBackground(Colors.Transparent);
					}
					else
					{
						this.SetBackground(Colors.AppBackground);
					}
				}
			}
		}

		/// <summary>
		/// Label texts change measured sizes in PositionAdornerText, so these setters schedule a
		/// layout pass rather than a plain repaint.
		/// </summary>
		public string AdornerTextLabel
		{
			get { return this.adornerTextLabel; }
			set
			{
				if (this.adornerTextLabel != value)
				{
					this.adornerTextLabel = value;
					this.UpdateContent(true, false);
				}
			}
		}

		public string SecondaryAdornerTextLabel
		{
			get { return this.secondaryAdornerTextLabel; }
			set
			{
				if (this.secondaryAdornerTextLabel != value)
				{
					this.secondaryAdornerTextLabel = value;
					this.UpdateContent(true, false);
				}
			}
		}

		public string SecondaryAdornerText
		{
			get { return this.secondaryAdornerText; }
			set
			{
				if (this.secondaryAdornerText != value)
				{
					this.secondaryAdornerText = value;
					this.UpdateContent(true, false);
				}
			}
		}

		public string SecondaryAdornerExtraText
		{
			get { return this.secondaryAdornerExtraText; }
			set
			{
				if (this.secondaryAdornerExtraText != value)
				{
					this.secondaryAdornerExtraText = value;
					this.UpdateContent(true, false);
				}
			}
		}

		/// <summary>
		/// The previous image is not disposed here and OnDisposed leaves this image alone, so its
		/// lifetime stays with whoever assigned it.
		/// </summary>
		public MBImage AnnotationImage
		{
			get { return this.annotationImage; }
			set
			{
				if (!MBImage.Equals(this.annotationImage, value))
				{
					this.annotationImage = value;
					this.UpdateContent(true, false);
				}
			}
		}

		/// <summary>
		/// Mask colour applied in DrawAnnotationImage; it has no pressed or grayed-out variant.
		/// </summary>
		public MBColor AnnotationImageColor
		{
			get { return this.annotationImageColor; }
			set
			{
				if (this.annotationImageColor != value)
				{
					this.annotationImageColor = value;
					this.UpdateContent(false, false);
				}
			}
		}

		public bool IsAnnotationImageVisible
		{
			get { return this.isAnnotationImageVisible; }
			set
			{
				if (this.isAnnotationImageVisible != value)
				{
					this.isAnnotationImageVisible = value;
					this.UpdateContent(true, false);
				}
			}
		}

		/// <summary>
		/// Layout creates the progress circle on demand; while progress is visible the annotation
		/// image is neither positioned nor drawn.
		/// </summary>
		public bool IsProgressVisible
		{
			get { return this.isProgressVisible; }
			set
			{
				if (this.isProgressVisible != value)
				{
					this.isProgressVisible = value;
					this.UpdateContent(true, false);
				}
			}
		}

		/// <summary>
		/// Style and colours are copied onto the progress circle only inside UpdateContentLayout,
		/// which is why these setters ask for a layout pass.
		/// </summary>
		public MBProgressCircleStyle ProgressStyle
		{
			get { return this.progressStyle; }
			set
			{
				if (this.progressStyle != value)
				{
					this.progressStyle = value;
					this.UpdateContent(true, false);
				}
			}
		}

		public MBColor ProgressColorEnd
		{
			get { return this.progressColorEnd; }
			set
			{
				if (this.progressColorEnd != value)
				{
					this.progressColorEnd = value;
					this.UpdateContent(true, false);
				}
			}
		}

		public MBColor ProgressColorStart
		{
			get { return this.progressColorStart; }
			set
			{
				if (this.progressColorStart != value)
				{
					this.progressColorStart = value;
					this.UpdateContent(true, false);
				}
			}
		}

		public bool IsEnabled
		{
			get { return this.isEnabled; }
			set
			{
				if (this.isEnabled != value)
				{
					this.isEnabled = value;
					this.UpdateContent(false, false);
				}
			}
		}

		/// <summary>
		/// Only requests a repaint. UpdateContentLayout also reads this flag to reserve border
		/// thickness, and that reservation changes on the next layout pass.
		/// </summary>
		public bool IsBorderVisible
		{
			get { return this.isBorderVisible; }
			set
			{
				if (this.isBorderVisible != value)
				{
					this.isBorderVisible = value;
					this.UpdateContent(false, false);
				}
			}
		}

		/// <summary>
		/// Only requests a repaint; the PaletteV2 left shift for the bar is applied on the next
		/// layout pass.
		/// </summary>
		public bool IsAdornerBarVisible
		{
			get { return this.isAdornerBarVisible; }
			set
			{
				if (value != this.isAdornerBarVisible)
				{
					this.isAdornerBarVisible = value;
					this.UpdateContent(false, false);
				}
			}
		}

		/// <summary>
		/// Used as the bar colour only when the style is not a palette style; palette styles use
		/// paletteColor instead.
		/// </summary>
		public MBColor AdornerBarColor
		{
			get { return this.adornerBarColor; }
			set
			{
				if (value != this.adornerBarColor)
				{
					this.adornerBarColor = value;
					this.UpdateContent(false, false);
				}
			}
		}

		/// <summary>
		/// Fill used by DrawBackground while the cell is not highlighted.
		/// </summary>
		public MBColor BackgroundColor
		{
			get { return this.backgroundColor; }
			set
			{
				if (value != this.backgroundColor)
				{
					this.backgroundColor = value;
					this.UpdateContent(false, false);
				}
			}
		}

		/// <summary>
		/// Fill used while highlighted; DrawBorder also blends the press border colour with it when
		/// the next cell is pressed.
		/// </summary>
		public MBColor BackgroundPressColor
		{
			get { return this.backgroundPressColor; }
			set
			{
				if (value != this.backgroundPressColor)
				{
					this.backgroundPressColor = value;
					this.UpdateContent(false, false);
				}
			}
		}

		/// <summary>
		/// Border line colour in the normal state, for both the bottom line and the row 0 top line.
		/// </summary>
		public MBColor BorderColor
		{
			get { return this.borderColor; }
			set
			{
				if (value != this.borderColor)
				{
					this.borderColor = value;
					this.UpdateContent(false, false);
				}
			}
		}

		/// <summary>
		/// Border line colour while highlighted; when only the next cell is pressed it is made
		/// transparent against BackgroundPressColor.
		/// </summary>
		public MBColor BorderPressColor
		{
			get { return this.borderPressColor; }
			set
			{
				if (value != this.borderPressColor)
				{
					this.borderPressColor = value;
					this.UpdateContent(false, false);
				}
			}
		}

		/// <summary>
		/// None suppresses all border lines. Full keeps the bottom line at full width; other styles
		/// inset it to the title's left edge in most states.
		/// </summary>
		public MBTableViewCellBorderStyle BorderStyle
		{
			get { return this.borderStyle; }
			set
			{
				if (this.borderStyle != value)
				{
					this.borderStyle = value;
					this.UpdateContent(false, false);
				}
			}
		}

		/// <summary>
		/// Mask colour for the leading image in the normal state.
		/// </summary>
		public MBColor ImageColor
		{
			get { return this.imageColor; }
			set
			{
				if (value != this.imageColor)
				{
					this.imageColor = value;
					this.UpdateContent(false, false);
				}
			}
		}

		/// <summary>
		/// TopOfText is not handled in PositionImage; AdjustPositionsAfterText moves the image once
		/// the title position is known.
		/// </summary>
		public MBTableViewCellImageAlignment ImageAlignment
		{
			get { return this.imageAlignment; }
			set
			{
				if (this.imageAlignment != value)
				{
					this.imageAlignment = value;
					this.UpdateContent(true, false);
				}
			}
		}

		/// <summary>
		/// Only controls drawing: layout still reserves space for a non-null image when this is
		/// false.
		/// </summary>
		public bool IsImageVisible
		{
			get { return this.isImageVisible; }
			set
			{
				if (this.isImageVisible != value)
				{
					this.isImageVisible = value;
					this.UpdateContent(true, false);
				}
			}
		}

		public bool IsPreviousSiblingCellPressed
		{
			get { return this.isPreviousSiblingCellPressed; }
			set
			{
				if (value != this.isPreviousSiblingCellPressed)
				{
					this.isPreviousSiblingCellPressed = value;
					this.UpdateContent(false, false);
				}
			}
		}

		/// <summary>
		/// When true, the bottom border spans the full width and uses the press colour blended
		/// against the press background.
		/// </summary>
		public bool IsNextSiblingCellPressed
		{
			get { return this.isNextSiblingCellPressed; }
			set
			{
				if (value != this.isNextSiblingCellPressed)
				{
					this.isNextSiblingCellPressed = value;
					this.UpdateContent(false, false);
				}
			}
		}

		public bool IsNextSiblingSelected
		{
			get { return this.isNextSiblingSelected; }
			set
			{
				if (value != this.isNextSiblingSelected)
				{
					this.isNextSiblingSelected = value;
					this.UpdateContent(false, false);
				}
			}
		}

		public bool IsPreviousSiblingSelected
		{
			get { return this.isPreviousSiblingSelected; }
			set
			{
				if (value != this.isPreviousSiblingSelected)
				{
					this.isPreviousSiblingSelected = value;
					this.UpdateContent(false, false);
				}
			}
		}

		/// <summary>
		/// When true, this cell's bottom line is skipped unless the cell is highlighted.
		/// </summary>
		public bool IsNextSiblingHeader
		{
			get { return this.isNextSiblingHeader; }
			set
			{
				if (value != this.isNextSiblingHeader)
				{
					this.isNextSiblingHeader = value;
					this.UpdateContent(false, false);
				}
			}
		}

		/// <summary>
		/// When true, row 0 skips its top line unless the cell is highlighted.
		/// </summary>
		public bool IsPreviousSiblingHeader
		{
			get { return this.isPreviousSiblingHeader; }
			set
			{
				if (value != this.isPreviousSiblingHeader)
				{
					this.isPreviousSiblingHeader = value;
					this.UpdateContent(false, false);
				}
			}
		}

		/// <summary>
		/// Grayed-out rendering is split by GrayedOutStyle flags: ImageGrayedOut for images,
		/// TextGrayedOut for text colour and TitleStrikethrough for the title line; the bar and
		/// PaletteColor are grayed unconditionally.
		/// </summary>
		public bool IsGrayedOut
		{
			get { return this.isGrayedOut; }
			set
			{
				if (value != this.isGrayedOut)
				{
					this.isGrayedOut = value;
					this.UpdateContent(false, false);
				}
			}
		}

		public MBColor GrayedOutTextColor
		{
			get { return this.grayedOutTextColor; }
			set
			{
				if (value != this.grayedOutTextColor)
				{
					this.grayedOutTextColor = value;
					this.UpdateContent(false, false);
				}
			}
		}

		/// <summary>
		/// Flags value; the draw methods test single members with HasFlag, so several effects can
		/// be combined.
		/// </summary>
		public MBTableViewCellGrayedOutStyle GrayedOutStyle
		{
			get { return this.grayedOutStyle; }
			set
			{
				if (value != this.GrayedOutStyle)
				{
					this.grayedOutStyle = value;
					this.UpdateContent(false, false);
				}
			}
		}

		/// <summary>
		/// The cell owns this image: the previous one is disposed on replacement and the current
		/// one in OnDisposed. The Equals check keeps an image from being disposed when it is
		/// reassigned to itself. A default arrow image is loaded by InitializeTheme.
		/// </summary>
		public MBImage AdornerImage
		{
			get { return this.adornerImage; }
			set
			{
				if (!MBImage.Equals(this.adornerImage, value))
				{
					if (this.adornerImage != null)
					{
						this.adornerImage.Dispose();
					}

					this.adornerImage = value;
					this.UpdateContent(true, false);
				}
			}
		}

		public MBColor AdornerImageColor
		{
			get { return this.adornerImageColor; }
			set
			{
				if (value != this.adornerImageColor)
				{
					this.adornerImageColor = value;
					this.UpdateContent(false, false);
				}
			}
		}

		public MBColor AdornerImagePressColor
		{
			get { return this.adornerImagePressColor; }
			set
			{
				if (value != this.adornerImagePressColor)
				{
					this.adornerImagePressColor = value;
					this.UpdateContent(false, false);
				}
			}
		}

		/// <summary>
		/// No equality check, so every assignment schedules a layout pass. ScaledRight moves the
		/// image left, ScaledTop is used only when the image is not centred, and ScaledWidth is
		/// added to the reserved width.
		/// </summary>
		public MBThickness AdornerImagePadding
		{
			get { return this.adornerImagePadding; }
			set
			{
				this.adornerImagePadding = value;
				this.UpdateContent(true, false);
			}
		}

		public bool IsAdornerImageVisible
		{
			get { return this.isAdornerImageVisible; }
			set
			{
				if (this.isAdornerImageVisible != value)
				{
					this.isAdornerImageVisible = value;
					this.UpdateContent(true, false);
				}
			}
		}

		/// <summary>
		/// Only requests a repaint; the vertical position it controls is computed in
		/// PositionAdornerImage on the next layout pass.
		/// </summary>
		public bool IsAdornerImageCentered
		{
			get { return this.isAdornerImageCentered; }
			set
			{
				if (this.isAdornerImageCentered != value)
				{
					this.isAdornerImageCentered = value;
					this.UpdateContent(false, false);
				}
			}
		}

		/// <summary>
		/// Turning rotation on starts the animation only when the view is visible, and
		/// RotateAdornerImage also requires attachment; OnAttachedToWindow retries. Turning it off
		/// cancels the animation and clears the field so a later start creates a new one.
		/// </summary>
		public bool IsAdornerImageRotating
		{
			get { return this.isAdornerImageRotating; }
			set
			{
				if (this.isAdornerImageRotating != value)
				{
					this.isAdornerImageRotating = value;

					if (this.isAdornerImageRotating && this.GetVisibility())
					{
						this.RotateAdornerImage();
					}
					else if (this.animAdornerImage != null)
					{
						this.animAdornerImage.Cancel();
						this.animAdornerImage = null;
					}

					this.UpdateContent(false, false);
				}
			}
		}

		/// <summary>
		/// Same ownership rule as AdornerImage: the replaced image is disposed, and the current one
		/// is disposed with the cell.
		/// </summary>
		public MBImage Image
		{
			get { return this.image; }
			set
			{
				if (!MBImage.Equals(this.image, value))
				{
					if (this.image != null)
					{
						this.image.Dispose();
					}

					this.image = value;
					this.UpdateContent(true, false);
				}
			}
		}

		public MBColor ImagePressColor
		{
			get { return this.imagePressColor; }
			set
			{
				if (this.imagePressColor != value)
				{
					this.imagePressColor = value;
					this.UpdateContent(false, false);
				}
			}
		}

		/// <summary>
		/// Compared with Equals so an equal thickness does not trigger layout; values are unscaled.
		/// </summary>
		public MBThickness Padding
		{
			get { return this.padding; }
			set
			{
				if (!this.padding.Equals(value))
				{
					this.padding = value;
					this.UpdateContent(true, false);
				}
			}
		}

		/// <summary>
		/// Only requests a repaint, yet layout reads row 0 to reserve the top border, and drawing
		/// reads Row for top and bottom border rules.
		/// </summary>
		public int Row
		{
			get { return this.row; }
			set
			{
				if (this.row != value)
				{
					this.row = value;
					this.UpdateContent(false, false);
				}
			}
		}

		public int RowCount
		{
			get { return this.rowCount; }
			set
			{
				if (this.rowCount != value)
				{
					this.rowCount = value;
					this.UpdateContent(false, false);
				}
			}
		}

		/// <summary>
		/// Changes the measured height, so it schedules layout.
		/// </summary>
		public int RowHeight
		{
			get { return this.rowHeight; }
			set
			{
				if (this.rowHeight != value)
				{
					this.rowHeight = value;
					this.UpdateContent(true, false);
				}
			}
		}

		public int Section
		{
			get { return this.section; }
			set
			{
				if (this.section != value)
				{
					this.section = value;
					this.UpdateContent(false, false);
				}
			}
		}

		/// <summary>
		/// Inside the if the old and new values always differ, so quick equals value: pressing
		/// (false to true) repaints with quick true, releasing (true to false) with quick false.
		/// </summary>
		public virtual bool IsHighlighted
		{
			get { return this.isHighlighted; }
			set
			{
				if (this.isHighlighted != value)
				{
					bool isHighlighted = this.isHighlighted;
					this.isHighlighted = value;

					bool quick = value && (isHighlighted != value);
					this.UpdateContent(false, quick);
				}
			}
		}

		/// <summary>
		/// OnSelectionChanged runs before the layout request, so an override sees the new value and
		/// can change content that the scheduled pass will pick up.
		/// </summary>
		public virtual bool IsSelected
		{
			get { return this.isSelected; }
			set
			{
				if (this.isSelected != value)
				{
					this.isSelected = value;
					this.OnSelectionChanged();
					this.UpdateContent(true, false);
				}
			}
		}

		/// <summary>
		/// Reports the selection state; virtual so a derived cell can define focus differently.
		/// </summary>
		public virtual bool IsFocus
		{
			get { return this.isSelected; }
		}

		public string Text
		{
			get { return this.text; }
			set
			{
				if (this.text != value)
				{
					this.text = value;
					this.UpdateContent(true, false);
				}
			}
		}

		public MBTableViewCellTextAlignment TextAlignment
		{
			get { return this.textAlignment; }
			set
			{
				if (this.textAlignment != value)
				{
					this.textAlignment = value;
					this.UpdateContent(true, false);
				}
			}
		}

		public MBColor TextColor
		{
			get { return this.textColor; }
			set
			{
				if (this.textColor != value)
				{
					this.textColor = value;
					this.UpdateContent(false, false);
				}
			}
		}

		public MBColor TextPressColor
		{
			get { return this.textPressColor; }
			set
			{
				if (this.textPressColor != value)
				{
					this.textPressColor = value;
					this.UpdateContent(false, false);
				}
			}
		}

		public MBFont TextFont
		{
			get { return this.textFont; }
			set
			{
				if (this.textFont != value)
				{
					this.textFont = value;
					this.UpdateContent(true, false);
				}
			}
		}

		public MBTextFlow TextFlow
		{
			get { return this.textFlow; }
			set
			{
				if (this.textFlow != value)
				{
					this.textFlow = value;
					this.UpdateContent(true, false);
				}
			}
		}

		/// <summary>
		/// Compared with object.Equals, so equal thickness values do not trigger layout.
		/// </summary>
		public MBThickness TextPadding
		{
			get { return this.textPadding; }
			set
			{
				if (!object.Equals(this.textPadding, value))
				{
					this.textPadding = value;
					this.UpdateContent(true, false);
				}
			}
		}

		public string DetailsText
		{
			get { return this.detailsText; }
			set
			{
				if (this.detailsText != value)
				{
					this.detailsText = value;
					this.UpdateContent(true, false);
				}
			}
		}

		public MBColor DetailsTextColor
		{
			get { return this.detailsTextColor; }
			set
			{
				if (this.detailsTextColor != value)
				{
					this.detailsTextColor = value;
					this.UpdateContent(false, false);
				}
			}
		}

		public MBColor DetailsTextPressColor
		{
			get { return this.detailsTextPressColor; }
			set
			{
				if (this.detailsTextPressColor != value)
				{
					this.detailsTextPressColor = value;
					this.UpdateContent(false, false);
				}
			}
		}

		public MBFont DetailsTextFont
		{
			get { return this.detailsTextFont; }
			set
			{
				if (this.detailsTextFont != value)
				{
					this.detailsTextFont = value;
					this.UpdateContent(true, false);
				}
			}
		}

		public MBTextFlow DetailsTextFlow
		{
			get { return this.detailsTextFlow; }
			set
			{
				if (this.detailsTextFlow != value)
				{
					this.detailsTextFlow = value;
					this.UpdateContent(true, false);
				}
			}
		}

		/// <summary>
		/// Passed as the line limit to both MeasureText and DrawText for the details text.
		/// </summary>
		public int DetailsMaxLines
		{
			get { return this.detailsMaxLines; }
			set
			{
				if (this.detailsMaxLines != value)
				{
					this.detailsMaxLines = value;
					this.UpdateContent(true, false);
				}
			}
		}

		public string AnnotationText
		{
			get { return this.annotationText; }
			set
			{
				if (this.annotationText != value)
				{
					this.annotationText = value;
					this.UpdateContent(true, false);
				}
			}
		}

		public MBColor AnnotationTextColor
		{
			get { return this.annotationTextColor; }
			set
			{
				if (this.annotationTextColor != value)
				{
					this.annotationTextColor = value;
					this.UpdateContent(false, false);
				}
			}
		}

		public MBColor AnnotationTextPressColor
		{
			get { return this.annotationTextPressColor; }
			set
			{
				if (this.annotationTextPressColor != value)
				{
					this.annotationTextPressColor = value;
					this.UpdateContent(false, false);
				}
			}
		}

		public MBFont AnnotationTextFont
		{
			get { return this.annotationTextFont; }
			set
			{
				if (this.annotationTextFont != value)
				{
					this.annotationTextFont = value;
					this.UpdateContent(true, false);
				}
			}
		}

		public string AdornerText
		{
			get { return this.adornerText; }
			set
			{
				if (this.adornerText != value)
				{
					this.adornerText = value;
					this.UpdateContent(true, false);
				}
			}
		}

		public string AdornerExtraText
		{
			get { return this.adornerExtraText; }
			set
			{
				if (this.adornerExtraText != value)
				{
					this.adornerExtraText = value;
					this.UpdateContent(true, false);
				}
			}
		}

		public MBColor AdornerTextColor
		{
			get { return this.adornerTextColor; }
			set
			{
				if (this.adornerTextColor != value)
				{
					this.adornerTextColor = value;
					this.UpdateContent(false, false);
				}
			}
		}

		public MBColor AdornerTextPressColor
		{
			get { return this.adornerTextPressColor; }
			set
			{
				if (this.adornerTextPressColor != value)
				{
					this.adornerTextPressColor = value;
					this.UpdateContent(false, false);
				}
			}
		}

		public MBFont AdornerTextFont
		{
			get { return this.adornerTextFont; }
			set
			{
				if (this.adornerTextFont != value)
				{
					this.adornerTextFont = value;
					this.UpdateContent(true, false);
				}
			}
		}

		/// <summary>
		/// When false, PositionAdornerText reserves no width and every adorner text draw method
		/// skips drawing.
		/// </summary>
		public bool IsAdornerTextVisible
		{
			get { return this.isAdornerTextVisible; }
			set
			{
				if (value != this.isAdornerTextVisible)
				{
					this.isAdornerTextVisible = value;
					this.UpdateContent(true, false);
				}
			}
		}

		/// <summary>
		/// The getter returns a grayscale copy while grayed out and the colour is set; the field
		/// keeps the original, so clearing IsGrayedOut restores it. OnPaletteColorChanged runs
		/// before the repaint request.
		/// </summary>
		public MBColor PaletteColor
		{
			get
			{
				if (this.IsGrayedOut && this.paletteColor != null)
				{
					return this.paletteColor.GrayScale();
				}

				return this.paletteColor;
			}
			set
			{
				if (value != this.paletteColor)
				{
					this.paletteColor = value;
					this.OnPaletteColorChanged();
					this.UpdateContent(false, false);
				}
			}
		}

		#region Overrides

		/// <summary>
		/// <see cref="Android.Views.View.ToString"/>
		/// </summary>
		public override string ToString()
		{
			return string.Format("[MBTableViewCell: Key={0}, Section={1}, Row={2}]", this.Key, this.Section, this.Row);
		}

		/// <summary>
		/// Releases what the cell owns: both owned images, the progress circle (removed from its
		/// parent before disposal) and the rotation animation, then lets the base class finish.
		/// </summary>
		protected override void OnDisposed()
		{
			if (this.image != null)
			{
				this.image.Dispose();
				this.image = null;
			}

			if (this.adornerImage != null)
			{
				this.adornerImage.Dispose();
				this.adornerImage = null;
			}

			if (this.progress != null)
			{
				this.progress.RemoveFromSuperview();
				this.progress.Dispose();
				this.progress = null;
			}

			if (this.animAdornerImage != null)
			{
				this.animAdornerImage.Dispose();
				this.animAdornerImage = null;
			}

			base.OnDisposed();
		}

		/// <summary>
		/// Accepts the offered width and fixes the height to the scaled RowHeight, so the cell's
		/// height never depends on its content.
		/// </summary>
		protected override MBSizeF OnMeasure(MBSizeF size)
		{
			float height = MBMetrics.Scale(this.rowHeight);
			return new MBSizeF(size.Width, height);
		}

		#endregion

		/// <summary>
		/// Null until a layout pass has run with progress visible.
		/// </summary>
		protected MBProgressCircle Progress
		{
			get { return this.progress; }
		}

		/// <summary>
		/// These rectangle properties expose the stored layout results; a value assigned here is
		/// replaced the next time UpdateContentLayout writes that rectangle.
		/// </summary>
		public MBRectangleF RectAdorner
		{
			get { return rectAdorner; }
			set { rectAdorner = value; }
		}

		public MBRectangleF RectAdornerExtra
		{
			get { return rectAdornerExtra; }
			set { rectAdornerExtra = value; }
		}

		public MBRectangleF RectAdornerLabel
		{
			get { return rectAdornerLabel; }
			set { rectAdornerLabel = value; }
		}

		public MBRectangleF RectSecondaryAdorner
		{
			get { return rectSecondaryAdorner; }
			set { rectSecondaryAdorner = value; }
		}

		public MBRectangleF RectSecondaryAdornerExtra
		{
			get { return rectSecondaryAdornerExtra; }
			set { rectSecondaryAdornerExtra = value; }
		}

		public MBRectangleF RectSecondaryAdornerLabel
		{
			get { return rectSecondaryAdornerLabel; }
			set { rectSecondaryAdornerLabel = value; }
		}

		public MBRectangleF RectAdornerImage
		{
			get { return rectAdornerImage; }
			set { rectAdornerImage = value; }
		}

		public MBRectangleF RectAnnotation
		{
			get { return rectAnnotation; }
			set { rectAnnotation = value; }
		}

		public MBRectangleF RectAnnotationImage
		{
			get { return rectAnnotationImage; }
			set { rectAnnotationImage = value; }
		}

		public MBRectangleF RectDetails
		{
			get { return rectDetails; }
			set { rectDetails = value; }
		}

		public MBRectangleF RectImage
		{
			get { return rectImage; }
			set { rectImage = value; }
		}

		public MBRectangleF RectTitle
		{
			get { return rectTitle; }
			set { rectTitle = value; }
		}

		/// <summary>
		/// No equality check, so every assignment schedules a layout pass.
		/// </summary>
		public bool HasLargeAnnotationImage
		{
			get { return this.hasLargeAnnotationImage; }
			set 
			{ 
				this.hasLargeAnnotationImage = value;
				UpdateContent(true, false);
			}
		}

		/// <summary>
		/// Whether this instance needs layout updating.
		/// </summary>
		protected bool IsLayoutPending
		{
			// Set by ScheduleUpdateLayout and cleared by UpdateContentLayout only when the content
			// frame is non-empty.
			get { return this.isLayoutPending; }
			set { this.isLayoutPending = value; }
		}

		/// <summary>
		/// Degrees of rotation for a derived cell; DrawAdornerImage adds -90 to it.
		/// </summary>
		protected float AdornerImageRotation
		{
			get { return this.rotationAdornerImage; }
		}

		/// <summary>
		/// Theme defaults are written straight to fields, bypassing the setters, so construction
		/// issues no update requests.
		/// </summary>
		public MBTableViewCell()
		{
			InitializeTheme();
		}
		
		/// <summary>
		/// Handle-based constructor: InitializeTheme is not called, so colours, fonts and the
		/// default adorner image keep their field defaults.
		/// </summary>
		public MBTableViewCell(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership) : base(ptr, ownership)
		{
		}

		/// <summary>
		/// Coalesces layout requests: while a request is pending, further calls return at once, so
		/// many setter calls in one pass cause a single posted layout. If the frame is still empty
		/// when the posted action runs, the flag stays set and later calls keep returning early
		/// until OnLayout or OnDraw runs layout.
		/// </summary>
		public void ScheduleUpdateLayout()
		{
			if (this.isLayoutPending)
			{
				return;
			}
			
			this.isLayoutPending = true;

			this.Post(() =>
			{
				// The posted action can run after disposal, so it checks before touching any
				// state.
				if (this.IsDisposed)
				{
					return;
				}

				// OnLayout, OnDraw or UpdateLayoutImmediate may already have run the layout and
				// cleared the flag; in that case only the redraw is needed.
				if (this.isLayoutPending)
				{
					this.UpdateContentLayout();
				}

				this.SetNeedsDisplay();
			});
		}

		/// <summary>
		/// Runs layout synchronously; because UpdateContentLayout clears the pending flag, a posted
		/// action scheduled earlier then skips its own layout.
		/// </summary>
		public void UpdateLayoutImmediate()
		{
			this.UpdateContentLayout();
			this.SetNeedsDisplay();
		}

		/// <summary>
		/// Lays out on a size change or when a scheduled pass has not run yet.
		/// </summary>
		protected override void OnLayout(bool changed)
		{
			if (this.isLayoutPending || changed)
			{
				this.UpdateContentLayout();
			}
		}

		/// <summary>
		/// Starts an endless rotation that recomputes the angle from elapsed time on every tick:
		/// with 750 ms elapsed the angle is 360 * 750 / 1500 = 180 degrees, one full turn every 1.5
		/// seconds. Because it runs for TimeSpan.MaxValue it stops only when IsAdornerImageRotating
		/// is cleared.
		/// </summary>
		private void RotateAdornerImage()
		{
           if (!IsAttachedToWindow)
			{
				return;
			}

			// Only one animation at a time; a running one keeps its own start time.
			if (this.animAdornerImage != null)
			{
				return;
			}
			
			this.rotationAdornerImage = 0F;
			this.rotationTimeAdornerImage = MBAnimation.GetCurrentAnimationTime();
			this.animAdornerImage = MBAnimation.Custom(this, (progress) =>
			{
				if (!IsDisposed)
				{
					long time = MBAnimation.GetCurrentAnimationTime() - this.rotationTimeAdornerImage;
					// Elapsed time is divided by a float literal, so the fraction is not truncated
					// to whole turns.
					this.rotationAdornerImage = 360F * (time / 1500F);
					SetNeedsDisplay();
				}
			}, TimeSpan.MaxValue);

			this.animAdornerImage.IsUserInteractionDisabled = false;
			this.animAdornerImage.Execute(null, null);
		}

		/// <summary>
		/// Starts a rotation that was requested while the view was detached or hidden.
		/// </summary>
		protected override void OnAttachedToWindow()
		{
            if (GetVisibility() && this.isAdornerImageRotating)
			{
				RotateAdornerImage();
			}

			base.OnAttachedToWindow();
		}

		/// <summary>
		/// Chooses between a deferred layout pass, which repaints after laying out, and a plain
		/// repaint; quick only reaches the repaint path.
		/// </summary>
		protected virtual void UpdateContent(bool includeLayout = false, bool quick = false)
		{
			if (includeLayout)
			{
				this.ScheduleUpdateLayout();
			}
			else
			{
				this.SetNeedsDisplay(quick);
			}
		}

		/// <summary>
		/// Same choice as UpdateContent, but the layout pass runs synchronously instead of being
		/// posted.
		/// </summary>
		protected virtual void UpdateContentImmediate(bool includeLayout = false, bool quick = false)
		{
			if (includeLayout)
			{
				this.UpdateLayoutImmediate();
			}
			else
			{
				this.SetNeedsDisplay(quick);
			}
		}

		/// <summary>
		/// Hook run when IsSelected changes, before the update request.
		/// </summary>
		protected virtual void OnSelectionChanged()
		{
		}

		/// <summary>
		/// Hook run when PaletteColor changes, before the repaint request.
		/// </summary>
		protected virtual void OnPaletteColorChanged()
		{
		}

		private void OnPressDown()
		{
			// Copying the handler to a local keeps an unsubscribe between the null check and the
			// call from causing a null invocation.
			var handler = this.PressDown;
			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}

		private void OnPressUp()
		{
			var handler = this.PressUp;
			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}

		private void OnClick()
		{
			var handler = this.Clicked;
			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Default look of a cell; each of these fields can be changed later through its property.
		/// </summary>
		private void InitializeTheme()
		{
			this.SetBackground(Colors.AppBackground);
			this.SetDrawingEnabled(true);
			this.SetSoftwareLayerIfNeeded();

			this.backgroundColor = Colors.TableViewCellBackground;
			this.backgroundPressColor = Colors.TableViewCellPressBackground;
			this.borderColor = Colors.TableViewCellBorder;
			this.borderPressColor = Colors.TableViewCellPressBorder;
			this.isBorderVisible = true;

			this.textColor = Colors.BlackText;
			this.textPressColor = Colors.BlackText;
			this.textFont = Fonts.FontMediumLarge;
			this.textFlow = MBTextFlow.Truncate;

			this.detailsTextColor = Colors.GrayText;
			this.detailsTextPressColor = Colors.GrayText;
			this.detailsTextFont = Fonts.FontExtraSmall;
			this.detailsTextFlow = MBTextFlow.Truncate;
			this.detailsMaxLines = 1;

			this.annotationTextColor = Colors.GrayText;
			this.annotationTextPressColor = Colors.GrayText;
			this.annotationTextFont = Fonts.FontSmall;

			// Default trailing image; the cell owns it and disposes it on replacement or disposal.
			this.adornerImage = new MBImage("Images/arrow_picker");
			this.adornerImageColor = Colors.Transparent;
			this.adornerImagePressColor = Colors.Transparent;
			this.isAdornerImageCentered = true;
			this.isAdornerImageVisible = true;

			this.adornerTextColor = Colors.BlackText;
			this.adornerTextPressColor = Colors.BlackText;
			this.adornerTextFont = Fonts.FontSmall;

			this.imageColor = Colors.Transparent;
			this.imagePressColor = Colors.Transparent;
			this.isImageVisible = true;

			this.isAnnotationImageVisible = true;

			this.grayedOutTextColor = Colors.TableViewCellGrayedOutText;

			// 13 unscaled units of padding above and below, none at the sides.
			this.padding = new MBThickness(0, 13, 0, 13);

			this.isEnabled = true;
		}

		/// <summary>
		/// Box that layout and drawing work in; the default is the view's own relative frame.
		/// </summary>
		protected virtual MBRectangleF GetContentFrame()
		{
			return this.GetRelativeFrame();
		}

		protected virtual MBRectangleF GetFullFrame()
		{
			return this.GetRelativeFrame();
		}

		/// <summary>
		/// Shrinks a working box step by step: each Position* call returns how much width it
		/// consumed, and left grows or right shrinks by that amount so the title gets only what is
		/// left. Example at scale 1, frame 320 by 44, default padding, border visible, row 0: top
		/// becomes 13 + 0.5 = 13.5 and bottom 44 - 13 - 0.5 = 30.5.
		/// </summary>
		protected virtual void UpdateContentLayout()
		{
			MBRectangleF frame = this.GetContentFrame();
			// An empty frame means the view has not been sized; returning before the flag is
			// cleared keeps the layout pending.
			if (frame.IsEmpty)
			{
				return;
			}

            this.isLayoutPending = false;

			MBThickness padding = this.padding;

			float left = frame.X;
			left += padding.ScaledLeft;

			float right = frame.Right;
			right -= padding.ScaledRight;

			float top = frame.Y;
			top += padding.ScaledTop;

			float bottom = frame.Bottom;
			bottom -= padding.ScaledBottom;

			// Reserves the bottom border line on every row and the top line only on row 0,
			// matching DrawContent and DrawBorder.
			if (this.isBorderVisible)
			{
				bottom -= MBTableViewCell.BorderThickness;
				if (this.row == 0)
				{
					top += MBTableViewCell.BorderThickness;
				}
			}

			// Only PaletteV2 puts the bar on the left, so only it pushes content right; the
			// right-hand bar overlaps content.
			if (this.isAdornerBarVisible)
			{
				if (this.style == MBTableViewCellStyle.PaletteV2)
				{
					left += MBTableViewCell.AdornerBarWidth;
				}
			}

			// Clears these results so a part that is not placed this pass leaves an empty
			// rectangle; the adorner label and secondary adorner rectangles are written only
			// inside PositionAdornerText.
			this.rectAdorner = MBRectangleF.Empty;
			this.rectAdornerExtra = MBRectangleF.Empty;
			this.rectAdornerImage = MBRectangleF.Empty;
			this.rectAnnotation = MBRectangleF.Empty;
			this.rectAnnotationImage = MBRectangleF.Empty;
			this.rectDetails = MBRectangleF.Empty;
			this.rectImage = MBRectangleF.Empty;
			this.rectTitle = MBRectangleF.Empty;

			// Space is reserved for any non-null image, even when IsImageVisible is false.
			if (this.image != null)
			{
				left += this.PositionImage(frame, top, bottom, left, right);
			}

			if (this.adornerImage != null && this.isAdornerImageVisible)
			{
				right -= this.PositionAdornerImage(frame, top, bottom, left, right);
			}

			// Always called; it returns 0 when there is no adorner text to show.
			right -= this.PositionAdornerText(frame, top, bottom, left, right);

			// Progress and annotation image share the slot left of the adorner text; progress wins
			// when both are on.
			if (this.isProgressVisible)
			{
				if (this.progress == null)
				{
					this.progress = new MBProgressCircle() { Stroke = MBMetrics.Scale(3) };
					this.AddSubview(this.progress);
				}

				this.progress.Style = this.progressStyle;
				this.progress.ColorEnd = this.progressColorEnd;
				this.progress.ColorStart = this.progressColorStart;
				right -= this.PositionProgress(frame, top, bottom, left, right);
			}
			else if (this.isAnnotationImageVisible && this.annotationImage != null)
			{
				if (this.hasLargeAnnotationImage)
				{
					right -= this.PositionLargeAnnotationImage(frame, left, right);
				}
				else
				{
					right -= this.PositionAnnotationImage(frame, top, bottom, left, right);
				}
			}

			// The circle is hidden rather than removed, so switching progress back on reuses it.
			if (this.progress != null)
			{
				this.progress.SetVisibility(this.isProgressVisible);
			}

			// Title and details are placed last so they receive the width left after every leading
			// and trailing element.
			this.PositionText(frame, top, bottom, left, right);
			this.AdjustPositionsAfterText(frame, top, bottom, left, right);
			this.PositionAdditionalContent(frame);
		}

		/// <summary>
		/// Places the leading image at the current left edge. Top alignment measures from the frame
		/// origin using padding only, Center centres within top and bottom, and Bottom subtracts
		/// the bottom padding again from an already padded bottom; other alignments leave y at 0
		/// until AdjustPositionsAfterText. The returned width is the image width plus the left
		/// padding, e.g. 24 + 0 = 24 with default padding.
		/// </summary>
		protected virtual float PositionImage(MBRectangleF rect, float top, float bottom, float left, float right)
		{
			MBImage image = this.image;
			MBSizeF intrinsicSize = image.IntrinsicSize;
			float y = 0F;
			if (this.imageAlignment == MBTableViewCellImageAlignment.Top)
			{
				y = this.padding.ScaledTop;
			}
			else if (this.imageAlignment == MBTableViewCellImageAlignment.Center)
			{
				float height = bottom - top;
				y = top + height.Center(intrinsicSize.Height);
			}
			else if (this.imageAlignment == MBTableViewCellImageAlignment.Bottom)
			{
				y = bottom - intrinsicSize.Height - this.padding.ScaledBottom;
			}

			this.rectImage = new MBRectangleF(left, y, intrinsicSize.Width, intrinsicSize.Height);
			return image.IntrinsicWidth + this.padding.ScaledLeft;
		}

		/// <summary>
		/// Right-aligns the adorner image, adding the cell's right padding back so the image can
		/// sit inside that padding, then moving it left by its own right padding. Example: right
		/// 320, cell padding 0, image 16 wide, adorner right padding 8 gives x = 320 - 16 + 0 - 8 =
		/// 296. When not centred, y is the adorner top padding measured from the frame origin.
		/// </summary>
		protected virtual float PositionAdornerImage(MBRectangleF rect, float top, float bottom, float left, float right)
		{
			MBImage image = this.adornerImage;

			MBSizeF intrinsicSize = image.IntrinsicSize;
			MBThickness padding = this.padding;
			MBThickness adornerPadding = this.adornerImagePadding;

			float y = 0F;
			if (this.isAdornerImageCentered)
			{
				float height = bottom - top;
				y = top + height.Center(intrinsicSize.Height);
			}
			else
			{
				y += adornerPadding.ScaledTop;
			}

			this.rectAdornerImage = new MBRectangleF(right - intrinsicSize.Width + padding.ScaledRight - adornerPadding.ScaledRight, 
				y, 
				intrinsicSize.Width, 
				intrinsicSize.Height);

			return intrinsicSize.Width + adornerPadding.ScaledWidth;
		}

		/// <summary>
		/// Lays out a right-aligned stack: primary text, its extra text just to the right, a label
		/// centred under both, then the same three for the secondary text below a gap. The stack is
		/// centred vertically using the summed heights. The reserved width takes the wider of each
		/// pair, e.g. primary 40 and extra 10, secondary 30 and no extra, with spacing 10: 40 + 10
		/// + 10 = 60.
		/// </summary>
		protected virtual float PositionAdornerText(MBRectangleF rect, float top, float bottom, float left, float right)
		{
			// && binds tighter than ||, so this returns 0 when adorner text is hidden, or when
			// both primary and secondary texts are empty.
			if (!this.isAdornerTextVisible || string.IsNullOrEmpty(this.adornerText) && string.IsNullOrEmpty(this.secondaryAdornerText))
			{
				return 0;
			}

			float height = bottom - top;
			var textSize = MBTextSizeF.Empty;
			var extraTextSize = MBTextSizeF.Empty;
			var labelTextSize = MBTextSizeF.Empty;
			var secondaryTextSize = MBTextSizeF.Empty;
			var secondaryExtraTextSize = MBTextSizeF.Empty;
			var secondaryLabelTextSize = MBTextSizeF.Empty;
			float totalHeight = 0F;

			if (!string.IsNullOrEmpty(this.adornerText))
			{
				// ushort.MaxValue is passed as the width, so adorner parts are measured on one
				// line without a width limit.
				textSize = this.MeasureText(this.adornerText, this.adornerTextFont, ushort.MaxValue);

				// only measure if there's extra text.
				if (!string.IsNullOrEmpty(this.adornerExtraText))
				{
					extraTextSize = this.MeasureText(this.adornerExtraText, Fonts.FontExtraExtraExtraSmall, ushort.MaxValue);
				}

				if (!string.IsNullOrEmpty(this.adornerTextLabel))
				{
					labelTextSize = this.MeasureText(this.adornerTextLabel, Fonts.FontExtraExtraExtraSmall, ushort.MaxValue);
				}

				totalHeight += textSize.Height;
				totalHeight += labelTextSize.Height;
			}

			if (!string.IsNullOrEmpty(this.secondaryAdornerText))
			{
				secondaryTextSize = this.MeasureText(this.secondaryAdornerText, this.adornerTextFont, ushort.MaxValue);

				// only measure if there's extra text.
				if (!string.IsNullOrEmpty(this.secondaryAdornerExtraText))
				{
					secondaryExtraTextSize = this.MeasureText(this.secondaryAdornerExtraText, Fonts.FontExtraExtraExtraSmall, ushort.MaxValue);
				}
				
				if (!string.IsNullOrEmpty(this.secondaryAdornerTextLabel))
				{
					secondaryLabelTextSize = this.MeasureText(this.secondaryAdornerTextLabel, Fonts.FontExtraExtraExtraSmall, ushort.MaxValue);
				}

				totalHeight += secondaryTextSize.Height;
				totalHeight += secondaryLabelTextSize.Height;				
				totalHeight += MBTableViewCell.SecondaryAdornerTextSpacing;
			}

			// With no primary text the sizes stay empty, giving a zero-size primary rectangle at
			// right, and the secondary stack is still placed relative to it.
			this.rectAdorner = new MBRectangleF(right - textSize.Width, top + height.Center(totalHeight), textSize.Width, textSize.Height);
			// The extra text starts at the primary text's right edge, past the right boundary, and
			// sits one scaled unit lower.
			this.rectAdornerExtra = new MBRectangleF(this.rectAdorner.Right, this.rectAdorner.Y + MBMetrics.Scale(1), extraTextSize.Width, extraTextSize.Height);
			this.rectAdornerLabel = new MBRectangleF(this.rectAdorner.X + (textSize.Width + extraTextSize.Width).Center(labelTextSize.Width), this.rectAdorner.Bottom, labelTextSize.Width, labelTextSize.Height);

			this.rectSecondaryAdorner = new MBRectangleF(right - secondaryTextSize.Width, this.rectAdornerLabel.Bottom + MBTableViewCell.SecondaryAdornerTextSpacing, secondaryTextSize.Width, secondaryTextSize.Height);
			this.rectSecondaryAdornerExtra = new MBRectangleF(this.rectSecondaryAdorner.Right, this.rectSecondaryAdorner.Y + MBMetrics.Scale(1), secondaryExtraTextSize.Width, secondaryExtraTextSize.Height);
			this.rectSecondaryAdornerLabel = new MBRectangleF((this.rectSecondaryAdorner.X + (secondaryTextSize.Width + secondaryExtraTextSize.Width).Center(secondaryLabelTextSize.Width)), this.rectSecondaryAdorner.Bottom, secondaryLabelTextSize.Width, secondaryLabelTextSize.Height);
			
			return System.Math.Max(this.rectAdorner.Width, rectSecondaryAdorner.Width) + System.Math.Max(this.rectAdornerExtra.Width, rectSecondaryAdornerExtra.Width) + MBTableViewCell.AdornerTextSpacing;
		}

		/// <summary>
		/// Right-aligns the annotation image and centres it between top and bottom.
		/// </summary>
		protected virtual float PositionAnnotationImage(MBRectangleF rect, float top, float bottom, float left, float right)
		{
			float height = bottom - top;
			MBSizeF intrinsicSize = this.annotationImage.IntrinsicSize;
			this.rectAnnotationImage = new MBRectangleF(right - intrinsicSize.Width, 
				top + height.Center(intrinsicSize.Height), 
				intrinsicSize.Width, 
				intrinsicSize.Height);

			return intrinsicSize.Width + AnnotationImageSpacing;
		}

		/// <summary>
		/// Bottom-aligns the image to the unpadded frame, so top and bottom padding are ignored;
		/// only the width it consumes is taken from the title's space.
		/// </summary>
		protected virtual float PositionLargeAnnotationImage(MBRectangleF rect, float left, float right)
		{
			MBSizeF intrinsicSize = this.annotationImage.IntrinsicSize;
			this.rectAnnotationImage = new MBRectangleF(right - intrinsicSize.Width, 
				rect.Bottom - intrinsicSize.Height, 
				intrinsicSize.Width, 
				intrinsicSize.Height);

			return intrinsicSize.Width + AnnotationImageSpacing;
		}

		/// <summary>
		/// Centres the square progress circle vertically at the right edge; at scale 1 it consumes
		/// 20 + 8 = 28.
		/// </summary>
		protected virtual float PositionProgress(MBRectangleF rect, float top, float bottom, float left, float right)
		{
			float height = bottom - top;
			float size = ProgressSize;
			float y = top + height.Center(size);
			this.progress.SetFrame(new MBRectangleF(right - size, y, size, size), false);
			return size + ProgressSpacing;
		}

		/// <summary>
		/// Measures the title within the remaining width, allowing three lines when the flow
		/// includes WordWrap and one otherwise. Without details the title is placed alone; with
		/// details, title and details are aligned as one block and the optional annotation text
		/// sits at the right under the title line. Top alignment measures from the frame origin,
		/// not from top.
		/// </summary>
		protected virtual void PositionText(MBRectangleF rect, float top, float bottom, float left, float right)
		{

			float height = bottom - top;
			float width = right - left;

			MBTextFlow titleTextFlow = this.textFlow;

			var textSize = this.MeasureText(this.text,
			                                this.textFont,
			                                width,
			                                titleTextFlow,
			                                titleTextFlow.HasFlag(MBTextFlow.WordWrap) ? 3 : 1);

			# region Details
			if (string.IsNullOrEmpty(this.detailsText))
			{
				float y = 0;
				if (this.textAlignment == MBTableViewCellTextAlignment.Top)
				{
					y = this.padding.ScaledTop + this.textPadding.ScaledTop;
				}
				else if (this.textAlignment == MBTableViewCellTextAlignment.Center)
				{
					y = top + height.Center(textSize.Height + this.textPadding.ScaledHeight);
				}
				else if (this.textAlignment == MBTableViewCellTextAlignment.Bottom)
				{
					y = bottom - textSize.Height - this.padding.ScaledBottom - this.textPadding.ScaledBottom;
				}

				this.rectTitle = new MBRectangleF(left, y, textSize.Width, textSize.Height);
				return;
			}


			// rectAnnotation was reset to empty by UpdateContentLayout, so without annotation text
			// the details below get the full width.
			if (!string.IsNullOrEmpty(this.annotationText))
			{
				MBTextSizeF annotationTextSize = this.MeasureText(this.annotationText, this.annotationTextFont, ushort.MaxValue);
				this.rectAnnotation = new MBRectangleF(right - annotationTextSize.Width, 
				                                       top + height.Center(annotationTextSize.Height + textSize.Height) + textSize.Height, 
				                                       annotationTextSize.Width + MBTableViewCell.AnnotationTextSpacing, 
				                                       annotationTextSize.Height);
			}

			MBTextSizeF detailsSize = this.MeasureText(this.detailsText, 
			                                           this.detailsTextFont, 
			                                           width - this.rectAnnotation.Width, 
			                                           this.DetailsTextFlow,
			                                           this.detailsMaxLines);
			float h = 0;
			if (this.textAlignment == MBTableViewCellTextAlignment.Top)
			{
				h = this.padding.ScaledTop + this.textPadding.ScaledTop;
			}
			else if (this.textAlignment == MBTableViewCellTextAlignment.Center)
			{
				h = top + height.Center(textSize.Height + detailsSize.Height + this.textPadding.ScaledHeight);
			}
			else if (this.textAlignment == MBTableViewCellTextAlignment.Bottom)
			{
				h = bottom - textSize.Height - detailsSize.Height - this.padding.ScaledBottom - this.textPadding.ScaledBottom;
			}

			this.rectTitle = new MBRectangleF(left, h, textSize.Width, textSize.Height);
			// Details start directly under the title, separated by the text padding's bottom
			// value.
			this.rectDetails = new MBRectangleF(left, h + textSize.Height + this.textPadding.ScaledBottom, detailsSize.Width, detailsSize.Height);

			#endregion
		}

	
		/// <summary>
		/// Runs after PositionText so the image can follow the title: TopOfText sets the image
		/// three scaled units below the title's top.
		/// </summary>
		protected virtual void AdjustPositionsAfterText(MBRectangleF rect, float top, float bottom, float left, float right)
		{
			if (this.imageAlignment == MBTableViewCellImageAlignment.TopOfText)
			{
				this.rectImage.Y = this.rectTitle.Y + MBMetrics.Scale(3);
			}
		}

		/// <summary>
		/// Hook for a derived cell to place extra content once all standard rectangles are known.
		/// </summary>
		protected virtual void PositionAdditionalContent(MBRectangleF rect)
		{
		}

		#region Drawing

		/// <summary>
		/// Runs a pending layout first so drawing never reads rectangles from before the last
		/// content change; if the frame is still empty, the previous rectangles are drawn.
		/// </summary>
		protected override void OnDraw(MBCanvas canvas)
		{
            if (isLayoutPending)
			{
				this.UpdateContentLayout();
			}

			MBRectangleF frame = this.GetContentFrame();
			this.DrawContent(frame, canvas);
		}

		/// <summary>
		/// Paints in a fixed order: background, borders, leading image, bar, adorner image,
		/// annotation image and finally text, each later part over the earlier ones. The rect
		/// reduced for borders is passed on, but most draw steps place their content from the
		/// stored layout rectangles.
		/// </summary>
		protected virtual void DrawContent(MBRectangleF rect, MBCanvas canvas)
		{
			this.DrawBackground(rect, canvas);

			if (this.isBorderVisible)
			{
				this.DrawBorder(rect, canvas, this.rectTitle);

				// Row 0 and the last row lose the border thickness from the rect handed to the
				// later draw steps.
				if (this.row == 0)
				{
					rect.Y += MBTableViewCell.BorderThickness;
					rect.Height -= MBTableViewCell.BorderThickness;
				}

				if (this.row + 1 == this.rowCount)
				{
					rect.Height -= MBTableViewCell.BorderThickness;
				}
			}

			if (this.image != null && this.isImageVisible)
			{
				this.DrawImage(rect, canvas);
			}

			if (this.isAdornerBarVisible)
			{
				this.DrawAdornerBar(rect, canvas);
			}

			if (this.adornerImage != null && this.isAdornerImageVisible)
			{
				this.DrawAdornerImage(rect, canvas);
			}

			// Mirrors the layout rule: while progress is visible the annotation image has no
			// position and is not drawn.
			if (this.annotationImage != null && this.isAnnotationImageVisible && !this.isProgressVisible)
			{
				this.DrawAnnotationImage(rect, canvas);
			}

			this.DrawText(rect, canvas);
		}

		/// <summary>
		/// Draws the bottom line across the frame, measured from rect.Height, and on row 0 also a
		/// top line. The bottom line is inset to the title's left edge, e.g. title X 56 on a
		/// 320-wide frame gives a line from 56 that is 264 wide, unless the style is Full, the next
		/// cell's style is Full, this is the last row, or this or the next cell is pressed.
		/// </summary>
		protected virtual void DrawBorder(MBRectangleF rect, MBCanvas canvas, MBRectangleF rectText)
		{	
			if (this.borderStyle != MBTableViewCellBorderStyle.None)
			{
				rect.Y = rect.Height - MBTableViewCell.BorderThickness;
				rect.Height = MBTableViewCell.BorderThickness;

				if (this.borderStyle != MBTableViewCellBorderStyle.Full && 
					this.nextSiblingCellBorderStyle != MBTableViewCellBorderStyle.Full &&
					this.row + 1 != this.rowCount &&
					!this.isHighlighted && 
					!this.isNextSiblingCellPressed)
				{
					rect.X = rectText.X;
					rect.Width -= rectText.X;
				}

				MBColor color = this.borderColor;
				if (this.isHighlighted)
				{
					color = this.borderPressColor;
				}
				else if (this.isNextSiblingCellPressed)
				{
					// When only the next cell is pressed, its press colour is blended over this
					// cell's press background so the shared line matches the pressed neighbour.
					color = this.borderPressColor.Transparent(this.backgroundPressColor);
				}
				else
				{
					color = this.borderColor;
				}

				canvas.SaveState();
				canvas.SetShouldAntialias(true);

				// A header below draws its own separation, so the bottom line is skipped unless
				// this cell is highlighted.
				if (!this.isNextSiblingHeader || this.isHighlighted )
				{
					canvas.SetFillColor(color);
					canvas.FillRect(rect);
				}

				if (this.row == 0)
				{
					if (!this.isPreviousSiblingHeader || this.isHighlighted)
					{
						color = this.isHighlighted ? this.borderPressColor : borderColor;
						
						// Undoes any inset: adding X back to the width and zeroing X makes the top
						// line full width, e.g. 264 + 56 = 320.
						rect.Width += rect.X;
						rect.X = 0;
						rect.Y = 0;
						canvas.SetFillColor(color);
						canvas.FillRect(rect);
					}
				}

				canvas.RestoreState();
			}
		}

		/// <summary>
		/// The press colour replaces the normal background only while highlighted.
		/// </summary>
		protected virtual void DrawBackground(MBRectangleF rect, MBCanvas canvas)
		{
			MBColor color = this.isHighlighted ? this.backgroundPressColor : this.backgroundColor;

			canvas.SaveState();
			canvas.SetFillColor(color);
			canvas.FillRect(rect);
			canvas.RestoreState();
		}

		/// <summary>
		/// Mask precedence: grayed out with ImageGrayedOut beats highlighted, which beats the
		/// normal colour; a mask is added on every draw.
		/// </summary>
		protected virtual void DrawImage(MBRectangleF rect, MBCanvas canvas)
		{
			MBImage image = this.image;

			if (this.isGrayedOut && this.grayedOutStyle.HasFlag(MBTableViewCellGrayedOutStyle.ImageGrayedOut))
			{
				image.AddGrayScaleMask();
			}
			else if (this.isHighlighted)
			{
				image.AddMask(this.imagePressColor);
			}
			else
			{
				image.AddMask(this.imageColor);
			}

			image.SetBounds(this.rectImage);
			image.Draw(canvas);
		}

		/// <summary>
		/// Draws with the plain mask colour in every state: no press or grayed-out variant.
		/// </summary>
		protected virtual void DrawAnnotationImage(MBRectangleF rect, MBCanvas canvas)
		{
			MBImage annotationImage = this.annotationImage;
			annotationImage.AddMask(this.annotationImageColor);
			annotationImage.SetBounds(this.rectAnnotationImage);
			annotationImage.Draw(canvas);
		}

		/// <summary>
		/// Uses the same mask precedence as the leading image. While rotating, the canvas turns
		/// around the image centre by rotation minus 90 degrees, so at the start of a spin the
		/// image appears a quarter turn counter-clockwise. Save and restore keep the rotation from
		/// affecting later drawing.
		/// </summary>
		protected virtual void DrawAdornerImage(MBRectangleF rect, MBCanvas canvas)
		{
			MBImage adornerImage = this.adornerImage;

			if (this.isGrayedOut && this.grayedOutStyle.HasFlag(MBTableViewCellGrayedOutStyle.ImageGrayedOut))
			{
				adornerImage.AddGrayScaleMask();
			}
			else if (this.isHighlighted)
			{
				adornerImage.AddMask(this.adornerImagePressColor);
			}
			else
			{
				adornerImage.AddMask(this.adornerImageColor);
			}

			canvas.SaveState();

			if (this.isAdornerImageRotating)
			{
				MBRectangleF r = this.rectAdornerImage;
				float cx = r.X + r.Width / 2;
				float cy = r.Y + r.Height / 2;
				canvas.SetRotation(-90F + this.rotationAdornerImage, cx, cy);
			}

			adornerImage.SetBounds(this.rectAdornerImage);
			adornerImage.Draw(canvas);

			canvas.RestoreState();
		}

		/// <summary>
		/// The bar is always the full scaled row height from y 0, ignoring the border reductions
		/// applied to rect. PaletteV2 draws it at the left edge; other styles draw it at the right
		/// edge, e.g. width 320 gives x = 320 - AdornerBarWidth.
		/// </summary>
		protected virtual void DrawAdornerBar(MBRectangleF rect, MBCanvas canvas)
		{
			if (this.style == MBTableViewCellStyle.PaletteV2)
			{
				rect.X = 0;
				rect.Y = 0;
				rect.Height = MBMetrics.Scale(this.rowHeight);
				rect.Width = AdornerBarWidth;
			}
			else
			{
				rect.X = rect.Width - MBTableViewCell.AdornerBarWidth;
				rect.Y = 0;
				rect.Height = MBMetrics.Scale(this.rowHeight);
				rect.Width = MBTableViewCell.AdornerBarWidth;
			}

			MBColor color = this.adornerBarColor;

			// Palette styles take the raw palette field; grayscale is applied below whenever the
			// cell is grayed out, whatever the style.
			if (this.style.IsPalette())
			{
				color = this.paletteColor;
			}
			
			if (this.isGrayedOut)
			{
				color = color.GrayScale();
			}

			canvas.SaveState();
			canvas.SetFillColor(color);
			canvas.SetShouldAntialias(true);
			canvas.FillRect(rect);
			canvas.RestoreState();
		}

		/// <summary>
		/// Each part is drawn from its stored rectangle and each Draw* step checks its own text, so
		/// parts that were not laid out are skipped.
		/// </summary>
		protected virtual void DrawText(MBRectangleF rect, MBCanvas canvas)
		{
			this.DrawTextTitle(rect, canvas, this.rectTitle);
			this.DrawTextDetails(rect, canvas, this.rectDetails);
			this.DrawTextAdorner(rect, canvas, this.rectAdorner, this.rectAdornerExtra);
			this.DrawTextAdornerExtra(rect, canvas, this.rectAdorner, this.rectAdornerExtra);
			this.DrawTextAdornerLabel(rect, canvas, this.rectAdornerLabel);
			this.DrawTextSecondaryAdorner(rect, canvas, this.rectSecondaryAdorner, this.rectSecondaryAdornerExtra);
			this.DrawTextSecondaryAdornerExtra(rect, canvas, this.rectSecondaryAdorner, this.rectSecondaryAdornerExtra);
			this.DrawTextSecondaryAdornerLabel(rect, canvas, this.rectSecondaryAdornerLabel);
			this.DrawTextAnnotation(rect, canvas, this.rectAnnotation);
		}

		/// <summary>
		/// The title line limit matches PositionText: three lines with WordWrap, otherwise one.
		/// </summary>
		protected virtual void DrawTextTitle(MBRectangleF rect, MBCanvas canvas, MBRectangleF rectText)
		{
			this.DrawText(canvas, this.text, this.textFont, this.SelectTextColor(this.textPressColor, this.textColor), rectText, 
				MBTextAlignment.Left, 
				this.textFlow, 
				this.textFlow.HasFlag(MBTextFlow.WordWrap) ? 3 : 1);

			// The strikethrough is a one-unit bar centred vertically in the title rectangle,
			// spanning its measured width; it is not drawn while pressed.
			if (!this.isHighlighted && 
				this.isGrayedOut && 
				this.grayedOutStyle.HasFlag(MBTableViewCellGrayedOutStyle.TitleStrikethrough))
			{
				// grey out cell with a strikethrough
				MBRectangleF strikethroughRect = rectText;
				strikethroughRect.Y += rectText.Height.Center(MBMetrics.Scale(1));
				strikethroughRect.Height = MBMetrics.Scale(1);
				canvas.SaveState();
				canvas.SetFillColor(this.grayedOutTextColor);
				canvas.SetShouldAntialias(true);
				canvas.FillRect(strikethroughRect);
				canvas.RestoreState();
			}
		}

		/// <summary>
		/// Uses the same font, flow and line limit as the measurement in PositionText.
		/// </summary>
		protected virtual void DrawTextDetails(MBRectangleF rect, MBCanvas canvas, MBRectangleF rectText)
		{
			if (!string.IsNullOrEmpty(this.detailsText))
			{
				this.DrawText(canvas, this.detailsText,
					this.detailsTextFont, 
					this.SelectTextColor(this.detailsTextPressColor, this.detailsTextColor), 
					rectText, MBTextAlignment.Left, 
					this.detailsTextFlow,
					this.detailsMaxLines);
			}
		}
		
		protected virtual void DrawTextAnnotation(MBRectangleF rect, MBCanvas canvas, MBRectangleF rectText)
		{
			if (!string.IsNullOrEmpty(this.annotationText))
			{
				this.DrawText(canvas, this.annotationText, this.annotationTextFont, 
						this.SelectTextColor(this.annotationTextPressColor, this.annotationTextColor), 
						rectText);
			}
		}

		/// <summary>
		/// Both the text and the visibility flag must be set, matching the conditions
		/// PositionAdornerText used.
		/// </summary>
		protected virtual void DrawTextAdorner(MBRectangleF rect, MBCanvas canvas, MBRectangleF rectAdorner, MBRectangleF rectAdornerExtra)
		{
			if (!string.IsNullOrEmpty(this.adornerText) && this.isAdornerTextVisible)
			{
				this.DrawText(canvas, 
					this.adornerText, 
					this.adornerTextFont, 
					this.SelectTextColor(this.adornerTextPressColor, this.adornerTextColor), 
					rectAdorner);
			}

		}

		/// <summary>
		/// Drawn in the same small font it was measured with, so the text fits its rectangle.
		/// </summary>
		protected virtual void DrawTextAdornerExtra(MBRectangleF rect, MBCanvas canvas, MBRectangleF rectAdorner, MBRectangleF rectAdornerExtra)
		{
			if (!string.IsNullOrEmpty(this.adornerText) &&
				!string.IsNullOrEmpty(this.adornerExtraText) && this.isAdornerTextVisible)
			{
				this.DrawText(canvas, 
				              this.adornerExtraText, 
				              Fonts.FontExtraExtraExtraSmall, 
				              this.SelectTextColor(this.adornerTextPressColor, this.adornerTextColor), 
				              rectAdornerExtra);
			}
		}

		protected virtual void DrawTextAdornerLabel(MBRectangleF rect, MBCanvas canvas, MBRectangleF rectAdornerLabel)
		{
			if (!string.IsNullOrEmpty(this.adornerText) &&
				!string.IsNullOrEmpty(this.adornerTextLabel) && this.isAdornerTextVisible)
			{
				this.DrawText(canvas, this.adornerTextLabel, Fonts.FontExtraExtraExtraSmall, this.SelectTextColor(this.adornerTextPressColor, this.adornerTextColor), rectAdornerLabel);
			}
		}

		/// <summary>
		/// Secondary adorner parts share the primary adorner font and colours; only their
		/// rectangles differ.
		/// </summary>
		protected virtual void DrawTextSecondaryAdorner(MBRectangleF rect, MBCanvas canvas, MBRectangleF rectAdorner, MBRectangleF rectAdornerExtra)
		{
			if (!string.IsNullOrEmpty(this.secondaryAdornerText) && this.isAdornerTextVisible)
			{
				this.DrawText(canvas, 
					this.secondaryAdornerText, 
					this.adornerTextFont, 
					this.SelectTextColor(this.adornerTextPressColor, this.adornerTextColor), 
					rectAdorner);
			}

		}

		protected virtual void DrawTextSecondaryAdornerExtra(MBRectangleF rect, MBCanvas canvas, MBRectangleF rectAdorner, MBRectangleF rectAdornerExtra)
		{
			if (!string.IsNullOrEmpty(this.secondaryAdornerText) &&
				!string.IsNullOrEmpty(this.secondaryAdornerExtraText) && this.isAdornerTextVisible)
			{
				this.DrawText(canvas, 
					this.secondaryAdornerExtraText, 
					Fonts.FontExtraExtraExtraSmall, 
					this.SelectTextColor(this.adornerTextPressColor, this.adornerTextColor), 
					rectAdornerExtra);
			}
		}

		protected virtual void DrawTextSecondaryAdornerLabel(MBRectangleF rect, MBCanvas canvas, MBRectangleF rectAdornerLabel)
		{
			if (!string.IsNullOrEmpty(this.secondaryAdornerText) &&
				!string.IsNullOrEmpty(this.secondaryAdornerTextLabel) && this.isAdornerTextVisible)
			{
				this.DrawText(canvas, this.secondaryAdornerTextLabel, Fonts.FontExtraExtraExtraSmall, this.SelectTextColor(this.adornerTextPressColor, this.adornerTextColor), rectAdornerLabel);
			}
		}
		#endregion

		/// <summary>
		/// Highlighting takes precedence over graying: a cell that is both pressed and grayed out
		/// shows the press colour. The gray colour applies only with the TextGrayedOut flag.
		/// </summary>
		protected MBColor SelectTextColor(MBColor highlighted, MBColor normal)
		{
			if (this.isHighlighted)
			{
				return highlighted;
			}
			else if (this.isGrayedOut && this.grayedOutStyle.HasFlag(MBTableViewCellGrayedOutStyle.TextGrayedOut))
			{
				return this.grayedOutTextColor;
			}
			else
			{
				return normal;
			}
		}
	}
}

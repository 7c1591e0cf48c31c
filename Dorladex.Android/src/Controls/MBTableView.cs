/*
 * A virtualizing vertical list: it asks a source for row counts, heights and views, and keeps as
 * child views only the rows inside the visible area plus a margin of one maximum row height.
 * Touches go through a gesture detector into the OnTouch* callbacks, which move panningY (the
 * content scroll offset in pixels) and call FillFromScroll to shift the children and add or drop
 * rows at the edges. A nested recycler hands out and takes back cells, section headers and
 * collapse footers. positionFirst, positionLast and the views list move together: views[i] shows
 * source position positionFirst + i. Pulling past the top with refresh enabled drives a progress
 * view and a timed refresh, and freezing defers source changes while a group expands.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Views;
namespace Dorladex.Controls
{
  /// <summary>
  /// Implements the detector listener interfaces so that the detector built in InitializeTheme can
  /// call back into the OnTouch* methods below.
  /// </summary>
  internal class MBTableView : MBView, IMBDirectionalGestureDetectorListener, IMBGestureDetectorListener
  {
    /// <summary>
    /// Scaled pull distance past which releasing starts a refresh. It is also the height of the
    /// band the progress view is centred in, and the distance OnRefreshCompleted scrolls back.
    /// </summary>
    private static readonly float RefreshHeight = MBMetrics.Scale(75);
    /// <summary>
    /// Furthest a drag can pull the content below its top: OnTouchScroll clamps panningY at minus
    /// this value.
    /// </summary>
    private static readonly float RefreshMaximumHeight = MBMetrics.Scale(100);
    private MBTableViewSource source;
    private bool isScrollEnabled;
    /// <summary>
    /// While true, OnSourceChanged only records a pending change in isFrozenSourceChangeQueued, and
    /// OnLayout stops after placing the empty view.
    /// </summary>
    private bool isFrozen;
    private bool isFrozenSourceChangeQueued;
    /// <summary>
    /// Set on the first scroll of a gesture and cleared on touch up. While set,
    /// OnInterceptTouchEvent takes events from the child cells and OnLayout returns at once, so it
    /// cannot undo scroll placement mid-drag.
    /// </summary>
    private bool isTouchOwner;
    private bool isRefreshEnabled;
    private bool isRefreshing;
    /// <summary>
    /// When true, OnMeasure returns the offered size and the fill loops stop at the view height
    /// plus one maximum row height. When false, the fill loops place every row of the source and
    /// the view sizes itself to its content.
    /// </summary>
    private bool isStandalone;
    private bool isTransparent;
    private bool isGroupSizeChanging;
    private MBTableViewEmpty emptyView;
    private MBTableViewHeader headerView;
    private MBTableViewFooter footerView;
    private MBTableViewProgress progressView;
    private MBTableView.MBTableViewRecycler recycler;
    /// <summary>
    /// Live row views in position order; views[0] shows positionFirst. Hidden headers and footers
    /// stay in this list so indices keep matching positions.
    /// </summary>
    private List<MBView> views;
    private MBDirectionalGestureDetector detector;
    /// <summary>
    /// Content offset in pixels from the top of the rows; 0 means scrolled to the top. It goes
    /// negative while the list is pulled down for refresh.
    /// </summary>
    private float panningY;
    /// <summary>
    /// Set by FillFromPosition when its fill reaches the last row. While set, drags further toward
    /// the end stop at the range limit and flings with negative velocityY are ignored, until a drag
    /// back toward the start clears it.
    /// </summary>
    private bool panningYOverscrolling;
    private bool flinging;
    private MBScroller fling;
    /// <summary>
    /// positionFirst and positionLast are the source positions of the first and last live views;
    /// positionLast is positionFirst - 1 while no view has been placed yet.
    /// </summary>
    private int positionFirst;
    private int positionLast;
    private bool isPressed;
    /// <summary>
    /// Recorded on touch down by OnPressDown, and consumed by OnTap or cleared by OnPressUp.
    /// </summary>
    private MBTableViewCell pressedView;
    private MBTableViewSectionCollapseFooter pressedCollapseFooterView;
    private MBRectangleF rectEmptyView;
    private MBRectangleF rectProgressView;
    private bool initialFillCompleted;
    /// <summary>
    /// Identifies the refresh in progress. OnRefreshCompleted compares it with the token captured
    /// when the refresh began and does nothing if they differ, for example after OnSourceChanged
    /// has ended the refresh early.
    /// </summary>
    private object refreshToken;
    private MBSound refreshStartedSound;
    private MBSound refreshCompletedSound;
    private MBTableViewHighlightOverlay highlightOverlay;
    private string highlightTitle;
    private string highlightDescription;
    private string highlightDismissText;
    private bool highlightEnabled;
    private string highlightId;

    public MBTableView()
    {
      // Only this constructor creates the recycler, views list and detector through
      // InitializeTheme; the handle constructor below does not call it.
      this.InitializeTheme();
    }

    public MBTableView(IntPtr ptr, global::Android.Runtime.JniHandleOwnership ownership)
        : base(ptr, ownership)
    {
    }

    public MBTableViewSource Source
    {
      get
      {
        return this.source;
      }
      set
      {
        // Assigning the same source does nothing. Any other value, null included, goes through
        // OnSourceChanged, which rebuilds the rows from the top.
        if (this.source == value)
          return;
        this.source = value;
        this.OnSourceChanged();
      }
    }

    public int FirstVisiblePosition
    {
      get
      {
        return this.positionFirst;
      }
    }

    public int LastVisiblePosition
    {
      get
      {
        return this.positionLast;
      }
    }

    public MBTableViewEmpty EmptyView
    {
      get
      {
        return this.emptyView;
      }
      set
      {
        // The empty, header and footer setters share one pattern: detach the old view, store the
        // new one, and insert it at child index 0 so it sits before the row views, which
        // GetStartingIndexOfViews counts past.
        if (this.emptyView == value)
          return;
        if (this.emptyView != null)
          this.emptyView.RemoveFromSuperview();
        this.emptyView = value;
        if (this.emptyView == null)
          return;
        this.InsertSubview(this.emptyView, 0);
        // Superviews are asked to lay out again as well, because with an empty source the empty
        // view's height becomes this view's measured height.
        this.SetNeedsLayoutOnSuperviews();
      }
    }

    public MBTableViewHeader HeaderView
    {
      get
      {
        return this.headerView;
      }
      set
      {
        if (this.headerView == value)
          return;
        if (this.headerView != null)
          this.headerView.RemoveFromSuperview();
        this.headerView = value;
        if (this.headerView == null)
          return;
        this.InsertSubview(this.headerView, 0);
        this.SetNeedsLayout();
      }
    }

    public MBTableViewFooter FooterView
    {
      get
      {
        return this.footerView;
      }
      set
      {
        if (this.footerView == value)
          return;
        if (this.footerView != null)
          this.footerView.RemoveFromSuperview();
        this.footerView = value;
        if (this.footerView == null)
          return;
        this.InsertSubview(this.footerView, 0);
        this.SetNeedsLayout();
      }
    }

    public bool IsStandalone
    {
      get
      {
        return this.isStandalone;
      }
      set
      {
        this.isStandalone = value;
      }
    }

    public bool IsScrollEnabled
    {
      get
      {
        return this.isScrollEnabled;
      }
      set
      {
        this.isScrollEnabled = value;
        // Keeps the platform scrollbar in step with the flag.
        this.VerticalScrollBarEnabled = value;
      }
    }

    public bool IsRefreshEnabled
    {
      get
      {
        return this.isRefreshEnabled;
      }
      set
      {
        if (this.isRefreshEnabled == value)
          return;
        // The progress view exists exactly while refresh is enabled. It is created hidden and
        // shown by UpdateProgress only while panningY is negative.
        this.isRefreshEnabled = value;
        if (this.isRefreshEnabled)
        {
          this.progressView = new MBTableViewProgress();
          this.progressView.SetVisibility(false);
          this.InsertSubview(this.progressView, 0);
        }
        else
        {
          this.progressView.RemoveFromSuperview();
          this.progressView.Dispose();
          this.progressView = null;
        }
      }
    }

    public bool IsFrozen
    {
      get
      {
        return this.isFrozen;
      }
      set
      {
        if (this.isFrozen == value)
          return;
        this.isFrozen = value;
        // Unfreezing replays a queued source change once. Freezing, or unfreezing with nothing
        // queued, only stores the flag.
        if (this.isFrozen || !this.isFrozenSourceChangeQueued)
          return;
        this.isFrozenSourceChangeQueued = false;
        this.OnSourceChanged();
      }
    }

    public bool IsGroupSizeChanging
    {
      get
      {
        return this.isGroupSizeChanging;
      }
      set
      {
        this.isGroupSizeChanging = value;
      }
    }

    public bool IsTransparent
    {
      get
      {
        return this.isTransparent;
      }
      set
      {
        if (this.isTransparent == value)
          return;
        this.isTransparent = value;
        if (this.isTransparent)
          this.SetBackground(Colors.Transparent);
        else
          this.SetBackground(Colors.AppBackground);
      }
    }

    public bool HighlightEnabled
    {
      get
      {
        return this.highlightEnabled;
      }
      set
      {
        this.highlightEnabled = value;
      }
    }

    public string HighlightTitle
    {
      get
      {
        return this.highlightTitle;
      }
      set
      {
        // Each highlight text is stored for the next overlay creation, and is also pushed to the
        // overlay if OnHighlightItem has already created one.
        if (this.highlightTitle == value)
          return;
        this.highlightTitle = value;
        if (this.highlightOverlay == null)
          return;
        this.highlightOverlay.Title = value;
      }
    }

    public string HighlightDescription
    {
      get
      {
        return this.highlightDescription;
      }
      set
      {
        if (this.highlightDescription == value)
          return;
        this.highlightDescription = value;
        if (this.highlightOverlay == null)
          return;
        this.highlightOverlay.Description = value;
      }
    }

    public string HighlightDismissText
    {
      get
      {
        return this.highlightDismissText;
      }
      set
      {
        if (this.highlightDismissText == value)
          return;
        this.highlightDismissText = value;
        if (this.highlightOverlay == null)
          return;
        this.highlightOverlay.DismissText = value;
      }
    }

    public string HighlightId
    {
      get
      {
        return this.highlightId;
      }
      set
      {
        this.highlightId = value;
      }
    }

    /// <summary>
    /// Setting PanningY only stores the offset; it neither moves views nor refills, so a subclass
    /// must follow it with a fill call.
    /// </summary>
    protected float PanningY
    {
      get
      {
        return this.panningY;
      }
      set
      {
        this.panningY = value;
      }
    }

    protected int PositionFirst
    {
      get
      {
        return this.positionFirst;
      }
      set
      {
        this.positionFirst = value;
      }
    }

    protected int PositionLast
    {
      get
      {
        return this.positionLast;
      }
      set
      {
        this.positionLast = value;
      }
    }

    protected List<MBView> Views
    {
      get
      {
        return this.views;
      }
    }

    protected MBTableViewCell PressedView
    {
      get
      {
        return this.pressedView;
      }
    }

    protected bool IsInitialFillCompleted
    {
      get
      {
        return this.initialFillCompleted;
      }
    }

    protected MBDirectionalGestureDetector Detector
    {
      get
      {
        return this.detector;
      }
    }

    /// <summary>
    /// The directional callbacks only return true; vertical drags and flings arrive through
    /// OnTouchScroll and OnTouchFling. Subclasses may override them.
    /// </summary>
    public virtual bool OnTouchHorizontalFling(float velocityX)
    {
      return true;
    }

    public virtual bool OnTouchHorizontalScroll(float x, float distanceX)
    {
      return true;
    }

    public virtual bool OnTouchVerticalFling(float velocityY)
    {
      return true;
    }

    public virtual bool OnTouchVerticalScroll(float y, float distanceY)
    {
      return true;
    }

    public virtual bool OnTouchCancel(float x, float y)
    {
      // A cancelled gesture removes the press highlight without producing a tap.
      this.OnPressUp();
      return true;
    }

    /// <summary>
    /// On release, a pull beyond RefreshHeight starts a refresh and a shorter pull animates back to
    /// the top. With RefreshHeight at 75 pixels, panningY -90 calls OnRefresh, while -50 scrolls by
    /// 50 back to 0.
    /// </summary>
    public virtual bool OnTouchUp(float x, float y)
    {
      this.OnPressUp();
      if (!this.isRefreshing && this.isRefreshEnabled)
      {
        if ((double) this.panningY < -(double) MBTableView.RefreshHeight)
          this.OnRefresh();
        else if ((double) this.panningY < 0.0)
          this.SmoothScrollByInternal(-this.panningY, 500, null);
      }
      // Gives up touch ownership so the next gesture can reach the cells and OnLayout runs again.
      this.isTouchOwner = false;
      return true;
    }

    /// <summary>
    /// Nothing happens while refreshing. A touch that lands during a fling stops it, because
    /// ComputeScroll checks flinging, and it is not counted as a press, so stopping a fling cannot
    /// tap the row under the finger.
    /// </summary>
    public virtual bool OnTouchDown(float x, float y)
    {
      if (!this.isRefreshing)
      {
        if (this.flinging)
        {
          this.flinging = false;
        }
        else
        {
          this.isPressed = true;
          this.OnPressDown(x, y);
        }
      }
      return true;
    }

    /// <summary>
    /// A fling is ignored with an empty source, while the list is pulled down for refresh, or while
    /// overscrolling at the end with negative velocityY.
    /// </summary>
    public virtual bool OnTouchFling(float velocityX, float velocityY)
    {
      if (this.IsSourceNullOrEmpty())
        return true;
      if (this.isRefreshEnabled && (double) this.panningY < 0.0)
        return true;
      if (this.panningYOverscrolling && (double) velocityY < 0.0)
        return true;
      if (this.isScrollEnabled)
      {
        int height = this.Height;
        // A fling runs only when the content is taller than the view. The scroller starts at
        // panningY and is bounded to [0, range - height]. The velocity is negated because a
        // downward finger movement lowers the content offset. ComputeScroll then advances the
        // scroller.
        if (this.ComputeVerticalScrollRange() > height)
        {
          if (this.fling == null)
            this.fling = new MBScroller();
          float maxScroll = (float) this.ComputeVerticalScrollRange() - (float) this.Height;
          float minScroll = 0.0f;
          this.flinging = true;
          this.fling.Fling(this.panningY, -velocityY, minScroll, maxScroll);
          // If the fling will settle short of the end, it no longer counts as overscrolling.
          if (this.panningYOverscrolling && (double) this.fling.FinalY < (double) maxScroll)
            this.panningYOverscrolling = false;
          this.AwakenScrollBars();
        }
      }
      return true;
    }

    /// <summary>
    /// The first scroll of a gesture claims it: ancestors are told not to intercept, and
    /// isTouchOwner makes this view intercept from its cells. Any drag also removes the press
    /// highlight.
    /// </summary>
    public virtual bool OnTouchScroll(float x, float y, float distanceX, float distanceY)
    {
      if (!this.isTouchOwner)
      {
        this.isTouchOwner = true;
        this.RequestDisallowInterceptTouchEvent(true);
      }
      this.OnPressUp();
      if (this.IsSourceNull())
        return true;
      if (this.isScrollEnabled && !this.isRefreshing)
      {
        // Rounded because FillFromScroll moves the children by whole pixels with
        // OffsetTopAndBottom.
        float delta = (float) Math.Round((double) distanceY);
        if (this.panningYOverscrolling)
        {
          int scrollRange = this.ComputeVerticalScrollRange();
          int maxScroll = scrollRange - this.Height;
          if ((double) delta < 0.0)
          {
            if ((double) this.panningY + (double) delta <= (double) maxScroll)
              this.panningYOverscrolling = false;
          }
          else if ((double) this.panningY + (double) delta >= (double) maxScroll)
            delta = 0.0f;
        }
        else if ((double) this.panningY + (double) delta < 0.0)
        {
          // With refresh enabled, the pull may go negative only to -RefreshMaximumHeight. At 100
          // pixels, panningY -90 with delta -30 would reach -120; 20 is added back, delta becomes
          // -10, and panningY stops at -100. Without refresh, delta is cut so panningY lands on 0:
          // panningY 10 with delta -30 becomes delta -10.
          if (this.isRefreshEnabled)
          {
            if ((double) this.panningY + (double) delta < -(double) MBTableView.RefreshMaximumHeight)
              delta += Math.Abs(this.panningY + delta) - MBTableView.RefreshMaximumHeight;
          }
          else
            delta += Math.Abs(this.panningY + delta);
        }
        else
        {
          // Drags toward the end are capped at range minus height. With range 1000 and height 600,
          // maxScroll is 400, so panningY 390 with delta 30 moves only 10. Content that fits
          // inside the view does not scroll at all.
          int scrollRange = this.ComputeVerticalScrollRange();
          int maxScroll = scrollRange - this.Height;
          if (maxScroll > 0)
          {
            if ((double) this.panningY + (double) delta > (double) maxScroll)
              delta = (float) ((double) maxScroll - (double) this.panningY);
          }
          else
            delta = 0.0f;
        }
        // panningY changes before the fill so offsets stay in step. FillFromScroll is called with
        // recycle false, so a drag only adds rows into gaps and keeps the rows that leave.
        this.panningY += delta;
        this.AwakenScrollBars();
        this.UpdateProgress();
        this.FillFromScroll(delta, false);
      }
      return true;
    }

    public virtual bool OnTouchTap(float x, float y)
    {
      this.OnTap();
      return true;
    }

    /// <summary>
    /// Rebuilds from scratch: every live view returns to the recycler, scroll resets to the top,
    /// and rows are refilled from position 0. Any press, refresh or fling in progress is ended.
    /// </summary>
    public virtual void OnSourceChanged()
    {
      if (this.isFrozen)
      {
        this.isFrozenSourceChangeQueued = true;
      }
      else
      {
        this.ReturnOutstandingViews();
        this.panningY = 0.0f;
        if (!this.IsSourceNullOrEmpty())
          this.FillFromTop();
        // The empty view shows only while there are no rows; under rows it would show through.
        if (this.emptyView != null)
          this.emptyView.SetVisibility(this.IsSourceNullOrEmpty());
        if (this.isPressed)
        {
          this.isPressed = false;
          this.pressedView = null;
        }
        // A non-standalone list measures to its content, so its ancestors must lay out again when
        // the rows change.
        if (!this.isStandalone)
          this.SetNeedsLayoutOnSuperviews();
        if (this.isScrollEnabled)
          this.AwakenScrollBars();
        // A source change during a refresh ends it immediately. Clearing refreshToken turns the
        // refresh-completed callback already posted into a no-op.
        if (this.isRefreshing)
        {
          this.isRefreshing = false;
          this.refreshToken = null;
          this.progressView.Value = 0.0f;
          this.progressView.IsIndeterminate = false;
          this.UpdateProgress();
        }
        // The scroller is disposed and recreated on the next fling, because its bounds came from
        // the old content.
        if (this.flinging)
        {
          this.flinging = false;
          if (this.fling != null)
          {
            this.fling.Dispose();
            this.fling = null;
          }
        }
        this.SetNeedsLayout();
      }
    }

    /// <summary>
    /// After a 500 ms delay, shows a coachmark overlay pointing at the source's highlighted cell.
    /// The initial fill must be complete and highlighting enabled, the cell must lie fully inside
    /// the view, and the page must not already show an overlay. The overlay is created once and
    /// shown again on later calls.
    /// </summary>
    public virtual void OnHighlightItem()
    {
      this.PostDelayed((Action) (() =>
      {
      if (!this.initialFillCompleted || !this.highlightEnabled)
        return;
      MBTableViewCell highlightedView = this.source.GetHighlightedView();
      // Fully inside means a top of at least 0 and a bottom above Height, so a partly scrolled-off
      // cell gets no coachmark.
      if (!(highlightedView != null) || highlightedView.Top < 0.0 || (double) highlightedView.Bottom >= (double) this.Height)
        return;
      // The overlay is hosted by the enclosing page rather than by this view.
      MBPage superview = this.GetSuperview<MBPage>();
      if (superview.HasVisibleOverlay())
        return;
      if (this.highlightOverlay == null)
      {
        this.highlightOverlay = new MBTableViewHighlightOverlay();
        this.highlightOverlay.DismissText = this.highlightDismissText;
        this.highlightOverlay.Description = this.highlightDescription;
        this.highlightOverlay.Target = highlightedView;
        this.highlightOverlay.Title = this.highlightTitle;
        this.highlightOverlay.Dismissed += new EventHandler<MBGenericEventArgs<bool>>(this.OnHighlightOverlayDismissed);
        superview.AddOverlay(this.highlightOverlay);
      }
      this.highlightOverlay.Show(true, null);
      // Shows are reported to analytics only when a highlight id is set.
      if (string.IsNullOrEmpty(this.highlightId))
        return;
      DorladexApplication.Current.Analytics.OnCoachmarkShown(this.highlightId);
    }), 500L);
    }

    /// <summary>
    /// Every touch event goes to the detector, which calls the OnTouch* methods of this view.
    /// </summary>
    protected override bool OnTouchEvent(MBTouchEvent e)
    {
      return this.detector.OnTouchEvent(e);
    }

    /// <summary>
    /// Taps keep reaching the cells; only after a drag has made this view the touch owner are the
    /// cells' events taken over.
    /// </summary>
    protected override bool OnInterceptTouchEvent(MBTouchEvent ev)
    {
      return this.isTouchOwner;
    }

    /// <summary>
    /// Hit-tests the touch point. An enabled cell becomes pressedView and is highlighted through
    /// the source at position positionFirst plus its index in views; with positionFirst 10, the
    /// third live view is position 12. Otherwise a collapse footer under the finger is recorded for
    /// OnTap. Headers and disabled cells record nothing.
    /// </summary>
    protected virtual void OnPressDown(float x, float y)
    {
      if (!this.GetVisibility() || this.IsSourceNullOrEmpty())
        return;
      MBTableViewCell childAtLocation = this.GetChildAtLocation(x, y, 0) as MBTableViewCell;
      if (childAtLocation != null && childAtLocation.IsEnabled)
      {
        this.pressedView = childAtLocation;
        this.source.OnViewHighlighted(this.positionFirst + this.views.IndexOf(childAtLocation), childAtLocation);
      }
      else
      {
        MBTableViewSectionCollapseFooter collapseFooterAtLocation = this.GetChildAtLocation(x, y, 0) as MBTableViewSectionCollapseFooter;
        if (collapseFooterAtLocation == null)
          return;
        this.pressedCollapseFooterView = collapseFooterAtLocation;
      }
    }

    /// <summary>
    /// Undoes a pending press. The source is asked to unhighlight only while the view is visible
    /// and has rows, but both pressed references are cleared in every case.
    /// </summary>
    protected virtual void OnPressUp()
    {
      if (!this.isPressed)
        return;
      this.isPressed = false;
      if (this.GetVisibility() && !this.IsSourceNullOrEmpty() && this.pressedView != null)
        this.source.OnViewUnhighlighted(this.positionFirst + this.views.IndexOf(this.pressedView), this.pressedView);
      this.pressedView = null;
      this.pressedCollapseFooterView = null;
    }

    /// <summary>
    /// Tap dispatch order: an enabled pressed cell is unhighlighted and then reported tapped;
    /// otherwise a pressed collapse footer is reported; otherwise the tap counts as a tap on the
    /// list itself. A tap without a preceding press does nothing.
    /// </summary>
    protected virtual void OnTap()
    {
      if (!this.isPressed)
        return;
      this.isPressed = false;
      if (this.GetVisibility() && !this.IsSourceNullOrEmpty())
      {
        if (this.pressedView != null)
        {
          if (this.pressedView.IsEnabled)
          {
            int position = this.positionFirst + this.views.IndexOf(this.pressedView);
            this.source.OnViewUnhighlighted(position, this.pressedView);
            this.source.OnViewTapped(position, this.pressedView);
          }
        }
        else if (this.pressedCollapseFooterView != null)
        {
          int position = this.positionFirst + this.views.IndexOf(this.pressedCollapseFooterView);
          this.source.OnCollapseAndExpandFooterViewTapped(position, this.pressedCollapseFooterView);
        }
        else
          this.source.OnListTapped();
      }
      this.pressedView = null;
      this.pressedCollapseFooterView = null;
    }

    /// <summary>
    /// When the base call reports that no scrollbar animation was started, a redraw is requested so
    /// the bars still reflect the new offset.
    /// </summary>
    protected override bool AwakenScrollBars()
    {
      if (!base.AwakenScrollBars())
        this.SetNeedsDisplay();
      return true;
    }

    /// <summary>
    /// Runs per frame while flinging: the change in the scroller's position since the last frame
    /// becomes the delta that moves the rows, this time with recycling. The flag is cleared once
    /// the scroller reports it has finished.
    /// </summary>
    public override void ComputeScroll()
    {
      if (!this.flinging)
        return;
      if (this.fling.ComputeScrollOffset())
      {
        float delta = this.fling.CurrY - this.panningY;
        this.panningY = this.fling.CurrY;
        this.AwakenScrollBars();
        this.FillFromScroll(delta, true);
      }
      else
        this.flinging = false;
    }

    /// <summary>
    /// The public smooth-scroll entries do nothing when scrolling is disabled, and run the callback
    /// at once so callers are never left waiting.
    /// </summary>
    public void SmoothScrollToPositionFromTop(int position, float offset, int duration, Action callback = null)
    {
      if (!this.isScrollEnabled)
      {
        this.InvokeCallback(callback);
      }
      else
      {
        this.SmoothScrollToPositionFromTopInternal(position, offset, duration, callback);
      }
    }

    public void SmoothScrollToViewFromTop(MBTableViewCell view, float offset, int duration)
    {
      if (!this.isScrollEnabled)
        return;
      this.SmoothScrollToViewFromTopInternal(view, offset, duration, null);
    }

    public void SmoothScrollBy(float delta, int duration, Action callback = null)
    {
      if (!this.isScrollEnabled)
      {
        this.InvokeCallback(callback);
      }
      else
      {
        this.SmoothScrollByInternal(delta, duration, callback);
      }
    }

    /// <summary>
    /// Jumps without animation by rebuilding the rows at the position; nothing happens if the
    /// position is already first.
    /// </summary>
    public void MoveToItem(int position)
    {
      if (position == this.positionFirst)
        return;
      this.FillFromPosition(position);
    }

    /// <summary>
    /// Returns the position of the first live view whose top is strictly below the top edge, hidden
    /// views included. A view whose top is exactly 0 does not count. With no such view it returns
    /// positionFirst.
    /// </summary>
    public int GetFirstFullyVisiblePosition()
    {
      int count = this.views.Count;
      for (int index = 0; index < count; ++index)
      {
        if ((double) this.views[index].Top > 0.0)
          return this.positionFirst + index;
      }
      return this.positionFirst;
    }

    /// <summary>
    /// Same scan as above, returning that view's top in pixels, or 0 when none qualifies.
    /// </summary>
    public float GetFirstFullyVisibleOffset()
    {
      for (int index = 0; index < this.views.Count; ++index)
      {
        MBView view = this.views[index];
        if (view.Top > 0)
          return (float) view.Top;
      }
      return 0.0f;
    }

    /// <summary>
    /// A target inside the live range is scrolled to directly. For any other target, the distance
    /// is built from row heights relative to the first fully visible row, whose live top is known.
    /// </summary>
    protected void SmoothScrollToPositionFromTopInternal(int position, float offset, int duration, Action callback = null)
    {
      if (position >= this.positionFirst && position <= this.positionLast)
      {
        // The index into views is position minus positionFirst, as elsewhere.
        if (position - this.positionFirst < this.views.Count)
          this.SmoothScrollToViewFromTopInternal((MBTableViewCell) this.views[position - this.positionFirst], offset, duration, callback);
        else
          this.InvokeCallback(callback);
      }
      else
      {
        float delta = 0.0f;
        float fullyVisibleOffset = this.GetFirstFullyVisibleOffset();
        int fullyVisiblePosition = this.GetFirstFullyVisiblePosition();
        if (position < this.positionFirst)
        {
          // GetHeightOfRange sums from start to end inclusive, so the rows from position up to
          // fullyVisiblePosition are counted and the content moves down by their height.
          delta = -this.GetHeightOfRange(position, fullyVisiblePosition - 1);
          // Rows of 50 pixels, first fully visible row 12 at top 20, target 5, offset 0: rows 5 to
          // 11 total 350, so delta is -350 + 20 = -330, which brings row 5 from -330 to 0.
          delta += fullyVisibleOffset;
          delta -= offset;
        }
        else if (position > this.positionLast)
        {
          // Rows of 50 pixels, first fully visible row 12 at top 20, target 20, offset 0: rows 12
          // to 19 total 400, so delta is 400 + 20 = 420, the distance row 20's top must move to
          // reach 0.
          delta = this.GetHeightOfRange(fullyVisiblePosition, position - 1);
          delta += fullyVisibleOffset;
          delta -= offset;
        }
        if ((double) delta != 0.0)
          this.SmoothScrollByInternal(delta, duration, callback);
        else
          this.InvokeCallback(callback);
      }
    }

    /// <summary>
    /// The delta is the view's top minus the wanted offset, clamped so panningY stays within [0,
    /// range - height]. A view at top 300 with offset 0 gives a scroll of 300.
    /// </summary>
    protected void SmoothScrollToViewFromTopInternal(MBTableViewCell view, float offset, int duration, Action callback = null)
    {
      float distance = offset - (float) view.Top;
      if ((double) distance == 0.0)
      {
        this.InvokeCallback(callback);
      }
      else
      {
        float delta = -distance;
        if ((double) this.panningY + (double) delta < 0.0)
        {
          delta += Math.Abs(this.panningY + delta);
        }
        else
        {
          int scrollRange = this.ComputeVerticalScrollRange();
          int maxScroll = scrollRange - this.Height;
          if ((double) this.panningY + (double) delta > (double) maxScroll)
            delta = (float) ((double) maxScroll - (double) this.panningY);
        }
        this.SmoothScrollByInternal(delta, duration, callback);
      }
    }

    /// <summary>
    /// Clamping applies only when not refreshing. OnRefresh sets isRefreshing before its own scroll
    /// so that it can move within the negative pull region.
    /// </summary>
    protected void SmoothScrollByInternal(float delta, int duration, Action callback = null)
    {
      if (!this.isRefreshing)
      {
        if ((double) this.panningY + (double) delta < 0.0)
        {
          delta += Math.Abs(this.panningY + delta);
        }
        else
        {
          if ((double) this.panningY + (double) delta != 0.0)
          {
            // The upper limit is range minus height when the content is taller than the view, and
            // no scrolling happens when the resulting limit is not positive.
            int maxScroll = this.ComputeVerticalScrollRange();
            if (maxScroll > this.Height)
              maxScroll -= this.Height;
            if (maxScroll > 0)
            {
              if ((double) this.panningY + (double) delta > (double) maxScroll)
                delta = (float) ((double) maxScroll - (double) this.panningY);
            }
            else
              delta = 0.0f;
          }
        }
      }
      if ((double) delta != 0.0)
      {
        // The animation reports whole-pixel offsets. Each step turns the offset into a delta from
        // the current panningY and moves the rows with recycling, and the callback runs when the
        // animation completes. A zero delta skips the animation and runs the callback immediately.
        MBAnimation.Scroll((Android.Views.View) this, this.panningY, delta, (Action<int>) (offset =>
        {
        // Steps arriving after disposal are ignored, since the views and recycler are torn down.
        if (this.IsDisposed)
          return;
        float stepDelta = (float) offset - this.panningY;
        this.panningY = (float) offset;
        this.AwakenScrollBars();
        this.UpdateProgress();
        this.FillFromScroll(stepDelta, true);
      }), TimeSpan.FromMilliseconds((double) duration)).Execute(() => this.InvokeCallback(callback), null);
      }
      else
        this.InvokeCallback(callback);
    }

    /// <summary>
    /// Measured against the current relative frame size, which header, footer and empty-view
    /// heights depend on.
    /// </summary>
    protected override int ComputeVerticalScrollRange()
    {
      MBRectangleF relativeFrame = this.GetRelativeFrame();
      return this.ComputeVerticalScrollRange(relativeFrame.Size);
    }

    /// <summary>
    /// Sums the heights of rows that occupy space: hidden headers, hidden collapse footers and rows
    /// below a collapse add nothing. Visible header and footer views are then added, so 3 rows of
    /// 50 with a 40-pixel header give 190. With no rows, the visible empty view's height is used,
    /// or 0.
    /// </summary>
    protected int ComputeVerticalScrollRange(MBSizeF size)
    {
      if (!this.IsSourceNullOrEmpty())
      {
        float height = 0.0f;
        for (int position = 0; position < this.source.Count; ++position)
        {
          if (!this.source.GetIsHeader(position) || this.source.GetIsHeaderViewVisible(position))
          {
            if (!this.source.GetIsCollapseAndExpandFooter(position) || this.source.GetIsCollapseAndExpandFooterViewVisible(position))
            {
              if (!this.source.GetIsItemBelowCollapse(position))
                height += this.GetViewHeight(position);
            }
          }
        }
        if (this.headerView != null && this.headerView.GetVisibility())
        {
          MBSizeF headerSize = this.headerView.Measure(size);
          height += headerSize.Height;
        }
        if (this.footerView != null && this.footerView.GetVisibility())
        {
          MBSizeF footerSize = this.footerView.Measure(size);
          height += footerSize.Height;
        }
        return (int) height;
      }
      if (this.emptyView != null && this.emptyView.GetVisibility())
        return (int) this.emptyView.Measure(size).Height;
      return 0;
    }

    /// <summary>
    /// The visible part of the content is the smaller of Height and the range, which together with
    /// range and offset sizes and places the platform scrollbar thumb.
    /// </summary>
    protected override int ComputeVerticalScrollExtent()
    {
      if (!this.IsSourceNullOrEmpty())
      {
        int scrollRange = this.ComputeVerticalScrollRange();
        return Math.Min(this.Height, scrollRange);
      }
      return 0;
    }

    protected override int ComputeVerticalScrollOffset()
    {
      if (this.IsSourceNullOrEmpty())
        return 0;
      return (int) this.panningY;
    }

    /// <summary>
    /// Animates a group expanding or collapsing: rows from operation.Position onward move by the
    /// change in where the collapse footer should sit, the view resizes to the new range, and
    /// superviews lay out on each frame. When the animation ends, IsFrozen is cleared, replaying
    /// any queued source change, then FillReset rebuilds the rows and both callbacks run. IsFrozen
    /// is set after the animation set has been started.
    /// </summary>
    public void ToggleGroupExpansion(MBDynamicTableViewExpandGroupOperation operation, Action callback = null)
    {
      this.isGroupSizeChanging = true;
      MBTableViewSectionCollapseFooter view = operation.View;
      MBRectangleF relativeFrame = this.GetRelativeFrame();
      MBRectangleF frame = view.GetFrame();
      view.Measure(relativeFrame.Size);
      float heightAbove = 0.0f;
      // Sums the heights of every position above the footer, skipping rows below a collapse.
      for (int position = operation.Position - 1; position >= 0; --position)
      {
        if (!this.source.GetIsItemBelowCollapse(position))
          heightAbove += this.GetViewHeight(position);
      }
      // The footer's new top minus its current one; 400 pixels above it while its frame Y is 600
      // moves the rows up by 200.
      float relativeOffset = heightAbove - frame.Y;
      // Skip takes operation.Position as a count into the live views list.
      MBView[] movingViews = Enumerable.ToArray<MBView>(Enumerable.Skip<MBView>(this.Views, operation.Position));
      TimeSpan duration = TimeSpan.FromMilliseconds(250.0);
      int scrollRange = this.ComputeVerticalScrollRange();
      MBAnimationSet animationSet = new MBAnimationSet(new IMBExecutable[0]);
      animationSet.Add(MBAnimation.MoveViews(this, movingViews, new MBPointF(0.0f, relativeOffset), duration));
      animationSet.Add(MBAnimation.ResizeView((Android.Views.View) this, new MBSizeF((float) relativeFrame.Width, (float) scrollRange), MBResizeAnimationOptions.None, duration));
      animationSet.Add(MBAnimation.Custom((Android.Views.View) this, (Action<float>) (progress => this.SetNeedsLayoutOnSuperviews()), duration));
      animationSet.Execute(() =>
      {
      this.IsFrozen = false;
      this.isGroupSizeChanging = false;
      this.FillReset();
      this.InvokeCallback(operation.ExpandedCallback);
      this.InvokeCallback(callback);
    }, null);
      this.IsFrozen = true;
    }

    /// <summary>
    /// Releases the progress view, the detector and the overlay. The overlay is first unsubscribed
    /// so a later dismissal cannot call back into a disposed list, and it is removed from its page
    /// when a page hosts it.
    /// </summary>
    protected override void OnDisposed()
    {
      if (this.progressView != null)
      {
        this.progressView.RemoveFromSuperview();
        this.progressView.Dispose();
        this.progressView = null;
      }
      if (this.detector != null)
      {
        this.detector.Dispose();
        this.detector = null;
      }
      if (this.highlightOverlay != null)
      {
        this.highlightOverlay.Dismissed -= new EventHandler<MBGenericEventArgs<bool>>(this.OnHighlightOverlayDismissed);
        MBPage parent = this.highlightOverlay.Parent as MBPage;
        if (parent != null)
          parent.RemoveOverlay(this.highlightOverlay);
        else
          this.highlightOverlay.RemoveFromSuperview();
        this.highlightOverlay.Dispose();
        this.highlightOverlay = null;
      }
      base.OnDisposed();
    }

    /// <summary>
    /// A standalone list takes the offered size. Otherwise it measures to its content: range 900
    /// under AtMost 600 gives 600, and Exactly always gives the offered height. While frozen or
    /// during a group change it keeps its current frame, so the resize animation controls its size.
    /// </summary>
    protected override MBSizeF OnMeasure(MBSizeF size, MBMeasureMode modeWidth, MBMeasureMode modeHeight)
    {
      if (this.isStandalone)
        return size;
      if (!this.isGroupSizeChanging && !this.isFrozen)
      {
        int height = this.ComputeVerticalScrollRange(size);
        if (modeHeight == MBMeasureMode.AtMost)
          height = (int) Math.Min(size.Height, (float) height);
        else if (modeHeight == MBMeasureMode.Exactly)
          height = (int) size.Height;
        return new MBSizeF(size.Width, (float) height);
      }
      return this.GetFrame().Size;
    }

    /// <summary>
    /// Skipped during flings and drags, because FillFromScroll has placed the children by offset
    /// and a layout would move them back.
    /// </summary>
    protected override void OnLayout(bool changed)
    {
      if (this.flinging || this.isTouchOwner)
        return;
      MBRectangleF relativeFrame = this.GetRelativeFrame();
      if (this.emptyView != null)
      {
        MBSizeF emptySize = this.emptyView.Measure(relativeFrame.Size);
        // The empty view is centred in both directions, and this runs even while frozen.
        this.rectEmptyView = new MBRectangleF(IntExtensions.Center(relativeFrame.Width, emptySize.Width), IntExtensions.Center(relativeFrame.Height, emptySize.Height), emptySize.Width, emptySize.Height);
        this.emptyView.SetFrame(this.rectEmptyView, false);
      }
      if (this.isFrozen)
        return;
      if (this.progressView != null)
      {
        MBSizeF progressSize = this.progressView.Measure(relativeFrame.Size);
        // The progress view is centred horizontally and vertically within the top RefreshHeight
        // band, the region the pull reveals.
        this.rectProgressView = new MBRectangleF(IntExtensions.Center(relativeFrame.Width, progressSize.Width), IntExtensions.Center(MBTableView.RefreshHeight, progressSize.Height), progressSize.Width, progressSize.Height);
        this.progressView.SetFrame(this.rectProgressView, false);
      }
      if (this.headerView != null)
      {
        MBSizeF headerSize = this.headerView.Measure(relativeFrame.Size);
        MBRectangleF frame = new MBRectangleF(0.0f, 0.0f, relativeFrame.Width, headerSize.Height);
        this.headerView.SetFrame(frame, false);
      }
      if (this.footerView != null)
      {
        int scrollRange = this.ComputeVerticalScrollRange();
        MBSizeF footerSize = this.footerView.Measure(relativeFrame.Size);
        // The footer is placed so its bottom meets the end of the content range, just after the
        // last row.
        MBRectangleF frame = new MBRectangleF(0.0f, (float) ((double) scrollRange - (double) footerSize.Height), relativeFrame.Width, footerSize.Height);
        this.footerView.SetFrame(frame, false);
      }
      // Row frames are touched only when the layout changed, and then only their widths are
      // updated.
      if (!changed)
        return;
      int count = this.views.Count;
      for (int index = 0; index < count; ++index)
      {
        MBView view = this.views[index];
        MBRectangleF frame = view.GetFrame();
        frame.Width = this.GetViewWidth(index);
        view.SetFrame(frame, false);
      }
    }

    protected override void OnSizeChanged(MBSizeF oldSize, MBSizeF newSize)
    {
      // The first non-zero height with a source schedules the initial fill; Post lets it run after
      // the current size-change pass, so Height already holds the new size. Later size changes
      // adjust the existing rows instead of rebuilding.
      if (!this.isFrozen && (double) newSize.Height > 0.0)
      {
        if (!this.initialFillCompleted)
        {
          if (this.source != null)
            this.Post((Action) (() => this.FillFromTop()));
        }
        else
          this.FillFromSizeChange(newSize.Height, oldSize.Height);
      }
      base.OnSizeChanged(oldSize, newSize);
    }

    /// <summary>
    /// Every row takes the full width by default; subclasses may override this per position.
    /// </summary>
    protected virtual float GetViewWidth(int position)
    {
      return this.Width;
    }

    /// <summary>
    /// Source heights are unscaled and are scaled here, with headers and collapse footers each
    /// asking the source through their own method.
    /// </summary>
    protected virtual float GetViewHeight(int position)
    {
      if (this.source.GetIsHeader(position))
        return MBMetrics.Scale(this.source.GetHeaderViewHeight(position));
      if (this.source.GetIsCollapseAndExpandFooter(position))
        return MBMetrics.Scale(this.source.GetCollapseAndExpandFooterViewHeight(position));
      return MBMetrics.Scale(this.source.GetViewHeight(position));
    }

    /// <summary>
    /// This height is the margin used throughout: rows are kept and filled up to this far beyond
    /// both edges so a scroll step never shows a gap.
    /// </summary>
    protected virtual float GetMaximumViewHeight()
    {
      return MBMetrics.Scale(this.source.GetMaximumViewHeight());
    }

    protected void InvokeCallback(Action callback)
    {
      if (callback == null)
        return;
      callback();
    }

    /// <summary>
    /// Places rows from position 0, starting below the header view, and marks the initial fill done
    /// before triggering the highlight hook. It returns true when it stopped at the fill limit with
    /// rows left, and false when it reached the last row; with no rows or no height it returns true
    /// without filling.
    /// </summary>
    protected bool FillFromTop()
    {
      if (this.IsSourceNullOrEmpty())
        return true;
      if (this.Height <= 0)
        return true;
      this.initialFillCompleted = true;
      this.ReturnOutstandingViews();
      float maxViewHeight = this.GetMaximumViewHeight();
      float fillLimit = (float) this.Height + maxViewHeight;
      MBRectangleF frame = new MBRectangleF(0.0f, (float) this.GetStartingTopOfViews(), 0.0f, 0.0f);
      this.positionFirst = 0;
      this.positionLast = -1;
      int viewsIndex = this.GetStartingIndexOfViews();
      int count = this.source.Count;
      bool hasMore = true;
      float collapsedY = 0.0f;
      // The loop continues while there are rows left and, for a standalone list, while the next
      // row would still start above Height plus the maximum row height.
      while (((double) frame.Y < (double) fillLimit || !this.isStandalone) & hasMore)
      {
        ++this.positionLast;
        MBView view = this.GetOrCreateView(this.positionLast, true);
        float viewHeight = this.GetViewHeight(this.positionLast);
        float viewWidth = this.GetViewWidth(this.positionLast);
        this.AddSubviewInLayout(view, viewsIndex++, viewWidth, viewHeight);
        frame.Height = viewHeight;
        frame.Width = viewWidth;
        // Rows below a collapse are stacked starting from the Y of the first such row, with
        // collapsedY tracking the stack. With frame.Y at 200 and two such rows of 50, the first
        // goes to 200 and the second to 250. A collapsedY of 0 marks that no stack has started.
        if (this.source.GetIsItemBelowCollapse(this.positionLast))
        {
          if ((double) collapsedY == 0.0)
          {
            collapsedY = frame.Y;
          }
          else
          {
            collapsedY += viewHeight;
          }
          view.SetFrame(new MBRectangleF(frame.X, collapsedY, frame.Width, frame.Height), false);
        }
        else
        {
          view.SetFrame(frame, false);
          collapsedY = 0.0f;
        }
        // Hidden views get a frame but take no space, so the next row starts at the same Y.
        if (view.GetVisibility())
          frame.Y += viewHeight;
        if (this.positionLast + 1 >= count)
          hasMore = false;
      }
      this.OnInitialFillCompleted();
      return hasMore;
    }

    /// <summary>
    /// Moves header, footer and every row by -delta whole pixels, so a delta of 30 shifts all of
    /// them up 30. When the content moves up, rows whose bottom lies more than one maximum row
    /// height above the top may be returned and the bottom is refilled. When it moves down, rows
    /// beyond Height plus that margin may be returned and the top is refilled.
    /// </summary>
    protected void FillFromScroll(float delta, bool recycle = true)
    {
      if ((double) delta == 0.0 || this.IsSourceNullOrEmpty())
        return;
      if (this.headerView != null)
        ((Android.Views.View) this.headerView).OffsetTopAndBottom(-(int) delta);
      if (this.footerView != null)
        ((Android.Views.View) this.footerView).OffsetTopAndBottom(-(int) delta);
      int count = this.views.Count;
      for (int index = 0; index < count; ++index)
        ((Android.Views.View) this.views[index]).OffsetTopAndBottom(-(int) delta);
      float maximumViewHeight = this.GetMaximumViewHeight();
      // -delta below zero means delta is positive, that is, the content is scrolling toward the
      // end.
      if ((double) -delta < 0.0)
      {
        if (recycle)
        {
          while (this.views.Count > 0)
          {
            MBView view = this.views[0];
            if ((double) view.Bottom < -(double) maximumViewHeight)
            {
              this.ReturnView(view);
              ++this.positionFirst;
            }
            else
              break;
          }
        }
        this.FillGapFromBottom();
      }
      else
      {
        if (recycle)
        {
          float limit = (float) this.Height + maximumViewHeight;
          while (this.views.Count > 0)
          {
            MBView view = this.views[this.views.Count - 1];
            if ((double) view.Top > (double) limit)
            {
              this.ReturnView(view);
              --this.positionLast;
            }
            else
              break;
          }
        }
        this.FillGapFromTop();
      }
    }

    /// <summary>
    /// When the view shrinks, rows whose top lies beyond the new fill limit are returned. When it
    /// grows, the bottom is refilled. If that reaches the last row and the list is not frozen, the
    /// content scrolls back by the growth, clamped at the top: growing from 600 to 800 with
    /// panningY 150 gives delta -200, cut to -150, leaving panningY at 0.
    /// </summary>
    protected void FillFromSizeChange(float height, float oldHeight)
    {
      if (this.IsSourceNullOrEmpty())
        return;
      if ((double) height < (double) oldHeight)
      {
        float limit = height + this.GetMaximumViewHeight();
        // Walking from the end keeps the remaining indices valid while ReturnView removes entries
        // from views.
        for (int index = this.views.Count - 1; index >= 0; --index)
        {
          MBView view = this.views[index];
          if ((double) view.Top > (double) limit)
          {
            this.ReturnView(view);
            --this.positionLast;
          }
        }
      }
      else
      {
        if (this.FillGapFromBottom() || this.isFrozen)
          return;
        float delta = oldHeight - height;
        if ((double) this.panningY + (double) delta < 0.0)
          delta = -this.panningY;
        this.panningY += delta;
        this.FillFromScroll(delta, true);
      }
    }

    /// <summary>
    /// Rebuilds the rows from positionFirst onward, keeping the on-screen top of the first visible
    /// row, and uses the same collapse stacking as FillFromTop. It runs after a group toggle, so
    /// rows reflect the new collapse state.
    /// </summary>
    protected void FillReset()
    {
      if (this.IsSourceNullOrEmpty())
        return;
      MBView firstVisibleView = Enumerable.FirstOrDefault<MBView>((IEnumerable<MBView>) this.views, (Func<MBView, bool>) (v => v.GetVisibility()));
      // The view's TranslationY is added so any translation applied to it counts toward where the
      // rebuilt rows start.
      int top = firstVisibleView.Top + (int) ((Android.Views.View) firstVisibleView).TranslationY;
      this.ReturnOutstandingViews();
      float maxViewHeight = this.GetMaximumViewHeight();
      float fillLimit = (float) this.Height + maxViewHeight;
      MBRectangleF frame = new MBRectangleF(0.0f, (float) top, 0.0f, 0.0f);
      int viewsIndex = this.GetStartingIndexOfViews();
      int count = this.source.Count;
      this.positionLast = this.positionFirst - 1;
      float collapsedY = 0.0f;
      while ((double) frame.Y < (double) fillLimit || !this.isStandalone)
      {
        ++this.positionLast;
        MBView view = this.GetOrCreateView(this.positionLast, true);
        float viewHeight = this.GetViewHeight(this.positionLast);
        float viewWidth = this.GetViewWidth(this.positionLast);
        this.AddSubviewInLayout(view, viewsIndex++, viewWidth, viewHeight);
        frame.Height = viewHeight;
        frame.Width = viewWidth;
        if (this.source.GetIsItemBelowCollapse(this.positionLast))
        {
          if ((double) collapsedY == 0.0)
          {
            collapsedY = frame.Y;
          }
          else
          {
            collapsedY += viewHeight;
          }
          view.SetFrame(new MBRectangleF(frame.X, collapsedY, frame.Width, frame.Height), false);
        }
        else
        {
          view.SetFrame(frame, false);
          collapsedY = 0.0f;
        }
        if (view.GetVisibility())
          frame.Y += viewHeight;
        if (this.positionLast + 1 == count)
          break;
      }
    }

    /// <summary>
    /// Prepends rows above the first visible view until the top of the rows lies at least one
    /// maximum row height above the view's top. It returns false once position 0 has been placed
    /// and true when the gap is filled. With no live views it rebuilds from panningY instead.
    /// </summary>
    protected bool FillGapFromTop()
    {
      if (this.IsSourceNullOrEmpty())
        return true;
      float maxViewHeight = this.GetMaximumViewHeight();
      if (this.views.Count == 0)
        return this.FillFromScrollOffset();
      if (this.positionFirst - 1 < 0)
        return (double) this.views[0].Bottom <= -(double) maxViewHeight;
      MBRectangleF frame = MBRectangleF.Empty;
      int count = this.views.Count;
      for (int index = 0; index < count; ++index)
      {
        if (this.views[index].GetVisibility())
        {
          frame.Y = this.views[index].Top;
          break;
        }
      }
      int viewsIndex = this.GetStartingIndexOfViews();
      // frame.Height starts at 0, so Bottom begins at the first visible top. With that top at 20,
      // rows of 50 and a margin of 100, rows go to -30, -80, -130 and -180, and the loop stops
      // once Bottom reaches -130.
      while ((double) frame.Bottom > -(double) maxViewHeight)
      {
        --this.positionFirst;
        MBView view = this.GetOrCreateView(this.positionFirst, false);
        float viewHeight = this.GetViewHeight(this.positionFirst);
        float viewWidth = this.GetViewWidth(this.positionFirst);
        frame.Height = viewHeight;
        frame.Width = viewWidth;
        frame.Y -= viewHeight;
        // The new row becomes the first row child, matching its place at views[0] set by
        // GetOrCreateView with append false.
        this.AddSubviewInLayout(view, viewsIndex, viewWidth, viewHeight);
        view.SetFrame(frame, false);
        // A hidden row takes no space, so Y is restored for the next row up.
        if (!view.GetVisibility())
          frame.Y += viewHeight;
        if (this.positionFirst - 1 < 0)
          return false;
      }
      return true;
    }

    /// <summary>
    /// Appends rows after the last visible view until their tops reach Height plus one maximum row
    /// height. It returns false when it places the last position, and true when the space is
    /// filled.
    /// </summary>
    protected bool FillGapFromBottom()
    {
      if (this.IsSourceNullOrEmpty())
        return true;
      if (this.views.Count == 0)
        return this.FillFromScrollOffset();
      int count = this.source.Count;
      float maxViewHeight = this.GetMaximumViewHeight();
      float fillLimit = (float) this.Height + maxViewHeight;
      MBView lastVisibleView = null;
      MBRectangleF frame = MBRectangleF.Empty;
      for (int index = this.views.Count - 1; index >= 0; --index)
      {
        MBView view = this.views[index];
        if (view.GetVisibility())
        {
          lastVisibleView = view;
          frame.Y = lastVisibleView.Bottom;
          break;
        }
      }
      // With no visible view, or with the last position already placed, the result only reports
      // whether the existing rows already reach the fill limit; with no visible view it is false
      // unless that limit is zero or less.
      if (lastVisibleView == null || this.positionLast + 1 >= count)
        return (double) frame.Y >= (double) fillLimit;
      // New rows are inserted as children right after the last visible row, keeping child order
      // equal to position order.
      int viewsIndex = this.IndexOfChild((Android.Views.View) lastVisibleView) + 1;
      while ((double) frame.Y < (double) fillLimit)
      {
        ++this.positionLast;
        MBView view = this.GetOrCreateView(this.positionLast, true);
        float viewHeight = this.GetViewHeight(this.positionLast);
        float viewWidth = this.GetViewWidth(this.positionLast);
        this.AddSubviewInLayout(view, viewsIndex++, viewWidth, viewHeight);
        frame.Height = viewHeight;
        frame.Width = viewWidth;
        view.SetFrame(frame, false);
        if (view.GetVisibility())
          frame.Y += viewHeight;
        if (this.positionLast + 1 >= count)
          return false;
      }
      return true;
    }

    /// <summary>
    /// Rebuilds the rows with the target position at the top and one earlier row placed just above
    /// it, and sets panningY to the height of the rows before the target. With rows of 50 and
    /// target 4, row 3 goes to Y -50, row 4 to 0, and panningY becomes 200.
    /// </summary>
    protected bool FillFromPosition(int position)
    {
      if (this.IsSourceNullOrEmpty())
        return true;
      if (this.Height <= 0)
        return true;
      this.ReturnOutstandingViews();
      float maxViewHeight = this.GetMaximumViewHeight();
      float fillLimit = (float) this.Height + maxViewHeight;
      float top = 0.0f;
      float scrollOffset = 0.0f;
      int firstPosition = position;
      if (position > 0)
      {
        for (int previous = position - 1; previous >= 0; --previous)
        {
          if ((!this.source.GetIsHeader(previous) || this.source.GetIsHeaderViewVisible(previous)) && !this.source.GetIsCollapseAndExpandFooter(previous) || this.source.GetIsCollapseAndExpandFooterViewVisible(previous))
          {
            firstPosition = previous;
            top = -this.GetViewHeight(previous);
            break;
          }
        }
        for (int index = 0; index < position; ++index)
        {
          if ((!this.source.GetIsHeader(index) || this.source.GetIsHeaderViewVisible(index)) && !this.source.GetIsCollapseAndExpandFooter(index) || this.source.GetIsCollapseAndExpandFooterViewVisible(index))
            scrollOffset += this.GetViewHeight(index);
        }
      }
      else
        top = this.GetStartingTopOfViews();
      MBRectangleF frame = new MBRectangleF(0.0f, top, 0.0f, 0.0f);
      int viewsIndex = this.GetStartingIndexOfViews();
      int count = this.source.Count;
      this.positionFirst = firstPosition;
      this.positionLast = this.positionFirst - 1;
      this.panningY = scrollOffset;
      while ((double) frame.Y < (double) fillLimit)
      {
        ++this.positionLast;
        MBView view = this.GetOrCreateView(this.positionLast, true);
        float viewHeight = this.GetViewHeight(this.positionLast);
        float viewWidth = this.GetViewWidth(this.positionLast);
        this.AddSubviewInLayout(view, viewsIndex++, viewWidth, viewHeight);
        frame.Height = viewHeight;
        frame.Width = viewWidth;
        view.SetFrame(frame, false);
        if (view.GetVisibility())
          frame.Y += viewHeight;
        if (this.positionLast + 1 >= count)
        {
          // Reaching the last row marks the list as overscrolling, so drags toward the end stop
          // instead of being clamped by the range.
          this.panningYOverscrolling = true;
          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// Rebuilds the rows for the current panningY when there are no live views; at panningY 0 this
    /// is a normal fill from the top.
    /// </summary>
    protected bool FillFromScrollOffset()
    {
      if (this.IsSourceNullOrEmpty())
        return true;
      if (this.Height <= 0)
        return true;
      if ((double) this.panningY == 0.0)
        return this.FillFromTop();
      int count = this.source.Count;
      float maxViewHeight = this.GetMaximumViewHeight();
      float fillLimit = (float) this.Height + maxViewHeight;
      float targetOffset = this.panningY;
      float top = 0.0f;
      // Finds the first position whose bottom reaches panningY; e.g. rows of 50 and panningY 120
      // give position 2 with top 100, placed at Y -20. Hidden headers, hidden collapse footers and
      // rows below a collapse add no height, as in ComputeVerticalScrollRange.
      for (int position = 0; position < count; ++position)
      {
        float viewHeight = 0.0f;
        if ((!this.source.GetIsHeader(position) || this.source.GetIsHeaderViewVisible(position)) && (!this.source.GetIsCollapseAndExpandFooter(position) || this.source.GetIsCollapseAndExpandFooterViewVisible(position)) && !this.source.GetIsItemBelowCollapse(position))
          viewHeight = this.GetViewHeight(position);
        if ((double) viewHeight + (double) top >= (double) targetOffset)
        {
          this.positionFirst = position;
          break;
        }
        top += viewHeight;
      }
      this.positionLast = this.positionFirst - 1;
      // The first row starts at its content top minus panningY, that is, at the negative amount it
      // is already scrolled past the top.
      MBRectangleF frame = new MBRectangleF(0.0f, top - this.panningY, 0.0f, 0.0f);
      int viewsIndex = this.GetStartingIndexOfViews();
      while ((double) frame.Y < (double) fillLimit)
      {
        ++this.positionLast;
        MBView view = this.GetOrCreateView(this.positionLast, true);
        float viewHeight = this.GetViewHeight(this.positionLast);
        float viewWidth = this.GetViewWidth(this.positionLast);
        this.AddSubviewInLayout(view, viewsIndex++, viewWidth, viewHeight);
        frame.Height = viewHeight;
        frame.Width = viewWidth;
        view.SetFrame(frame, false);
        if (view.GetVisibility())
          frame.Y += viewHeight;
        if (this.positionLast + 1 >= count)
          return false;
      }
      return true;
    }

    /// <summary>
    /// Rebinds the live cells to the current source data in place, trimming any views past the end
    /// of the source first. Headers and collapse footers are not rebound. With adjustFrame, each
    /// cell's TranslationY is folded into its frame Y; without it, the translation is discarded.
    /// </summary>
    protected void FillFromExisting(bool adjustFrame = true)
    {
      int sourceCount = this.source.Count;
      if (sourceCount < this.positionFirst + this.views.Count)
      {
        // Trims from the end until no live view holds a position past the end of the source.
        while (this.views.Count > 0 && sourceCount < this.positionFirst + this.views.Count)
          this.ReturnView(this.views[this.views.Count - 1]);
        // positionLast is set to the last live position.
        this.positionLast = this.positionFirst + this.views.Count - 1;
      }
      int viewCount = this.views.Count;
      for (int index = 0; index < sourceCount && index < viewCount; ++index)
      {
        int position = this.positionFirst + index;
        if (!this.source.GetIsHeader(position) && !this.source.GetIsCollapseAndExpandFooter(position))
        {
          MBView view = this.views[index];
          this.source.GetView(position, (MBTableViewCell) view);
          if (adjustFrame)
          {
            MBRectangleF frame = view.GetFrame();
            frame.Y += ((Android.Views.View) view).TranslationY;
            ((Android.Views.View) view).TranslationY = 0.0f;
            view.SetFrame(frame, false);
          }
          else
            ((Android.Views.View) view).TranslationY = 0.0f;
        }
      }
    }

    /// <summary>
    /// Inserts a row at a position inside the live range or just after it, and ignores positions
    /// further out. Its top is the first view's top plus the heights in between: with positionFirst
    /// 10, first top -20 and rows of 50, position 12 goes to top 80 at index 2. FillFromExisting
    /// then rebinds every cell so later rows show their shifted data.
    /// </summary>
    protected void FillItemAtPosition(int position)
    {
      if (position - 1 != this.positionLast && position > this.positionLast)
        return;
      ++this.positionLast;
      float top = 0.0f;
      if (this.views.Count > 0)
      {
        float y = (float) this.views[0].Top;
        for (int index = this.positionFirst; index < position; ++index)
          y += this.GetViewHeight(index);
        top = y;
      }
      MBView view = this.GetOrCreateView(position, true);
      // Height and width are read for the inserted position.
      float viewHeight = this.GetViewHeight(position);
      float viewWidth = this.GetViewWidth(position);
      this.AddSubviewInLayout(view, position - this.positionFirst, viewWidth, viewHeight);
      view.SetFrame(new MBRectangleF(0.0f, top, viewWidth, viewHeight), false);
      // GetOrCreateView appended the view to the end of views, so it is moved to its index in
      // position order.
      this.views.RemoveAt(this.views.Count - 1);
      this.views.Insert(position - this.positionFirst, view);
      this.FillFromExisting(true);
    }

    /// <summary>
    /// Counts the progress, empty, header and footer views, each inserted at child index 0, to find
    /// where rows begin among the children; refresh enabled plus a header gives 2.
    /// </summary>
    protected int GetStartingIndexOfViews()
    {
      int index = 0;
      if (this.progressView != null)
        ++index;
      if (this.emptyView != null)
        ++index;
      if (this.headerView != null)
        ++index;
      if (this.footerView != null)
        ++index;
      return index;
    }

    /// <summary>
    /// Rows start below the header view's measured height, or at 0 without one.
    /// </summary>
    protected int GetStartingTopOfViews()
    {
      if (this.headerView != null)
      {
        MBRectangleF relativeFrame = this.GetRelativeFrame();
        return (int) this.headerView.Measure(relativeFrame.Size).Height;
      }
      return 0;
    }

    /// <summary>
    /// Copies the views from index to the end. The two-argument form clamps the count to the list
    /// and returns an empty array when index is past the end.
    /// </summary>
    protected MBView[] GetViewRange(int index)
    {
      return this.GetViewRange(index, this.views.Count - index);
    }

    protected MBView[] GetViewRange(int index, int count)
    {
      if (index >= this.views.Count)
        return new MBView[0];
      if (index + count > this.views.Count)
        count = this.views.Count - index;
      return this.views.GetRange(index, count).ToArray();
    }

    /// <summary>
    /// Sums both ends inclusive; an end below the start gives 0.
    /// </summary>
    protected float GetHeightOfRange(int positionStart, int positionEnd)
    {
      float height = 0.0f;
      for (int position = positionStart; position <= positionEnd; ++position)
        height += this.GetViewHeight(position);
      return height;
    }

    /// <summary>
    /// Runs at the end of each FillFromTop; by default it schedules the coachmark.
    /// </summary>
    protected virtual void OnInitialFillCompleted()
    {
      this.OnHighlightItem();
    }

    /// <summary>
    /// Each of the three row kinds comes from its own scrap queue. The source either rebinds the
    /// scrap view or returns a new one, and a new one is registered as outstanding so it can be
    /// recycled later. Hidden headers and footers are still returned, with zero opacity and hidden,
    /// so list indices keep matching positions. The caller adds the view as a child.
    /// </summary>
    protected virtual MBView GetOrCreateView(int position, bool append)
    {
      if (this.source.GetIsHeader(position))
      {
        MBTableViewSectionHeader scrapView = this.recycler.CheckoutHeaderView();
        MBTableViewSectionHeader headerView = this.source.GetHeaderView(position, scrapView);
        if (scrapView != headerView)
          this.recycler.AddHeaderView(headerView);
        if (this.source.GetIsHeaderViewVisible(position))
        {
          headerView.Opacity = 1f;
          headerView.SetVisibility(true);
        }
        else
        {
          headerView.Opacity = 0.0f;
          headerView.SetVisibility(false);
        }
        this.UpdateViewList(headerView, append);
        return headerView;
      }
      if (this.source.GetIsCollapseAndExpandFooter(position))
      {
        MBTableViewSectionCollapseFooter scrapFooterView = this.recycler.CheckoutCollapseFooterView();
        MBTableViewSectionCollapseFooter collapseFooterView = this.source.GetCollapseAndExpandFooterView(position, scrapFooterView);
        if (scrapFooterView != collapseFooterView)
          this.recycler.AddCollapseFooterView(collapseFooterView);
        if (this.source.GetIsCollapseAndExpandFooterViewVisible(position))
        {
          collapseFooterView.Opacity = 1f;
          collapseFooterView.SetVisibility(true);
        }
        else
        {
          collapseFooterView.Opacity = 0.0f;
          collapseFooterView.SetVisibility(false);
        }
        this.UpdateViewList(collapseFooterView, append);
        return collapseFooterView;
      }
      MBTableViewCell scrapCellView = this.recycler.CheckoutView();
      MBTableViewCell cellView = this.source.GetView(position, scrapCellView);
      if (scrapCellView != cellView)
        this.recycler.AddView(cellView);
      this.UpdateViewList(cellView, append);
      return cellView;
    }

    /// <summary>
    /// The recycler detaches and queues the view only if it was handed out, but the view leaves the
    /// views list in every case; callers adjust positionFirst or positionLast themselves.
    /// </summary>
    protected void ReturnView(MBView view)
    {
      MBTableViewSectionHeader tableViewSectionHeader = view as MBTableViewSectionHeader;
      MBTableViewSectionCollapseFooter sectionCollapseFooter = view as MBTableViewSectionCollapseFooter;
      if (tableViewSectionHeader != null)
        this.recycler.ReturnHeaderView(tableViewSectionHeader);
      else if (sectionCollapseFooter != null)
        this.recycler.ReturnCollapseFooterView(sectionCollapseFooter);
      else
        this.recycler.ReturnView((MBTableViewCell) view);
      this.views.Remove(view);
    }

    /// <summary>
    /// Detaches every view handed out and queues it for reuse, then empties the list; the callers
    /// then reset positions and refill.
    /// </summary>
    protected void ReturnOutstandingViews()
    {
      this.recycler.ReturnOutstandingViews();
      this.views.Clear();
    }

    private void UpdateViewList(MBView view, bool append)
    {
      if (append)
      {
        this.views.Add(view);
      }
      else
      {
        this.views.Insert(0, view);
      }
    }

    /// <summary>
    /// The progress view shows only while pulled down, with its value equal to the pull distance.
    /// Its Min is 0 with an empty source and 1.5 times the progress view's Y otherwise. The empty
    /// view follows the pull down, capped at RefreshHeight minus its own Y: with RefreshHeight 75,
    /// empty Y 40 and a pull of 60, it moves 35.
    /// </summary>
    private void UpdateProgress()
    {
      if (!this.isRefreshEnabled)
        return;
      if ((double) this.panningY < 0.0)
      {
        this.progressView.SetVisibility(true);
        if (this.IsSourceNullOrEmpty())
        {
          this.progressView.Min = 0.0f;
          this.progressView.Max = MBTableView.RefreshHeight;
        }
        else
        {
          this.progressView.Min = this.rectProgressView.Y * 1.5f;
          this.progressView.Max = MBTableView.RefreshHeight;
        }
        this.progressView.Value = -this.panningY;
        if (this.emptyView == null)
          return;
        float maxTranslation = MBTableView.RefreshHeight - this.rectEmptyView.Y;
        ((Android.Views.View) this.emptyView).TranslationY = Math.Max(0.0f, Math.Min(maxTranslation, -this.panningY));
      }
      else
      {
        this.progressView.SetVisibility(false);
        if (this.emptyView == null)
          return;
        ((Android.Views.View) this.emptyView).TranslationY = 0.0f;
      }
    }

    /// <summary>
    /// Scrolling only needs a source to exist; most other guards use IsSourceNullOrEmpty, which
    /// treats a null source as having no rows.
    /// </summary>
    protected bool IsSourceNull()
    {
      return this.source == null;
    }

    protected bool IsSourceNullOrEmpty()
    {
      if (this.source != null)
        return this.source.Count == 0;
      return true;
    }

    /// <summary>
    /// Plays the start sound, marks the refresh and creates its token, then animates so the pull
    /// settles at exactly RefreshHeight: panningY -90 with RefreshHeight 75 scrolls by 15 to -75.
    /// The spinner becomes indeterminate, the source is asked to refresh, and completion is posted
    /// 1.5 seconds later.
    /// </summary>
    private void OnRefresh()
    {
      this.refreshStartedSound.Play(TimeSpan.FromMilliseconds(250.0));
      this.isRefreshing = true;
      object refreshToken = new object();
      this.refreshToken = refreshToken;
      this.SmoothScrollByInternal(Math.Abs(this.panningY) - MBTableView.RefreshHeight, 250, null);
      this.progressView.IsIndeterminate = true;
      this.source.OnRefresh();
      this.PostDelayed((Action) (() => this.OnRefreshCompleted(refreshToken)), 1500L);
    }

    /// <summary>
    /// Ignored after disposal, after the refresh has already ended, or when a newer refresh
    /// replaced it. It scrolls by RefreshHeight, taking -75 back to 0. isRefreshing stays true
    /// until the scroll finishes, so that scroll is not clamped; the sound and flags change only in
    /// its callback.
    /// </summary>
    private void OnRefreshCompleted(object refreshToken)
    {
      if (this.IsDisposed || !this.isRefreshing || this.refreshToken != refreshToken)
        return;
      this.SmoothScrollByInternal(MBTableView.RefreshHeight, 350, () =>
      {
      this.refreshCompletedSound.Play();
      this.isRefreshing = false;
      this.progressView.IsIndeterminate = false;
    });
    }

    /// <summary>
    /// The dismissal result is forwarded to analytics, when an id is set, and to the source.
    /// </summary>
    private void OnHighlightOverlayDismissed(object sender, MBGenericEventArgs<bool> e)
    {
      if (this.IsDisposed)
        return;
      if (!string.IsNullOrEmpty(this.highlightId))
        DorladexApplication.Current.Analytics.OnCoachmarkDismissed(this.highlightId, e.Value);
      this.source.OnHighlightDismissed(e.Value);
    }

    /// <summary>
    /// Sets the defaults the rest of the class relies on: a recycler, an empty views list, a
    /// detector with directionality off, scrolling enabled, standalone sizing and highlighting on.
    /// </summary>
    private void InitializeTheme()
    {
      this.SetBackground(Colors.AppBackground);
      this.InitializeScrollbars();
      this.recycler = new MBTableView.MBTableViewRecycler();
      this.views = new List<MBView>();
      this.detector = new MBDirectionalGestureDetector((IMBDirectionalGestureDetectorListener) this);
      this.detector.IsDirectionalityEnabled = false;
      this.isScrollEnabled = true;
      this.isStandalone = true;
      this.refreshStartedSound = Sounds.RefreshStarted;
      this.refreshCompletedSound = Sounds.RefreshCompleted;
      this.highlightEnabled = true;
    }

    /// <summary>
    /// Keeps, for each row kind, a list of views handed out and a queue of detached views ready for
    /// reuse. Checkout moves a view from the queue to the list, returning moves it back, and views
    /// the source creates join the list through the Add methods.
    /// </summary>
    private class MBTableViewRecycler
    {
      private List<MBTableViewCell> outstandingViews;
      private List<MBTableViewSectionHeader> outstandingHeaderViews;
      private List<MBTableViewSectionCollapseFooter> outstandingCollapseFooterViews;
      private Queue<MBTableViewCell> scrapViews;
      private Queue<MBTableViewSectionHeader> scrapHeaderViews;
      private Queue<MBTableViewSectionCollapseFooter> scrapCollapseFooterViews;

      public MBTableViewRecycler()
      {
        this.outstandingCollapseFooterViews = new List<MBTableViewSectionCollapseFooter>();
        this.outstandingHeaderViews = new List<MBTableViewSectionHeader>();
        this.outstandingViews = new List<MBTableViewCell>();
        this.scrapCollapseFooterViews = new Queue<MBTableViewSectionCollapseFooter>();
        this.scrapHeaderViews = new Queue<MBTableViewSectionHeader>();
        this.scrapViews = new Queue<MBTableViewCell>();
      }

      public void AddView(MBTableViewCell view)
      {
        this.outstandingViews.Add(view);
      }

      public void AddHeaderView(MBTableViewSectionHeader view)
      {
        this.outstandingHeaderViews.Add(view);
      }

      public void AddCollapseFooterView(MBTableViewSectionCollapseFooter view)
      {
        this.outstandingCollapseFooterViews.Add(view);
      }

      public MBTableViewCell CheckoutView()
      {
        return this.CheckoutView<MBTableViewCell>(this.scrapViews, this.outstandingViews);
      }

      public MBTableViewSectionHeader CheckoutHeaderView()
      {
        return this.CheckoutView<MBTableViewSectionHeader>(this.scrapHeaderViews, this.outstandingHeaderViews);
      }

      public MBTableViewSectionCollapseFooter CheckoutCollapseFooterView()
      {
        return this.CheckoutView<MBTableViewSectionCollapseFooter>(this.scrapCollapseFooterViews, this.outstandingCollapseFooterViews);
      }

      public void ReturnView(MBTableViewCell view)
      {
        this.ReturnView<MBTableViewCell>(this.scrapViews, this.outstandingViews, view);
      }

      public void ReturnHeaderView(MBTableViewSectionHeader view)
      {
        this.ReturnView<MBTableViewSectionHeader>(this.scrapHeaderViews, this.outstandingHeaderViews, view);
      }

      public void ReturnCollapseFooterView(MBTableViewSectionCollapseFooter view)
      {
        this.ReturnView<MBTableViewSectionCollapseFooter>(this.scrapCollapseFooterViews, this.outstandingCollapseFooterViews, view);
      }

      /// <summary>
      /// Every view handed out is detached and queued, and all three outstanding lists end up
      /// empty.
      /// </summary>
      public void ReturnOutstandingViews()
      {
        int count1 = this.outstandingViews.Count;
        for (int index = 0; index < count1; ++index)
        {
          MBTableViewCell outstandingView = this.outstandingViews[index];
          outstandingView.RemoveFromSuperview();
          this.scrapViews.Enqueue(outstandingView);
        }
        int count2 = this.outstandingHeaderViews.Count;
        for (int index = 0; index < count2; ++index)
        {
          MBTableViewSectionHeader outstandingHeaderView = this.outstandingHeaderViews[index];
          outstandingHeaderView.RemoveFromSuperview();
          this.scrapHeaderViews.Enqueue(outstandingHeaderView);
        }
        int count3 = this.outstandingCollapseFooterViews.Count;
        for (int index = 0; index < count3; ++index)
        {
          MBTableViewSectionCollapseFooter collapseFooterView = this.outstandingCollapseFooterViews[index];
          collapseFooterView.RemoveFromSuperview();
          this.scrapCollapseFooterViews.Enqueue(collapseFooterView);
        }
        this.outstandingCollapseFooterViews.Clear();
        this.outstandingHeaderViews.Clear();
        this.outstandingViews.Clear();
      }

      /// <summary>
      /// A reused view has its opacity, visibility and translation reset so state from animations
      /// or hiding does not carry over. An empty queue yields null, which leaves creating a view to
      /// the source.
      /// </summary>
      private T CheckoutView<T>(Queue<T> scrap, List<T> outstanding) where T : MBView
      {
        if (scrap.Count > 0)
        {
          T obj = scrap.Dequeue();
          obj.Opacity = 1f;
          obj.SetVisibility(true);
          ((Android.Views.View) obj).TranslationX = 0.0f;
          ((Android.Views.View) obj).TranslationY = 0.0f;
          outstanding.Add(obj);
          return obj;
        }
        return default(T);
      }

      private void ReturnView<T>(Queue<T> scrap, List<T> outstanding, T view) where T : MBView
      {
        // Only views currently handed out are queued, so returning the same view twice cannot
        // queue it twice.
        if (!outstanding.Remove(view))
          return;
        view.RemoveFromSuperview();
        scrap.Enqueue(view);
      }
    }
  }
}

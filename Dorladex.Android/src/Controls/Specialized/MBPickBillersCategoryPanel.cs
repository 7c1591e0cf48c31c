/*
 * Builds a bill-payment category panel that switches between a normal view and a search view. In
 * the normal view a header, an optional confirm action, a content area and a row of actions are
 * stacked vertically, with a colored bar along the right edge. In the search view a search header
 * and search content take their place. InitializeTheme creates every child view once, and most
 * public members only forward to one of those children. Setting IsSearchVisible runs the fade and
 * slide animations in searchAnimation. OnLayout and OnBackPressed do nothing while that animation
 * is running, and the completion callbacks hide the views that faded out and request a new layout.
 */
using System;
using Android.Views;
namespace Dorladex.Controls.Specialized
{
    internal class MBPickBillersCategoryPanel : MBView
    {
        /// <summary>
        /// Thickness of the top and bottom lines drawn by DrawBorder. OnMeasure and PositionViews
        /// subtract it twice, once for each edge.
        /// </summary>
        static readonly float BorderHeight = 1.0f;
        /// <summary>
        /// Gap that PositionViews leaves below the confirm action before the content starts.
        /// OnMeasure does not add this gap.
        /// </summary>
        static readonly float ConfirmSpacing = ((float)(MBMetrics.Scale(5)));
        private MBColor color;
        private MBPickBillersCategoryPanelBar bar;
        private MBPickBillersCategoryPanelHeader header;
        private MBPickBillersCategoryPanelSearchHeader headerSearch;
        private MBPickBillersCategoryPanelContent content;
        private MBPickBillersCategoryPanelSearchContent contentSearch;
        private MBPickBillersCategoryPanelConfirmAction actionConfirm;
        private MBPickBillersCategoryPanelActions actions;
        /// <summary>
        /// Created last in InitializeTheme from AnimateSearchIn and AnimateSearchOut. OnLayout and
        /// OnBackPressed check its IsAnimating flag.
        /// </summary>
        private MBAnimationInOut searchAnimation;
        /// <summary>
        /// Chooses the branch taken in OnMeasure and PositionViews. AnimateSearchIn and
        /// AnimateSearchOut use it to decide which views fade in or out.
        /// </summary>
        private bool isSearchVisible;
        /// <summary>
        /// Matches the visibility of actionConfirm. AnimateSearchOut reads it so that the confirm
        /// action only fades back in if it was shown before the search opened.
        /// </summary>
        private bool isConfirmCommandVisible;
        /// <summary>
        /// Runs InitializeTheme so that every child exists before any forwarding member or event
        /// accessor uses it.
        /// </summary>
        public MBPickBillersCategoryPanel() : base()
        {
            InitializeTheme();
        }
        /// <summary>
        /// Wraps an existing native handle without calling InitializeTheme, so the child fields are
        /// left null on this path.
        /// </summary>
        public MBPickBillersCategoryPanel(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership) : base(ptr, ownership) { }
        /// <summary>
        /// The event accessors store handlers on the child view itself, not on this panel. The
        /// panel only passes each subscription through to that child.
        /// </summary>
        public event EventHandler ConfirmButtonTapped
        {
            add
            {
                (actionConfirm).ButtonTapped += value;
            }
            remove
            {
                (actionConfirm).ButtonTapped -= value;
            }
        }
        public event EventHandler NextButtonTapped
        {
            add
            {
                (actions).NextButtonTapped += value;
            }
            remove
            {
                (actions).NextButtonTapped -= value;
            }
        }
        public event EventHandler BackButtonTapped
        {
            add
            {
                (actions).BackButtonTapped += value;
            }
            remove
            {
                (actions).BackButtonTapped -= value;
            }
        }
        public event EventHandler SearchQueryChanged
        {
            add
            {
                (headerSearch).SearchQueryChanged += value;
            }
            remove
            {
                (headerSearch).SearchQueryChanged -= value;
            }
        }
        public event EventHandler SuggestButtonTapped
        {
            add
            {
                (contentSearch).SuggestButtonTapped += value;
            }
            remove
            {
                (contentSearch).SuggestButtonTapped -= value;
            }
        }
        /// <summary>
        /// CloseSearch raises SearchClosed and OpenSearch raises SearchOpened. Both fire right
        /// after the animation starts, before it completes.
        /// </summary>
        public event EventHandler SearchClosed;
        public event EventHandler SearchOpened;
        public bool IsConfirmCommandVisible
        {
            get
            {
                return (isConfirmCommandVisible);
            }
            set
            {
                // Equal values are ignored. Otherwise the child's visibility changes and a layout
                // is requested, because PositionViews pushes the content down by the confirm
                // action's height.
                if ((isConfirmCommandVisible != value))
                {
                    isConfirmCommandVisible = value;
                    (actionConfirm).SetVisibility(value);
                    this.SetNeedsLayout();
                }
            }
        }
        public string ConfirmButtonText
        {
            get
            {
                return ((actionConfirm).Text);
            }
            set
            {
                if (((actionConfirm).Text != value))
                {
                    (actionConfirm).Text = value;
                    // Asks the ancestors to lay out again, not only this panel. A new text can
                    // change the confirm action's measured height, and OnMeasure adds that height
                    // to the panel's own height.
                    this.SetNeedsLayoutOnSuperviews();
                }
            }
        }
        public MBImage ConfirmButtonImage
        {
            get
            {
                return ((actionConfirm).Image);
            }
            set
            {
                // Images are compared through MBImage.Equals, and a relayout is requested only
                // when that comparison reports a change.
                if ((!MBImage.Equals((actionConfirm).Image, value)))
                {
                    (actionConfirm).Image = value;
                    this.SetNeedsLayout();
                }
            }
        }
        public string NextButtonText
        {
            get
            {
                return ((actions).NextText);
            }
            set
            {
                if (((actions).NextText != value))
                {
                    (actions).NextText = value;
                    this.SetNeedsLayout();
                }
            }
        }
        public string BackButtonText
        {
            get
            {
                return ((actions).BackText);
            }
            set
            {
                if (((actions).BackText != value))
                {
                    (actions).BackText = value;
                    this.SetNeedsLayout();
                }
            }
        }
        /// <summary>
        /// Unlike the text setters, this setter does not request a layout itself.
        /// </summary>
        public bool IsBackButtonVisible
        {
            get
            {
                return ((actions).IsBackButtonVisible);
            }
            set
            {
                (actions).IsBackButtonVisible = value;
            }
        }
        public MBImage SearchUpsellButtonImage
        {
            get
            {
                return ((content).SearchUpsellImage);
            }
            set
            {
                if ((!MBImage.Equals((content).SearchUpsellImage, value)))
                {
                    (content).SearchUpsellImage = value;
                    this.SetNeedsLayout();
                }
            }
        }
        public string SearchUpsellButtonText
        {
            get
            {
                return ((content).SearchUpsellText);
            }
            set
            {
                if (((content).SearchUpsellText != value))
                {
                    (content).SearchUpsellText = value;
                    this.SetNeedsLayout();
                }
            }
        }
        public MBColor Color
        {
            get
            {
                return (color);
            }
            set
            {
                // Colors are compared by reference, so a separate but equal instance is still
                // copied to all seven children.
                if (((object)color != (object)value))
                {
                    color = value;
                    (actionConfirm).Color = value;
                    (actions).Color = value;
                    (bar).Color = value;
                    (content).Color = value;
                    (contentSearch).Color = value;
                    (header).Color = value;
                    (headerSearch).Color = value;
                    // Only a redraw is requested, because color changes painting and not sizes.
                    this.SetNeedsDisplay();
                }
            }
        }
        /// <summary>
        /// Image, Title and Details are stored on the header, which recomputes its own image and
        /// text rectangles when they are set.
        /// </summary>
        public MBImage Image
        {
            get
            {
                return ((header).Image);
            }
            set
            {
                (header).Image = value;
            }
        }
        public string Title
        {
            get
            {
                return ((header).Title);
            }
            set
            {
                (header).Title = value;
            }
        }
        public string Details
        {
            get
            {
                return ((header).Details);
            }
            set
            {
                (header).Details = value;
            }
        }
        public string SearchDescription
        {
            get
            {
                return ((contentSearch).SearchDescription);
            }
            set
            {
                (contentSearch).SearchDescription = value;
            }
        }
        public string SearchQuery
        {
            get
            {
                return ((headerSearch).SearchQuery);
            }
            set
            {
                (headerSearch).SearchQuery = value;
            }
        }
        public bool IsSuggestButtonVisible
        {
            get
            {
                return ((contentSearch).IsSuggestButtonVisible);
            }
            set
            {
                (contentSearch).IsSuggestButtonVisible = value;
            }
        }
        public bool IsSearchLoading
        {
            get
            {
                return ((headerSearch).IsSearchLoading);
            }
            set
            {
                (headerSearch).IsSearchLoading = value;
            }
        }
        public bool IsSearchVisible
        {
            get
            {
                return (isSearchVisible);
            }
            set
            {
                // Setting the current value does nothing. Any change stores the flag, passes it to
                // the search header, and then starts the matching animation.
                if ((isSearchVisible != value))
                {
                    isSearchVisible = value;
                    (headerSearch).IsSearchVisible = value;
                    if ((isSearchVisible))
                    {
                        OpenSearch();
                    }
                    else
                    {
                        CloseSearch();
                    }
                }
            }
        }
        /// <summary>
        /// The table goes into the normal content area, which reserves one row under it for the
        /// search upsell button.
        /// </summary>
        public void AddContentTable(MBTableView table)
        {
            (content).AddTable(table);
        }
        public void AddContentSearchTable(MBTableView table)
        {
            (contentSearch).AddTable(table);
        }
        public void OnBackPressed()
        {
            // The back press is ignored while a transition is running, so a half-finished
            // animation is not reversed. If search is already closed, setting the flag to false
            // changes nothing.
            if ((!(searchAnimation).IsAnimating))
            {
                IsSearchVisible = false;
            }
        }
        /// <summary>
        /// Each child is detached from the handlers InitializeTheme attached, removed, disposed and
        /// set to null. The null checks skip any child that is already gone.
        /// </summary>
        protected override void OnDisposed()
        {
            if ((actionConfirm != null))
            {
                (actionConfirm).RemoveFromSuperview();
                (actionConfirm).Dispose();
                actionConfirm = null;
            }
            if ((actions != null))
            {
                (actions).RemoveFromSuperview();
                (actions).Dispose();
                actions = null;
            }
            if ((bar != null))
            {
                (bar).RemoveFromSuperview();
                (bar).Dispose();
                bar = null;
            }
            if ((content != null))
            {
                (content).SearchUpsellButtonTapped -= this.OnSearchButtonTapped;
                (content).RemoveFromSuperview();
                (content).Dispose();
                content = null;
            }
            if ((contentSearch != null))
            {
                (contentSearch).RemoveFromSuperview();
                (contentSearch).Dispose();
                contentSearch = null;
            }
            if ((header != null))
            {
                (header).RemoveFromSuperview();
                (header).Dispose();
                header = null;
            }
            if ((headerSearch != null))
            {
                (headerSearch).BackButtonTapped -= this.OnSearchBackButtonTapped;
                (headerSearch).SearchButtonTapped -= this.OnSearchButtonTapped;
                (headerSearch).RemoveFromSuperview();
                (headerSearch).Dispose();
                headerSearch = null;
            }
            base.OnDisposed();
        }
        /// <summary>
        /// The header's height and both borders are taken from the available height first, and the
        /// remaining height is offered to the lower views.
        /// </summary>
        protected override MBSizeF OnMeasure(MBSizeF size)
        {
            MBSizeF sizeHeader = (header).Measure(size);
            size.Height -= sizeHeader.Height;
            size.Height -= (BorderHeight * 2.0f);
            // In search mode only the search content is measured. For example, a header of 60,
            // search content of 500 and borders of 1 give a height of 60 + 500 + 2 = 562.
            if ((isSearchVisible))
            {
                MBSizeF sizeContentSearch = (contentSearch).Measure(size);
                return (new MBSizeF(size.Width, (sizeHeader.Height + (sizeContentSearch.Height + (BorderHeight * 2.0f)))));
            }
            else
            {
                MBSizeF sizeConfirm = MBSizeF.Empty;
                // The actions are always measured, but the confirm action only counts when it is
                // visible. The content is offered what is left after both.
                MBSizeF sizeActions = (actions).Measure(size);
                if ((actionConfirm).GetVisibility())
                {
                    sizeConfirm = (actionConfirm).Measure(size);
                }
                size.Height -= sizeConfirm.Height;
                size.Height -= sizeActions.Height;
                MBSizeF sizeContent = (content).Measure(size);
                // For example, header 60 + content 400 + confirm 40 + actions 50 + borders 2 =
                // 552. ConfirmSpacing is not part of this total.
                return (new MBSizeF(size.Width, (sizeHeader.Height + (sizeContent.Height + (sizeConfirm.Height + (sizeActions.Height + (BorderHeight * 2.0f)))))));
            }
        }
        protected override void OnLayout(bool changed)
        {
            // Positioning is skipped while the search animation runs, so animated frames are not
            // reset mid-transition. The completion callbacks request a layout afterwards.
            if ((!(searchAnimation).IsAnimating))
            {
                PositionViews();
            }
        }
        protected override void OnDraw(MBCanvas canvas)
        {
            MBRectangleF rect = this.GetRelativeFrame();
            // The background is filled first and the border lines are drawn over it before the
            // base drawing.
            DrawBackground(rect, canvas);
            DrawBorder(rect, canvas);
            base.OnDraw(canvas);
        }
        /// <summary>
        /// For example, a 400x800 panel with a bar width of 10, a header of 60, a confirm action of
        /// 40, a spacing of 5 and actions of 50 works out as follows. The bar is at x 390, and the
        /// header is 390 wide at y 1. The search header is at x 340. The confirm action is at y 61.
        /// The actions are at y 750. The content starts at y 106 and is 738 - 45 - 50 = 643 tall.
        /// </summary>
        private void PositionViews()
        {
            MBRectangleF rect = this.GetRelativeFrame();
            MBSizeF sizeRemaining = (rect).Size;
            sizeRemaining.Height -= (BorderHeight * 2.0f);
            MBSizeF viewBarSize = (bar).Measure(sizeRemaining);
            // The bar is placed against the right edge and spans the full height between the
            // borders. Its width is then taken from what the header and content can use.
            MBRectangleF viewBarFrame = new MBRectangleF((sizeRemaining.Width - viewBarSize.Width), BorderHeight, viewBarSize.Width, viewBarSize.Height);
            (bar).SetFrame(viewBarFrame, false);
            sizeRemaining.Width -= viewBarSize.Width;
            MBSizeF viewHeaderSize = (header).Measure(sizeRemaining);
            MBRectangleF viewHeaderFrame = new MBRectangleF(0.0f, BorderHeight, viewHeaderSize.Width, viewHeaderSize.Height);
            (header).SetFrame(viewHeaderFrame, false);
            // The search header's left edge sits one header height in from the panel's right edge.
            // AnimateSearchIn and AnimateSearchOut move it away from and back to this position.
            MBRectangleF viewHeaderFrameSearch = new MBRectangleF((rect.Width - viewHeaderSize.Height), BorderHeight, viewHeaderSize.Width, viewHeaderSize.Height);
            (headerSearch).SetFrame(viewHeaderFrameSearch, false);
            sizeRemaining.Height -= viewHeaderSize.Height;
            MBSizeF viewConfirmSize = MBSizeF.Empty;
            if ((actionConfirm).GetVisibility())
            {
                viewConfirmSize = (actionConfirm).Measure(sizeRemaining);
                MBRectangleF viewConfirmFrame = new MBRectangleF(0.0f, (BorderHeight + viewHeaderSize.Height), viewConfirmSize.Width, viewConfirmSize.Height);
                (actionConfirm).SetFrame(viewConfirmFrame, false);
                // The spacing is added to the height used for the content offset, but not to the
                // confirm action's frame.
                viewConfirmSize.Height += ConfirmSpacing;
            }
            if ((isSearchVisible))
            {
                // The search content takes all the space below the header, whatever the confirm
                // action or actions occupy.
                MBRectangleF viewContentSearchFrame = new MBRectangleF(0.0f, (viewHeaderSize.Height + BorderHeight), sizeRemaining.Width, sizeRemaining.Height);
                (contentSearch).SetFrame(viewContentSearchFrame, false);
            }
            else
            {
                // While the keyboard is visible, the actions and content keep their previous
                // frames.
                if ((!MBKeyboardListener.IsKeyboardVisible))
                {
                    MBSizeF viewActionsSize = (actions).Measure(sizeRemaining);
                    // The actions are pinned to the bottom of the panel. The content fills the gap
                    // between the confirm action, or the header, and the actions.
                    MBRectangleF viewActionsFrame = new MBRectangleF(0.0f, (rect.Height - viewActionsSize.Height), viewActionsSize.Width, viewActionsSize.Height);
                    (actions).SetFrame(viewActionsFrame, false);
                    MBRectangleF viewContentFrame = new MBRectangleF(0.0f, (viewHeaderSize.Height + (viewConfirmSize.Height + BorderHeight)), sizeRemaining.Width, ((sizeRemaining.Height - viewConfirmSize.Height) - viewActionsSize.Height));
                    (content).SetFrame(viewContentFrame, false);
                }
            }
        }
        private void DrawBackground(MBRectangleF rect, MBCanvas canvas)
        {
            // The background uses the panel color at 0.1. This is the same shade that the search
            // header's color fade starts from when search opens.
            MBColor colorBackground = (color).Translucent(0.1f);
            canvas.SaveState();
            canvas.SetFillColor((colorBackground));
            canvas.FillRect((rect));
            canvas.RestoreState();
        }
        private void DrawBorder(MBRectangleF rect, MBCanvas canvas)
        {
            canvas.SaveState();
            canvas.SetFillColor((color));
            // One line is drawn along the top edge and one along the bottom edge, each
            // BorderHeight thick.
            canvas.FillRect(new MBRectangleF(0.0f, 0.0f, rect.Width, BorderHeight));
            canvas.FillRect(new MBRectangleF(0.0f, (rect.Height - BorderHeight), rect.Width, BorderHeight));
            canvas.RestoreState();
        }
        /// <summary>
        /// Builds, but does not run, the animation set that opens search. searchAnimation runs it,
        /// so the frames it reads are the ones in place at that moment. Most parts last 500 ms, and
        /// the header fade lasts 250 ms.
        /// </summary>
        private IMBExecutable AnimateSearchIn()
        {
            TimeSpan timeAnimation = TimeSpan.FromMilliseconds(500.0f);
            MBAnimationSet setAnimation = new MBAnimationSet();
            MBRectangleF frameHeaderSearch = (headerSearch).GetFrame();
            MBColor colorHeaderSearchOld = (color).Translucent(0.1f);
            MBColor colorHeaderSearchNew = (color).Translucent(0.2f);
            MBAnimation animationHeaderOut = MBAnimation.FadeOutView(((Android.Views.View)(header)), TimeSpan.FromMilliseconds(250.0));
            // The search header is moved by minus its current X and slowed by a decelerate
            // interpolator. At the same time its background fades from 0.1 to 0.2 of the panel
            // color.
            MBAnimation animationHeaderSearchMove = MBAnimation.MoveView(headerSearch, new MBPointF((-frameHeaderSearch.X), 0.0f), timeAnimation);
            animationHeaderSearchMove.Interpolator = (new MBDecelerateInterpolator(1.25f));
            MBAnimation animationHeaderSearchColor = MBAnimation.CrossFadeBackgroundColor(headerSearch, colorHeaderSearchOld, colorHeaderSearchNew, timeAnimation);
            setAnimation.Add(animationHeaderOut);
            setAnimation.Add(animationHeaderSearchMove);
            setAnimation.Add(animationHeaderSearchColor);
            setAnimation.Add(MBAnimation.FadeOutView(((Android.Views.View)(actionConfirm)), timeAnimation));
            setAnimation.Add(MBAnimation.FadeOutView(((Android.Views.View)(actions)), timeAnimation));
            (contentSearch).SetVisibility(true);
            (contentSearch).Opacity = 0.0f;
            // The search content has been made visible at opacity 0 above so that its fade-in
            // starts from transparent. The normal content fades out at the same time.
            setAnimation.Add(MBAnimation.FadeOutView(((Android.Views.View)(content)), timeAnimation));
            setAnimation.Add(MBAnimation.FadeInView(((Android.Views.View)(contentSearch)), timeAnimation));
            return (setAnimation);
        }
        /// <summary>
        /// Reverses AnimateSearchIn. Each view that fades in is first made visible at opacity 0,
        /// because OnAnimateSearchInCompleted hid those views.
        /// </summary>
        private IMBExecutable AnimateSearchOut()
        {
            TimeSpan timeAnimation = TimeSpan.FromMilliseconds(500.0f);
            MBAnimationSet setAnimation = new MBAnimationSet();
            (header).SetVisibility(true);
            (header).Opacity = 0.0f;
            MBRectangleF frame = this.GetRelativeFrame();
            MBRectangleF frameHeaderSearch = (headerSearch).GetFrame();
            MBColor colorHeaderSearchOld = (color).Translucent(0.2f);
            MBColor colorHeaderSearchNew = (color).Translucent(0.1f);
            MBAnimation animationHeaderIn = MBAnimation.FadeInView(((Android.Views.View)(header)), timeAnimation);
            // The move offset equals the X that PositionViews gives the search header, which is
            // the panel width minus the header height.
            MBAnimation animationHeaderSearchMove = MBAnimation.MoveView(headerSearch, new MBPointF((frame.Width - frameHeaderSearch.Height), 0.0f), timeAnimation);
            animationHeaderSearchMove.Interpolator = (new MBDecelerateInterpolator(1.25f));
            MBAnimation animationHeaderSearchColor = MBAnimation.CrossFadeBackgroundColor(headerSearch, colorHeaderSearchOld, colorHeaderSearchNew, timeAnimation);
            setAnimation.Add(animationHeaderIn);
            setAnimation.Add(animationHeaderSearchMove);
            setAnimation.Add(animationHeaderSearchColor);
            // The confirm action comes back only if it was shown. The actions and content always
            // come back.
            if ((isConfirmCommandVisible))
            {
                (actionConfirm).SetVisibility(isConfirmCommandVisible);
                (actionConfirm).Opacity = 0.0f;
                setAnimation.Add(MBAnimation.FadeInView(((Android.Views.View)(actionConfirm)), timeAnimation));
            }
            (actions).SetVisibility(true);
            (actions).Opacity = 0.0f;
            setAnimation.Add(MBAnimation.FadeInView(((Android.Views.View)(actions)), timeAnimation));
            (content).SetVisibility(true);
            (content).Opacity = 0.0f;
            setAnimation.Add(MBAnimation.FadeInView(((Android.Views.View)(content)), timeAnimation));
            setAnimation.Add(MBAnimation.FadeOutView(((Android.Views.View)(contentSearch)), timeAnimation));
            return (setAnimation);
        }
        /// <summary>
        /// Runs after the open animation. It focuses the search input and hides the faded views so
        /// they take no space or taps. The new layout then places the search content.
        /// </summary>
        private void OnAnimateSearchInCompleted()
        {
            (headerSearch).FocusOnInput();
            (header).SetVisibility(false);
            (content).SetVisibility(false);
            (actionConfirm).SetVisibility(false);
            (actions).SetVisibility(false);
            this.SetNeedsLayout();
        }
        private void OnAnimateSearchOutCompleted()
        {
            (contentSearch).SetVisibility(false);
            // The query is cleared through the property, which passes the change on to the search
            // header before focus is removed.
            SearchQuery = string.Empty;
            (headerSearch).RemoveFocusFromInput();
            this.SetNeedsLayout();
        }
        private void OnSearchBackButtonTapped(object sender, EventArgs e)
        {
            IsSearchVisible = false;
        }
        private void OnSearchButtonTapped(object sender, EventArgs e)
        {
            IsSearchVisible = true;
        }
        private void CloseSearch()
        {
            // The field is also set here, because these methods are the only callers that start
            // the animations.
            isSearchVisible = false;
            (searchAnimation).AnimateOut(this.OnAnimateSearchOutCompleted);
            OnSearchClosed();
        }
        private void OpenSearch()
        {
            isSearchVisible = true;
            (searchAnimation).AnimateIn(this.OnAnimateSearchInCompleted);
            OnSearchOpened();
        }
        private void OnSearchOpened()
        {
            // The handler is copied to a local before the null check, so the value that is checked
            // is also the one that is invoked.
            EventHandler h = SearchOpened;
            if ((h != null))
            {
                h(this, EventArgs.Empty);
            }
        }
        private void OnSearchClosed()
        {
            EventHandler h = SearchClosed;
            if ((h != null))
            {
                h(this, EventArgs.Empty);
            }
        }
        /// <summary>
        /// Children are added in order: header, search header, content, search content, actions,
        /// confirm, bar. The search content and confirm start hidden, which matches the initial
        /// false values of both flags.
        /// </summary>
        private void InitializeTheme()
        {
            SetDrawingEnabled(true);
            header = new MBPickBillersCategoryPanelHeader();
            AddSubview(header);
            headerSearch = new MBPickBillersCategoryPanelSearchHeader();
            (headerSearch).BackButtonTapped += OnSearchBackButtonTapped;
            (headerSearch).SearchButtonTapped += OnSearchButtonTapped;
            AddSubview(headerSearch);
            content = new MBPickBillersCategoryPanelContent();
            (content).SearchUpsellButtonTapped += OnSearchButtonTapped;
            AddSubview(content);
            contentSearch = new MBPickBillersCategoryPanelSearchContent();
            (contentSearch).SetVisibility(false);
            AddSubview(contentSearch);
            actions = new MBPickBillersCategoryPanelActions();
            AddSubview(actions);
            actionConfirm = new MBPickBillersCategoryPanelConfirmAction();
            (actionConfirm).SetVisibility(false);
            AddSubview(actionConfirm);
            bar = new MBPickBillersCategoryPanelBar();
            (bar).ZPosition = 1;
            AddSubview(bar);
            // Created after all the views exist, because both animation builders read them.
            searchAnimation = new MBAnimationInOut(AnimateSearchIn, AnimateSearchOut);
        }
    }
}

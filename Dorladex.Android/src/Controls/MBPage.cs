/*
 * Hosts one page's content container and stacks modal layers on top of it: page overlays with a
 * shared dimming background, an action sheet, a message box, a notification toast and a contextual
 * button, each a subview with a fixed ZPositions value. Most appearance properties and lifecycle
 * calls forward to the container, so AddContainer has to run before them. Show and hide methods
 * start animations through MBAnimationInOut or MBAnimationChain. They also set flags such as
 * IsAnimatingIn, IsAnimatingOut and IsMessageBoxShown, so a call made during a running animation
 * stores or runs its callback instead of starting another animation. Keyboard events, subscribed
 * between OnAppearing and OnDisappearing, record the keyboard bounds, resize the top overlay and
 * add a 500 ms delay to show animations. PositionViews lays every layer out from the page frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

using Android.Runtime;
using Android.Views;

using Dorladex.Controllers;
using Dorladex.Controllers.Main;
using Dorladex.Controls.Specialized;
using Dorladex.Models;

namespace Dorladex.Controls
{
    internal class MBPage : MBView
    {
        /// <summary>
        /// Gap kept between the contextual button and the right and bottom edges of the layout
        /// rect. It is also the bottom gap when ContextualButtonOffset is null.
        /// </summary>
        private static readonly float MarginContextualButton = MBMetrics.Scale(25);
        private MBAnimationInOut menuAnimation;

        private MBContextualButton contextualButton;
        /// <summary>
        /// Null means the button is placed by MarginContextualButton. A value sets the button's top
        /// at this distance above the bottom of the layout rect.
        /// </summary>
        private float? contextualButtonOffset;
        private MBPageContainer container;
        private MBActionSheet actionSheet;
        private MBActionSheetOverlay actionSheetOverlay;
        private MBAnimationInOut actionSheetAnimation;
        /// <summary>
        /// List order is treated as stacking order: the last entry counts as topmost. ShowOverlay
        /// moves the shown overlay to the end, and the keyboard handlers resize only the last
        /// entry. The list is created in InitializeTheme.
        /// </summary>
        private List<MBPageOverlay> overlays;
        private MBMessageBox messageBox;
        private MBAnimationInOut messageBoxAnimation;
        /// <summary>
        /// True from a keyboard event until its resize animation or PostDelayed timer finishes.
        /// PositionViews then lays out only the message box layers, and show animations get a 500
        /// ms delay.
        /// </summary>
        private bool isKeyboardAnimating;
        private bool isKeyboardShown;
        private bool isResizeForKeyboardDisabled;
        /// <summary>
        /// Keyboard bounds from the last show event. Its height is subtracted from the overlay
        /// layout rect while isKeyboardShown is true. The hide handler resets it to Empty.
        /// </summary>
        private MBRectangleF rectKeyboard;
        /// <summary>
        /// Shared dimming layer under all page overlays, created with the first AddOverlay. The
        /// message box uses its own separate background below.
        /// </summary>
        private MBPageOverlayBackground overlayBackground;
        private MBPageOverlayBackground messageBoxBackground;
        private MBNotificationToast notificationToast;
        private MBAnimationInOut notificationToastAnimation;
        /// <summary>
        /// Left inset of the toast. It is also subtracted from the width offered when the toast is
        /// measured.
        /// </summary>
        private static readonly float NotificationToastPadding = MBMetrics.Scale(45);
        public MBPage()
        {
            // Creates the overlay list and the action sheet animation pair, which the rest of the
            // class dereferences.
            InitializeTheme();
        }

        /// <summary>
        /// Runtime wrapper constructor for an existing Java peer; it only calls the base
        /// constructor.
        /// </summary>
        public MBPage(IntPtr ptr, JniHandleOwnership ownership)
            : base(ptr, ownership)
        {
        }
        /// <summary>
        /// Forwards to the container only when the value changes. When true, the keyboard handlers
        /// leave overlay sizes alone: the show handler does not record the keyboard bounds, and
        /// both handlers only hold isKeyboardAnimating for the keyboard's duration.
        /// </summary>
        public bool IsResizeForKeyboardDisabled
        {
            get
            {
                return isResizeForKeyboardDisabled;
            }
            set
            {
                if (isResizeForKeyboardDisabled != value)
                {
                    isResizeForKeyboardDisabled = value;
                    container.IsResizeForKeyboardDisabled = value;
                }
            }
        }
        /// <summary>
        /// Layers that were never created (null) count as not shown. Visible page overlays do not
        /// block a notification.
        /// </summary>
        public bool CanShowNotification
        {
            get
            {
                if (actionSheet != null && actionSheet.IsActionSheetShown)
                {
                    return false;
                }
                if (messageBox != null && messageBox.IsMessageBoxShown)
                {
                    return false;
                }
                if (notificationToast != null && notificationToast.IsNotificationToastShown)
                {
                    return false;
                }
                return true;
            }
        }
        /// <summary>
        /// This property and the six below have no state of their own. They read and write the
        /// container directly, so they throw if AddContainer has not run.
        /// </summary>
        public TimeSpan PassiveMessageDelay
        {
            get
            {
                return container.PassiveMessageDelay;
            }
            set
            {
                container.PassiveMessageDelay = value;
            }
        }
        public MBImage BackgroundImage
        {
            get
            {
                return container.BackgroundImage;
            }
            set
            {
                container.BackgroundImage = value;
            }
        }
        public MBColor BackgroundImageOverlayColor
        {
            get
            {
                return container.BackgroundImageOverlayColor;
            }
            set
            {
                container.BackgroundImageOverlayColor = value;
            }
        }
        public MBColor BackgroundColor
        {
            get
            {
                return container.BackgroundColor;
            }
            set
            {
                container.BackgroundColor = value;
            }
        }
        public bool IsStatusBarTransparent
        {
            get
            {
                return container.IsStatusBarTransparent;
            }
            set
            {
                container.IsStatusBarTransparent = value;
            }
        }
        public bool IsStatusBarHidden
        {
            get
            {
                return container.IsStatusBarHidden;
            }
            set
            {
                container.IsStatusBarHidden = value;
            }
        }
        public MBColor StatusBarColor
        {
            get
            {
                return container.StatusBarColor;
            }
            set
            {
                container.StatusBarColor = value;
            }
        }
        /// <summary>
        /// Setting the same value does nothing. A different value, including null, schedules a
        /// layout so PositionViews moves the button.
        /// </summary>
        public float? ContextualButtonOffset
        {
            get
            {
                return contextualButtonOffset;
            }
            set
            {
                if (contextualButtonOffset != value)
                {
                    contextualButtonOffset = value;
                    this.SetNeedsLayout();
                }
            }
        }
        public void AddNavigationBar(MBNavigationBar bar)
        {
            container.AddNavigationBar(bar);
        }
        public void AddContextualButton(MBContextualButton button)
        {
            // The button replaces any earlier reference. The layout request makes PositionViews
            // give it a frame on the next pass.
            contextualButton = button;
            contextualButton.ZPosition = (int)ZPositions.ContextualButton;

            AddSubview(contextualButton);
            this.SetNeedsLayout();
        }
        public void RemoveContextualButton()
        {
            // After this, PositionViews and OnDisposed skip the button because the field is null.
            contextualButton = null;
        }
        public void AddContainer(MBPageContainer container)
        {
            // Every container-backed property, PositionViews and the keyboard handlers depend on
            // this field, so call this first.
            this.container = container;
            this.container.ZPosition = (int)ZPositions.Container;

            AddSubview(this.container);
        }
        public void AddActionSheet(MBActionSheet sheet)
        {
            // The dimming overlay is added before the sheet and both start hidden.
            // OnAnimateActionSheetIn makes them visible and brings them to the front, in that
            // order.
            actionSheetOverlay = new MBActionSheetOverlay(this);
            actionSheetOverlay.SetVisibility(false);
            actionSheetOverlay.ZPosition = (int)ZPositions.ActionSheetOverlay;
            AddSubview(actionSheetOverlay);

            actionSheet = sheet;
            actionSheet.SetVisibility(false);
            actionSheet.ZPosition = (int)ZPositions.ActionSheet;
            AddSubview(actionSheet);
        }
        public bool HasVisibleOverlay()
        {
            // Returns false for an empty list. Only IsShown is checked, so an overlay that is
            // still fading can count.
            return overlays.Any(o => o.IsShown);
        }
        public void AddOverlay(MBPageOverlay overlay)
        {
            // The shared background is created once, on the first overlay, and reused for all
            // later ones.
            if (overlayBackground == null)
            {
                overlayBackground = new MBPageOverlayBackground();
                overlayBackground.ZPosition = (int)ZPositions.OverlayBackground;
                AddSubview(overlayBackground);
            }
            overlay.ZPosition = (int)ZPositions.Overlay;
            // Appending makes the new overlay topmost in list order. The PositionViews call below
            // gives it a frame right away.
            overlays.Add(overlay);
            AddSubview(overlay);

            PositionViews();
        }
        public void RemoveOverlay(MBPageOverlay overlay)
        {
            // An overlay that is not in the list is ignored, so removing it twice is harmless.
            if (overlays.Remove(overlay))
            {
                overlay.RemoveFromSuperview();
            }
        }
        /// <summary>
        /// Has three outcomes. An overlay that is hidden and not animating in is shown. An overlay
        /// already animating in only takes the callback for later. An overlay that is already
        /// visible runs the callback at once. Showing an overlay while others are shown replaces
        /// them: they fade out first, then this one fades in, and the shared background stays
        /// visible.
        /// </summary>
        public void ShowOverlay(MBPageOverlay overlay, bool animated, Action callback)
        {
            if (!overlay.GetVisibility() && !overlay.IsAnimatingIn)
            {
                // Moves an existing entry to the end so this overlay becomes topmost, which
                // HideOverlay and the keyboard handlers rely on.
                overlays.Remove(overlay);
                overlays.Add(overlay);

                // Snapshot of the other overlays currently shown, taken as an array so the
                // completion below handles exactly these overlays even if the list changes
                // meanwhile.
                var oldOverlays = overlays.Where(o => o != overlay && o.IsShown).ToArray();

                // Without animation, the background is switched on only for the first overlay.
                // Otherwise the older overlays are hidden outright and the background keeps its
                // current state.
                if (!animated)
                {
                    if (oldOverlays.Length == 0)
                    {
                        overlayBackground.Opacity = 1;
                        overlayBackground.SetVisibility(true);
                    }
                    else
                    {
                        for (int i = 0; i < oldOverlays.Length; i++)
                        {
                            oldOverlays[i].Opacity = 0;
                            oldOverlays[i].SetVisibility(false);
                        }
                    }
                    overlay.Opacity = 1;
                    overlay.SetVisibility(true);

                    callback?.Invoke();

                    return;
                }

                // Input to the page content stays off until HideOverlay finds no overlay left or
                // OnContentDisposed runs.
                container.SetEnabled(false);

                TimeSpan animationDuration = TimeSpan.FromMilliseconds(200);
                // The background fades in over 50 ms while the overlay itself takes 200 ms.
                TimeSpan overlayBackgroundDuration = TimeSpan.FromMilliseconds(50);
                MBAnimationSet inSet = new MBAnimationSet();

                // Only the first overlay gets the background fade and the zoom from 0.6 to 1. The
                // zoom is added once, when the overlay has at least one visible child; the loop
                // breaks at the first one. If IsBackgroundOverlayHidden is set, neither is added.
                if (oldOverlays.Length == 0)
                {
                    if (!overlay.IsBackgroundOverlayHidden)
                    {
                        overlayBackground.Opacity = 0;
                        overlayBackground.SetVisibility(true);
                        inSet.Add(MBAnimation.FadeInView(overlayBackground, overlayBackgroundDuration));
                        for (int i = 0, count = overlay.ChildCount; i < count; i++)
                        {
                            if (overlay.GetBaseChildAt(i).GetVisibility())
                            {
                                overlay.Zoom = 0.6f;
                                MBAnimation animation = MBAnimation.Zoom(overlay, 1, animationDuration);
                                animation.Interpolator = new MBDecelerateInterpolator(1.25f);
                                inSet.Add(animation);
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // A replacing overlay only fades, so any zoom left from an earlier hide at 0.6
                    // is reset.
                    overlay.Zoom = 1;
                }

                // Set before the chain starts, so a second ShowOverlay call stores its callback
                // and HideOverlay's search skips this overlay.
                overlay.IsAnimatingIn = true;
                overlay.Opacity = 0;
                overlay.SetVisibility(true);
                inSet.Add(MBAnimation.FadeInView(overlay, animationDuration));

                MBAnimationChain chain = new MBAnimationChain();

                // Old overlays that are already fading out get no second fade. They stay in
                // oldOverlays, so the completion below still hides them and runs their stored
                // IsAnimatingOutCallback.
                if (oldOverlays.Length != 0)
                {
                    MBAnimationSet outSet = new MBAnimationSet();
                    for (int i = 0; i < oldOverlays.Length; i++)
                    {
                        MBPageOverlay oldOverlay = oldOverlays[i];
                        if (!oldOverlay.IsAnimatingOut)
                        {
                            oldOverlay.IsAnimatingOut = true;
                            outSet.Add(MBAnimation.FadeOutView(oldOverlay, animationDuration));
                        }
                    }
                    // The chain runs outSet first and then inSet, so the old overlays disappear
                    // before the new one fades in.
                    chain.StartWith(() => outSet);
                }

                chain.Then(() => inSet);

                // The 500 ms delay applies to the whole chain, so both steps wait for the
                // keyboard.
                if (isKeyboardAnimating || isKeyboardShown)
                {
                    chain.Delay = TimeSpan.FromMilliseconds(500);
                }

                chain.Execute(() =>
                {
                    overlay.IsAnimatingIn = false;
                    Action animatingInCallback = overlay.IsAnimatingInCallback;
                    overlay.IsAnimatingInCallback = null;

                    // Each old overlay's stored out-callback is read before its field is cleared
                    // and is invoked after the overlay is hidden.
                    for (int i = 0; i < oldOverlays.Length; i++)
                    {
                        MBPageOverlay oldOverlay = oldOverlays[i];
                        Action animatingOutCallback = oldOverlay.IsAnimatingOutCallback;
                        oldOverlay.IsAnimatingOut = false;
                        oldOverlay.IsAnimatingOutCallback = null;
                        oldOverlay.SetVisibility(false);

                        animatingOutCallback?.Invoke();
                    }

                    // The callback passed here runs after the old overlays are settled. An
                    // IsAnimatingInCallback stored by a second ShowOverlay call while this overlay
                    // was animating in runs after it.
                    callback?.Invoke();
                    animatingInCallback?.Invoke();
                });
            }
            else if (overlay.IsAnimatingIn)
            {
                // Overwrites any earlier stored callback, so only the latest one runs when the
                // animation completes.
                overlay.IsAnimatingInCallback = callback;
            }
            else
            {
                // Already visible and settled: the callback runs synchronously before this method
                // returns.
                callback?.Invoke();
            }
        }
        /// <summary>
        /// Fades an overlay out and reveals the next overlay down, or hides the shared background
        /// when none is left. A hidden overlay just runs the callback. If the overlay is already
        /// fading out, the callback is stored as IsAnimatingOutCallback; ShowOverlay's completion
        /// is the code that reads and runs that field.
        /// </summary>
        public void HideOverlay(MBPageOverlay overlay, Action callback)
        {
            if (overlay.GetVisibility())
            {
                if (overlay.IsAnimatingOut)
                {
                    overlay.IsAnimatingOutCallback = callback;
                }
                else
                {
                    // Picks the latest other overlay in list order that is shown and not itself
                    // animating in. The page content is re-enabled only when no such overlay
                    // exists.
                    MBPageOverlay oldOverlay = overlays.Where(o => o != overlay && o.IsShown && !o.IsAnimatingIn).LastOrDefault();

                    container.SetEnabled(oldOverlay == null);

                    MBAnimationChain chain = new MBAnimationChain();
                    TimeSpan animationDuration = TimeSpan.FromMilliseconds(200);
                    // The background fade-out takes 200 ms, compared with 50 ms for the fade-in in
                    // ShowOverlay.
                    TimeSpan overlayBackgroundDuration = TimeSpan.FromMilliseconds(200);
                    MBAnimationSet set = new MBAnimationSet();
                    set.Add(MBAnimation.FadeOutView(overlay, animationDuration));
                    if (isKeyboardAnimating || isKeyboardShown)
                    {
                        // Here the keyboard delay is set on the first set, not on the chain, so
                        // the reveal step that follows starts without an extra delay.
                        set.Delay = TimeSpan.FromMilliseconds(500);
                    }

                    // The lambda returns this same set object, so the zoom and background fades
                    // added to it below run in this first step.
                    chain.StartWith(() => set);

                    if (oldOverlay == null)
                    {
                        // The last overlay shrinks to 0.6 while fading, mirroring the zoom in from
                        // ShowOverlay. The background fades out with it unless the overlay hides
                        // the background.
                        if (!overlay.IsBackgroundOverlayHidden)
                        {
                            set.Add(MBAnimation.Zoom(overlay, 0.6f, animationDuration));
                            set.Add(MBAnimation.FadeOutView(overlayBackground, overlayBackgroundDuration));
                        }
                    }
                    else
                    {
                        // The overlay beneath is made visible and marked as animating in. Its
                        // fade-in runs as the second chain step, after this overlay has faded out.
                        oldOverlay.SetVisibility(true);
                        oldOverlay.IsAnimatingIn = true;
                        chain.Then(() => MBAnimation.FadeInView(oldOverlay, animationDuration));
                    }

                    // Set before Execute, so a repeated HideOverlay call only stores its callback
                    // instead of starting a second chain.
                    overlay.IsAnimatingOut = true;
                    chain.Execute(() =>
                    {
                        overlay.IsAnimatingOut = false;
                        overlay.SetVisibility(false);

                        if (oldOverlay == null)
                        {
                            // The background's visibility is switched off only after its fade has
                            // finished.
                            overlayBackground.SetVisibility(false);
                        }
                        else
                        {
                            // Runs any callback that a ShowOverlay call stored on the revealed
                            // overlay while it was fading back in.
                            Action callback2 = oldOverlay.IsAnimatingInCallback;
                            oldOverlay.IsAnimatingIn = false;
                            oldOverlay.IsAnimatingInCallback = null;
                            callback2?.Invoke();
                        }

                        callback?.Invoke();
                    });
                }
            }
            else
            {
                callback?.Invoke();
            }
        }
        /// <summary>
        /// The toast is created lazily and z-positioned below the overlay layers. A call made while
        /// a toast is showing is dropped; nothing is queued. Error toasts stay 3 seconds and other
        /// levels 4 seconds. The in-animation's completion schedules the delayed hide.
        /// </summary>
        public void ShowNotificationToast(string title, string subtitle, NotificationLevel level, Action action, bool animated)
        {
            if (notificationToast == null)
            {
                notificationToast = new MBNotificationToast(this);

                AddSubview(notificationToast);
                notificationToast.SetVisibility(false);
                notificationToast.ZPosition = (int)ZPositions.NotificationToast;

                notificationToastAnimation = new MBAnimationInOut(AnimateNotificationToastIn, AnimateNotificationToastOut);
                PositionViews();
            }

            if (!notificationToast.IsNotificationToastShown)
            {
                notificationToast.Action = action;
                notificationToast.Level = level;
                notificationToast.Subtitle = subtitle;
                notificationToast.Title = title;

                if (level == NotificationLevel.Error)
                {
                    notificationToast.Duration = TimeSpan.FromSeconds(3);
                }
                else
                {
                    notificationToast.Duration = TimeSpan.FromSeconds(4);
                }

                // Relays out with the new text before showing, so the toast is measured at its new
                // height.
                PositionViews();

                // Set before animating, so CanShowNotification and any repeat call already see the
                // toast as shown.
                notificationToast.IsNotificationToastShown = true;

                if (animated)
                {
                    float delay = isKeyboardShown || isKeyboardAnimating ? 500 : 0;
                    notificationToastAnimation.AnimateIn(OnAnimateNotificationToastInCompleted, delay);
                }
                else
                {
                    notificationToast.SetVisibility(true);
                    // Leaves the content at the same resting offset as the animated path:
                    // AnimateNotificationToastIn also sets TranslationY to the toast height and
                    // animates only X back to zero.
                    notificationToast.Content.TranslationY = notificationToast.Height;
                    // The non-animated path also goes through the completion handler, so the
                    // automatic hide is scheduled here too.
                    OnAnimateNotificationToastInCompleted();
                }
            }
        }
        /// <summary>
        /// Does nothing when there is no toast or none is shown. The flag is cleared by the
        /// out-completion handler, not here.
        /// </summary>
        public void HideNotificationToast(bool animated)
        {
            if (notificationToast != null && notificationToast.IsNotificationToastShown)
            {
                if (animated)
                {
                    notificationToastAnimation.AnimateOut(OnAnimateNotificationToastOutCompleted);
                }
                else
                {
                    notificationToast.Content.TranslationY = 0;
                    OnAnimateNotificationToastOutCompleted();
                }
            }
        }
        /// <summary>
        /// Captures the current Token when the hide is scheduled. When the timer fires, the toast
        /// hides only if the page is not disposed, the user is not interacting with it, it is still
        /// shown and its Token still equals the captured one by reference. For example, with a
        /// 4-second Duration the check runs after 4000 ms. If any test fails, this timer does not
        /// reschedule the hide.
        /// </summary>
        public void HideNotificationToast(bool animated, TimeSpan delay)
        {
            object token = notificationToast.Token;
            PostDelayed(() =>
            {
                if (!IsDisposed && !notificationToast.IsInteracting && notificationToast.IsNotificationToastShown && notificationToast.Token == token)
                {
                    HideNotificationToast(animated);
                }
            }, (int)delay.TotalMilliseconds);
        }
        /// <summary>
        /// Does nothing until AddActionSheet has run. If the sheet is already shown, the items are
        /// swapped in place (second argument true) with no new animation, and the callback is not
        /// invoked in that branch.
        /// </summary>
        public void ShowActionSheet(MBActionSheetItem[] items, Action callback = null)
        {
            if (actionSheet != null)
            {
                if (actionSheet.IsActionSheetShown)
                {
                    actionSheet.SetItems(items, true);
                }
                else
                {
                    // Marked as shown before the animation starts, so a second call during the
                    // slide-in takes the item-swap branch.
                    actionSheet.IsActionSheetShown = true;
                    actionSheet.SetItems(items, false);

                    actionSheetAnimation.AnimateIn(() => OnAnimateActionSheetInCompleted(callback));
                }
            }
        }
        public void HideActionSheet(bool animated, Action callback = null)
        {
            if (actionSheet != null && actionSheet.IsActionSheetShown)
            {
                if (animated)
                {
                    actionSheetAnimation.AnimateOut(() => OnAnimateActionSheetOutCompleted(callback));
                }
                else
                {
                    // Without animation, the end values the out-animation would reach are set
                    // directly: container and overlays at zoom 1, dimming overlay transparent,
                    // sheet translation back to 0.
                    container.Zoom = 1;
                    foreach (MBPageOverlay overlay in overlays)
                    {
                        overlay.Zoom = 1;
                    }
                    actionSheetOverlay.Opacity = 0;
                    actionSheet.TranslationY = 0;

                    OnAnimateActionSheetOutCompleted(callback);
                }
            }
        }
        /// <summary>
        /// Creates its background and box on first use. A call made while a box is already shown is
        /// ignored, including its text and callbacks. The entry animation waits 500 ms when the
        /// keyboard is up or moving.
        /// </summary>
        public void ShowMessageBox(string title, string text, string confirmText, Action confirmCallback, string cancelText, Action cancelCallback, Action hiddenCallback)
        {
            if (messageBoxBackground == null)
            {
                messageBoxBackground = new MBPageOverlayBackground();
                messageBoxBackground.ZPosition = (int)ZPositions.MessageBoxOverlayBackground;
                AddSubview(messageBoxBackground);
            }

            if (messageBox == null)
            {
                messageBox = new MBMessageBox(this);

                AddSubview(messageBox);
                messageBox.SetVisibility(false);
                messageBox.ZPosition = (int)ZPositions.MessageBox;

                messageBoxAnimation = new MBAnimationInOut(OnAnimateMessageBoxIn, OnAnimateMessageBoxOut);
            }

            if (!messageBox.IsMessageBoxShown)
            {
                // The new title, text, button labels and three callbacks replace the previous
                // box's values.
                messageBox.IsMessageBoxShown = true;
                messageBox.Text = text;
                messageBox.Title = title;
                messageBox.CancelCallback = cancelCallback;
                messageBox.CancelText = cancelText;
                messageBox.ConfirmCallback = confirmCallback;
                messageBox.ConfirmText = confirmText;
                messageBox.HiddenCallback = hiddenCallback;

                float delay = isKeyboardShown || isKeyboardAnimating ? 500 : 0;
                // Lays out before animating, because PositionViews returns early once the message
                // box animation is running.
                PositionViews();
                messageBoxAnimation.AnimateIn(OnAnimateMessageBoxInCompleted, OnAnimateMessageBoxInCanceled, delay);
            }
        }
        public void HideMessageBox(bool animated, Action callback = null)
        {
            if (messageBox != null && messageBox.IsMessageBoxShown)
            {
                if (animated)
                {
                    messageBoxAnimation.AnimateOut(() => OnAnimateMessageBoxOutCompleted(callback), OnAnimateMessageBoxOutCanceled);
                }
                else
                {
                    // The completion handler below sets these again, hides the background and then
                    // runs the caller's callback followed by HiddenCallback.
                    messageBox.IsMessageBoxShown = false;
                    messageBox.SetVisibility(false);
                    OnAnimateMessageBoxOutCompleted(callback);
                }
            }
        }
        /// <summary>
        /// Re-enables the page content. It hides the shared overlay background only when no overlay
        /// reports IsShown.
        /// </summary>
        public void OnContentDisposed()
        {
            container.SetEnabled(true);

            if (overlayBackground != null && !HasVisibleOverlay())
            {
                overlayBackground.Opacity = 0;
                overlayBackground.SetVisibility(false);
            }
        }
        /// <summary>
        /// Pairs with OnDisappearing, which removes the same handlers. OnDisposed removes them as
        /// well.
        /// </summary>
        public void OnAppearing()
        {
            MBKeyboardListener.BeforeHide += OnKeyboardWillHide;
            MBKeyboardListener.BeforeShow += OnKeyboardWillShow;

            // Requests a redraw of the page and its subviews before the container handles the
            // appearing event.
            this.SetNeedsDisplayOnAllViews();
            container.OnAppearing();
        }
        public void OnAppeared()
        {
            container.OnAppeared();
        }
        public void OnDisappeared()
        {
            // Clears the keyboard state, then closes the action sheet, message box and toast
            // without animation. Closing the message box runs its HiddenCallback.
            isKeyboardShown = false;
            container.OnDisappeared();
            HideActionSheet(false);
            HideMessageBox(false);
            HideNotificationToast(false);
        }
        public void OnDisappearing()
        {
            MBKeyboardListener.BeforeHide -= OnKeyboardWillHide;
            MBKeyboardListener.BeforeShow -= OnKeyboardWillShow;

            // Hiding the keyboard here happens after the handlers are detached, so this page does
            // not react to that hide event.
            this.HideKeyboard();
            container.OnDisappearing();
        }
        /// <summary>
        /// Positions every layer from the page's relative frame. It returns early before
        /// AddContainer and while the message box, toast or action sheet animations run. Message
        /// box layers always fill the full rect. The container is measured against the full size,
        /// while the overlays, backgrounds, contextual button and toast use the rect minus the
        /// keyboard height. For example, with an 800-high page and a 300-high keyboard, the
        /// overlays get 500.
        /// </summary>
        public void PositionViews()
        {
            if (container == null)
            {
                return;
            }

            if (messageBoxAnimation != null && messageBoxAnimation.IsAnimating)
            {
                return;
            }
            if (notificationToastAnimation != null && notificationToastAnimation.IsAnimating)
            {
                return;
            }
            if (actionSheetAnimation != null && actionSheetAnimation.IsAnimating)
            {
                return;
            }
            if (actionSheet != null && actionSheet.IsAnimating)
            {
                return;
            }

            MBRectangleF rect = GetRelativeFrame();
            if (messageBoxBackground != null)
            {
                messageBoxBackground.SetFrame(rect, false);
            }
            if (messageBox != null)
            {
                messageBox.SetFrame(rect, false);
            }

            // While the keyboard animates, the keyboard handlers' resize animations own the
            // overlay frames, so only the message box layers are placed.
            if (isKeyboardAnimating)
            {
                return;
            }

            MBSizeF size = rect.Size;
            MBSizeF containerSize = container.Measure(size);

            container.SetFrame(new MBRectangleF(0, 0, containerSize.Width, containerSize.Height), false);

            if (isKeyboardShown)
            {
                // Only the height is reduced, so layers that use rect end above the keyboard.
                rect.Height -= rectKeyboard.Height;
            }

            for (int i = 0, length = overlays.Count; i < length; i++)
            {
                overlays[i].SetFrame(rect, false);
            }
            if (actionSheet != null)
            {
                MBSizeF actionSheetSize = actionSheet.Measure(size);
                // The sheet is placed with its top at the bottom of the page, outside the visible
                // area. OnAnimateActionSheetIn moves it up by its own height.
                actionSheet.SetFrame(new MBRectangleF(0, size.Height, size.Width, actionSheetSize.Height), false);
            }
            if (actionSheetOverlay != null)
            {
                actionSheetOverlay.SetFrame(rect, false);
            }
            if (overlayBackground != null)
            {
                overlayBackground.SetFrame(rect, false);
            }
            if (contextualButton != null)
            {
                MBSizeF buttonSize = contextualButton.Measure(size);
                // Example with a 600-high rect, a 56-high button and MarginContextualButton of 25:
                // with a null offset the top is 600 - 56 - 25 = 519; with an offset of 80 the top
                // is 600 - 80 = 520.
                contextualButton.SetFrame(new MBRectangleF(rect.Width - buttonSize.Width - MarginContextualButton, contextualButtonOffset == null ? rect.Height - buttonSize.Height - MarginContextualButton : rect.Height - contextualButtonOffset.Value, buttonSize.Width, buttonSize.Height), false);
            }
            if (notificationToast != null)
            {
                float bottomInset = 0;
                // The bottom inset is the tab bar height when HomeScreenController is the current
                // controller and DeviceInfo.IsIOS is true. Otherwise it is 15 when IsIPhoneX is
                // true, and 0 in all other cases.
                if (DorladexApplication.Current.Controller is HomeScreenController && DeviceInfo.IsIOS)
                {
                    bottomInset = MBHomeScreenContentTabs.TabsHeight;
                }
                else if (DeviceInfo.IsIPhoneX)
                {
                    bottomInset = 15;
                }

                MBSizeF notificationToastSize = notificationToast.Measure(new MBSizeF(rect.Width - NotificationToastPadding, rect.Height));
                // The toast's bottom edge sits bottomInset above the rect bottom. For example,
                // with a rect 700 high, an inset of 0 and a measured height of 80, its top is 620.
                notificationToast.SetFrame(new MBRectangleF(NotificationToastPadding, rect.Height - bottomInset - notificationToastSize.Height, notificationToastSize.Width, notificationToastSize.Height), false);
                notificationToast.PositionViews();
            }
        }

        /// <summary>
        /// Any touch-up on the page dismisses the keyboard. Returning true consumes every touch
        /// that reaches the page itself.
        /// </summary>
        protected override bool OnTouchEvent(MBTouchEvent e)
        {
            if (e.Action == MBTouchEventAction.Up)
            {
                this.HideKeyboard();
            }
            return true;
        }

        protected override MBSizeF OnMeasure(MBSizeF size)
        {
            // The page takes exactly the size it is offered.
            return size;
        }
        protected override void OnLayout(bool changed)
        {
            // Children are positioned before base layout runs.
            PositionViews();
            base.OnLayout(changed);
        }
        protected override void OnDisposed()
        {
            // Disposes the animation objects and the lazily created views owned by the page, then
            // detaches the keyboard handlers.
            if (menuAnimation != null)
            {
                menuAnimation.Dispose();
                menuAnimation = null;
            }

            if (actionSheetOverlay != null)
            {
                actionSheetOverlay.RemoveFromSuperviewAndDispose();
                actionSheetOverlay = null;
            }
            if (actionSheetAnimation != null)
            {
                actionSheetAnimation.Dispose();
                actionSheetAnimation = null;
            }
            if (messageBox != null)
            {
                messageBox.RemoveFromSuperviewAndDispose();
                messageBox = null;
            }
            if (notificationToastAnimation != null)
            {
                notificationToastAnimation.Dispose();
                notificationToastAnimation = null;
            }
            if (notificationToast != null)
            {
                notificationToast.RemoveFromSuperviewAndDispose();
                notificationToast = null;
            }

            contextualButton = null;
            MBKeyboardListener.BeforeHide -= OnKeyboardWillHide;
            MBKeyboardListener.BeforeShow -= OnKeyboardWillShow;
            base.OnDisposed();
        }
        /// <summary>
        /// Builds the slide-in animation. The dimming overlay and sheet are brought to the front in
        /// that order, and the sheet is reset to sit just below the page. Over 200 ms the overlay
        /// fades in, the container and every overlay zoom to 0.91, and the sheet moves up by its
        /// height. For example, a 300-high sheet moves by (0, -300), leaving TranslationY at -300.
        /// </summary>
        private IMBExecutable OnAnimateActionSheetIn()
        {
            MBRectangleF rect = GetRelativeFrame();
            MBSizeF size = rect.Size;
            MBSizeF actionSheetSize = actionSheet.Measure(size);

            actionSheetOverlay.SetVisibility(true);
            BringSubviewToFront(actionSheetOverlay);
            BringSubviewToFront(actionSheet);
            actionSheet.SetVisibility(true);
            actionSheet.SetFrame(new MBRectangleF(0, size.Height, size.Width, actionSheetSize.Height), false);

            MBAnimationSet set = new MBAnimationSet();

            TimeSpan duration = TimeSpan.FromMilliseconds(200);
            set.Add(MBAnimation.FadeInView(actionSheetOverlay, 0.5f, duration));
            set.Add(MBAnimation.Zoom(container, 0.91f, duration));
            foreach (MBPageOverlay overlay in overlays)
            {
                set.Add(MBAnimation.Zoom(overlay, 0.91f, duration));
            }

            TimeSpan durationActionSheet = TimeSpan.FromMilliseconds(200);
            MBAnimation animActionSheet = MBAnimation.MoveView(actionSheet, new MBPointF(0, -actionSheet.Height), durationActionSheet);
            animActionSheet.Interpolator = new MBDecelerateInterpolator(1.25f);
            set.Add(animActionSheet);

            return set;
        }
        /// <summary>
        /// Reverses the slide-in. The sheet moves by minus its current TranslationY, so it returns
        /// to 0 from wherever it stopped: from -300 it moves by (0, 300). The container and
        /// overlays zoom back to 1.
        /// </summary>
        private IMBExecutable OnAnimateActionSheetOut()
        {
            MBAnimationSet set = new MBAnimationSet();

            TimeSpan duration = TimeSpan.FromMilliseconds(200);
            set.Add(MBAnimation.FadeOutView(actionSheetOverlay, duration));
            set.Add(MBAnimation.Zoom(container, 1, duration));
            foreach (MBPageOverlay overlay in overlays)
            {
                set.Add(MBAnimation.Zoom(overlay, 1, duration));
            }
            TimeSpan durationActionSheet = TimeSpan.FromMilliseconds(200);
            MBAnimation animActionSheet = MBAnimation.MoveView(actionSheet, new MBPointF(0, -actionSheet.TranslationY), durationActionSheet);
            animActionSheet.Interpolator = new MBDecelerateInterpolator(1.25f);
            set.Add(animActionSheet);

            return set;
        }
        private void OnAnimateActionSheetInCompleted(Action callback)
        {
            InvokeCallback(callback);
        }
        private void OnAnimateActionSheetOutCompleted(Action callback)
        {
            // The shown flag is cleared only after the slide-out finishes, so a ShowActionSheet
            // call during the slide-out takes the item-swap branch.
            actionSheetOverlay.SetVisibility(false);
            actionSheet.IsActionSheetShown = false;
            actionSheet.SetVisibility(false);
            InvokeCallback(callback);
        }
        /// <summary>
        /// The box and its background start fully transparent, with the box at zoom 0.6, and both
        /// are brought to the front. The background fades in over 50 ms while the box fades and
        /// zooms to 1 over 200 ms with deceleration.
        /// </summary>
        private IMBExecutable OnAnimateMessageBoxIn()
        {
            messageBoxBackground.Opacity = 0;
            messageBoxBackground.SetVisibility(true);

            messageBox.Opacity = 0;
            messageBox.SetVisibility(true);
            messageBox.Zoom = 0.6f;
            BringSubviewToFront(messageBoxBackground);
            BringSubviewToFront(messageBox);

            MBAnimationSet set = new MBAnimationSet();

            TimeSpan duration = TimeSpan.FromMilliseconds(200);
            TimeSpan durationBackground = TimeSpan.FromMilliseconds(50);
            set.Add(MBAnimation.FadeInView(messageBoxBackground, durationBackground));
            set.Add(MBAnimation.FadeInView(messageBox, duration));

            MBAnimation animZoom = MBAnimation.Zoom(messageBox, 1, duration);
            animZoom.Interpolator = new MBDecelerateInterpolator(1.25f);
            set.Add(animZoom);

            return set;
        }
        /// <summary>
        /// Everything fades over 200 ms while the box shrinks back to 0.6.
        /// </summary>
        private IMBExecutable OnAnimateMessageBoxOut()
        {
            MBAnimationSet set = new MBAnimationSet();

            TimeSpan duration = TimeSpan.FromMilliseconds(200);
            TimeSpan durationBackground = TimeSpan.FromMilliseconds(200);
            set.Add(MBAnimation.FadeOutView(messageBoxBackground, durationBackground));
            set.Add(MBAnimation.FadeOutView(messageBox, duration));
            set.Add(MBAnimation.Zoom(messageBox, 0.6f, duration));

            return set;
        }
        private void OnAnimateMessageBoxInCompleted()
        {
        }
        /// <summary>
        /// A canceled entry animation still reports the box as hidden through HiddenCallback. The
        /// IsDisposed guard matters because OnDisposed sets messageBox to null.
        /// </summary>
        private void OnAnimateMessageBoxInCanceled()
        {
            if (!IsDisposed)
            {
                Action hiddenCallback = messageBox.HiddenCallback;
                hiddenCallback?.Invoke();
            }
        }
        /// <summary>
        /// The caller's callback runs before HiddenCallback. HiddenCallback stays set and runs on
        /// every hide until the next ShowMessageBox replaces it.
        /// </summary>
        private void OnAnimateMessageBoxOutCompleted(Action callback)
        {
            if (!IsDisposed)
            {
                messageBox.IsMessageBoxShown = false;
                messageBox.SetVisibility(false);
                messageBoxBackground.SetVisibility(false);

                callback?.Invoke();
                Action hiddenCallback = messageBox.HiddenCallback;
                hiddenCallback?.Invoke();
            }
        }
        /// <summary>
        /// A canceled exit animation reports the box as hidden but does not change its visibility
        /// or flags.
        /// </summary>
        private void OnAnimateMessageBoxOutCanceled()
        {
            if (!IsDisposed)
            {
                Action hiddenCallback = messageBox.HiddenCallback;
                hiddenCallback?.Invoke();
            }
        }
        /// <summary>
        /// Lays out first, then places the content one toast width to the right. After a 100 ms
        /// delay, the content moves left by that width over 350 ms. For example, a 300-wide toast
        /// goes from TranslationX 300 to 0. User interaction stays enabled during the slide.
        /// </summary>
        private IMBExecutable AnimateNotificationToastIn()
        {
            PositionViews();
            notificationToast.SetVisibility(true);

            MBView content = notificationToast.Content;
            content.Opacity = 1;
            content.TranslationX = notificationToast.Width;
            content.TranslationY = notificationToast.Height;

            var translation = new MBPointF(-content.TranslationX, 0);
            MBAnimation anim = MBAnimation.MoveView(content, translation, TimeSpan.FromMilliseconds(350));
            anim.Delay = TimeSpan.FromMilliseconds(100);
            anim.Interpolator = new MBDecelerateInterpolator(1.75f);
            anim.IsUserInteractionDisabled = false;
            return anim;
        }
        private IMBExecutable AnimateNotificationToastOut()
        {
            MBView content = notificationToast.Content;

            var translation = new MBPointF(notificationToast.Width, 0);
            // The duration in milliseconds equals the toast width in physical pixels: a
            // 900-pixel-wide toast slides out and fades over 900 ms.
            TimeSpan translationDuration = TimeSpan.FromMilliseconds(Math.Abs(MBMetrics.GetPhysicalPixels(notificationToast.Width)));

            MBAnimationSet set = new MBAnimationSet();

            MBAnimation anim1 = MBAnimation.MoveView(content, translation, translationDuration);
            anim1.Interpolator = new MBDecelerateInterpolator();
            anim1.IsUserInteractionDisabled = false;

            MBAnimation anim2 = MBAnimation.FadeOutView(content, translationDuration);
            anim2.IsUserInteractionDisabled = false;

            set.Add(anim1);
            set.Add(anim2);

            return set;
        }
        private void OnAnimateNotificationToastInCompleted()
        {
            // Each completed show schedules its own delayed hide, which the Token check guards.
            HideNotificationToast(true, notificationToast.Duration);
        }
        private void OnAnimateNotificationToastOutCompleted()
        {
            // The guard matters because OnDisposed sets notificationToast to null.
            if (!IsDisposed)
            {
                notificationToast.IsNotificationToastShown = false;
                notificationToast.SetVisibility(false);
            }
        }
        private void InvokeCallback(Action callback)
        {
            callback?.Invoke();
        }
        /// <summary>
        /// The container is notified of every show event. The page's own work runs only on the
        /// first event while the keyboard is not marked shown. With an animated keyboard and
        /// resizing enabled, only the last overlay shrinks by the keyboard height over the
        /// keyboard's duration: an 800-high overlay with a 320-high keyboard becomes 480. With no
        /// overlays, nothing animates and the smaller rect takes effect on the next PositionViews.
        /// </summary>
        private void OnKeyboardWillShow(object sender, MBKeyboardListenerEventArgs e)
        {
            if (IsDisposed)
            {
                return;
            }

            container.OnKeyboardWillShow(e);

            if (!isKeyboardShown)
            {
                isKeyboardShown = true;
                if (!isResizeForKeyboardDisabled)
                {
                    rectKeyboard = e.Bounds;
                }

                if (e.IsAnimationRequired)
                {
                    if (isResizeForKeyboardDisabled)
                    {
                        // With resizing disabled, the flag only holds PositionViews and delays
                        // show animations for as long as the keyboard animates.
                        isKeyboardAnimating = true;
                        PostDelayed(() =>
                        {
                            isKeyboardAnimating = false;
                        }, (int)e.Duration.TotalMilliseconds);
                    }
                    else
                    {
                        if (overlays.Count > 0)
                        {
                            MBPageOverlay lastOverlay = overlays[overlays.Count - 1];
                            isKeyboardAnimating = true;

                            MBRectangleF rect = lastOverlay.GetRelativeFrame();
                            MBSizeF size = rect.Size;
                            size.Height -= rectKeyboard.Height;

                            MBAnimation.ResizeView(lastOverlay, size, MBResizeAnimationOptions.Redraw, e.Duration).Execute(() => { isKeyboardAnimating = false; }, null);
                        }
                    }
                }
                else
                {
                    // Without an animation, a layout pass applies the keyboard height through
                    // PositionViews.
                    this.SetNeedsLayout();
                }
            }
        }
        /// <summary>
        /// Reverses the show handler. The container is always notified, but the page only acts
        /// while the keyboard is marked shown. Animated hides grow the top overlay, its background
        /// and any shown action sheet with its dimming overlay by the keyboard height.
        /// isKeyboardShown stays true until that animation or the timer finishes, so PositionViews
        /// keeps subtracting the old height until then.
        /// </summary>
        private void OnKeyboardWillHide(object sender, MBKeyboardListenerEventArgs e)
        {
            if (IsDisposed)
            {
                return;
            }

            container.OnKeyboardWillHide(e);

            if (isKeyboardShown)
            {
                if (e.IsAnimationRequired)
                {
                    if (isResizeForKeyboardDisabled)
                    {
                        isKeyboardAnimating = true;
                        rectKeyboard = MBRectangleF.Empty;
                        PostDelayed(() =>
                        {
                            isKeyboardAnimating = false;
                            isKeyboardShown = false;
                        }, (int)e.Duration.TotalMilliseconds);
                    }
                    else
                    {
                        List<MBView> views = new List<MBView>();
                        if (overlays.Count > 0)
                        {
                            views.Add(overlays[overlays.Count - 1]);
                            if (overlayBackground != null)
                            {
                                views.Add(overlayBackground);
                            }
                        }
                        if (actionSheet != null && actionSheet.IsActionSheetShown)
                        {
                            views.Add(actionSheet);
                            views.Add(actionSheetOverlay);
                        }
                        if (views.Count > 0)
                        {
                            // Every view gets the size of the first view plus the keyboard height:
                            // 480 + 320 = 800 in the earlier example. rectKeyboard is cleared
                            // before the animation starts.
                            MBRectangleF rect = views[0].GetRelativeFrame();
                            MBSizeF size = rect.Size;
                            size.Height += rectKeyboard.Height;
                            rectKeyboard = MBRectangleF.Empty;
                            isKeyboardAnimating = true;

                            MBAnimationSet set = new MBAnimationSet();
                            foreach (MBView view in views)
                            {
                                set.Add(MBAnimation.ResizeView(view, size, MBResizeAnimationOptions.Redraw, e.Duration));
                            }
                            set.Execute(() =>
                            {
                                isKeyboardAnimating = false;
                                isKeyboardShown = false;
                            }, null);
                        }
                        else
                        {
                            // With nothing to animate, the state is cleared at once and a layout
                            // pass restores the full-height frames.
                            rectKeyboard = MBRectangleF.Empty;
                            isKeyboardShown = false;
                            this.SetNeedsLayout();
                        }
                    }
                }
                else
                {
                    rectKeyboard = MBRectangleF.Empty;
                    isKeyboardShown = false;
                    this.SetNeedsLayout();
                }
            }
        }
        private void InitializeTheme()
        {
            this.SetBackground(Colors.Transparent);
            overlays = new List<MBPageOverlay>();
            // The action sheet animation pair exists from construction, while the message box and
            // toast pairs are created on first use.
            actionSheetAnimation = new MBAnimationInOut(OnAnimateActionSheetIn, OnAnimateActionSheetOut);
        }
        /// <summary>
        /// Numeric layer order: container 970, contextual button 995, toast 998, overlay background
        /// 999, overlays 1000, action sheet overlay 1004, action sheet 1005, message box background
        /// 1010, message box 1020. Each background value sits directly below the view it dims.
        /// </summary>
        private enum ZPositions : int
        {
            Container = 970,
            Overlay = 1000,
            OverlayBackground = 999,
            NotificationToast = 998,
            ContextualButton = 995,
            ActionSheet = 1005,
            ActionSheetOverlay = 1004,
            MessageBox = 1020,
            MessageBoxOverlayBackground = 1010
        }
    }
}

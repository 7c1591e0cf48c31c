using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Dorladex.ViewModels;
using Android.App;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Dorladex;
using Dorladex.Controls;
using Dorladex.Controllers;
using Dorladex.Controllers.Pin;
using Dorladex.Data;
using Dorladex.Models;
using Dorladex.Scheduling;

namespace Dorladex.Controllers
{
    abstract class DorladexControllerBase
        : Android.App.Activity
        , INotifyPropertyChanged
    {
        // Static members

        public const DorladexControllerAnimation DefaultInAnimation = DorladexControllerAnimation.Forward;
        public const DorladexControllerAnimation DefaultOutAnimation = DorladexControllerAnimation.Backward;


        // Fields

        private readonly ViewModel viewModel;
        private readonly bool viewModelDisposeDisabled;
        private readonly Dictionary<string, string> parameters;
        private readonly List<Control> controls;
        private readonly List<DorladexView> views;

        private List<MBAnimation> animations;
        private string title;
        private Binding titleBinding;
        private int titleStep;
        private Binding titleStepBinding;
        private int titleSteps;
        private Binding titleStepsBinding;
        private string subtitle;
        private Binding subtitleBinding;
        private MBImage backgroundImage;
        private Binding backgroundImageBinding;
        private MBColor backgroundImageOverlayColor;
        private MBColor backgroundColor;
        private Binding backgroundColorBinding;
        private bool isBusy;
        private Binding isBusyBinding;
        private bool isBusyIndicatorEnabled;
        private Binding isBusyIndicatorEnabledBinding;
        private bool isLogoEnabled;
        private bool isLogoPlusEnabled;
        private Binding isLogoPlusEnabledBinding;
        private bool isNavigationBarHidden;
        private bool isNavigationBarTransparent;
        private bool isStatusBarTransparent;
        private bool isStatusBarHidden;
        private MBColor statusBarColor;
        private bool isBackEnabled;
        private bool canShowDeepLinkOrNotificationPopup;
        private BindingBase isBackEnabledBinding;
        private TimeSpan passiveMessageDelay;
        private DorladexControllerAnimation animationOut;
        private DorladexControllerAnimation animationIn;
        private Page page;
        private NavigationBar navigationBar;
        private NavigationBarButton[] navigationBarButtonsLeft;
        private NavigationBarButton[] navigationBarButtonsRight;
        private ContextualButton contextualButton;
        private ActionSheet actionSheet;
        private bool isDisposed;
        private bool isContentDisposed;
        private bool isWillAppearInvoked;
        private bool isDidAppearInvoked;
        private List<DorladexPopup> popups;
        private bool isPasswordMasked;
        private bool isResizeForKeyboardDisabled;
        private Binding isResizeForKeyboardDisabledBinding;


        // Protected/Abstract

        protected abstract void DisableUserInteraction();
        protected abstract void EnableUserInteraction();

        protected abstract void SetNetworkIndicatorVisible(bool visible);
        protected abstract void MoveToBackground();



        // Constructors


        protected DorladexControllerBase(ViewModel model)
        {
            viewModel = model;
            if (viewModel != null && viewModel.IsInitialized)
            {
                viewModelDisposeDisabled = true;
            }
            parameters = new Dictionary<string, string>();
            animations = new List<MBAnimation>();
            animationIn = DefaultInAnimation;
            animationOut = DefaultOutAnimation;
            passiveMessageDelay = TimeSpan.FromMilliseconds(500);
            isBackEnabled = true;
            isBusyIndicatorEnabled = true;
            isPasswordMasked = true;
            titleStep = -1;
            titleSteps = -1;
            navigationBarButtonsLeft = new NavigationBarButton[] { };
            navigationBarButtonsRight = new NavigationBarButton[] { };
            controls = new List<Control>();
            popups = new List<DorladexPopup>();
            views = new List<DorladexView>();
        }

        protected DorladexControllerBase()
            : this(null)
        {
        }



        // Public

        public event PropertyChangedEventHandler PropertyChanged;

        public bool CanShowNotification
        {
            get
            {
                if (this is IInputController)
                {
                    return false;
                }
                if (HasPopup)
                {
                    return false;
                }
                return page != null && page.CanShowNotification;
            }
        }

        public bool CanShowDeepLinkOrNotificationPopup
        {
            get
            {
                return canShowDeepLinkOrNotificationPopup;
            }
            set
            {
                canShowDeepLinkOrNotificationPopup = value;
            }
        }

        public bool IsAnimationRunning
        {
            get
            {
                return animations.Count > 0;
            }
        }

        public bool IsDisposed
        {
            get
            {
                return isDisposed;
            }
        }

        public bool IsKeyboardVisible
        {
            get
            {
                return MBKeyboardListener.IsKeyboardVisible;
            }
        }

        public bool IsPageInitialized
        {
            get
            {
                return page != null;
            }
        }

        public bool HasPopup
        {
            get
            {
                return popups.Count > 0;
            }
        }

        public DorladexPopup Popup
        {
            get
            {
                if (popups.Count > 0)
                {
                    return popups[popups.Count - 1];
                }
                return null;
            }
        }

        public IDictionary<string, string> Parameters
        {
            get
            {
                return parameters;
            }
        }

        public TimeSpan PassiveMessageDelay
        {
            get
            {
                return passiveMessageDelay;
            }
            set
            {
                if (passiveMessageDelay != value)
                {
                    passiveMessageDelay = value;
                    if (page != null)
                    {
                        page.PassiveMessageDelay = value;
                    }
                    OnPropertyChanged("PassiveMessageDelay");
                }
            }
        }

        public DorladexControllerAnimation InAnimation
        {
            get
            {
                return animationIn;
            }
            set
            {
                if (value != animationIn)
                {
                    animationIn = value;
                    OnPropertyChanged("InAnimation");
                }
            }
        }

        public DorladexControllerAnimation OutAnimation
        {
            get
            {
                return animationOut;
            }
            set
            {
                if (value != animationOut)
                {
                    animationOut = value;
                    OnPropertyChanged("OutAnimation");
                }
            }
        }

        public List<MBAnimation> Animations
        {
            get
            {
                return animations;
            }
        }

        public Page Page
        {
            get
            {
                return page;
            }
        }

        public NavigationBar NavigationBar
        {
            get
            {
                return navigationBar;
            }
        }

        public ActionSheet ActionSheet
        {
            get
            {
                return actionSheet;
            }
        }

        public MBImage BackgroundImage
        {
            get
            {
                return backgroundImage;
            }
            set
            {
                if (!MBImage.Equals(backgroundImage, value))
                {
                    if (backgroundImage != null)
                    {
                        backgroundImage.Dispose();
                    }
                    backgroundImage = value;
                    if (page != null)
                    {
                        page.BackgroundImage = value;
                    }
                    OnPropertyChanged("BackgroundImage");
                }
            }
        }

        public Binding BackgroundImageBinding
        {
            get
            {
                return backgroundImageBinding;
            }
            set
            {
                if (value != backgroundImageBinding)
                {
                    if (backgroundImageBinding != null)
                    {
                        backgroundImageBinding.Dispose();
                    }
                    backgroundImageBinding = value;
                    if (backgroundImageBinding != null)
                    {
                        backgroundImageBinding.Target = this;
                        backgroundImageBinding.TargetPath = "BackgroundImage";
                        backgroundImageBinding.UpdateTarget();
                    }
                }
            }
        }

        public MBColor BackgroundImageOverlayColor
        {
            get
            {
                return backgroundImageOverlayColor;
            }
            set
            {
                if (!MBColor.Equals(backgroundImageOverlayColor, value))
                {
                    backgroundImageOverlayColor = value;
                    if (page != null)
                    {
                        page.BackgroundImageOverlayColor = value;
                    }
                    OnPropertyChanged("BackgroundImageOverlayColor");
                }
            }
        }

        public MBColor BackgroundColor
        {
            get
            {
                return backgroundColor;
            }
            set
            {
                if (backgroundColor != value)
                {
                    backgroundColor = value;
                    if (page != null)
                    {
                        page.BackgroundColor = value;
                    }
                    OnPropertyChanged("BackgroundColor");
                }
            }
        }

        public Binding BackgroundColorBinding
        {
            get
            {
                return backgroundColorBinding;
            }
            set
            {
                if (backgroundColorBinding != value)
                {
                    if (backgroundColorBinding != null)
                    {
                        backgroundColorBinding.Dispose();
                    }
                    backgroundColorBinding = value;
                    if (backgroundColorBinding != null)
                    {
                        backgroundColorBinding.Target = this;
                        backgroundColorBinding.TargetPath = "BackgroundColor";
                        backgroundColorBinding.UpdateTarget();
                    }
                    OnPropertyChanged("BackgroundColorBinding");
                }
            }
        }

        public bool IsNavigationBarHidden
        {
            get
            {
                return isNavigationBarHidden;
            }
            set
            {
                if (isNavigationBarHidden != value)
                {
                    isNavigationBarHidden = value;
                    if (navigationBar != null)
                    {
                        navigationBar.IsHidden = value;
                    }
                    OnPropertyChanged("IsNavigationBarHidden");
                }
            }
        }

        public bool IsNavigationBarTransparent
        {
            get
            {
                return isNavigationBarTransparent;
            }
            set
            {
                if (isNavigationBarTransparent != value)
                {
                    isNavigationBarTransparent = value;
                    if (navigationBar != null)
                    {
                        navigationBar.IsTransparent = value;
                    }
                    OnPropertyChanged("IsNavigationBarTransparent");
                }
            }
        }

        public bool IsStatusBarTransparent
        {
            get
            {
                return isStatusBarTransparent;
            }
            set
            {
                if (isStatusBarTransparent != value)
                {
                    isStatusBarTransparent = value;
                    if (page != null)
                    {
                        page.IsStatusBarTransparent = value;
                    }
                    OnPropertyChanged("IsStatusBarTransparent");
                }
            }
        }

        public bool IsStatusBarHidden
        {
            get
            {
                return isStatusBarHidden;
            }
            set
            {
                if (isStatusBarHidden != value)
                {
                    isStatusBarHidden = value;
                    if (page != null)
                    {
                        page.IsStatusBarHidden = value;
                    }
                    OnPropertyChanged("IsStatusBarHidden");
                }
            }
        }

        public MBColor StatusBarColor
        {
            get
            {
                return statusBarColor;
            }
            set
            {
                if (statusBarColor != value)
                {
                    statusBarColor = value;
                    if (page != null)
                    {
                        page.StatusBarColor = value;
                    }
                    OnPropertyChanged("StatusBarColor");
                }
            }
        }

        public bool IsBusy
        {
            get
            {
                return isBusy;
            }
            set
            {
                if (isBusy != value)
                {
                    isBusy = value;
                    if (isBusyIndicatorEnabled)
                    {
                        SetNetworkIndicatorVisible(value);
                        if (navigationBar != null)
                        {
                            navigationBar.IsBusy = value;
                        }
                    }
                    OnPropertyChanged("IsBusy");
                }
            }
        }

        public Binding IsBusyBinding
        {
            get
            {
                return isBusyBinding;
            }
            set
            {
                if (isBusyBinding != value)
                {
                    if (isBusyBinding != null)
                    {
                        isBusyBinding.Dispose();
                    }
                    isBusyBinding = value;
                    if (isBusyBinding != null)
                    {
                        isBusyBinding.Target = this;
                        isBusyBinding.TargetPath = "IsBusy";
                        isBusyBinding.UpdateTarget();
                    }
                    OnPropertyChanged("IsBusyBinding");
                }
            }
        }

        public bool IsBusyIndicatorEnabled
        {
            get
            {
                return isBusyIndicatorEnabled;
            }
            set
            {
                if (isBusyIndicatorEnabled != value)
                {
                    if (!value)
                    {
                        IsBusy = false;
                    }
                    isBusyIndicatorEnabled = value;
                    OnPropertyChanged("IsBusyIndicatorEnabled");
                }
            }
        }

        public Binding IsBusyIndicatorEnabledBinding
        {
            get
            {
                return isBusyIndicatorEnabledBinding;
            }
            set
            {
                if (isBusyIndicatorEnabledBinding != value)
                {
                    if (isBusyIndicatorEnabledBinding != null)
                    {
                        isBusyIndicatorEnabledBinding.Dispose();
                    }
                    isBusyIndicatorEnabledBinding = value;
                    if (isBusyIndicatorEnabledBinding != null)
                    {
                        isBusyIndicatorEnabledBinding.Target = this;
                        isBusyIndicatorEnabledBinding.TargetPath = "IsBusyIndicatorEnabled";
                        isBusyIndicatorEnabledBinding.UpdateTarget();
                    }
                    OnPropertyChanged("IsBusyIndicatorEnabledBinding");
                }
            }
        }

        public bool IsLogoEnabled
        {
            get
            {
                return isLogoEnabled;
            }
            set
            {
                if (value != isLogoEnabled)
                {
                    isLogoEnabled = value;
                    if (navigationBar != null)
                    {
                        navigationBar.IsLogoEnabled = value;
                    }
                    OnPropertyChanged("IsLogoEnabled");
                }
            }
        }

        public bool IsLogoPlusEnabled
        {
            get
            {
                return isLogoPlusEnabled;
            }
            set
            {
                if (isLogoPlusEnabled != value)
                {
                    isLogoPlusEnabled = value;
                    if (navigationBar != null)
                    {
                        navigationBar.IsLogoPlus = value;
                    }
                    OnPropertyChanged("IsLogoPlusEnabled");
                }
            }
        }

        public Binding IsLogoPlusEnabledBinding
        {
            get
            {
                return isLogoPlusEnabledBinding;
            }
            set
            {
                if (isLogoPlusEnabledBinding != value)
                {
                    if (isLogoPlusEnabledBinding != null)
                    {
                        isLogoPlusEnabledBinding.Dispose();
                    }
                    isLogoPlusEnabledBinding = value;
                    if (isLogoPlusEnabledBinding != null)
                    {
                        isLogoPlusEnabledBinding.Target = this;
                        isLogoPlusEnabledBinding.TargetPath = "IsLogoPlusEnabled";
                        isLogoPlusEnabledBinding.UpdateTarget();
                    }
                    OnPropertyChanged("IsLogoPlusEnabledBinding");
                }
            }
        }

        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                if (title != value)
                {
                    title = value;
                    if (navigationBar != null)
                    {
                        navigationBar.Title = value;
                    }
                    OnPropertyChanged("Title");
                }
            }
        }

        public Binding TitleBinding
        {
            get
            {
                return titleBinding;
            }
            set
            {
                if (titleBinding != value)
                {
                    if (titleBinding != null)
                    {
                        titleBinding.Dispose();
                    }
                    titleBinding = value;
                    if (titleBinding != null)
                    {
                        titleBinding.Target = this;
                        titleBinding.TargetPath = "Title";
                        titleBinding.UpdateTarget();
                    }
                    OnPropertyChanged("TitleBinding");
                }
            }
        }

        public string Subtitle
        {
            get
            {
                return subtitle;
            }
            set
            {
                if (subtitle != value)
                {
                    subtitle = value;
                    if (navigationBar != null)
                    {
                        navigationBar.Subtitle = value;
                    }
                    OnPropertyChanged("Subtitle");
                }
            }
        }

        public Binding SubtitleBinding
        {
            get
            {
                return subtitleBinding;
            }
            set
            {
                if (subtitleBinding != value)
                {
                    if (subtitleBinding != null)
                    {
                        subtitleBinding.Dispose();
                    }
                    subtitleBinding = value;
                    if (subtitleBinding != null)
                    {
                        subtitleBinding.Target = this;
                        subtitleBinding.TargetPath = "Subtitle";
                        subtitleBinding.UpdateTarget();
                    }
                    OnPropertyChanged("SubtitleBinding");
                }
            }
        }

        public int TitleStep
        {
            get
            {
                return titleStep;
            }
            set
            {
                if (titleStep != value)
                {
                    titleStep = value;
                    if (navigationBar != null)
                    {
                        navigationBar.TitleStep = value;
                    }
                    OnPropertyChanged("TitleStep");
                }
            }
        }

        public Binding TitleStepBinding
        {
            get
            {
                return titleStepBinding;
            }
            set
            {
                if (titleStepBinding != value)
                {
                    if (titleStepBinding != null)
                    {
                        titleStepBinding.Dispose();
                    }
                    titleStepBinding = value;
                    if (titleStepBinding != null)
                    {
                        titleStepBinding.Target = this;
                        titleStepBinding.TargetPath = "TitleStep";
                        titleStepBinding.UpdateTarget();
                    }
                    OnPropertyChanged("TitleStepBinding");
                }
            }
        }

        public int TitleSteps
        {
            get
            {
                return titleSteps;
            }
            set
            {
                if (titleSteps != value)
                {
                    titleSteps = value;
                    if (navigationBar != null)
                    {
                        navigationBar.TitleSteps = value;
                    }
                    OnPropertyChanged("TitleSteps");
                }
            }
        }

        public Binding TitleStepsBinding
        {
            get
            {
                return titleStepsBinding;
            }
            set
            {
                if (titleStepsBinding != value)
                {
                    if (titleStepsBinding != null)
                    {
                        titleStepsBinding.Dispose();
                    }
                    titleStepsBinding = value;
                    if (titleStepsBinding != null)
                    {
                        titleStepsBinding.Target = this;
                        titleStepsBinding.TargetPath = "TitleSteps";
                        titleStepsBinding.UpdateTarget();
                    }
                    OnPropertyChanged("TitleStepsBinding");
                }
            }
        }

        public bool IsBackEnabled
        {
            get
            {
                return isBackEnabled;
            }
            set
            {
                if (isBackEnabled != value)
                {
                    isBackEnabled = value;
                    if (navigationBar != null)
                    {
                        navigationBar.IsBackEnabled = isBackEnabled;
                    }
                    OnPropertyChanged("IsBackEnabled");
                }
            }
        }

        public BindingBase IsBackEnabledBinding
        {
            get
            {
                return isBackEnabledBinding;
            }
            set
            {
                if (isBackEnabledBinding != value)
                {
                    if (isBackEnabledBinding != null)
                    {
                        isBackEnabledBinding.Dispose();
                    }
                    isBackEnabledBinding = value;
                    if (isBackEnabledBinding != null)
                    {
                        isBackEnabledBinding.Target = this;
                        isBackEnabledBinding.TargetPath = "IsBackEnabled";
                        isBackEnabledBinding.UpdateTarget();
                    }
                    OnPropertyChanged("IsBackEnabledBinding");
                }
            }
        }

        public bool IsPasswordMasked
        {
            get
            {
                return isPasswordMasked;
            }
            set
            {
                if (isPasswordMasked != value)
                {
                    isPasswordMasked = value;
                    OnPropertyChanged("IsPasswordMasked");
                }
            }
        }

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
                    if (page != null)
                    {
                        page.IsResizeForKeyboardDisabled = value;
                    }
                    UpdateSoftInputMode();
                    OnPropertyChanged("IsResizeForKeyboardDisabled");
                }
            }
        }

        public Binding IsResizeForKeyboardDisabledBinding
        {
            get
            {
                return isResizeForKeyboardDisabledBinding;
            }
            set
            {
                if (isResizeForKeyboardDisabledBinding != value)
                {
                    if (isResizeForKeyboardDisabledBinding != null)
                    {
                        isResizeForKeyboardDisabledBinding.Dispose();
                    }
                    isResizeForKeyboardDisabledBinding = value;
                    if (isResizeForKeyboardDisabledBinding != null)
                    {
                        isResizeForKeyboardDisabledBinding.Target = this;
                        isResizeForKeyboardDisabledBinding.TargetPath = "IsResizeForKeyboardDisabled";
                        isResizeForKeyboardDisabledBinding.UpdateTarget();
                    }
                    OnPropertyChanged("IsResizeForKeyboardDisabledBinding");
                }
            }
        }

        protected ViewModel ViewModel
        {
            get
            {
                return viewModel;
            }
        }

        public virtual DorladexControllerAnimation GetInAnimation()
        {
            return animationIn;
        }

        public virtual DorladexControllerAnimation GetOutAnimation()
        {
            return animationOut;
        }

        public void NotifyAnimationBegan(MBAnimation anim)
        {
            animations.Add(anim);
            if (anim.IsUserInteractionDisabled)
            {
                DisableUserInteraction();
            }
        }

        public void NotifyAnimationEnded(MBAnimation anim)
        {
            if (animations.Remove(anim))
            {
                if (anim.IsUserInteractionDisabled)
                {
                    EnableUserInteraction();
                }
            }
        }

        public virtual bool HasTheme()
        {
            return false;
        }

        public TViewModel GetViewModel<TViewModel>() where TViewModel : ViewModel
        {
            return (TViewModel)viewModel;
        }

        public TViewModel GetPopupViewModel<TViewModel>() where TViewModel : ViewModel
        {
            if (popups.Count > 0)
            {
                return popups[popups.Count - 1].GetViewModel<TViewModel>();
            }
            return default(TViewModel);
        }

        public void ShowPopup(DorladexPopup popup, bool animated)
        {
            popups.Add(popup);
            OnPropertyChanged("HasPopup");
            popup.Initialize();
            if (popups.Contains(popup) && page != null)
            {
                page.AddOverlay(popup.Overlay);
                popup.Show(animated, delegate
                {
                    var tmp = popups.ToArray();
                    for (int i = 0; i < Array.IndexOf(tmp, popup); i++)
                    {
                        var remainingPopup = tmp[i];
                        if (remainingPopup != popup)
                        {
                            if (!remainingPopup.IsSticky)
                            {
                                page.RemoveOverlay(remainingPopup.Overlay);
                                popups.Remove(remainingPopup);
                                remainingPopup.Dispose();
                            }
                        }
                    }
                });
            }
        }

        public void HidePopup()
        {
            if (popups.Count > 0)
            {
                var popup = popups[popups.Count - 1];
                popups.Remove(popup);
                if (IsDisposed)
                {
                    if (page != null && popup.Overlay != null)
                    {
                        page.RemoveOverlay(popup.Overlay);
                    }
                    popup.Dispose();
                }
                else
                {
                    OnPropertyChanged("HasPopup");
                    popup.Hide(delegate
                    {
                        if (!isDisposed)
                        {
                            if (popup.Overlay != null)
                            {
                                page.RemoveOverlay(popup.Overlay);
                            }
                            popup.Dispose();
                        }
                    });
                }
            }
        }

        public void HidePopups()
        {
            foreach (var popup in popups)
            {
                if (IsDisposed)
                {
                    if (page != null && popup.Overlay != null)
                    {
                        page.RemoveOverlay(popup.Overlay);
                    }
                    popup.Dispose();
                }
                else
                {
                    popup.Hide(delegate
                    {
                        if (!isDisposed)
                        {
                            if (popup.Overlay != null)
                            {
                                page.RemoveOverlay(popup.Overlay);
                            }
                            popup.Dispose();
                        }
                    });
                }
            }
            popups.Clear();
        }

        #if __IOS__ || __ANDROID__

        public MBImage CaptureScreen(bool markSensitiveInformation = false)
        {
            if (page != null && page.View != null)
            {
                var frame = page.View.GetRelativeFrame();
                var size = frame.Size;
                return page.View.Capture(size, markSensitiveInformation);
            }
            return null;
        }

        #endif


        // Protected

        protected void InitializePage()
        {
            if (page != null)
            {
                return;
            }
            page = new Page();
            page.BackgroundColor = backgroundColor;
            page.BackgroundImage = backgroundImage;
            page.BackgroundImageOverlayColor = backgroundImageOverlayColor;
            page.IsResizeForKeyboardDisabled = isResizeForKeyboardDisabled;
            page.IsStatusBarTransparent = isStatusBarTransparent;
            page.IsStatusBarHidden = isStatusBarHidden;
            page.StatusBarColor = statusBarColor;
            page.PassiveMessageDelay = passiveMessageDelay;
            navigationBar = page.NavigationBar;
            navigationBar.IsBackEnabled = isBackEnabled;
            navigationBar.IsHidden = isNavigationBarHidden;
            navigationBar.IsLogoEnabled = isLogoEnabled;
            navigationBar.IsLogoPlus = isLogoPlusEnabled;
            navigationBar.IsTransparent = isNavigationBarTransparent;
            navigationBar.Subtitle = subtitle;
            navigationBar.Title = title;
            navigationBar.TitleStep = titleStep;
            navigationBar.TitleSteps = titleSteps;
            navigationBar.SetLeftButtons(navigationBarButtonsLeft);
            navigationBar.SetRightButtons(navigationBarButtonsRight);
            if (contextualButton != null)
            {
                page.SetContextualButton(contextualButton);
            }
            actionSheet = page.ActionSheet;
            if (popups.Count > 0)
            {
                foreach (var popup in popups)
                {
                    page.AddOverlay(popup.Overlay);
                }
                popups[popups.Count - 1].Show(true, null);
            }
        }

        protected void AddView(DorladexView view)
        {
            views.Add(view);
        }

        protected void AddControl(Control control)
        {
            controls.Add(control);
        }

        protected void AddControlView(Control control)
        {
            page.AddContent(control);
        }

        /// <summary>
        /// keyboardInputHidesControl lets the keyboard cover the content instead of resizing the
        /// page; extendBehindStatusBar draws the content behind a transparent status bar, in
        /// extendBehindWaterMark's colour when one is given.
        /// </summary>
        protected void AddScrollableRootGrid(RootGrid control, bool bounces = true, MBColor color = null, bool keyboardInputHidesControl = false, bool extendBehindStatusBar = false, MBColor extendBehindWaterMark = null, bool hideContentScrollBars = false)
        {
            var scroll = new ScrollView(color ?? Colors.Theme);
            scroll.AddControlView(control);
            scroll.IsBounceEnabled = bounces;
            scroll.Id = "scroll-main";
            if (hideContentScrollBars)
            {
                scroll.UIView.VerticalScrollBarEnabled = false;
            }
            if (keyboardInputHidesControl)
            {
                IsResizeForKeyboardDisabled = true;
            }
            if (extendBehindStatusBar)
            {
                IsStatusBarTransparent = true;
                if (extendBehindWaterMark != null)
                {
                    StatusBarColor = extendBehindWaterMark;
                }
            }
            AddControlView(scroll);
        }

        protected void AddOverlay(PageOverlay overlay)
        {
            page.AddOverlay(overlay);
        }

        protected void AddLeftBarButton(NavigationBarButton button)
        {
            var list = new List<NavigationBarButton>();
            if (navigationBarButtonsLeft != null)
            {
                list.AddRange(navigationBarButtonsLeft);
            }
            list.Add(button);
            SetLeftBarButtons(list.ToArray());
        }

        protected void SetLeftBarButtons(params NavigationBarButton[] items)
        {
            navigationBarButtonsLeft = items;
            if (navigationBar != null)
            {
                navigationBar.SetLeftButtons(items);
            }
        }

        protected void SetContextualButton(ContextualButton button)
        {
            if (DeviceInfo.IsMaterialDesign)
            {
                contextualButton = button;
                if (page != null)
                {
                    page.SetContextualButton(button);
                }                
            }
            else
            {
                AddRightBarButton(button.ToNavigationBarButton());
            }            
        }

        protected void AddRightBarButton(NavigationBarButton button)
        {
            var list = new List<NavigationBarButton>();
            if (navigationBarButtonsRight != null)
            {
                list.AddRange(navigationBarButtonsRight);
            }
            list.Insert(0, button);
            SetRightBarButtons(list.ToArray());
        }

        protected void SetRightBarButtons(params NavigationBarButton[] items)
        {
            navigationBarButtonsRight = items;
            if (navigationBar != null)
            {
                navigationBar.SetRightButtons(items);
            }
        }

        protected bool HasSplitTestGroup(SplitTestGroups4 group)
        {
            return DorladexApplication.Current.Client.Settings.HasSplitTestGroup(group);
        }

        protected virtual bool ShouldDisposeContent()
        {
            DorladexController controller = DorladexApplication.Current.Controller;
            return controller != null && !(controller is IPopupController);
        }

        protected virtual bool ShouldDisposeViewModel()
        {
            return !viewModelDisposeDisabled;
        }

        protected virtual void AddListeners()
        {
        }

        protected virtual void RemoveListeners()
        {
        }

        protected virtual void UpdateSoftInputMode()
        {
        }

        protected void OnControllerWillAppear()
        {
            DorladexApplication.Current.Client.Logger.LogInfo("DorladexControllerBase", "{0}({2}).OnControllerWillAppear(isWillAppearInvoked = {1})", GetType(), isWillAppearInvoked, GetHashCode());
            if (!isWillAppearInvoked)
            {
                isWillAppearInvoked = true;
                isContentDisposed = false;
                AddBindings();
                AddListeners();
                AddKeyboardListeners();
                if (viewModel != null)
                {
                    viewModel.Initialize(Parameters);
                }
                TitleStep = -1;
                TitleSteps = -1;
                OnInitialized();
                Defer(OnInitializeDeferred);
                OnWillAppear();
            }
            page.OnAppearing();
        }

        protected void OnControllerAppeared()
        {
            DorladexApplication.Current.Client.Logger.LogInfo("DorladexControllerBase", "{0}({2}).ViewDidAppear(isDidAppearInvoked = {1})", GetType(), isDidAppearInvoked, GetHashCode());
            if (!isDidAppearInvoked)
            {
                isDidAppearInvoked = true;
                OnAppeared();
            }
            page.OnAppeared();
        }

        protected void OnControllerWillDisappear()
        {
            DorladexApplication.Current.Client.Logger.LogInfo("DorladexControllerBase", "{0}({1}).ViewWillDisappear()", GetType(), GetHashCode());
            if (page != null)
            {
                page.OnDisappearing();
            }
            OnWillDisappear();
        }

        protected void OnControllerDisappeared()
        {
            DorladexApplication.Current.Client.Logger.LogInfo("DorladexController", "{0}({1}): ViewDidDisappear()", GetType(), GetHashCode());
            if (page != null)
            {
                page.OnDisappeared();
                OnDisappeared();
                if (ShouldDisposeContent())
                {
                    isDidAppearInvoked = false;
                    isWillAppearInvoked = false;
                    DisposeContent();
                }
                else
                {
                    actionSheet.Hide(false, null);
                }
            }
        }

        protected void OnControllerDestroyed()
        {
            isDisposed = true;
            DisposeContent();
            if (page != null)
            {
                page.View.RemoveFromSuperview();
                page.Dispose();
                page = null;
            }
        }

        protected virtual void OnWillAppear()
        {
        }

        protected virtual void OnAppeared()
        {
        }

        protected virtual void OnWillDisappear()
        {
        }

        protected virtual void OnDisappeared()
        {
        }

        protected virtual void OnInitialized()
        {
        }

        protected virtual void OnInitializeDeferred()
        {
        }

        protected virtual void OnDisposed()
        {
        }

        protected virtual void OnPhysicalBackButtonPressed()
        {
            DorladexApplication application = DorladexApplication.Current;
            IMessageBoxService messageBox = application.MessageBox;
            if (messageBox.IsDisplayed)
            {
                messageBox.Hide();
                return;
            }
            ActionSheet actionSheet = ActionSheet;
            if (actionSheet.IsDisplayed)
            {
                actionSheet.Hide(true, null);
                return;
            }
            DorladexPopup popup = Popup;
            if (popup != null && !popup.IsBackEnabled)
            {
                return;
            }
            if (this is IEntryPointController || this is EnterPinController)
            {
                MoveToBackground();
                return;
            }
            if (isBackEnabled && animations.Count == 0)
            {
                application.Navigator.BackFromPhysicalButtonPress();
            }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }


        // Private

        private void DisposeContent()
        {
            if (!isContentDisposed)
            {
                isContentDisposed = true;
                OnDisposed();
                RemoveBindings();
                RemoveListeners();
                RemoveKeyboardListeners();
                SetLeftBarButtons(new NavigationBarButton[] { });
                SetRightBarButtons(new NavigationBarButton[] { });
                RemoveContextualButton();
                if (backgroundImage != null)
                {
                    backgroundImage.Dispose();
                    backgroundImage = null;
                }
                DisposeAnimations();
                DisposeControls();
                DisposeViews();
                if (page != null)
                {
                    page.DisposeContent();
                }
                for (int i = popups.Count - 1; i >= 0; i--)
                {
                    var popup = popups[i];
                    var overlay = popup.Overlay;
                    if (overlay == null || !overlay.IsSticky)
                    {
                        popup.Dispose();
                        popups.RemoveAt(i);
                    }
                }
                if (ShouldDisposeViewModel() && viewModel != null)
                {
                    viewModel.Dispose();
                }
            }
        }

        private void DisposeAnimations()
        {
            foreach (MBAnimation anim in animations.ToArray())
            {
                anim.Cancel();
            }
            while (animations.Count > 0)
            {
                NotifyAnimationEnded(animations[0]);
            }
            animations.Clear();
        }

        private void DisposeControls()
        {
            for (int i = 0, l = controls.Count; i < l; i++)
            {
                controls[i].Dispose();
            }
            controls.Clear();
        }

        private void DisposeViews()
        {
            for (int i = 0, l = views.Count; i < l; i++)
            {
                var view = views[i];
                view.View.UIView.RemoveFromSuperview();
                view.Dispose();
            }
            views.Clear();
        }

        private void AddBindings()
        {
            IsBusyBinding = new Binding(viewModel, "IsBusy") { FallbackValue = false };
        }

        private void RemoveBindings()
        {
            BackgroundColorBinding = null;
            BackgroundImageBinding = null;
            IsBackEnabledBinding = null;
            IsBusyBinding = null;
            IsBusyIndicatorEnabledBinding = null;
            IsResizeForKeyboardDisabledBinding = null;
            SubtitleBinding = null;
            TitleBinding = null;
            TitleStepBinding = null;
            TitleStepsBinding = null;
        }

        private void RemoveContextualButton()
        {
            if (contextualButton != null)
            {
                if (page != null)
                {
                    page.RemoveContextualButton(contextualButton);
                }
                contextualButton = null;
            }
        }

        private void Defer(Action action)
        {
            Scheduler.Defer(delegate
            {
                if (!isDisposed && !isContentDisposed)
                {
                    action();
                }
            });
        }

        private void AddKeyboardListeners()
        {
            MBKeyboardListener.AfterHide += OnKeyboardDidHide;
            MBKeyboardListener.BeforeShow += OnKeyboardWillShow;
        }

        private void RemoveKeyboardListeners()
        {
            MBKeyboardListener.AfterHide -= OnKeyboardDidHide;
            MBKeyboardListener.BeforeShow -= OnKeyboardWillShow;
        }

        private void OnKeyboardWillShow(object sender, EventArgs e)
        {
            OnPropertyChanged("IsKeyboardVisible");
        }

        private void OnKeyboardDidHide(object sender, EventArgs e)
        {
            OnPropertyChanged("IsKeyboardVisible");
        }
    }
}

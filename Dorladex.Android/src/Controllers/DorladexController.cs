/*
 * Base Android activity for the app's screens. It maps the platform lifecycle onto the shared
 * controller base and reports each stage to DorladexApplication.Current. OnCreate copies intent
 * extras into Parameters and sets window options before the base runs, and OnStart builds the page
 * and makes it the content view. The appear and disappear hooks are raised from OnStart,
 * OnPostResume, OnPause and OnStop. The class also picks transition animations, blocks touch input
 * during animations and forwards permission results. Its lifecycle overrides are sealed, so
 * subclasses work through base hooks such as OnInitialized and OnAppeared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Media;
using Android.OS;
using Android.Views;
using Dorladex.Controls;
using Dorladex.ViewModels;
using Dorladex.Permissions;

namespace Dorladex.Controllers
{
    internal abstract class DorladexController : DorladexControllerBase
    {
        protected DorladexController(ViewModel viewModel) : base(viewModel)
        {}

        protected DorladexController() : this(null)
        {}

        /// <summary>
        /// The system back key goes to the shared handler, and the default activity back behaviour
        /// is not called.
        /// </summary>
        public sealed override void OnBackPressed()
        {
            OnPhysicalBackButtonPressed();
        }

        /// <summary>
        /// The requested animation is used only when this controller's own out animation is
        /// Backward; otherwise the out animation wins. Example: with an out animation of Popup and
        /// a requested Forward, the new activity starts with the popup pair. An
        /// IllegalArgumentException from StartActivity is caught and discarded, and the call then
        /// returns without starting anything.
        /// </summary>
        public void StartActivityAnimated(Intent intent, DorladexControllerAnimation animation)
        {
            DorladexControllerAnimation myAnimation = GetOutAnimation();
            if (myAnimation != DorladexControllerAnimation.Backward)
            {
                animation = myAnimation;
            }

            Bundle options = GetPendingTransition(animation);
            try
            {
                StartActivity(intent, options);
            }
            catch (Java.Lang.IllegalArgumentException)
            { }
        }

        public void FinishActivityAnimated()
        {
            DorladexControllerAnimation animation = GetOutAnimation();
            // The transition is overridden after Finish, which is the order Android needs for it
            // to apply to the closing activity.
            Finish();
            OverridePendingTransition(animation);
        }

        public override bool HasTheme()
        {
            // Only the first ActivityAttribute on the concrete class is read. The result is true
            // only for the splash or start theme, and false when no attribute is declared.
            object[] attributes = GetType().GetCustomAttributes(typeof(ActivityAttribute), false);
            if ((attributes != null) && (attributes.Length != 0))
            {
                string theme = ((ActivityAttribute) attributes[0]).Theme;
                if ((theme == "@style/SplashTheme") || (theme == "@style/StartTheme"))
                {
                    return true;
                }
            }
            return false;
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
            // Only a single-permission result is handled, and the request code is cast to the
            // PermissionType that was asked for. Results with any other count are ignored.
            if ((grantResults != null) && (grantResults.Length == 1))
            {
                DorladexApplication.Current.Permissions.OnAskPermissionResult((PermissionType) requestCode, grantResults[0] == Android.Content.PM.Permission.Granted);
            }
        }

        protected sealed override void OnNewIntent(Intent intent)
        {
            // Only the stored intent is replaced; Parameters, which OnCreate fills from the
            // extras, are not refreshed here.
            Intent = intent;
        }

        protected sealed override void MoveToBackground()
        {
           MoveTaskToBack(true);
        }

        protected sealed override void EnableUserInteraction()
        {
            // Touch is restored only when no running animation still disables user interaction.
            if (!Animations.Any((MBAnimation a) => a.IsUserInteractionDisabled))
            {
                Window.ClearFlags(WindowManagerFlags.NotTouchable);
            }
        }

        protected sealed override void DisableUserInteraction()
        {
            // Touches are blocked only if at least one running animation disables user
            // interaction.
            if (Animations.Any((MBAnimation a) => a.IsUserInteractionDisabled))
            {
                Window.AddFlags(WindowManagerFlags.NotTouchable);
            }
        }

        protected sealed override void SetNetworkIndicatorVisible(bool visible)
        {}

        protected override void UpdateSoftInputMode()
        {
            // AdjustNothing keeps the layout still when the keyboard opens, while AdjustResize
            // shrinks the window to the space left above the keyboard.
            if (IsResizeForKeyboardDisabled)
            {
                Window.SetSoftInputMode(SoftInput.AdjustNothing);
            }
            else
            {
                Window.SetSoftInputMode(SoftInput.AdjustResize);
            }
        }

        private void OverridePendingTransition(DorladexControllerAnimation animation)
        {
            Tuple<int, int> pair = GetTransitionAnimation(animation);
            OverridePendingTransition(pair.Item1, pair.Item2);
        }

        private Bundle GetPendingTransition(DorladexControllerAnimation animation)
        {
            Tuple<int, int> pair = GetTransitionAnimation(animation);
            return Android.App.ActivityOptions.MakeCustomAnimation(Application.Context, pair.Item1, pair.Item2).ToBundle();
        }

        /// <summary>
        /// Maps each animation to an enter/exit resource pair, and Fade uses the platform's
        /// built-in fades. Any other value gets 0 and 0, which Android treats as no animation.
        /// </summary>
        private Tuple<int, int> GetTransitionAnimation(DorladexControllerAnimation animation)
        {
            switch (animation)
            {
                case DorladexControllerAnimation.Forward:
                    return new Tuple<int, int>(Resource.Animation.controller_in_forward, Resource.Animation.controller_out_forward);
                case DorladexControllerAnimation.Backward:
                    return new Tuple<int, int>(Resource.Animation.controller_in_backward, Resource.Animation.controller_out_backward);
                case DorladexControllerAnimation.Fade:
                    return new Tuple<int, int>(global::Android.Resource.Animation.FadeIn, global::Android.Resource.Animation.FadeOut);
                case DorladexControllerAnimation.Popup:
                    return new Tuple<int, int>(Resource.Animation.controller_in_popup, Resource.Animation.controller_out_popup);
                case DorladexControllerAnimation.Popdown:
                    return new Tuple<int, int>(Resource.Animation.controller_in_popdown, Resource.Animation.controller_out_popdown);
            }
            return new Tuple<int, int>(0, 0);
        }

        private void PopulateParameters()
        {
            // Each non-null extra is stored as its string form, overwriting any existing entry
            // with the same key; null extras are skipped.
            Bundle extras = Intent.Extras;
            if (extras != null)
            {
                IDictionary<string, string> parameters = Parameters;
                foreach (var key in extras.KeySet())
                {
                    Java.Lang.Object item = extras.Get(key);
                    if (item != null)
                    {
                        parameters[key] = item.ToString();
                    }
                }                
            }
        }

        protected sealed override void OnCreate(Bundle bundle)
        {
            // Parameters and window settings are prepared before base.OnCreate, because Android
            // requires window features to be requested before content is set.
            PopulateParameters();

            RequestWindowFeature(WindowFeatures.NoTitle);
            // This replaces the Portrait value from the Activity attribute with sensor-driven
            // portrait.
            RequestedOrientation = ScreenOrientation.SensorPortrait;
            // The hardware volume keys adjust the music stream while this screen is shown.
            VolumeControlStream = Stream.Music;
            UpdateSoftInputMode();

            DorladexApplication.Current.OnControllerCreated(this);
            base.OnCreate(bundle);
        }

        protected sealed override void OnDestroy()
        {
            OnControllerDestroyed();
            DorladexApplication.Current.OnControllerDestroyed(this);
            base.OnDestroy();
        }

        protected sealed override void OnStart()
        {
            DorladexApplication.Current.OnControllerStarted(this);
            // The page is built on every start, and its view fills the window because -1 means
            // match-parent for both sizes.
            InitializePage();
            Controls.MBPage view = Page.View;
            SetContentView(view, new ViewGroup.LayoutParams(-1, -1));
            OnControllerWillAppear();
            base.OnStart();
        }

        protected sealed override void OnStop()
        {
            OnControllerDisappeared();
            DorladexApplication.Current.OnControllerStopped(this);
            base.OnStop();
        }

        protected sealed override void OnPause()
        {
            OnControllerWillDisappear();
            DorladexApplication.Current.OnControllerPaused(this);
            base.OnPause();
        }

        protected sealed override void OnResume()
        {
            DorladexApplication.Current.OnControllerResumed(this);
            base.OnResume();
        }

        protected sealed override void OnPostResume()
        {
            OnControllerAppeared();
            base.OnPostResume();
        }

        protected sealed override bool ShouldDisposeContent()
        {
            // Content is kept while the app is in the background, even if the base class would
            // dispose it.
            return base.ShouldDisposeContent() && !DorladexApplication.Current.IsInBackground;
        } 
    }
}

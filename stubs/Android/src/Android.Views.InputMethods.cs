// Stands in for Mono.Android: Android.Views.InputMethods (the soft keyboard, EditorInfo, input connections).
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Android.Views.InputMethods
{
    public enum ImeAction
    {
        Unspecified = 0,
        None = 1,
        Go = 2,
        Search = 3,
        Send = 4,
        Next = 5,
        Done = 6,
        Previous = 7,
        ImeMaskAction = 255,
    }

    [Flags]
    public enum ImeFlags
    {
        NoExtractUi = 268435456,
        NoEnterAction = 1073741824,
        NoFullscreen = 33554432,
    }

    [Flags]
    public enum HideSoftInputFlags
    {
        None = 0,
        ImplicitOnly = 1,
        NotAlways = 2,
    }

    [Flags]
    public enum ShowFlags
    {
        Implicit = 1,
        Forced = 2,
    }

    public interface IInputConnection : IJavaObject
    {
        bool CommitText(Java.Lang.ICharSequence text, int newCursorPosition);
        bool PerformEditorAction(ImeAction editorAction);
    }

    public class EditorInfo : Java.Lang.Object
    {
        public ImeFlags ImeOptions { get; set; }
        public Android.Text.InputTypes InputType { get; set; }
    }

    /// <summary>
    /// The soft keyboard. It shows for a view of the front window and hides on request; while shown it takes
    /// KeyboardHeight pixels at the bottom of the screen (an AdjustResize window is laid out above it).
    /// </summary>
    public sealed class InputMethodManager : Java.Lang.Object
    {
        private static View servedView;
        private static bool shown;

        internal InputMethodManager()
        {
        }

        /// <summary>The end of the app's process: the keyboard closes.</summary>
        internal static void EndProcess()
        {
            servedView = null;
            shown = false;
        }

        /// <summary>Height of the keyboard: 260 dp.</summary>
        internal static int KeyboardHeight
        {
            get { return (int)(260 * Android.App.ActivityThread.Density + 0.5f); }
        }

        /// <summary>The view the keyboard is typing into while shown.</summary>
        internal static View ShownView
        {
            get { return shown ? servedView : null; }
        }

        internal static bool ShownFor(PhoneWindow window)
        {
            return shown && servedView != null && servedView.AttachedWindow == window;
        }

        public static InputMethodManager FromContext(Context context)
        {
            return (InputMethodManager)context.GetSystemService(Context.InputMethodService);
        }

        public bool IsAcceptingText
        {
            get { return shown && servedView != null && servedView.OnCheckIsTextEditor(); }
        }

        public bool IsActive(View view)
        {
            return servedView == view && view.IsFocused;
        }

        public bool ShowSoftInput(View view, ShowFlags flags)
        {
            if (view == null || view.AttachedWindow == null || (!view.IsFocused && (flags & ShowFlags.Forced) == 0))
            {
                return false;
            }

            var changed = !shown || servedView?.AttachedWindow != view.AttachedWindow;
            servedView = view;
            shown = true;

            if (changed)
            {
                view.AttachedWindow.DecorView.RequestLayout();
            }

            return true;
        }

        public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags)
        {
            if (!shown || windowToken == null || servedView?.WindowToken != windowToken)
            {
                return false;
            }

            var window = servedView.AttachedWindow;
            shown = false;
            window?.DecorView.RequestLayout();
            return true;
        }
    }
}

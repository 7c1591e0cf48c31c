// Stands in for the device's screen and the user's finger: it reads the activity on screen as the tree of its
// visible views (each with its id and the text drawn into it), and touches and types into those views through
// the window, as the touchscreen and the keyboard do; and the notification shade, as text.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;

namespace Device
{
    public static class Screen
    {
        /// <summary>
        /// A view's id: the one the app stores in its Tag (Control.Id), else its place in the tree, as "#" and the child
        /// indexes from the window's root ("#0.1.2").
        /// </summary>
        public static string IdOf(View view, string path)
        {
            var tag = view.Tag as Java.Lang.String;
            return tag != null ? tag.ToString() : path;
        }

        /// <summary>The text drawn into the view in its last draw, in order.</summary>
        public static IReadOnlyList<string> TextOf(View view)
        {
            return view.DrawnText;
        }

        /// <summary>The visible views of the activity's window, each with its id and path, in tree order (parents first).</summary>
        public static IEnumerable<(View View, string Id, int Depth)> Views(Activity activity)
        {
            var root = activity?.Window?.DecorView;
            return root == null ? Enumerable.Empty<(View, string, int)>() : Walk(root, "#", 0);
        }

        private static IEnumerable<(View View, string Id, int Depth)> Walk(View view, string path, int depth)
        {
            if (view.Visibility != ViewStates.Visible || view.Alpha <= 0 || view.Width <= 0 || view.Height <= 0)
            {
                yield break;
            }

            yield return (view, IdOf(view, path), depth);

            if (view is ViewGroup group)
            {
                for (var i = 0; i < group.ChildCount; i++)
                {
                    var childPath = path == "#" ? "#" + i : path + "." + i;

                    foreach (var item in Walk(group.GetChildAt(i), childPath, depth + 1))
                    {
                        yield return item;
                    }
                }
            }
        }

        /// <summary>The screen as text: the activity's name, then one line per visible view: id, type and drawn text.</summary>
        public static string Dump(Activity activity)
        {
            if (activity == null)
            {
                return "(the app is in the background)\n";
            }

            var text = new StringBuilder(activity.GetType().Name).Append('\n');

            foreach (var (view, id, depth) in Views(activity))
            {
                text.Append(' ', 2 * depth).Append(id).Append(' ').Append(view.GetType().Name);

                foreach (var drawn in TextOf(view))
                {
                    text.Append(" \"").Append(drawn.Replace("\n", "\\n")).Append('"');
                }

                text.Append('\n');
            }

            return text.ToString();
        }

        /// <summary>The notification shade as text, if it has any: "shade", then a number, title and text for each, newest first.</summary>
        public static string Shade(Phone phone)
        {
            var text = new StringBuilder();
            var shade = phone.Shade;

            for (var i = 0; i < shade.Count; i++)
            {
                text.Append(i == 0 ? "shade\n" : string.Empty).Append("  ").Append(i).Append(" Notification \"").Append(shade[i].Title).Append("\" \"").Append(shade[i].Text).Append("\"\n");
            }

            return text.ToString();
        }

        /// <summary>The visible view with this id, or null.</summary>
        public static View Find(Activity activity, string id)
        {
            return Views(activity).FirstOrDefault(v => v.Id == id).View;
        }

        /// <summary>
        /// A finger's tap on the view: down and up at its centre, or at (across, down) as fractions of its width and
        /// height, dispatched from the window's root so the app's own touch handling decides what it hits. A view
        /// outside the visible part of the screen, or of a scroll view it is in, is first scrolled into it, as the user
        /// would swipe.
        /// </summary>
        public static void Tap(Phone phone, Activity activity, View view, float across = 0.5f, float down = 0.5f)
        {
            var (x, y) = CentreOnScreen(activity, view);
            (x, y) = (x + (across - 0.5f) * view.Width, y + (down - 0.5f) * view.Height);
            var window = (PhoneWindow)activity.Window;
            var downTime = SystemClock.UptimeMillis();

            window.DispatchTouchEvent(MotionEvent.Obtain(downTime, downTime, MotionEventActions.Down, x, y, 0));
            phone.RunOnce(TimeSpan.Zero);
            window.DispatchTouchEvent(MotionEvent.Obtain(downTime, SystemClock.UptimeMillis(), MotionEventActions.Up, x, y, 0));
        }

        /// <summary>
        /// A finger's drag across the view, in steps, through its centre: from near one edge to near the other, toward
        /// "left", "right", "up" or "down", where it rests and lifts.
        /// </summary>
        public static void Swipe(Phone phone, Activity activity, View view, string toward)
        {
            var (x, y) = CentreOnScreen(activity, view);
            var (dx, dy) = toward == "left" ? (-1, 0) : toward == "right" ? (1, 0) : toward == "up" ? (0, -1) : (0, 1);
            float fromX = x - dx * 0.4f * view.Width, fromY = y - dy * 0.4f * view.Height;
            var window = (PhoneWindow)activity.Window;
            var downTime = SystemClock.UptimeMillis();
            window.DispatchTouchEvent(MotionEvent.Obtain(downTime, downTime, MotionEventActions.Down, fromX, fromY, 0));

            for (var step = 1; step <= 10; step++)
            {
                phone.RunOnce(TimeSpan.Zero);
                window.DispatchTouchEvent(MotionEvent.Obtain(downTime, SystemClock.UptimeMillis(), MotionEventActions.Move, fromX + dx * 0.08f * step * view.Width, fromY + dy * 0.08f * step * view.Height, 0));
            }

            // The finger rests before it lifts, so the drag ends where it is (a list is not flung on).
            phone.Settle(TimeSpan.FromMilliseconds(150), TimeSpan.FromMilliseconds(150));
            window.DispatchTouchEvent(MotionEvent.Obtain(downTime, SystemClock.UptimeMillis(), MotionEventActions.Up, fromX + dx * 0.8f * view.Width, fromY + dy * 0.8f * view.Height, 0));
        }

        /// <summary>
        /// Types text into the view (or the first text field inside it): a tap to focus it, then the keyboard's text;
        /// with replace, the field's text is first all selected (a long press's "Select all"), so the text replaces it.
        /// </summary>
        public static bool Type(Phone phone, Activity activity, View view, string text, bool replace = false)
        {
            var field = view as EditText ?? (view as ViewGroup == null ? null : Views(activity).Select(v => v.View).OfType<EditText>().FirstOrDefault(v => IsInside(v, view)));

            if (field == null)
            {
                return false;
            }

            Tap(phone, activity, field);
            phone.Settle(TimeSpan.FromMilliseconds(100), TimeSpan.FromSeconds(2));
            var connection = field.OnCreateInputConnection(new EditorInfo());

            if (connection == null)
            {
                return false;
            }

            if (replace)
            {
                field.SelectAll();
            }

            connection.CommitText(new Java.Lang.String(text), 1);
            return true;
        }

        private static bool IsInside(View view, View ancestor)
        {
            for (var parent = view.Parent as View; parent != null; parent = parent.Parent as View)
            {
                if (parent == ancestor)
                {
                    return true;
                }
            }

            return false;
        }

        private static (float X, float Y) CentreOnScreen(Activity activity, View view)
        {
            var frame = new Rect();
            ((PhoneWindow)activity.Window).GetVisibleDisplayFrame(frame);
            var (x, y) = Centre(view);

            for (var parent = view.Parent as View; parent != null; parent = parent.Parent as View)
            {
                if (parent is ScrollView scroll)
                {
                    var (_, top) = Centre(scroll);
                    var visibleTop = Math.Max(frame.Top, top - scroll.Height / 2f);
                    var visibleBottom = Math.Min(frame.Bottom, top + scroll.Height / 2f);

                    if (y >= visibleTop && y <= visibleBottom)
                    {
                        continue;
                    }

                    var by = (int)(y - (visibleTop + visibleBottom) / 2);
                    scroll.ScrollTo(scroll.ScrollX, Math.Max(0, scroll.ScrollY + by));
                    (x, y) = Centre(view);
                }
            }

            return (x, y);
        }

        private static (float X, float Y) Centre(View view)
        {
            var location = new int[2];
            view.GetLocationInWindow(location);
            return (location[0] + view.Width / 2f, location[1] + view.Height / 2f);
        }
    }
}

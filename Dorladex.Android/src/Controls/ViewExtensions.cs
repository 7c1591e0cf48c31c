using System;
using System.Collections.Generic;
using Android.Views;
using Android.Views.InputMethods;
using Android.App;
using Android.Graphics.Drawables;
using Dorladex;

namespace Dorladex.Controls
{
	/// <summary>
	/// View helper extensions class.
	/// </summary>
	internal static class ViewExtensions
	{
		#region Public methods
		
		
		/// <summary>
		/// Set a clip to a view.
		/// </summary>
		/// <param name="view">View.</param>
		/// <param name="path">Path to mask to.</param>
		public static void SetMask (this Android.Views.View view, MBPath path)
		{
			var m = view as MBView;
			if (m != null) {
				m.SetMask (path);
				return;
			}
			
			throw new NotSupportedException ("Cannot clip base view.");
		}

		public static void SetAccessibilityId (this Android.Views.View view, string id)
		{
			// Stores the id in Tag, which replaces any Tag already set on the view.
			view.Tag = new Java.Lang.String (id);
		}
		
		public static string GetAccessibilityId (this Android.Views.View view)
		{
			var str = view.Tag as Java.Lang.String;
			if (str != null) {
				return str.ToString ();
			}
			
			return null;
		}

		public static void SetAccessibilityLabel (this Android.Views.View view, string label)
		{
			view.ContentDescription = label;
		}

		public static void SetTranslationX (this Android.Views.View view, float translationX)
		{
			view.TranslationX = translationX;
		}

		public static void SetTranslationY (this Android.Views.View view, float translationY)
		{
			view.TranslationY = translationY;
		}
		
		public static ViewGroup AsViewGroup (this Android.Views.View view)
		{
			return view as ViewGroup;
		}

		/// <summary>
		/// True if child is a direct or nested descendant; false when view is not a ViewGroup.
		/// </summary>
		public static bool ContainsSubview (this Android.Views.View view, Android.Views.View child)
		{
			var group = view as ViewGroup;
			if (group == null) {
				return false;
			}

			if (child.Parent == group) return true;

			for (int i = 0, count = group.ChildCount; i < count; i++) {
				if (ContainsSubview (group.GetChildAt (i), child)) {
					return true;
				}
			}
			
			return false;
		}

		/// <summary>
		/// Hides the keyboard.
		/// </summary>
		/// <param name="view">View.</param>
		public static bool HideKeyboard (this Android.Views.View view)
		{
			// Focus is cleared even if the keyboard was not showing; the return value only
			// reflects the hide request.
			var result = InputMethodManager.FromContext (global::Android.App.Application.Context).HideSoftInputFromWindow (view.WindowToken, HideSoftInputFlags.None);
				
			var root = view.RootView;
			if (root != null) {
				var current = root.FindFocus();
				if (current != null) {
					current.ClearFocus();
				}
			}

			return result;
		}
		
		/// <summary>
		/// Shows the keyboard.
		/// </summary>
		/// <param name="view">View.</param>
		public static void ShowKeyboard (this Android.Views.View view)
		{
			InputMethodManager.FromContext (global::Android.App.Application.Context).ShowSoftInput (view, ShowFlags.Forced);
		}
		
		/// <summary>
		/// Adds view as subview.
		/// </summary>
		/// <param name="view"></param>
		/// <param name="subview"></param>
		public static void AddSubview (this Android.Views.View view, Android.Views.View subview)
		{
			var parent = view as MBView;
			if (parent != null) {
				parent.AddSubview (subview);
				return;
			}

			// Throws a NullReferenceException if the view is neither an MBView nor a ViewGroup.
			view.AsViewGroup().AddView (subview);
		}
		
		/// <summary>
		/// Inserts view as subview at the given index.
		/// </summary>
		/// <param name="view"></param>
		/// <param name="subview"></param>
		/// <param name="index"></param>
		public static void InsertSubview (this Android.Views.View view, Android.Views.View subview, int index)
		{
			var parent = view as MBView;
			if (parent != null) {
				parent.InsertSubview (subview, index);
				return;
			}

			view.AsViewGroup().AddView (subview, index);
		}
		
		/// <summary>
		/// Removes view from parent.
		/// </summary>
		/// <param name="view"></param>
		public static void RemoveFromSuperview (this Android.Views.View view)
		{
			var parent = view.Parent as ViewGroup;
			if (parent != null) {
				parent.RemoveView (view);
			}
		}
		
		/// <summary>
		/// Removes subviews from view.
		/// </summary>
		/// <param name="view"></param>
		public static void RemoveAllSubviews (this Android.Views.View view)
		{
			view.AsViewGroup().RemoveAllViews ();
		}
		
		/// <summary>
		/// Sets the needs layout on superviews.
		/// </summary>
		/// <param name="view"></param>
		public static void SetNeedsLayoutOnSuperviews (this Android.Views.View view)
		{
			// Views that are not attached have no window token and are skipped entirely.
			if (view.WindowToken != null) {
				view.SetNeedsLayout ();
				
				// Go up the superviews recursively.
				for (Android.Views.IViewParent parent = view.Parent; parent != null; parent = parent.Parent) {
					
					var v = parent as Android.Views.View;
					if (v != null) {
						v.SetNeedsLayout ();
					}
				}
			}
		}
		
		/// <summary>
		/// Sets the needs layout on superviews until conditon fulfilled.
		/// </summary>
		/// <param name="view"></param>
		public static void SetNeedsLayoutOnSuperviewsUntil (this Android.Views.View view, Predicate<Android.Views.View> predicate)
		{
			if (view.WindowToken != null) {
				view.SetNeedsLayout ();
				
				// Go up the superviews recursively.
				for (Android.Views.IViewParent parent = view.Parent; parent != null; parent = parent.Parent) {
					
					var v = parent as Android.Views.View;
					// Stops at the first ancestor that matches the predicate, without laying that
					// ancestor out, or at the first parent that is not a View.
					if (v == null || predicate (v)) {
						return;
					}
					
					v.ForceLayout ();
				}
			}
		}
		
		public static void SetNeedsLayout (this Android.Views.View view)
		{
			if (view.WindowToken != null) {
				var mbview = view as MBView;
				if (mbview != null) {
					mbview.ForceLayout ();
				} else {
					view.ForceLayout ();
				}
			}
		}
		
		public static void SetNeedsDisplay (this Android.Views.View view)
		{
			if (view.WindowToken != null) {
				view.Invalidate ();
			}
		}
		
		public static void SetNeedsDisplayOnAllViews (this Android.Views.View view)
		{
			if (view.WindowToken != null) {
				view.Invalidate ();
				
				var viewGroup = view as ViewGroup;
				if (viewGroup != null) {
					for (int i = 0, count = viewGroup.ChildCount; i < count; i++) {
						viewGroup.GetChildAt (i).SetNeedsDisplayOnAllViews ();
					}
				}
			}
		}
		
		/// <summary>
		/// Gets the root superview.
		/// </summary>
		/// <returns></returns>
		public static Android.Views.View GetRootSuperview (this Android.Views.View view)
		{
			Android.Views.View s;
			while ((s = view.Parent as Android.Views.View) != null) {
				view = s;
			}

			return view;
		}
		
		/// <summary>
		/// Gets the child views of type.
		/// </summary>
		/// <returns></returns>
		/// <param name="view">View.</param>
		/// <typeparam name="T">Generic type.</typeparam>
		public static List<T> GetChildViewsOfType<T> (this Android.Views.View view) where T : class
		{
			var views = new List<T> ();
			var group = view as ViewGroup;
			if (group != null) {
				
				for (int i = 0, count = group.ChildCount; i < count; i++) {
					var child = group.GetChildAt(i);

					// Does not search inside a child that already matches T, so nested matches
					// under it are not collected.
					var cast = child as T;
					if (cast != null) {
						views.Add (cast);
					} else {
						views.AddRange (child.GetChildViewsOfType<T>());
					}

				}
				
			}
			
			return views;
		}
		
		/// <summary>
		/// Performs a measurement on the view using the given arguments.
		/// </summary>
		/// <param name="view"></param>
		/// <param name="size"></param>
		/// <returns></returns>
		public static MBSizeF Measure (this Android.Views.View view, MBSizeF size)
		{
			return view.Measure (size, MBMeasureMode.AtMost, MBMeasureMode.AtMost);
		}
		
		/// <summary>
		/// Performs a measurement on the view using the given arguments.
		/// </summary>
		/// <param name="view"></param>
		/// <param name="size"></param>
		/// <param name="modeWidth"></param>
		/// <param name="modeHeight"></param>
		/// <returns></returns>
		public static MBSizeF Measure (this Android.Views.View view, MBSizeF size, MBMeasureMode modeWidth, MBMeasureMode modeHeight)
		{
			// Negative sizes are clamped to 0 before building the measure specs.
			size.Height = Math.Max (0, size.Height);
			size.Width = Math.Max (0, size.Width);
            view.Measure ( ((int)size.Width).WrapSize(modeWidth), 
                ((int)size.Height).WrapSize(modeHeight) );
			return new MBSizeF (view.MeasuredWidth, view.MeasuredHeight);
		}
		
		/// <summary>
		/// Gets the frame of the view.
		/// </summary>
		/// <returns></returns>
		public static MBRectangleF GetFrame (this Android.Views.View view)
		{
			return (MBRectangleF)new System.Drawing.Rectangle (view.Left, view.Top, view.Width, view.Height);
		}
		
		/// <summary>
		/// Gets the relative frame.
		/// </summary>
		/// <returns></returns>
		/// <param name="view">View.</param>
		public static MBRectangleF GetRelativeFrame (this Android.Views.View view)
		{
			// Origin is the scroll offset, not the position within the parent.
			return new MBRectangleF (view.ScrollX, view.ScrollY, view.Width, view.Height);
		}
		
		/// <summary>
		/// Sets the frame.
		/// </summary>
		/// <param name="view"></param>
		/// <param name="frame"></param>
		public static void SetFrame (this Android.Views.View view, MBRectangleF frame, bool force = false)
		{
			var mbview = view as MBView;
			if (mbview != null) {
				mbview.SetFrame (frame, force);
				return;
			}

			if (force) {
				view.ForceLayout ();
			}

			// Fractional values are truncated. The view is measured at-most its frame, then laid
			// out to the exact frame whatever it measured.
			var l = (int)frame.X;
			var t = (int)frame.Y;
			var w = (int)frame.Width;
			var h = (int)frame.Height;

			view.Measure (w.WrapAtMostSize (),
				h.WrapAtMostSize ());
			view.Layout (l, t, l + w, t + h);
		}
		
		/// <summary>
		/// Gets the visibility.
		/// </summary>
		/// <returns><c>true</c>, if visibility was gotten, <c>false</c> otherwise.</returns>
		/// <param name="view">View.</param>
		public static bool GetVisibility (this Android.Views.View view)
		{
			// Dorladex Kit considers gone to not be visible.
			return !(view.Visibility == ViewStates.Gone);
		}
		
		/// <summary>
		/// Sets the visibility.
		/// </summary>
		/// <param name="view">View.</param>
		/// <param name="visible">If set to <c>true</c> visible.</param>
		public static void SetVisibility (this Android.Views.View view, bool visible)
		{
			view.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
		}

		/// <summary>
		/// Gets the background.
		/// </summary>
		/// <returns>The background.</returns>
		/// <param name="view">View.</param>
		public static MBColor GetBackground (this Android.Views.View view)
		{
			// Drawables other than a plain color report Transparent.
			var colorized = view.Background as ColorDrawable;
			if (colorized != null) {
				return (MBColor)colorized.Color;
			}
			
			return Colors.Transparent;
		}
		
		/// <summary>
		/// Sets the background.
		/// </summary>
		/// <param name="view">View.</param>
		/// <param name="color">Color.</param>
		public static void SetBackground (this Android.Views.View view, MBColor color)
		{
			if (!DeviceInfo.IsLevelJellybean) {
				view.SetBackgroundDrawable (new ColorDrawable ((Android.Graphics.Color)color));
			} else {
				view.SetBackgroundColor ((Android.Graphics.Color)color);
			}
		}
		
		public static void SetZPosition (this Android.Views.View view, int position)
		{
			var v = view as MBView;
			if (v != null) {
				v.ZPosition = position;
 			}
		}

		public static Android.Views.View GetChildAtLocation (this ViewGroup group, float x, float y, int depth)
		{
			// Walks children from last to first, so the top-most child is hit first. Edges count
			// as inside.
			for (int i = group.ChildCount - 1; i >= 0; i--) {
				var child = group.GetChildAt (i);
				if (x >= child.Left && y >= child.Top && x <= child.Left + child.Width && y <= child.Top + child.Height) {

					if (depth > 0) {
						var v = child as ViewGroup;
						if (v != null) {
							// Coordinates are converted into the child's space; when nothing
							// deeper is hit, the child itself is returned.
							var cr = v.GetChildAtLocation (x - child.Left, y - child.Top, depth - 1);
							if (cr != null) {
								return cr;
							}
						}
					}

					return child;
				}
			}

			return null;
		}

		#endregion
		
	}
}

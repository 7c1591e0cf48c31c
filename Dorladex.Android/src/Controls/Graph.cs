/*
 * Wraps an MBGraph view as a bindable control. At construction it creates a GraphSource through
 * the overridable CreateSource, gives it to the view, and from then on pushes each new Series list
 * into that source. Setting SeriesBinding points the binding at the Series property and refreshes
 * it at once; disposal clears the binding. The callback properties only store delegates and raise
 * change notifications here.
 */
using System;
using System.Collections.Generic;
using Dorladex.Data;
using Android.Graphics;

namespace Dorladex.Controls
{
	class Graph<T> : Control<MBGraph>
	{
		public List<List<T>> Series {
			get {
				return series;
			}
			set {
				// The source is assigned in the constructor, so by the time Series can be set the
				// source already exists and receives the new list.
				if (series != value) {
					series = value;
					source.Series = value;
					OnPropertyChanged ("Series");
				}
			}
		}

		public Binding SeriesBinding {
			get {
				return seriesBinding;
			}
			set {
				if (seriesBinding != value) {
					// The old binding is disposed before the new one is attached, so only one
					// binding at a time writes into Series.
					if (seriesBinding != null) {
						seriesBinding.Dispose ();
					}
					seriesBinding = value;
					if (seriesBinding != null) {
						seriesBinding.Target = this;
						seriesBinding.TargetPath = "Series";
						// Pulls the bound value right away, so Series is filled as soon as the
						// binding is attached rather than on the next source change.
						seriesBinding.UpdateTarget ();
					}
					OnPropertyChanged ("SeriesBinding");
				}
			}
		}

		public Func<List<T>, MBGraphSeries> SeriesCallback {
			get {
				return seriesCallback;
			}
			set {
				if (seriesCallback != value) {
					seriesCallback = value;
					OnPropertyChanged ("SeriesCallback");
				}
			}
		}

		public Func<float, string> XAxisLabelCallback {
			get {
				return xAxisLabelCallback;
			}
			set {
				if (xAxisLabelCallback != value) {
					xAxisLabelCallback = value;
					OnPropertyChanged ("XAxisLabelCallback");
				}
			}
		}

		public Func<float, string> YAxisLabelCallback {
			get {
				return yAxisLabelCallback;
			}
			set {
				if (yAxisLabelCallback != value) {
					yAxisLabelCallback = value;
					OnPropertyChanged ("YAxisLabelCallback");
				}
			}
		}

		Func<float, string> xAxisLabelCallback;
		Func<float, string> yAxisLabelCallback;
		Func<List<T>, MBGraphSeries> seriesCallback;
		List<List<T>> series;
		Binding seriesBinding;
		GraphSource<T> source;

		public Graph ()
			: base (new MBGraph ())
		{
			InitializeTheme ();
		}

		/// <summary>
		/// Called from the base constructor through InitializeTheme, before any subclass
		/// constructor body runs, so an override must not depend on state its own constructor body
		/// sets.
		/// </summary>
		protected virtual GraphSource<T> CreateSource ()
		{
			return new GraphSource<T> (this);
		}

		protected override void OnDisposed ()
		{
			// Going through the setter disposes the current binding, so it stops writing into a
			// disposed control.
			SeriesBinding = null;

			base.OnDisposed ();
		}

		void InitializeTheme ()
		{
			source = CreateSource ();
			View.Source = source;
		}
	}
}

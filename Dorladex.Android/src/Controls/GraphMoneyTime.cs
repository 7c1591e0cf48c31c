/*
 * Plots money against time. The control adds a Step setting (days or months) and swaps in a source
 * that reads it. The source treats x values as whole-second timestamps and snaps them to day or
 * month boundaries. It builds x-axis ticks one step apart, labelled as day numbers or month names.
 * It spreads five y-axis ticks from a rounded minimum to a rounded maximum and formats them as
 * short USD amounts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Graphics;
using Dorladex.Data;
using Dorladex.Models;

namespace Dorladex.Controls
{
	class GraphMoneyTime<T> : Graph<T>
	{
		GraphMoneyTimeStep step;

		public GraphMoneyTime ()
		{
		}

		public GraphMoneyTimeStep Step {
			get {
				return step;
			}
			set {
				if (step != value) {
					step = value;
					OnPropertyChanged ("Step");
				}
			}
		}

		protected override GraphSource<T> CreateSource ()
		{
			return new GraphMoneyTimeSource<T> (this);
		}
	}

	class GraphMoneyTimeSource<T> : GraphSource<T>
	{
		public GraphMoneyTimeSource (Graph<T> graph) : base (graph)
		{
		}

		public GraphMoneyTime<T> Graph {
			get {
				return (GraphMoneyTime<T>)base.Graph;
			}
		}

		public override string GetXAxisLabel (float x)
		{
			var dt = GetDateTime (x);
			if (Graph.Step == GraphMoneyTimeStep.Days) {
				return dt.Day.ToString ();
			} else {
				return dt.ToString ("MMM");
			}
		}

		public override float[] GetXAxisValues (float minX, float maxX)
		{
			var start = GetDateTime (minX);
			var end = GetDateTime (maxX);
			var step = Graph.Step;
			if (step == GraphMoneyTimeStep.Days) {
				// Days snap to the nearest midnight: a time before noon goes back to its own date,
				// and noon or later moves on to the next day. GetAdjustedX uses the same rule, so
				// points line up with ticks.
				if (start.Hour < 12) {
					start = start.Date;
				} else {
					start = start.Date.AddDays (1d);
				}
			} else {
				start = start.GetMonthOf ();
				end = end.GetMonthOf ();
			}
			// A range that collapses to one boundary would give a single tick, so it is widened to
			// 15 days or 12 months.
			if (start == end) {
				if (step == GraphMoneyTimeStep.Days) {
					end = start.AddDays (15d);
				} else {
					end = start.AddMonths (12);
				}
			}
			var l = new List<float> ();
			l.Add (start.GetTimestamp ());
			while (start < end) {
				if (step == GraphMoneyTimeStep.Days) {
					start = start.AddDays (1d);
				} else {
					start = start.AddMonths (1);
				}
				l.Add (start.GetTimestamp ());
			}
			return l.ToArray ();
		}

		public override string GetYAxisLabel (float y)
		{
			return ((decimal)y).ToCurrencyUsdShort ();
		}

		public override float[] GetYAxisValues (float minY, float maxY)
		{
			// A flat series still needs a span. For example, 50..50 becomes 45..55, 0..0 becomes
			// 0..100, and the lower bound is never pushed below zero.
			if (minY == maxY) {
				if (maxY == 0) {
					maxY = 100;
					minY = 0;
				} else {
					maxY = maxY + maxY * 0.1f;
					minY = Math.Max (0, minY - minY * 0.1f);
				}
			}
			// The loop finds the power of ten just below |maxY| and rounds maxY up to a multiple
			// of it. For 45..55: v = 55 stops at bucket 100 with factor 10, so maxY becomes 60 and
			// interval becomes 10. minY is then floored to 40, and the ticks are 40, 45, 50, 55,
			// 60.
			var v = Math.Abs (maxY);
			var interval = 1f;
			var bucket = 10f;
			var factor = 1f;
			while (true) {
				if (v < bucket) {
					maxY = (float)Math.Sign (maxY) * (float)Math.Ceiling (v / factor) * factor;
					interval = factor;
					break;
				}
				bucket *= 10;
				factor *= 10;
			}
			minY = (float)Math.Sign (minY) * (float)Math.Floor (Math.Abs (minY) / interval) * interval;
			var y = new float[5];
			y [0] = minY;
			for (int i = 1; i < 5; i++) {
				y [i] = y [i - 1] + (maxY - minY) / 4;
			}
			return y;
		}

		/// <summary>
		/// Snaps a data point's x to the same day or month boundary that GetXAxisValues produces
		/// ticks for.
		/// </summary>
		public override float GetAdjustedX (float x)
		{
			var dt = GetDateTime (x);
			if (Graph.Step == GraphMoneyTimeStep.Days) {
				if (dt.Hour < 12) {
					return dt.Date.GetTimestamp ();
				} else {
					return dt.Date.AddDays (1d).GetTimestamp ();
				}
			} else {
				var dr = dt.GetMonthOf ();
				return dr.GetTimestamp ();
			}
		}

		DateTime GetDateTime (float seconds)
		{
			// The int cast drops fractional seconds before the timestamp is converted.
			return ((int)seconds).FromTimestamp ();
		}
	}
}

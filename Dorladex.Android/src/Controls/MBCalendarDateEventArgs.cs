/*
 * Event data carrying a single DateTime, fixed when the args are created.
 */
using System;

namespace Dorladex.Controls {
	internal class MBCalendarDateEventArgs : EventArgs {
	
		private DateTime date;

		public MBCalendarDateEventArgs (DateTime dt)
		{
			date = dt;
		}
				
		public DateTime Date {
			get { return date; }
		}
	}
}

/*
 * Holds the app's shared sound effects as static read-only MBSound instances, each created once
 * from a path under the Sounds folder when the type is initialized. Every field names a user
 * interface event, and callers share the same instances.
 */
namespace Dorladex.Controls
{
	static class Sounds
	{
		/// <summary>
		/// Paths carry no file extension and are passed unchanged to the MBSound constructor.
		/// </summary>
		public static readonly MBSound AlertIn = new MBSound("Sounds/music_marimba_alert_in");
		public static readonly MBSound Back = new MBSound("Sounds/pop_note");
		public static readonly MBSound Button = new MBSound("Sounds/pop_char");
		public static readonly MBSound BillDropStarted = new MBSound("Sounds/etc_woosh_mid");
		public static readonly MBSound BillTearCompleted = new MBSound("Sounds/click_12");
		public static readonly MBSound BillPayCompleted = new MBSound("Sounds/chime_done");
		public static readonly MBSound RefreshStarted = new MBSound("Sounds/beep_trip_up_echo");
		public static readonly MBSound RefreshCompleted = new MBSound("Sounds/pop_drip_mid");
		public static readonly MBSound ItemSelected = new MBSound("Sounds/beep_octave_on");
		public static readonly MBSound ItemUnselected = new MBSound("Sounds/beep_octave_off");
		public static readonly MBSound SendMessageCompleted = new MBSound("Sounds/chime_digi_up");
		public static readonly MBSound Shard = new MBSound("Sounds/etc_woosh_verb");
		public static readonly MBSound SignedOut = new MBSound("Sounds/beep_trip_down_echo");
		public static readonly MBSound TableView = new MBSound("Sounds/click_ping");
		public static readonly MBSound ToggleOn = new MBSound("Sounds/beep_ping_on");
		public static readonly MBSound ToggleOff = new MBSound("Sounds/beep_ping_off");
	}
}

namespace Dorladex.Models
{
	/// <summary>
	/// Indicates the mode behind how the verification code should be sent to the user. This is
	/// also used for the user to request that the code be sent in another mode.
	/// </summary>
	public enum ResendCodeMode
	{
		/// <summary>
		/// Text is zero, so an unset mode means a text message.
		/// </summary>
		Text = 0,
		Voice = 1,
		Call = 2,
		SMS = 3,
		Standard = 4,
		ViaSMS = 5,
		ViaVoice = 6,
	}
}

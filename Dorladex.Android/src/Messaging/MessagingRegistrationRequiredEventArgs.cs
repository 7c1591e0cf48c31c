/*
 * Event payload that carries only a reason code for a required messaging registration.
 */
using System;

namespace Dorladex.Messaging
{
	public sealed class MessagingRegistrationRequiredEventArgs : EventArgs
	{
		public MessagingRegistrationRequiredEventArgs(string reasonCode)
		{
			this.ReasonCode = reasonCode;
		}

		public string ReasonCode { get; private set; }
	}
}

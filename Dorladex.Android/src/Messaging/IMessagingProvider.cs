/*
 * Push messaging source that registers and unregisters the device. It reports registration,
 * incoming messages and registration-required notices through events.
 */
using System;

namespace Dorladex.Messaging
{
	internal interface IMessagingProvider
	{
		event EventHandler<MessagingRegisteredEventArgs> Registered;
		event EventHandler<MessagingMessageReceivedEventArgs> MessageReceived;
		event EventHandler<MessagingRegistrationRequiredEventArgs> RegistrationRequired;
		
		void Register();
		void Unregister();
	}
}

/*
 * Runs the sign-out screen. Shortly after initialization it removes the user and then signs out
 * when an Unregistered parameter is present and the client reports no registration; otherwise it
 * just signs out. Each step waits for a minimum time measured from its own start, and the flow
 * ends by navigating to the start view.
 */
using Dorladex.Models;
using System;

namespace Dorladex.ViewModels.Settings
{
	public class SignOutViewModel : ViewModel
	{
		public SignOutViewModel()
		{
		}

		protected override void OnInitialized()
		{
			this.Defer
			(
				delay: TimeSpan.FromMilliseconds(1),
				callback: () =>
				{
					var start = DateTime.UtcNow; 

					if (this.HasParameter("Unregistered") == true && this.Client.Settings.IsRegistered == false)
					{
						var message = this.GetParameter("Message");

						this.Client.RemoveUser
						(
							message: message,
							
							callback: error =>
							{
								if (this.IsDisposed == true)
								{
									return;
								}

								// This holds the screen for at least three seconds from the start
								// captured above, even if removal returns sooner.
								this.DeferAtLeast
								(
									delay: TimeSpan.FromSeconds(3),
									start: start,

									callback: () => 
									{
										if (this.IsDisposed == true)
										{
											return;
										}

										this.OnRemoveUserCompleted();
									}
								);
							}
						);
					}
					else
					{
						this.Client.SignOut
						(
							onCompleted: error =>
							{
								this.DeferAtLeast
								(
									delay: TimeSpan.FromSeconds(2),
									start: start,

									callback: () => 
									{
										this.Navigator.ViewStart(fromSignOut: true);
									}
								);
							}
						);
					}
				}
			);
		}

		private void OnRemoveUserCompleted()
		{
			var start = DateTime.UtcNow; 

			this.Client.SignOut
			(
				onCompleted: error =>
				{
					if (this.IsDisposed == true)
					{
						return;
					}

					this.DeferAtLeast
					(
						delay: TimeSpan.FromSeconds(2),
						start: start,

						callback: () => 
						{
							this.Navigator.ViewStart(fromSignOut: true);
						}
					);
				}
			);
		}
	}
}

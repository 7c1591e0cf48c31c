/*
 * Shows one notification identified by the NotificationID parameter. Initialization loads it and
 * navigates back if it is not found; otherwise it subscribes to the notification's property
 * changes and marks it as read. The model's Title, Subtitle and Content appear here as Subtitle,
 * Description and Content, and OnNotificationPropertyChanged applies the same renaming when they
 * change. Delete removes the notification and navigates back on success.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;

using Dorladex.Models;
using Dorladex.Models.Core;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Notifications
{
	public class NotificationViewModel : ViewModel
	{
		private readonly ICommand replyCommand;
		private readonly ICommand deleteCommand;
		private Notification notification;
		/// <summary>
		/// Ignores repeated Delete calls until the removal callback runs.
		/// </summary>
		private bool deletePending;
		/// <summary>
		/// Set before the request, so each instance sends at most one mark-as-read call, even if
		/// that call fails.
		/// </summary>
		private bool markedAsRead;

		public NotificationViewModel()
		{
			replyCommand = new Command(Reply);
			deleteCommand = new Command(Delete);
		}

		public ICommand ReplyCommand
		{
			get { return replyCommand; }
		}

		public ICommand DeleteCommand
		{
			get { return deleteCommand; }
		}

		public string Subtitle
		{
			get { return notification != null ? notification.Title : null; }
		}

		public string Description
		{
			get { return notification != null ? notification.Subtitle : null; }
		}

		public string Content
		{
			get { return notification != null ? notification.Content : null; }
		}

		protected override void OnInitialized()
		{
			Populate();

			base.OnInitialized();
		}

		protected override void OnDisposed()
		{
			if (notification != null)
			{
				// Unhooks the handler added in Populate so the notification no longer calls into
				// this disposed instance.
				notification.PropertyChanged -= OnNotificationPropertyChanged;
				notification = null;
			}
			
			base.OnDisposed();
		}

		private void Close()
		{
			Navigator.Back();
		}

		private void Populate()
		{
			string notificationId = GetParameter("NotificationID");
			IsBusy = true;

			Client.LoadNotification(notificationId, notification =>
			{
				IsBusy = false;

				if (IsDisposed)
					return;

				// A missing notification is logged and the screen closes rather than showing empty
				// content.
				if (notification == null)
				{
					LogWarning("Notification not found. NotificationID={0}", notificationId);
					Close();
					return;
				}

				this.notification = notification;
				this.notification.PropertyChanged += OnNotificationPropertyChanged;
				OnPropertyChanged(String.Empty);
				MarkAsRead();
			});
		}

		private void Reply()
		{
			Navigator.ViewSupport();
		}

		private void Delete()
		{
			if (deletePending)
				return;

			deletePending = true;
			IsBusy = true;

			Client.RemoveNotification(notification, error =>
			{
				deletePending = false;
				IsBusy = false;

				if (IsDisposed)
					return;

				if (error != null)
				{
					MessageBox.ShowError(error);
					return;
				}

				Close();
			});
		}

		private void MarkAsRead()
		{
			if (markedAsRead)
				return;

			markedAsRead = true;

			Client.MarkNotificationAsRead(notification, error =>
			{
				if (IsDisposed)
					return;

				// A failure is only logged; the user sees nothing.
				if (error != null)
					LogWarning("Unable to mark notification as read. NotificationID={0}", notification.Id);
			});
		}

		private void OnNotificationPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				// The model's Title feeds this view model's Subtitle, and its Subtitle feeds
				// Description.
				case "Title":
					OnPropertyChanged(nameof(Subtitle));
					break;
				case "Subtitle":
					OnPropertyChanged(nameof(Description));
					break;
				case "Content":
					OnPropertyChanged(nameof(Content));
					break;
			}
		}
	}
}

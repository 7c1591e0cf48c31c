/*
 * Shows message boxes one at a time and queues further requests in FIFO order. Show marks a dialog
 * busy, waits for the navigator to finish navigating, defers through Scheduler, and then presents
 * it on the current controller's page. Every end path, whether hidden, abandoned or a connectivity
 * popup, goes through OnHidden, which clears the state and shows the next queued request. Errors
 * with network codes use the navigator's connectivity popup instead of a message box.
 */
namespace Dorladex.Controls
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using Dorladex.Controllers;
    using Dorladex.Models;
    using Dorladex.Navigation;
    using Dorladex.Resources;
    using Dorladex.Scheduling;
	using Dorladex.Controls;

    #endregion

    internal sealed class MessageBoxService : IMessageBoxService
    {
        #region MessageBoxInfo

        /// <summary>
        /// Captures the controller at request time so a dialog can be dropped if the controller has
        /// changed before it appears.
        /// </summary>
        private class MessageBoxInfo
        {
            public DorladexController Controller { get; set; }
            public ServiceError Error { get; set; }
            public string Title { get; set; }
            public string Text { get; set; }
            public string ConfirmText { get; set; }
            public Action ConfirmCallback { get; set; }
            public string CancelText { get; set; }
            public Action CancelCallback { get; set; }
        }

        #endregion

        #region Variables

        private INavigator navigator;
        /// <summary>
        /// Pending requests, in arrival order.
        /// </summary>
        private Queue<MessageBoxInfo> dialogs;
        private MessageBoxInfo dialogInfo;
        /// <summary>
        /// True from Show until OnHidden, including the wait for navigation before the box is
        /// visible.
        /// </summary>
        private bool dialogShown;

        #endregion

        #region Constructors

        public MessageBoxService(INavigator navigator)
        {
            #region Initialization

            this.dialogs = new Queue<MessageBoxInfo>();

            this.navigator = navigator;

	        #endregion
        }

        #endregion

        #region IMessageBoxService Members

        /// <summary>
        /// Also true while a request waits for navigation or the deferred call.
        /// </summary>
        public bool IsDisplayed { get { return this.dialogShown; } }

        public void ShowMessage(string title, string description, Action callback = null)
        {
            this.ShowMessage(title, description, Strings.OK, callback);
        }

        public void ShowMessage(string title, string description, string confirmText,
            Action callback = null)
        {
            Show(new MessageBoxInfo
                 {
                     Controller = DorladexApplication.Current.Controller,
                     Title = title,
                     Text = description,
                     ConfirmText = confirmText,
                     ConfirmCallback = callback
                 });
        }

        public void ShowConfirmation(string title, string description, string confirmText, string cancelText,
            Action confirm, Action cancel = null)
        {
            Show(new MessageBoxInfo
            {
                Controller = DorladexApplication.Current.Controller,
                Title = title,
                Text = description,
                ConfirmText = confirmText,
                ConfirmCallback = confirm,
                CancelText = cancelText,
                CancelCallback = cancel
            });
        }

        /// <summary>
        /// Adapts to the two-callback form: confirm passes true, cancel passes false.
        /// </summary>
        public void ShowConfirmation(string title, string description, string confirmText,
            string cancelText, Action<bool> callback)
        {
            this.ShowConfirmation(title, description, confirmText, cancelText, 
                () =>
                {
                    if (callback != null)
                        callback(true);
                },
                () =>
                {
                    if (callback != null)
                        callback(false);
                });
        }

        /// <summary>
        /// error must be non-null, because Message is read immediately.
        /// </summary>
        public void ShowError(ServiceError error, Action callback = null)
        {
            Show(new MessageBoxInfo
                 {
                     Controller = DorladexApplication.Current.Controller,
                     Error = error,
                     Title = Strings.ErrorTitle,
                     Text = error.Message,
                     ConfirmText = Strings.OK,
                     ConfirmCallback = callback
                 });
        }

        public void ShowError(string description, Action callback = null)
        {
            Show(new MessageBoxInfo
            {
                Controller = DorladexApplication.Current.Controller,
                Title = Strings.ErrorTitle,
                Text = description,
                ConfirmText = Strings.OK,
                ConfirmCallback = callback
            });
        }

        /// <summary>
        /// Affects only the current dialog; queued requests stay queued. A single-button box passes
        /// its confirm callback, and any other box passes its cancel callback.
        /// </summary>
        public void Hide()
        {
            if (this.dialogShown && this.dialogInfo != null)
            {
                DorladexController controller = DorladexApplication.Current.Controller;

                if (controller != null)
                {
                    Page page = controller.Page;

                    if (page != null)
                    {
                        if (String.IsNullOrEmpty(this.dialogInfo.CancelText))
                            page.HideMessageBox(true, dialogInfo.ConfirmCallback);
                        else
                            page.HideMessageBox(true, dialogInfo.CancelCallback);
                    }
                }
            }
        }

	    #endregion

        #region Helpers

        /// <summary>
        /// A request that arrives while another is active waits in the queue.
        /// </summary>
        private void Show(MessageBoxInfo info)
        {
            if (this.dialogShown)
            {
                this.dialogs.Enqueue(info);
            }
            else
            {
                this.dialogInfo = info;
                this.dialogShown = true;

                // Presentation waits for navigation to complete and then for a Scheduler deferral
                // before running.
                this.navigator.OnNavigationCompleted(() =>
                {
                    Scheduler.Defer(() =>
                    {
                        this.OnNavigationCompleted(info);
                    });
                });
            }
        }

        /// <summary>
        /// Each abandon path calls OnHidden so the queue keeps moving. A dialog is dropped if it is
        /// no longer current, if the controller changed, or if there is no page.
        /// </summary>
        private void OnNavigationCompleted(MessageBoxInfo info)
        {
            DorladexController controller = DorladexApplication.Current.Controller;

            if (controller != null)
            {
                if (this.dialogInfo != info)
                {
                    this.OnHidden();
                    return;
                }

                if (controller != info.Controller)
                {
                    this.OnHidden();
                    return;
                }

                Page page = controller.Page;

                if (page == null)
                {
                    this.OnHidden();
                    return;
                }

                ServiceError error = info.Error;

                if (error != null)
                {
                    // These two error codes show the connectivity popup; the confirm callback runs
                    // when that popup reports back.
                    if (error.Code == "ClientNetworkUnavailable" || error.Code == "NetworkError")
                    {
                        this.navigator.ViewConnectivityPopup(() =>
                        {
                            this.OnAction(info.ConfirmCallback);
                            this.OnHidden();
                        });

                        return;
                    }
                }

                // CancelText may be null for single-button boxes. The last callback runs OnHidden,
                // which starts the next queued request.
                page.ShowMessageBox(info.Title, info.Text, info.ConfirmText,
                                    () => this.OnAction(info.ConfirmCallback),
                                    info.CancelText,
                                    () => this.OnAction(info.CancelCallback),
                                    () => this.OnHidden());
            }
            else
                this.OnHidden();
        }

        private void OnAction(Action callback)
        {
            if (callback != null)
                callback();
        }

        /// <summary>
        /// The flags are cleared before dequeuing so Show takes its display path instead of
        /// re-queuing.
        /// </summary>
        private void OnHidden()
        {
            this.dialogInfo = null;
            this.dialogShown = false;

            if (this.dialogs.Count > 0)
                this.Show(this.dialogs.Dequeue());
        }

        #endregion
    }
}

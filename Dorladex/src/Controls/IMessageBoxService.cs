/*
 * Modal message box offering plain messages, confirmations and errors, each with an optional
 * callback. One confirmation overload takes separate confirm and cancel actions, the other a
 * single Action<bool>. IsDisplayed and Hide let callers check or close the box.
 */
using System;
using Dorladex.Models;

namespace Dorladex.Controls {
    public interface IMessageBoxService {
        bool IsDisplayed { get; }
        void Hide();
        void ShowMessage(string title, string description, Action callback = null);
        void ShowMessage(string title, string description, string confirmText, Action callback = null);
        void ShowConfirmation(string title, string description, string confirmText, string cancelText, Action confirm, Action cancel = null);
        void ShowConfirmation(string title, string description, string confirmText, string cancelText, Action<bool> callback);
        void ShowError(ServiceError error, Action callback = null);
        void ShowError(string message, Action callback = null);
    }
}

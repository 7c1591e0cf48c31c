/*
 * Base view model for screens that show a pending indicator, a completed banner and one modal
 * "follow-up" at a time, such as a confirmation, an input prompt, an error or a help topic. The
 * FollowUp property holds the single active follow-up, and replacing or clearing it disposes the
 * previous one. Each Show method builds a FollowUp model, wraps it in a FollowUpViewModel with
 * confirm and cancel callbacks, and assigns it. The Defer methods set pending or completed state
 * at once, then run the caller's action after a delay, skipping it if the view model was disposed
 * meanwhile. Setting IsOperationPending to false also closes the active follow-up.
 */
using Dorladex.Data;
using Dorladex.Models;
using Dorladex.Resources;
using Dorladex.ViewModels.Billers;
using System;

namespace Dorladex.ViewModels
{
    public abstract class FollowUpCapableViewModel
        : ViewModel
    {
        private FollowUpViewModel followUp;
        private bool isOperationPending;
        private bool isOperationCompleted;
        private string operationCompletedTitle;
        private string operationCompletedText;
        private string operationCompletedTooltip;
        private string operationPendingText;
        private string operationPendingTitle;

        protected FollowUpCapableViewModel()
            : base()
        {
        }

        public FollowUpViewModel FollowUp
        {
            get
            {
                return this.followUp;
            }
            // Assigning a new value, null included, disposes the old follow-up first. Views
            // therefore never see two live follow-ups, and holding on to a replaced instance is
            // not supported.
            protected set
            {
                if (this.followUp != value)
                {
                    if (this.followUp != null)
                    {
                        this.followUp.Dispose();
                    }
                    this.followUp = value;
                    this.OnPropertyChanged(nameof(FollowUp));
                }
            }
        }

        public bool IsOperationCompleted
        {
            get
            {
                return this.isOperationCompleted;
            }
            protected set
            {
                if (this.isOperationCompleted != value)
                {
                    this.isOperationCompleted = value;
                    // The text and tooltip notifications are raised as well, so bindings that
                    // depend on the completed flag re-evaluate even when the text is unchanged.
                    this.OnPropertyChanged(nameof(OperationCompletedText));
                    this.OnPropertyChanged(nameof(OperationCompletedTooltip));
                    this.OnPropertyChanged(nameof(IsOperationCompleted));
                }
            }
        }

        public bool IsOperationPending
        {
            get
            {
                return this.isOperationPending;
            }
            protected set
            {
                if (this.isOperationPending != value)
                {
                    this.isOperationPending = value;
                    this.OnPropertyChanged(nameof(IsOperationPending));

                    // Ending the pending state also closes any open follow-up. Through the
                    // FollowUp setter this disposes it, which is how DeferActionError's dismissal
                    // closes the error dialog.
                    if (!value)
                    {
                        this.FollowUp = null;
                    }
                }
            }
        }

        public string OperationCompletedText
        {
            get
            {
                return this.operationCompletedText;
            }
            protected set
            {
                if (this.operationCompletedText != value)
                {
                    this.operationCompletedText = value;
                    this.OnPropertyChanged(nameof(OperationCompletedText));
                }
            }
        }

        public string OperationCompletedTitle
        {
            get
            {
                return this.operationCompletedTitle;
            }
            protected set
            {
                if (this.operationCompletedTitle != value)
                {
                    this.operationCompletedTitle = value;
                    this.OnPropertyChanged(nameof(OperationCompletedTitle));
                }
            }
        }

        public string OperationCompletedTooltip
        {
            get
            {
                return this.operationCompletedTooltip;
            }
            protected set
            {
                if (this.operationCompletedTooltip != value)
                {
                    this.operationCompletedTooltip = value;
                    this.OnPropertyChanged(nameof(OperationCompletedTooltip));
                }
            }
        }

        public string OperationPendingText
        {
            get
            {
                return this.operationPendingText;
            }
            private set
            {
                if (this.operationPendingText != value)
                {
                    this.operationPendingText = value;
                    this.OnPropertyChanged(nameof(OperationPendingText));
                }
            }
        }

        public string OperationPendingTitle
        {
            get
            {
                return this.operationPendingTitle;
            }
            private set
            {
                if (this.operationPendingTitle != value)
                {
                    this.operationPendingTitle = value;
                    this.OnPropertyChanged(nameof(OperationPendingTitle));
                }
            }
        }

        /// <summary>
        /// The overloads without a delay use 1.5 seconds, and the ones without a title pass a null
        /// title. All of them funnel into the four-argument version.
        /// </summary>
        protected virtual void DeferActionStart(string text, System.Action action)
        {
            DeferActionStart(null, text, action, TimeSpan.FromSeconds(1.5));
        }

        protected virtual void DeferActionStart(string text, System.Action action, TimeSpan delay)
        {
            DeferActionStart(null, text, action, delay);
        }

        protected virtual void DeferActionStart(string title, string text, System.Action action)
        {
            DeferActionStart(title, text, action, TimeSpan.FromSeconds(1.5));
        }

        /// <summary>
        /// Shows the pending state at once and runs the action after the delay. For example,
        /// DeferActionStart("Saving", save) shows "Saving" and calls save about 1.5 seconds later.
        /// IsOperationPending stays true until a caller resets it.
        /// </summary>
        protected virtual void DeferActionStart(string title, string text, System.Action action, TimeSpan delay)
        {
            this.OperationPendingText = text;
            this.OperationPendingTitle = title;
            this.IsOperationPending = true;
            this.Defer(delay, () =>
            {
                // The screen may be closed before the timer fires, so a disposed view model never
                // runs the action.
                if (!IsDisposed)
                {
                    action();
                }
            });
        }

        protected virtual void DeferActionEnd(string text, System.Action action)
        {
            DeferActionEnd(null, text, null, action);
        }

        protected virtual void DeferActionEnd(string title, string text, System.Action action)
        {
            DeferActionEnd(title, text, null, action);
        }

        /// <summary>
        /// Shows the completed banner immediately and runs the action after a fixed 3 seconds. The
        /// action may be null, in which case only the banner is shown. This does not reset
        /// IsOperationPending.
        /// </summary>
        protected virtual void DeferActionEnd(string title, string text, string tooltip, System.Action action)
        {
            this.OperationCompletedText = text;
            this.OperationCompletedTitle = title;
            this.OperationCompletedTooltip = tooltip;
            this.IsOperationCompleted = true;
            this.Defer(TimeSpan.FromSeconds(3.0), () =>
            {
                if (!IsDisposed && action != null)
                {
                    action();
                }
            });
        }

        /// <summary>
        /// Waits 1.5 seconds, then shows the error's message in an error follow-up. The error is
        /// dereferenced only when the delay elapses, so it must be non-null by then.
        /// </summary>
        protected virtual void DeferActionError(ServiceError error, System.Action callback = null)
        {
            this.Defer(TimeSpan.FromSeconds(1.5), () =>
            {
                if (!IsDisposed)
                {
                    ShowErrorFollowUp(error.Message, () =>
                    {
                        // Dismissing the error clears the pending state, which also closes the
                        // follow-up, before the optional callback runs.
                        this.IsOperationPending = false;

                        if (callback != null)
                        {
                            callback();
                        }
                    });
                }
            });
        }

        protected virtual void ShowNumericInputFollowUp(string title, string message, string placeholderText, int maxLength, Validator<string, string, bool> validator, System.Action<string> callback, System.Action callbackCancel)
        {
            ShowInputFollowUp(FollowUpType.InputNumeric, title, message, placeholderText, Strings.CommandSave, Strings.CommandCancel, maxLength, validator, callback, callbackCancel);
        }

        protected virtual void ShowTextInputFollowUp(string title, string message, string placeholderText, int maxLength, Validator<string, string, bool> validator, System.Action<string> callback, System.Action callbackCancel)
        {
            ShowInputFollowUp(FollowUpType.InputText, title, message, placeholderText, Strings.CommandSave, Strings.CommandCancel, maxLength, validator, callback, callbackCancel);
        }

        protected virtual void ShowTextInputFollowUp(string title, string message, string placeholderText, string commandSave, string commandCancel, int maxLength, Validator<string, string, bool> validator, System.Action<string> callback, System.Action callbackCancel = null, string commandTextAction = null, System.Action callbackTextAction = null)
        {
            ShowInputFollowUp(FollowUpType.InputText, title, message, placeholderText, commandSave, commandCancel, maxLength, validator, callback, callbackCancel, commandTextAction, callbackTextAction);
        }

        /// <summary>
        /// Shared builder for the numeric and text prompts. It wires three outcomes: confirm passes
        /// the entered text, cancel and the optional extra text action call their callbacks, and
        /// every outcome closes this particular follow-up.
        /// </summary>
        private void ShowInputFollowUp(FollowUpType type, string title, string message, string placeholderText, string commandSave, string commandCancel, int maxLength, Validator<string, string, bool> validator, System.Action<string> callback, System.Action callbackCancel, string commandTextAction = null, System.Action callbackTextAction = null)
        {
            var followUp = new FollowUp
            {
                CancelText = commandCancel,
                ConfirmText = commandSave,
                ActionText = commandTextAction,
                InputMaxLength = maxLength,
                InputPlaceholderText = placeholderText,
                Message = message,
                Title = title,
                Type = type
            };
            FollowUp = new FollowUpViewModel(followUp, validator, () =>
            {
                if (!IsDisposed)
                {
                    // Clearing first and calling back second lets the callback open a new
                    // follow-up without it being removed afterwards. The entered text is read from
                    // the model object captured by this closure, so it is still available after
                    // the view model wrapping it is disposed.
                    ClearFollowUp(followUp);
                    callback(followUp.InputText);
                }
            }, () =>
            {
                if (!IsDisposed)
                {
                    if (callbackCancel != null)
                    {
                        callbackCancel();
                    }
                    // Here the cancel callback runs before the clear. If it opened another
                    // follow-up, ClearFollowUp sees a different model and leaves the new one in
                    // place.
                    ClearFollowUp(followUp);
                }
            }, () =>
            {
                if (!IsDisposed)
                {
                    if (callbackTextAction != null)
                    {
                        callbackTextAction();
                    }
                    ClearFollowUp(followUp);
                }
            });
        }

        /// <summary>
        /// Same pattern as the input prompts, but on confirm the callback receives the Profile
        /// filled in on the model, limited to the requested fields.
        /// </summary>
        protected virtual void ShowProfileFollowUp(string title, string message, string confirmText, string cancelText, ProfileFields fields, System.Action<Profile> callback, System.Action callbackCancel)
        {
            var followUp = new FollowUp
            {
                Message = message,
                Title = title,
                Type = FollowUpType.Profile,
                CancelText = cancelText,
                ConfirmText = confirmText,
                ProfileFields = fields
            };
            FollowUp = new FollowUpViewModel(followUp, () =>
            {
                if (!IsDisposed)
                {
                    ClearFollowUp(followUp);
                    callback(followUp.Profile);
                }
            }, () =>
            {
                if (!IsDisposed)
                {
                    if (callbackCancel != null)
                    {
                        callbackCancel();
                    }
                    ClearFollowUp(followUp);
                }
            });
        }

        /// <summary>
        /// The short overloads pass a null secondary message and, where omitted, a null cancel
        /// callback.
        /// </summary>
        protected virtual void ShowConfirmationFollowUp(string title, string message, string confirmText, string cancelText, System.Action callback)
        {
            ShowConfirmationFollowUp(title, message, null, confirmText, cancelText, callback);
        }

        protected virtual void ShowConfirmationFollowUp(string title, string message, string confirmText, string cancelText, System.Action callback, System.Action callbackCancel)
        {
            ShowConfirmationFollowUp(title, message, null, confirmText, cancelText, callback, callbackCancel);
        }

        protected virtual void ShowConfirmationFollowUp(string title, string message, string secondaryMessage, string confirmText, string cancelText, System.Action callback)
        {
            ShowConfirmationFollowUp(title, message, secondaryMessage, confirmText, cancelText, callback, null);
        }

        protected virtual void ShowConfirmationFollowUp(string title, string message, string secondaryMessage, string confirmText, string cancelText, System.Action callback, System.Action callbackCancel)
        {
            var followUp = new FollowUp
            {
                CancelText = cancelText,
                ConfirmText = confirmText,
                Message = message,
                SecondaryMessage = secondaryMessage,
                Title = title,
                Type = FollowUpType.Confirmation
            };
            FollowUp = new FollowUpViewModel(followUp, () =>
            {
                if (!IsDisposed)
                {
                    ClearFollowUp(followUp);
                    callback();
                }
            }, () =>
            {
                if (!IsDisposed)
                {
                    if (callbackCancel != null)
                    {
                        callbackCancel();
                    }
                    ClearFollowUp(followUp);
                }
            });
        }

        /// <summary>
        /// Confirm and cancel both invoke the same callback. Neither path clears FollowUp here, so
        /// the message stays the active follow-up until it is replaced or IsOperationPending
        /// becomes false.
        /// </summary>
        protected virtual void ShowMessageFollowUp(string title, string message, System.Action callback)
        {
            FollowUp = new FollowUpViewModel(new FollowUp
            {
                ConfirmText = Strings.OK,
                Message = message,
                Title = title,
                Type = FollowUpType.Message
            },
            () =>
            {
                if (!IsDisposed)
                {
                    callback();
                }
            },
            () =>
            {
                if (!IsDisposed)
                {
                    callback();
                }
            });
        }

        /// <summary>
        /// Loads the topic first and shows the follow-up only when the load reports back. When the
        /// topic is null, a warning is logged and a generic server error message is shown instead.
        /// In both cases the caller's callback runs once the user dismisses the dialog.
        /// </summary>
        protected virtual void ShowHelpTopicFollowUp(string topicId, System.Action callback)
        {
            Client.LoadHelpTopic(topicId, (topic) =>
            {
                if (topic == null)
                {
                    LogWarning("Help topic not available. TopicID={0}", topicId);
                    ShowErrorFollowUp(ServiceError.ServerInternalError().Message, () =>
                    {
                        if (!IsDisposed)
                        {
                            callback();
                        }
                    });
                    return;
                }

                FollowUp = new FollowUpViewModel(new FollowUp
                {
                    TopicId = topic.Id,
                    ConfirmText = Strings.OK,
                    Message = topic.Content,
                    Title = topic.Subject,
                    Type = FollowUpType.HelpTopic
                },
                () =>
                {
                    if (!IsDisposed)
                    {
                        callback();
                    }
                },
                () =>
                {
                    if (!IsDisposed)
                    {
                        callback();
                    }
                });
            });
        }

        protected virtual void ShowPrismPlusFollowUp(string title, string message, string accountId, System.Action<string> callback, System.Action callbackCancel)
        {
            var followUp = new FollowUp
            {
                CancelText = Strings.CommandNoThanks,
                ConfirmText = Strings.CommandSoundsGood,
                Message = message,
                Title = title,
                Type = FollowUpType.PrismPlus,
                AccountId = accountId
            };
            FollowUp = new FollowUpViewModel(followUp, () =>
            {
                if (!IsDisposed)
                {
                    // The account ID is read from the view model before ClearFollowUp, because
                    // clearing sets FollowUp to null and disposes it. Reading it afterwards would
                    // dereference null.
                    string accountID = FollowUp.AccountId;
                    ClearFollowUp(followUp);
                    callback(accountID);
                }
            }, () =>
            {
                if (!IsDisposed)
                {
                    if (callbackCancel != null)
                    {
                        callbackCancel();
                    }
                    ClearFollowUp(followUp);
                }
            });
        }

        /// <summary>
        /// Confirming passes the chosen record to the callback but leaves the follow-up open. Only
        /// cancelling clears it.
        /// </summary>
        protected virtual void ShowSearchResultsFollowUp(string title, string message, string cancelText, RecordViewModel[] records, System.Action<RecordViewModel> callback, System.Action callbackCancel)
        {
            var followUp = new FollowUp
            {
                Title = title,
                Message = message,
                ConfirmText = Strings.CommandYes,
                CancelText = cancelText,
                Type = FollowUpType.SearchResults
            };
            FollowUp = new FollowUpViewModel(followUp, records, (record) =>
            {
                if (!IsDisposed)
                {
                    callback(record);
                }
            }, () =>
            {
                if (!IsDisposed)
                {
                    if (callbackCancel != null)
                    {
                        callbackCancel();
                    }
                    ClearFollowUp(followUp);
                }
            });
        }

        /// <summary>
        /// Uses the shared error title and an OK button. Confirm and cancel both lead to the same
        /// callback.
        /// </summary>
        protected virtual void ShowErrorFollowUp(string message, System.Action callback)
        {
            FollowUp = new FollowUpViewModel(new FollowUp
            {
                Message = message,
                ConfirmText = Strings.OK,
                Title = Strings.ErrorTitle,
                Type = FollowUpType.Error
            },
            () =>
            {
                if (!IsDisposed)
                {
                    callback();
                }
            },
            () =>
            {
                if (!IsDisposed)
                {
                    callback();
                }
            });
        }

        /// <summary>
        /// Removes the follow-up only if it is still the one that was shown. If a newer follow-up
        /// has replaced it, the newer one is left untouched.
        /// </summary>
        private void ClearFollowUp(FollowUp followUp)
        {
            if (FollowUp != null && FollowUp.FollowUp == followUp)
            {
                FollowUp = null;
            }
        }
    }
}

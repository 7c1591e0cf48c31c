/*
 * Provides the common base for screen view models. It gives access to application services, string
 * key/value navigation parameters with typed parsers, INotifyDataErrorInfo validation errors,
 * deferred callbacks that are skipped after disposal, and callbacks to the screen that opened this
 * one. Initialize stores the parameters, runs OnInitialized and queues OnInitializeDeferred
 * through the scheduler; Dispose resets that state, cancels tracked timers and calls OnDisposed.
 * Timed deferrals are tracked by token in deferTokens so Dispose and CancelDefer can cancel them.
 * The nested validator and loader run asynchronous steps one after another, each starting when the
 * previous one reports back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Dorladex.Analytics;
using Dorladex.Apps;
using Dorladex.Authentication;
using Dorladex.Controls;
using Dorladex.Credentials;
using Dorladex.Data;
using Dorladex.Hosting;
using Dorladex.Marketing;
using Dorladex.Models;
using Dorladex.Models.Core;
using Dorladex.Navigation;
using Dorladex.Notifications;
using Dorladex.Permissions;
using Dorladex.Scheduling;
using Dorladex.Utilities;

namespace Dorladex.ViewModels
{
    public abstract class ViewModel : Model, System.ComponentModel.INotifyDataErrorInfo, IDisposable
    {
        public const string PropertyCanSubmit = "CanSubmit";

        private readonly IApplication application;
        private readonly DorladexClient client;
        /// <summary>
        /// Per-property error lists. A key can remain with an empty list after ClearErrors(name),
        /// which HasErrors counts as no errors.
        /// </summary>
        private readonly Dictionary<string, List<string>> errors;
        /// <summary>
        /// Replaced, not copied, by Initialize. Initialize(parent) makes this the parent's own
        /// dictionary instance, so AddParameter or RemoveParameter on either model affects both.
        /// </summary>
        private IDictionary<string, string> parameters;
        private bool isBusy;
        private bool initialized;
        private bool disposed;
        /// <summary>
        /// Tokens of timed deferrals still pending. An entry is removed when its callback runs or
        /// is cancelled, and all entries are cancelled on Dispose.
        /// </summary>
        private List<object> deferTokens;

        /// <summary>
        /// Services are read from ApplicationHost.Application at construction, so the host
        /// application must be set before any view model is created.
        /// </summary>
        protected ViewModel()
        {
            errors = new Dictionary<string, List<string>>();
            parameters = new Dictionary<string, string>();

            application = ApplicationHost.Application;
            client = application.Client;
            deferTokens = new List<object>();
        }

        public event EventHandler<System.ComponentModel.DataErrorsChangedEventArgs> ErrorsChanged;

        /// <summary>
        /// ViewModelLoader toggles this around each queued step.
        /// </summary>
        public bool IsBusy
        {
            get
            {
                return isBusy;
            }
            set
            {
                if (isBusy != value)
                {
                    isBusy = value;
                    OnPropertyChanged("IsBusy");
                }
            }
        }

        /// <summary>
        /// Only properties whose error list is non-empty count.
        /// </summary>
        public bool HasErrors
        {
            get
            {
                return errors.Where(e => e.Value.Count > 0).Count() > 0;
            }
        }

        public bool IsDisposed
        {
            get
            {
                return this.disposed;
            }
        }

        public bool IsInitialized
        {
            get
            {
                return this.initialized;
            }
        }

        protected bool IsInBackground
        {
            get
            {
                return this.application.IsInBackground;
            }
        }

        public IAnalyticsService Analytics
        {
            get
            {
                return this.application.Analytics;
            }
        }

        protected IAppService Apps
        {
            get
            {
                return this.application.Apps;
            }
        }

        protected IAuthenticationService Authentication
        {
            get
            {
                return this.application.Authentication;
            }
        }

        protected DorladexClient Client
        {
            get
            {
                return this.client;
            }
        }

        protected ICredentialService Credentials
        {
            get
            {
                return this.application.Credentials;
            }
        }

        protected IMarketingService Marketing
        {
            get
            {
                return this.application.Marketing;
            }
        }

        public IMessageBoxService MessageBox
        {
            get
            {
                return this.application.MessageBox;
            }
        }

        protected INavigator Navigator
        {
            get
            {
                return this.application.Navigator;
            }
        }

        protected INotificationService Notifications
        {
            get
            {
                return this.application.Notifications;
            }
        }

        protected IPermissionsService Permissions
        {
            get
            {
                return this.application.Permissions;
            }
        }

        public void Initialize(ViewModel parent)
        {
            Initialize(parent.parameters);
        }

        /// <summary>
        /// Runs once until Dispose clears initialized; a repeated call before then is ignored.
        /// disposed is reset so a disposed instance can be initialized again and its deferred
        /// callbacks run.
        /// </summary>
        public void Initialize(IDictionary<string, string> parameters)
        {
            if (this.initialized == false)
            {
                this.initialized = true;
                this.disposed = false;
                this.parameters = parameters;

                OnInitialized();
                // OnInitializeDeferred runs later through the scheduler and is skipped if the
                // model is disposed first.
                Defer(OnInitializeDeferred);
            }
        }

        /// <summary>
        /// A null name throws through GetErrors; an empty name counts the errors of every property.
        /// </summary>
        public int GetErrorCount(string propertyName)
        {
            return GetErrors(propertyName).Cast<string>().Count();
        }

        /// <summary>
        /// An empty name returns every property's errors, and an unknown name gives an empty
        /// sequence. For a known name the stored list itself is returned.
        /// </summary>
        public IEnumerable GetErrors(string propertyName)
        {
            if (propertyName == null)
            {
                throw new ArgumentNullException("propertyName");
            }

            if (propertyName.Length == 0)
            {
                return errors.SelectMany(e => e.Value);
            }
            else
            {
                List<string> result = null;
                if (!errors.TryGetValue(propertyName, out result))
                {
                    return Enumerable.Empty<string>();
                }
                else
                {
                    return result;
                }
            }
        }

        public bool HasParameter(string key)
        {
            return parameters.ContainsKey(key);
        }

        public void ClearParameters()
        {
            this.parameters.Clear();
        }

        /// <summary>
        /// A missing key returns null.
        /// </summary>
        public string GetParameter(string key)
        {
            string value = null;
            this.parameters.TryGetValue(key, out value);
            return value;
        }

        /// <summary>
        /// A missing key yields 0, the same as an explicit "0"; int.Parse throws on malformed text.
        /// </summary>
        public int GetParameterAsInt32(string key)
        {
            string value = null;
            if (this.parameters.TryGetValue(key, out value))
            {
                return int.Parse(value);
            }
            return 0;
        }

        public uint GetParameterAsUInt32(string key)
        {
            string value = null;
            if (this.parameters.TryGetValue(key, out value))
            {
                return uint.Parse(value);
            }
            return 0;
        }

        /// <summary>
        /// A missing key yields zero; decimal.Parse reads the text with the current culture's
        /// number format.
        /// </summary>
        public decimal GetParameterAsDecimal(string key)
        {
            string value = null;
            if (this.parameters.TryGetValue(key, out value))
            {
                return decimal.Parse(value);
            }
            return Decimal.Zero;
        }

        /// <summary>
        /// A missing key gives null. Otherwise the text is parsed with the round-trip "o" pattern
        /// through DateTimeUtility.ParseExactUtc.
        /// </summary>
        public DateTime? GetParameterAsDateTime(string key)
        {
            string value = null;
            if (this.parameters.TryGetValue(key, out value))
            {
                return DateTimeUtility.ParseExactUtc(value, "o");
            }
            return null;
        }

        /// <summary>
        /// Compares with "true" ignoring case, so "True" is true while any other text, such as "1",
        /// is false.
        /// </summary>
        public bool GetParameterAsBoolean(string key)
        {
            string value = null;
            if (this.parameters.TryGetValue(key, out value))
            {
                return value.ToLowerInvariant() == "true";
            }
            return false;
        }

        /// <summary>
        /// A missing key gives null rather than an empty array; the text is converted by
        /// SimpleDeserializeList.
        /// </summary>
        public string[] GetParameterAsStringArray(string key)
        {
            string value = null;
            if (this.parameters.TryGetValue(key, out value))
            {
                return value.SimpleDeserializeList();
            }
            return null;
        }

        public void RemoveParameter(string key)
        {
            this.parameters.Remove(key);
        }

        /// <summary>
        /// Stored through bool.ToString(), which gives "True" or "False"; GetParameterAsBoolean
        /// reads these back regardless of case.
        /// </summary>
        public void AddParameter(string key, bool value)
        {
            this.parameters[key] = value.ToString();
        }

        public void AddParameter(string key, string value)
        {
            this.parameters[key] = value;
        }

        /// <summary>
        /// A second call does nothing until the model is initialized again. It clears initialized
        /// so Initialize can run once more, resets isBusy without a change notification, and
        /// cancels pending timed deferrals before OnDisposed.
        /// </summary>
        public void Dispose()
        {
            if (!this.disposed)
            {
                this.initialized = false;
                this.disposed = true;
                this.isBusy = false;
                this.RemoveDeferTokens();

                OnDisposed();
            }
        }

        /// <summary>
        /// Lets the owner notify the model before disposal; subclasses react in OnWillBeDisposed.
        /// </summary>
        public void WillBeDisposed()
        {
            OnWillBeDisposed();
        }

        public void CopyToClipboard(string text)
        {
            this.application.CopyToClipboard(text);
        }

        protected virtual void OnInitialized()
        {
        }

        protected virtual void OnInitializeDeferred()
        {
        }

        protected virtual void OnDisposed()
        {
        }

        protected virtual void OnWillBeDisposed()
        {
        }

        /// <summary>
        /// Untracked: no token is kept, so this cannot be cancelled, and only the IsDisposed check
        /// at run time stops the callback.
        /// </summary>
        protected void Defer(Action callback)
        {
            Scheduler.Defer(() =>
            {
                if (!IsDisposed)
                {
                    callback();
                }
            });
        }

        /// <summary>
        /// The lambda captures the token variable, which is assigned after Scheduler.Defer returns.
        /// When the callback fires, it cancels and forgets its own token before running, unless the
        /// model is already disposed.
        /// </summary>
        protected object Defer(TimeSpan delay, Action callback)
        {
            object token = null;

            token = Scheduler.Defer(delay, () =>
            {
                if (!IsDisposed)
                {
                    RemoveDeferToken(token);
                    callback();
                }
            });
            AddDeferToken(token);

            return token;
        }

        /// <summary>
        /// Replaces a pending deferral: the old token is cancelled and a new one is returned, so
        /// callers keep the result for their next call.
        /// </summary>
        protected object Defer(object token, TimeSpan delay, Action callback)
        {
            if (token != null)
            {
                CancelDefer(token);
            }

            return Defer(delay, callback);
        }

        /// <summary>
        /// Follows the same token pattern as the timed Defer, scheduled through
        /// Scheduler.DeferAtLeast with both the delay and the start time.
        /// </summary>
        protected object DeferAtLeast(TimeSpan delay, DateTime start, Action callback)
        {
            object token = null;

            token = Scheduler.DeferAtLeast(delay, start, () =>
            {
                if (!IsDisposed)
                {
                    RemoveDeferToken(token);
                    callback();
                }
            });
            AddDeferToken(token);

            return token;
        }

        protected void CancelDefer(object token)
        {
            RemoveDeferToken(token);
        }

        protected void LogInfo(string message)
        {
            this.client.Logger.LogInfo(this.GetType().GetName(), message);
        }

        protected void LogInfo(string format, params object[] args)
        {
            this.client.Logger.LogInfo(this.GetType().GetName(), format, args);
        }

        protected void LogWarning(string message)
        {
            this.client.Logger.LogWarning(this.GetType().GetName(), message);
        }

        protected void LogWarning(string format, params object[] args)
        {
            this.client.Logger.LogWarning(this.GetType().GetName(), format, args);
        }

        /// <summary>
        /// Clears the property's errors, which raises ErrorsChanged, then adds the validator's out
        /// message only when the validator returns false.
        /// </summary>
        protected void Validate<T>(string propertyName, T propertyValue, Validator<T, string, bool> validator)
        {
            ClearErrors(propertyName);

            string error;
            if (!validator(propertyValue, out error))
            {
                AddError(propertyName, error);
            }
        }

        /// <summary>
        /// Creates the list on a property's first error; a repeated message is added again, not
        /// merged.
        /// </summary>
        protected void AddError(string propertyName, string error)
        {
            List<string> list = null;

            if (!this.errors.TryGetValue(propertyName, out list))
            {
                list = new List<string>();
                this.errors[propertyName] = list;
            }

            list.Add(error);

            OnErrorsChanged(propertyName);
        }

        /// <summary>
        /// Raises ErrorsChanged even when there was nothing to clear; an empty or null name throws
        /// in OnErrorsChanged.
        /// </summary>
        protected void ClearErrors(string propertyName)
        {
            List<string> list = null;

            if (this.errors.TryGetValue(propertyName, out list))
            {
                list.Clear();
            }

            OnErrorsChanged(propertyName);
        }

        /// <summary>
        /// Copies the keys first because the dictionary is cleared before notifying. Raises one
        /// event per property that had an entry, and none when there were none.
        /// </summary>
        protected void ClearErrors()
        {
            var keys = this.errors.Keys.ToArray();
            if (keys.Length > 0)
            {
                this.errors.Clear();
                foreach (var propertyName in keys)
                {
                    OnErrorsChanged(propertyName);
                }
            }
        }

        /// <summary>
        /// The handler is copied to a local so the null check and the call use the same delegate.
        /// </summary>
        protected virtual void OnErrorsChanged(string propertyName)
        {
            if (String.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentException("propertyName");
            }

            var handler = this.ErrorsChanged;
            if (handler != null)
            {
                handler(this, new System.ComponentModel.DataErrorsChangedEventArgs(propertyName));
            }
        }

        protected ViewModelLoader GetLoader()
        {
            return new ViewModelLoader(this);
        }

        protected ViewModelValidator GetValidator()
        {
            return new ViewModelValidator(this);
        }

        /// <summary>
        /// Results go back through the navigator using this screen's _CallbackID parameter; when
        /// there is no id, nothing is sent.
        /// </summary>
        protected void InvokeCallback(params object[] parameters)
        {
            var callbackID = GetParameter("_CallbackID");
            if (string.IsNullOrEmpty(callbackID))
            {
                return;
            }
            Navigator.OnInvokeCallback(callbackID, parameters);
        }

        protected void InvokeCancelCallback(params object[] parameters)
        {
            var callbackID = GetParameter("_CallbackID");
            if (string.IsNullOrEmpty(callbackID))
            {
                return;
            }
            Navigator.OnInvokeCancelCallback(callbackID, parameters);
        }

        /// <summary>
        /// Uses the same _CallbackID lookup as InvokeCallback and forwards both that id and the
        /// given callbackId to the navigator.
        /// </summary>
        protected void InvokeCustomCallback(string callbackId, params object[] parameters)
        {
            var callbackID = GetParameter("_CallbackID");
            if (string.IsNullOrEmpty(callbackID))
            {
                return;
            }
            Navigator.OnInvokeCustomCallback(callbackID, callbackId, parameters);
        }

        protected bool HasSplitTestGroup(SplitTestGroups4 group)
        {
            return this.Client.Settings.HasSplitTestGroup(group);
        }

        protected bool HasSplitTestGroup(SplitTestGroups5 group)
        {
            return this.Client.Settings.HasSplitTestGroup(group);
        }

        protected bool HasSplitTestGroup(Models.SplitTestGroups6 group)
        {
            return this.Client.Settings.HasSplitTestGroup(group);
        }

        private void AddDeferToken(object token)
        {
            deferTokens.Add(token);
        }

        /// <summary>
        /// Cancels the token with the scheduler as well as untracking it, even when called from
        /// that token's own callback.
        /// </summary>
        private void RemoveDeferToken(object token)
        {
            Scheduler.Cancel(token);
            deferTokens.Remove(token);
        }

        /// <summary>
        /// Used by Dispose. The list is cleared after the loop, so it is not modified while being
        /// iterated.
        /// </summary>
        private void RemoveDeferTokens()
        {
            foreach (var token in deferTokens)
            {
                Scheduler.Cancel(token);
            }

            deferTokens.Clear();
        }

        /// <summary>
        /// Runs queued validators one at a time. Each validator receives a continuation that it
        /// must call with true to start the next one. A false result or disposal stops the chain,
        /// and the final callback never runs. For example, if A reports true and B reports false,
        /// the callback is not called.
        /// </summary>
        protected class ViewModelValidator
        {
            private ViewModel model;
            private Queue<Action<Action<bool>>> validators;
            private Action callback;

            public ViewModelValidator(ViewModel model)
            {
                this.model = model;
                this.validators = new Queue<Action<Action<bool>>>();
            }

            public void Add(Action<Action<bool>> validator)
            {
                this.validators.Enqueue(validator);
            }

            public void Validate(Action callback)
            {
                // Starts the chain by acting as if a previous step had succeeded.
                this.callback = callback;
                OnValidatorCompleted(true);
            }

            private void OnValidatorCompleted(bool result)
            {
                if (model.IsDisposed || !result)
                {
                    return;
                }

                if (this.validators.Count > 0)
                {
                    Action<Action<bool>> validator = this.validators.Dequeue();
                    validator(OnValidatorCompleted);
                }
                else
                {
                    this.callback();
                }
            }
        }

        /// <summary>
        /// Runs queued load steps in order and keeps IsBusy true while a step is running. Errors
        /// are collected rather than stopping the chain, and the callback receives all of them at
        /// the end.
        /// </summary>
        protected class ViewModelLoader
        {
            private ViewModel model;
            private Queue<Action<Action<ServiceError>>> queue;
            private List<ServiceError> errors;

            public ViewModelLoader(ViewModel model)
            {
                this.errors = new List<ServiceError>();
                this.model = model;
                this.queue = new Queue<Action<Action<ServiceError>>>();
            }

            /// <summary>
            /// Adapts a step that only signals completion into one that reports a null error.
            /// </summary>
            public ViewModelLoader With(Action<Action> action)
            {
                queue.Enqueue((Action<ServiceError> callback) => { action(() => callback(null)); });
                return this;
            }

            public ViewModelLoader With(Action<Action<ServiceError>> action)
            {
                queue.Enqueue(action);
                return this;
            }

            /// <summary>
            /// onServiceError is declared before it is assigned so the lambda can pass itself as
            /// each step's continuation; the call with null starts the first step. With an empty
            /// queue, the callback runs at once with an empty array, and it also gets an empty
            /// array when every step succeeds.
            /// </summary>
            public void Load(Action<ServiceError[]> callback)
            {
                Action<ServiceError> onServiceError = null;
                onServiceError = (error) =>
                {
                    // Cleared after each step and set again only if another step follows, so
                    // IsBusy ends false, including when disposal stops the chain.
                    model.IsBusy = false;

                    if (model.IsDisposed)
                    {
                        return;
                    }

                    if (error != null)
                    {
                        this.errors.Add(error);
                    }

                    if (this.queue.Count == 0)
                    {
                        if (callback != null)
                        {
                            callback(errors.ToArray());
                        }
                    }
                    else
                    {
                        model.IsBusy = true;
                        var next = this.queue.Dequeue();
                        next(onServiceError);
                    }
                };

                onServiceError(null);
            }
        }
    }
}

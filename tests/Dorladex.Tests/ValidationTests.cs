/*
 * Exercises the validation and submit rules of the password, card, service nickname and
 * environment view models. Each test stores a NoServicesApplication in the static
 * ApplicationHost.Application before building its model, because the models read that host when
 * constructed. It then sets properties and checks HasErrors, CanSubmit and the change events.
 */
using System.Collections.Generic;
using System.Linq;
using Dorladex.Analytics;
using Dorladex.Apps;
using Dorladex.Authentication;
using Dorladex.Controls;
using Dorladex.Credentials;
using Dorladex.Hosting;
using Dorladex.Marketing;
using Dorladex.Navigation;
using Dorladex.Notifications;
using Dorladex.Permissions;
using Dorladex.ViewModels.Accounts;
using Dorladex.ViewModels.Passwords;
using Dorladex.ViewModels.Services;
using Dorladex.ViewModels.Start;
using Xunit;

namespace Dorladex.Tests
{
    public class ValidationTests
    {
        /// <summary>The host the view models read at construction; these rules need none of its services.</summary>
        private sealed class NoServicesApplication : IApplication
        {
            /// <summary>
            /// All services return null and CopyToClipboard does nothing, so only logic that needs
            /// no service can be tested with this host.
            /// </summary>
            public bool IsInBackground => false;
            public bool PinRequired { get; set; }
            public INavigator Navigator => null;
            public DorladexClient Client => null;
            public IAppService Apps => null;
            public IMessageBoxService MessageBox => null;
            public IAnalyticsService Analytics => null;
            public IAuthenticationService Authentication => null;
            public ICredentialService Credentials => null;
            public IMarketingService Marketing => null;
            public INotificationService Notifications => null;
            public IPermissionsService Permissions => null;
            public void CopyToClipboard(string text) { }
        }

        /// <summary>
        /// Installs the host first, since ChangePasswordViewModel reads it in its constructor, and
        /// returns a fresh model for each test.
        /// </summary>
        private static ChangePasswordViewModel Create()
        {
            ApplicationHost.Application = new NoServicesApplication();
            return new ChangePasswordViewModel();
        }

        [Fact]
        public void ChangePassword_ValidationErrorsAndBusyBlockSubmit()
        {
            var model = Create();
            var changed = new List<string>();
            var errorsChanged = new List<string>();
            // Recording both event streams lets the asserts check that error and CanSubmit changes
            // were announced to bindings, not just computed.
            model.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            model.ErrorsChanged += (s, e) => errorsChanged.Add(e.PropertyName);

            // A one-character old password yields exactly one OldPassword error, which raises
            // ErrorsChanged and turns CanSubmit off.
            model.OldPassword = "a";
            model.NewPassword = "a new password";
            Assert.True(model.HasErrors);
            Assert.Single(model.GetErrors("OldPassword").Cast<string>());
            Assert.False(model.CanSubmit);
            Assert.Contains("OldPassword", errorsChanged);
            Assert.Contains("CanSubmit", changed);

            // A second invalid value replaces the error instead of adding one.
            model.OldPassword = "b";
            Assert.Single(model.GetErrors("OldPassword").Cast<string>());

            // A full-length old password clears the error, and with both fields filled, submit
            // becomes possible.
            model.OldPassword = "the old password";
            Assert.False(model.HasErrors);
            Assert.True(model.CanSubmit);

            // Busy overrides valid input: CanSubmit stays false until IsBusy is cleared.
            model.IsBusy = true;
            Assert.False(model.CanSubmit);
            model.IsBusy = false;

            // After Dispose the model refuses submission even though its fields are valid and it
            // is not busy.
            model.Dispose();
            Assert.False(model.CanSubmit);
        }

        [Fact]
        public void AddCard_AnAmexNumberTellsTheFormItsFourDigitSecurityCodeLimit()
        {
            ApplicationHost.Application = new NoServicesApplication();
            var model = new AddAccountViewModel();
            Assert.Equal(3, model.MaxSecurityCodeLength);
            var changed = new List<string>();
            model.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            // The security code field reads its limit through a binding that follows this change.
            model.CardNumber = "378282246310005";
            Assert.Contains(nameof(AddAccountViewModel.MaxSecurityCodeLength), changed);
            Assert.Equal(4, model.MaxSecurityCodeLength);
        }

        [Fact]
        public void ServiceNickname_WhileTheServiceStillLoads_CannotSubmit()
        {
            ApplicationHost.Application = new NoServicesApplication();
            var model = new ServiceNicknameViewModel();

            // Until the load's callback there is no biller to rename; a tap reaches the command only while CanSubmit.
            if (model.CanSubmit)
            {
                model.SubmitCommand.Execute(null);
            }
            // Whether or not the guarded call ran, the model must end with CanSubmit false while
            // no service has loaded.
            Assert.False(model.CanSubmit);
        }

        [Fact]
        public void Environment_TheDefaultOneContinuesWithoutAHost_ThePreviewOneNeedsIt()
        {
            ApplicationHost.Application = new NoServicesApplication();
            var model = new EnvironmentViewModel();
            // An empty parameter dictionary leaves the default environment selected, which hides
            // the host field and allows submit at once.
            model.Initialize(new Dictionary<string, string>());

            Assert.False(model.IsHostVisible);
            Assert.True(model.CanSubmit);

            // Picking the last environment shows the host field and blocks submit until a host is
            // entered.
            model.SelectedEnvironment = model.Environments.Last();
            Assert.True(model.IsHostVisible);
            Assert.False(model.CanSubmit);
            model.Host = "127.0.0.1:5080";
            Assert.True(model.CanSubmit);
        }

        [Fact]
        public void ChangePassword_EmptyFieldsCannotSubmitEvenWithoutErrors()
        {
            var model = Create();
            // A fresh model has no errors, yet blank fields still block submit; filling only the
            // old password is not enough.
            Assert.False(model.HasErrors);
            Assert.False(model.CanSubmit);

            model.OldPassword = "the old password";
            Assert.False(model.CanSubmit);
        }
    }
}

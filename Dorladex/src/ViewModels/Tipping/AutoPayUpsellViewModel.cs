/*
 * Drives an auto-pay promotion screen. On initialization it reads service and sub-service IDs from
 * navigation parameters, resolves the biller and sub-service, records the upsell as seen for that
 * pair, and logs a view. Its two commands log analytics and then either go back or open auto-pay
 * settings, narrowing to the resolved pair when both exist.
 */
using Dorladex.Models;
using Dorladex.Resources;
using System.Windows.Input;

namespace Dorladex.ViewModels.Tipping
{
    public class AutoPayUpsellViewModel
        : ViewModel
    {
        private readonly ICommand closeCommand;
        private readonly ICommand settingsCommand;
        private Biller biller;
        private SubService subService;

        public AutoPayUpsellViewModel()
        {
            closeCommand = new Command(Close);
            settingsCommand = new Command(Settings);
        }

        public ICommand CloseCommand
        {
            get { return closeCommand; }
        }

        public ICommand SettingsCommand
        {
            get { return settingsCommand; }
        }

        /// <summary>
        /// Falls back to the generic title when no ServiceID parameter was given.
        /// </summary>
        public string Title
        {
            get
            {
                if (biller != null)
                    return string.Format(Strings.AutoPayUpsellTitleBillerFormat, biller.DisplayName);
                return Strings.AutoPayUpsellTitle;
            }
        }

        protected override void OnInitialized()
        {
            var serviceId = GetParameter("ServiceID");
            var subServiceId = GetParameter("SubServiceID");

            if (!string.IsNullOrEmpty( serviceId ))
            {
                biller = Client.Billers.GetById(serviceId);

                if (!string.IsNullOrEmpty(subServiceId))
                {
                    subService = biller.GetSubServiceById(subServiceId);

                    // The seen-flag update is sent only when both IDs are present, and its error
                    // callback does nothing.
                    Client.UpdateAutoPayUpsellSeen(serviceId, subServiceId, error => { });
                }
            }

            // This runs even without a ServiceID, so biller may be null here.
            Analytics.OnAutoPayUpsellSeen(biller);
        }

        private void Close()
        {
            Analytics.OnAutoPayUpsellClosed(biller);
            Navigator.Back();
        }

        private void Settings()
        {
            Analytics.OnAutoPayUpsellViewSettings( biller );

            // The specific settings page needs both values resolved in OnInitialized; otherwise
            // the general auto-pay screen opens.
            if (biller != null && subService != null)
                Navigator.ViewAutoPaySettings(biller, subService);
            else
                Navigator.ViewAutoPay();
        }
    }
}

/*
 * Drives the tipping upsell screen. A tipping variant is chosen from the user's split-test groups,
 * and the detail text shown is picked from that variant. Opening the screen records an analytics
 * event and saves a timestamp through the client settings. Close records analytics and navigates
 * back, while Tip records analytics and opens the tipping screen for the account passed in.
 */
using Dorladex.Models;
using Dorladex.Resources;
using System;
using System.Windows.Input;

namespace Dorladex.ViewModels.Tipping
{
    public class TippingUpsellViewModel
        : ViewModel
    {
        private readonly ICommand closeCommand;
        private readonly ICommand tipCommand;

        public TippingUpsellViewModel()
        {
            this.closeCommand = new Command(this.Close);
            this.tipCommand = new Command(this.Tip);
        }

        public ICommand CloseCommand
        {
            get
            {
                return this.closeCommand;
            }
        }

        public ICommand TipCommand
        {
            get
            {
                return this.tipCommand;
            }
        }

        /// <summary>
        /// True when the user belongs to any one of the four charity split-test groups.
        /// </summary>
        public bool IsCharity
        {
            get
            {
                return HasSplitTestGroup(SplitTestGroups5.TippingUpsellCharityGroup1) ||
                    HasSplitTestGroup(SplitTestGroups5.TippingUpsellCharityGroup2) ||
                    HasSplitTestGroup(SplitTestGroups5.TippingUpsellCharityGroup3) ||
                    HasSplitTestGroup(SplitTestGroups5.TippingUpsellCharityGroup4);
            }
        }

        public bool IsAnimalHumaneSociety
        {
            get
            {
                return HasSplitTestGroup(SplitTestGroups5.TippingUpsellAnimalHumaneSocietyGroup);
            }
        }

        /// <summary>
        /// The checks are ordered, so Charity wins over AnimalHumaneSociety. A user in both a
        /// charity group and the AnimalHumaneSociety group gets Charity, and a user in neither gets
        /// Traditional.
        /// </summary>
        public TippingType TippingType
        {
            get
            {
                if (IsCharity)
                {
                    return TippingType.Charity;
                }

                if (IsAnimalHumaneSociety)
                {
                    return TippingType.AnimalHumaneSociety;
                }

                return TippingType.Traditional;
            }
        }

        public string Details
        {
            get
            {
                // Any type other than the two special cases falls to the default text, including
                // Traditional.
                switch (TippingType)
                {
                    case TippingType.Charity:
                        return Strings.TipUpsellCharityDetails;

                    case TippingType.AnimalHumaneSociety:
                        return Strings.TipUpsellAnimalDetails;

                    default:
                        return Strings.TipUpsellDetails;
                }
            }
        }

        protected override void OnInitialized()
        {
            Analytics.OnTipUpsellSeen();
            // Of the sixty arguments, only the second to last is set, to the current UTC time. The
            // fifty-eight before it and the last one are null, so argument positions matter when
            // this call is edited.
            Client.UpdateSettings(
                null, null, null, null, null, null, null, null, null, null,
                null, null, null, null, null, null, null, null, null, null,
                null, null, null, null, null, null, null, null, null, null,
                null, null, null, null, null, null, null, null, null, null,
                null, null, null, null, null, null, null, null, null, null,
                null, null, null, null, null, null, null, null,
                DateTime.UtcNow, null);
        }

        private void Close()
        {
            Analytics.OnTipUpsellClose();
            Navigator.Back();
        }

        private void Tip()
        {
            Analytics.OnTipUpsellSendTip();
            // The tipping screen receives the AccountID navigation parameter that this screen was
            // opened with.
            Navigator.ViewTipping(GetParameter("AccountID"));
        }
    }
}

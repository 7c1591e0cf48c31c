/*
 * Drives an upsell page in the bill payment flow. Its panel, title and description carry content
 * only for a monthly-fee pricing plan; the title and description return null otherwise. The
 * FromFirstPayment parameter switches both the wording of the title and the place that Done
 * navigates to.
 */
using System;
using Dorladex.Models;
using Dorladex.Resources;
using Logo = Dorladex.Models.Logo;

namespace Dorladex.ViewModels.Services.Bills
{
    public class PayBillPrismUpsellViewModel :
        ViewModel
    {
        ICommand doneCommand;
        
        public PayBillPrismUpsellViewModel()
        {
            doneCommand = new Command(Done);
        }
        
        public ICommand DoneCommand
        {
            get { return doneCommand; }
        }
        
        public bool IsPrismPlusUpsellPanelVisible
        {
            get
            {
               var settings = Client.Settings;
               // The panel shows for monthly-fee plans unless the subscription status already
               // equals the value checked here.
               return settings.PricingPlan.IsMonthlyFee()
                   && settings.SubscriptionStatus != SubscriptionStatus.Prism; 
            }
        }
        
        public bool IsPayButtonVisible
        {
            get 
            { 
                // Visible only for users in split-test group B or D.
                return HasSplitTestGroup(SplitTestGroups4.B) || HasSplitTestGroup(SplitTestGroups4.D);
            }
        }
        
        public string PayBillUpsellTitle
        {
            get
            {
                if (Client.Settings.PricingPlan.IsMonthlyFee())
                {
                    if (GetParameterAsBoolean("FromFirstPayment"))
                    {
                        return Strings.PayBillUpsellPastTitle;
                    }
                    else
                    {
                        return Strings.PayBillUpsellPresentTitle;
                    }
                }
                return null;
            }
        }
        
        public string PayBillUpsellDescription
        {           
            get
            {
                var settings = Client.Settings;
                if (settings.PricingPlan.IsMonthlyFee())
                {
                    // The description is formatted with the plan's per-month fee, converted
                    // through ToCurrencyUsd.
                    return String.Format(Strings.PayBillUpsellDescription, settings.PricingPlan.GetPerMonthFee().ToCurrencyUsd());
                }
                return null;
            }
        }
        
        public void Done()
        {
            // After a first payment, Done leaves the whole flow for the billers list or the entry
            // point instead of going back one page.
            if (GetParameterAsBoolean("FromFirstPayment"))
            {
                Navigator.BackToBillersOrEntryPoint();
                return;
            }
            
            Navigator.Back();
        }
    }
}

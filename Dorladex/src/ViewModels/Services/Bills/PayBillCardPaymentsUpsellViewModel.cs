/*
 * Backs a prompt that offers card payments. Both choosing an account and closing mark the prompt
 * as dismissed in client settings and then leave the page. Choosing invokes the success callback,
 * while closing or disposal invokes the cancel callback.
 */
using Dorladex.Collections;
using Dorladex.Models;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Services.Bills
{
    public class PayBillCardPaymentsUpsellViewModel :
        ViewModel
    {
        readonly ICommand accountCommand;
        readonly ICommand closeCommand;
        

        public PayBillCardPaymentsUpsellViewModel()
        {
            accountCommand = new Command(ChooseAccount);
            closeCommand = new Command(Close);
        }


        public ICommand ChooseAccountCommand
        {
            get { return accountCommand; }
        }

        public ICommand CloseCommand
        {
            get { return closeCommand; }
        }


        protected override void OnWillBeDisposed()
        {
            // Dismissal is also written here, so the setting is recorded when the page goes away
            // without either command being used.
            Client.UpdateSettings(cardPaymentsPromptDismissed: true);
            InvokeCancelCallback();
        }


        void ChooseAccount()
        {
            Client.UpdateSettings(cardPaymentsPromptDismissed: true);
            InvokeCallback();
            Navigator.Back();
        }


        void Close()
        {
            OnWillBeDisposed();
            Navigator.Back();
        }
    }
}

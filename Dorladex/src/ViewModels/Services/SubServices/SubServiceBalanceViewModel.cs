/*
 * Wraps one Balance for display, exposing its name and an amount formatted with ToCurrencyUsd. It
 * subscribes to the balance in the constructor, raises every property again on any balance change,
 * and unsubscribes on dispose.
 */
using Dorladex.Models;
using System.ComponentModel;

namespace Dorladex.ViewModels.Services.SubServices
{
    public class SubServiceBalanceViewModel : ViewModel
    {
        private readonly Balance balance;

        public SubServiceBalanceViewModel(Balance balance)
        {
            this.balance = balance;
            this.balance.PropertyChanged += OnBalancePropertyChanged;
        }

        public string? Title
        {
            get
            {
                return balance.DisplayName;
            }
        }

        public string? Amount
        {
            get
            {
                // Available takes precedence over Outstanding. If both are null, Amount is null.
                var amount = balance.Available ?? balance.Outstanding;
                if (amount is not null)
                    return amount.Value.ToCurrencyUsd();
                return null;
            }
        }

        protected override void OnDisposed()
        {
            balance.PropertyChanged -= OnBalancePropertyChanged;
            base.OnDisposed();
        }

        private void OnBalancePropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(string.Empty);
        }
    }
}

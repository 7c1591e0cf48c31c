using System;
using System.ComponentModel;
using Dorladex.Models;
using Dorladex.Models.Core;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Payments
{
/// <summary>
/// View model for view detailed payment information page.
/// </summary>
public class ViewDetailedPaymentViewModel : ViewModel
{
    // Fields
    private readonly ICommand closeCommand;
    private BillReceipt receipt;
    private bool isReady;

    // Constructors
    /// <summary>
    /// Creates a new instance.
    /// </summary>
    public ViewDetailedPaymentViewModel()
    {
        closeCommand = new Command(Close);
    }

    #region Properties

    /// <summary>
    /// Gets a command to close the page.
    /// </summary>
    public ICommand CloseCommand
    {
        get { return closeCommand; }
    }

    /// <summary>
    /// Gets the payment details.
    /// </summary>
    public string Details
    {
        get { return receipt?.Text; }
    }

    /// <summary>
    /// Gets a value indicating if the view model data is ready.
    /// </summary>
    public bool IsReady
    {
        get { return isReady; }
        private set
        {
            if (isReady != value)
            {
                isReady = value;
                OnPropertyChanged(nameof(IsReady));
            }
        }
    }

    #endregion

    /// <summary>
    /// Raised once after the model is initialized.
    /// </summary>
    protected override void OnInitialized()
    {
        IsBusy = true;
        string receiptId = GetParameter("ReceiptID");
        Client.LoadReceipt(receiptId, (receipt, error) =>
        {
            // The callback may arrive after the page has closed, so a disposed model must not
            // touch state or show errors.
            if (IsDisposed)
            {
                return;
            }
            IsBusy = false;
            if (error != null)
            {
                // On a failed load the error is shown and the page navigates back, so the refresh
                // never starts.
                MessageBox.ShowError(error, Navigator.Back);
                return;
            }
            // Keep the receipt so Details can read it and OnDisposed can detach this handler;
            // without that unsubscribe the receipt would keep this disposed model alive.
            this.receipt = receipt;
            this.receipt.PropertyChanged += OnReceiptPropertyChanged;

            // The refresh runs only after a successful load, so IsBusy goes false and back to true
            // between the two calls.
            IsBusy = true;
            Client.RefreshReceipt(true, receiptId, (error1) =>
            {
                if (IsDisposed)
                {
                    return;
                }
                IsBusy = false;
                if (error1 != null)
                {
                    MessageBox.ShowError(error1, Navigator.Back);
                    return;
                }

                // Refresh
                OnPropertyChanged("");

                // Give the data time to layout first
                Defer(TimeSpan.FromMilliseconds(500), () =>
                    {
                        // IsReady turns true only after a successful refresh and the 500 ms delay,
                        // so views bound to it wait until the laid-out data is in place.
                        IsReady = true;
                    });
            });
        });
    }

    /// <summary>
    /// Raised once after the model is disposed.
    /// </summary>
    protected override void OnDisposed()
    {
        // Dispose can run before the load callback sets the receipt, so it may still be null here.
        if (receipt != null)
        {
            receipt.PropertyChanged -= OnReceiptPropertyChanged;
            receipt = null;
        }

        base.OnDisposed();
    }

    private void Close()
    {
        Navigator.Back();
    }

    private void OnReceiptPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        // An empty property name asks bindings to re-read every property, including Details.
        OnPropertyChanged("");
    }
}
}

/*
 * Lists a biller's support, about and payment contacts and opens the one the user picks. Populate
 * loads the biller by ServiceID, wraps its Contacts in a FilteredObservableCollection that keeps
 * only those three contact types, and raises a change for every property. IsReady waits for the
 * biller's detailed data and is refreshed when Detailed changes. OnDisposed detaches from the
 * biller and disposes the filtered collection it created.
 */
using Dorladex.Collections;
using Dorladex.Models;
using System.Windows.Input;

namespace Dorladex.ViewModels.Services.SubServices;

public class SubServiceContactViewModel : ViewModel
{
    private readonly ICommand selectCommand;
    private Biller? biller;
    private FilteredObservableCollection<Contact>? items;

    public SubServiceContactViewModel()
    {
        selectCommand = new Command<Contact>(Select);
    }

    public FilteredObservableCollection<Contact>? Items
    {
        get { return items; }
    }

    public ICommand SelectCommand
    {
        get { return selectCommand; }
    }

    public bool IsReady
    {
        get { return biller is not null && biller.Detailed; }
    }

    protected override void OnInitialized()
    {
        Populate();
        base.OnInitialized();
    }

    protected override void OnDisposed()
    {
        if (biller is not null)
        {
            biller.PropertyChanged -= OnBillerPropertyChanged;
            biller = null;
        }

        if (items is not null)
        {
            items.Dispose();
            items = null;
        }

        base.OnDisposed();
    }

    private void Populate()
    {
        var serviceId = GetParameter("ServiceID");

        Client.LoadService(serviceId!, biller =>
        {
            // The result is ignored if the service was not found or if the view model was disposed
            // before the load finished.
            if (biller is not null && !IsDisposed)
            {
                this.biller = biller;
                this.biller.PropertyChanged += OnBillerPropertyChanged;
                items = new FilteredObservableCollection<Contact>(this.biller.Contacts, contact => contact.Type == ContactType.Support || contact.Type == ContactType.About || contact.Type == ContactType.Payment);
                OnPropertyChanged(string.Empty);
            }
        });
    }

    private void Select(Contact contact)
    {
        // biller is set before items exists, so any contact selected from the list has a loaded
        // biller.
        Navigator.Launch(contact, biller!.Name, biller.Number);
    }

    private void OnBillerPropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        switch (e.PropertyName)
        {
            case nameof(Biller.Detailed):
                OnPropertyChanged(nameof(IsReady));
                break;
        }
    }
}

/*
 * Lets the user pick a date, starting from the InitialValue parameter or 1 January 1980 UTC. Done
 * returns the date through the callback and goes back, while Cancel and teardown report a
 * cancellation.
 */
using Dorladex.Models;
using Dorladex.Utilities;
using System;

namespace Dorladex.ViewModels.Billers
{
    public class ChooseProofDateViewModel : ViewModel
    {
        private readonly ICommand commandDone;
        private readonly ICommand commandCancel;

        private DateTime date;

        public ChooseProofDateViewModel()
        {
            commandCancel = new Command(Cancel);
            commandDone = new Command(Done);
        }

        public DateTime Date
        {
            get { return date; }
            set
            {
                if (date != value)
                {
                    date = value;
                    OnPropertyChanged("Date");
                }
            }
        }

        public string Description
        {
            get { return GetParameter("Description"); }
        }
        
        public ICommand CancelCommand
        {
            get { return commandCancel; }
        }

        public ICommand DoneCommand
        {
            get { return commandDone; }
        }

        protected override void OnInitialized()
        {
            // Assigns the field directly and raises the change once, because the setter skips
            // notification when the value already matches.
            date = GetParameterAsDateTime("InitialValue") ?? DateTimeUtility.CreateUtc(1980, 1, 1);
            OnPropertyChanged("Date");
        }

        /// <summary>
        /// Invokes the cancel callback on teardown, which covers a screen closed without Done or
        /// Cancel.
        /// </summary>
        protected override void OnWillBeDisposed()
        {
            InvokeCancelCallback();
        }

        private void Cancel()
        {
            InvokeCancelCallback();
            Navigator.Back();
        }

        /// <summary>
        /// The callback gets the date before navigation leaves the screen.
        /// </summary>
        private void Done()
        {
            InvokeCallback(date);
            Navigator.Back();
        }
    }
}

/*
 * Counts how many PropertyChanged events one Model raises while the tracker lives: the constructor
 * subscribes, ChangeCount reads the running total, and Dispose unsubscribes and clears it.
 */
using System;
using System.ComponentModel;

namespace Dorladex.Models.Core
{
    public sealed class ModelPropertyChangedTracker : IDisposable
    {
        private readonly Model model;

        private int changeCount;

        internal ModelPropertyChangedTracker(Model model)
        {
            this.model = model;
            this.model.PropertyChanged += this.OnPropertyChanged;
        }

        public int ChangeCount
        {
            get { return changeCount; }
        }

        public void Dispose()
        {
            this.model.PropertyChanged -= this.OnPropertyChanged;
            // After Dispose, ChangeCount reads zero rather than the final total, so read it before
            // disposing.
            changeCount = 0;
        }

        private void OnPropertyChanged(Object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            this.changeCount++;
        }
    }
}

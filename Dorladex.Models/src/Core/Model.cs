using System;
using System.ComponentModel;

namespace Dorladex.Models.Core
{
    /// <summary>
    /// Base of every model and view model: raises PropertyChanged for the setters of its
    /// subclasses, and hands out trackers that count those changes during a Merge.
    /// </summary>
    public abstract class Model : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// No name (an empty one) tells listeners that every property may have changed.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName = "")
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// The tracker counts from now until it is disposed, so open it before the setters run.
        /// </summary>
        protected ModelPropertyChangedTracker GetTracker()
        {
            return new ModelPropertyChangedTracker(this);
        }
    }
}

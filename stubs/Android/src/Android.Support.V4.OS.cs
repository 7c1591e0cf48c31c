// Stands in for the Android support libraries and Google Play services (Xamarin.Android.Support.*,
// Xamarin.GooglePlayServices.*), inside the Mono.Android stand-in: Android.Support.V4.OS (CancellationSignal).
using System;

namespace Android.Support.V4.OS
{
    public sealed class CancellationSignal : Java.Lang.Object
    {
        private Action onCancel;

        public bool IsCanceled { get; private set; }

        public void Cancel()
        {
            if (!IsCanceled)
            {
                IsCanceled = true;
                onCancel?.Invoke();
            }
        }

        internal void SetOnCancel(Action action)
        {
            onCancel = action;

            if (IsCanceled)
            {
                action();
            }
        }

        public void ThrowIfCanceled()
        {
            if (IsCanceled)
            {
                throw new Java.Lang.RuntimeException("Operation canceled");
            }
        }
    }
}

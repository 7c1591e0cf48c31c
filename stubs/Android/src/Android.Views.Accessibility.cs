// Stands in for Mono.Android: Android.Views.Accessibility (AccessibilityManager).

namespace Android.Views.Accessibility
{
    public sealed class AccessibilityManager : Java.Lang.Object
    {
        private AccessibilityManager()
        {
        }

        /// <summary>No accessibility service runs on this device.</summary>
        public bool IsEnabled
        {
            get { return false; }
        }
    }
}

// Stands in for Mono.Android: Android.Text.Method (password transformation).
using Android.Runtime;
using Java.Lang;

namespace Android.Text.Method
{
    public interface ITransformationMethod : IJavaObject
    {
        ICharSequence GetTransformation(ICharSequence source, Android.Views.View view);
    }

    /// <summary>Shows each character as a dot.</summary>
    public class PasswordTransformationMethod : Java.Lang.Object, ITransformationMethod
    {
        private static PasswordTransformationMethod instance;

        public static PasswordTransformationMethod Instance
        {
            get { return instance ?? (instance = new PasswordTransformationMethod()); }
        }

        public ICharSequence GetTransformation(ICharSequence source, Android.Views.View view)
        {
            // This stub returns a fixed string of dots. Android's returns a live view that can
            // briefly show the last typed character.
            return new Java.Lang.String(new string('\u2022', source.Length()));
        }
    }
}

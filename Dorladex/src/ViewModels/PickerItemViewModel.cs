/*
 * Wraps one picker value in a view model; the value is fixed at construction and exposed
 * read-only.
 */
namespace Dorladex.ViewModels
{
    public class PickerItemViewModel<T> : ViewModel
    {
        private T value;

        public PickerItemViewModel(T value)
        {
            this.value = value;
        }

        public T Value
        {
            get
            {
                return value;
            }
        }
    }
}

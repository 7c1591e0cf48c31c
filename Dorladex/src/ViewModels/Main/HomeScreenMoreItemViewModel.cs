/*
 * Holds a fixed item type and optional details text for binding. Setting DetailsText to a new
 * value raises change notifications for both DetailsText and HasDetailsText.
 */
using System;

namespace Dorladex.ViewModels.Main
{
    public class HomeScreenMoreItemViewModel : ViewModel
    {
        private readonly HomeScreenMoreItemType type;
        private string detailsText;

        public HomeScreenMoreItemViewModel(HomeScreenMoreItemType type)
        {
            this.type = type;
        }

        public HomeScreenMoreItemType Type
        {
            get { return type; }
        }

        public bool HasDetailsText
        {
            get { return !String.IsNullOrEmpty(detailsText); }
        }

        public string DetailsText
        {
            get { return detailsText; }
            set
            {
                if (detailsText != value)
                {
                    detailsText = value;
                    OnPropertyChanged(nameof(DetailsText));
                    // HasDetailsText has no field of its own, so it must be raised here. Null and
                    // empty text both count as no details.
                    OnPropertyChanged(nameof(HasDetailsText));
                }
            }
        }

    }
}

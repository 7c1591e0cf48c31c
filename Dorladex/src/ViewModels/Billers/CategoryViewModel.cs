/*
 * Wraps one biller category for binding and exposes the category itself, plus a display title that
 * is recomputed through ToTitle on every read.
 */
using Dorladex.Models;

namespace Dorladex.ViewModels.Billers
{
    public class CategoryViewModel : ViewModel
    {
        private BillerCategory category;

        public CategoryViewModel(BillerCategory billerCategory)
        {
            category = billerCategory;
        }

        public BillerCategory BillerCategory
        {
            get { return category; }
        }

        public string Title
        {
            get { return category.ToTitle(); }
        }
    }
}

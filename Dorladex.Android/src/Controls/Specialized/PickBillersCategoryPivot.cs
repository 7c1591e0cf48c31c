/*
 * Shows a row of pivot items, one for each biller category view model, and marks the item for
 * SelectedCategory as the pivot's selected item. Assigning Categories clears the child controls,
 * points the palette at the new list, and creates and attaches an item for each category at once.
 * Each item is coloured by the palette and bound to its own category's Category, IsCompleted,
 * IsSelected and IsSkipped values. Selection is resolved by the category's position in the list,
 * which matches the order of items. Disposal releases both bindings and the palette.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Dorladex.Data;
using Dorladex.ViewModels.Start;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Dorladex.Controls.Specialized
{
    internal class PickBillersCategoryPivot : Control<MBPickBillersCategoryPivot>
    {
        BillerCategoryToImageConverter converterImage;

        ObservableCollection<PickBillersCategoryViewModel> categories;
        Binding categoriesBinding;

        PickBillersCategoryViewModel selectedCategory;
        Binding selectedCategoryBinding;

        /// <summary>
        /// items[i] belongs to categories[i] as the list stood when Categories was last assigned.
        /// </summary>
        List<PickBillersCategoryPivotItem> items;
        PickBillersCategoryPalette palette;

        public PickBillersCategoryPivot()
            : base(new MBPickBillersCategoryPivot())
        {
            InitializeTheme();
        }

        public ObservableCollection<PickBillersCategoryViewModel> Categories
        {
            get
            {
                return categories;
            }
            set
            {
                if (categories != value)
                {
                    RemoveAllCategories();

                    // The palette takes the new list before AddAllCategories asks it for each
                    // category's colour.
                    palette.Items = value;
                    categories = value;

                    AddAllCategories();

                    OnPropertyChanged("Categories");
                }
            }
        }

        public Binding CategoriesBinding
        {
            get
            {
                return categoriesBinding;
            }
            set
            {
                // Assigning a binding disposes the old one, and UpdateTarget pushes the source
                // value through Categories at once, which rebuilds the items. Assigning null only
                // disposes the old binding.
                if (categoriesBinding != value)
                {
                    if (categoriesBinding != null)
                    {
                        categoriesBinding.Dispose();
                    }

                    categoriesBinding = value;

                    if (categoriesBinding != null)
                    {
                        categoriesBinding.Target = this;
                        categoriesBinding.TargetPath = "Categories";
                        categoriesBinding.UpdateTarget();
                    }

                    OnPropertyChanged("CategoriesBinding");
                }
            }
        }

        public PickBillersCategoryViewModel SelectedCategory
        {
            get
            {
                return selectedCategory;
            }
            set
            {
                if (selectedCategory != value)
                {
                    selectedCategory = value;
                    // Has no effect until Categories is set and holds the value. AddAllCategories
                    // runs it again after a rebuild, so the order of the two assignments does not
                    // matter.
                    UpdateSelectedItem();
                    OnPropertyChanged("SelectedCategory");
                }
            }
        }

        public Binding SelectedCategoryBinding
        {
            get
            {
                return selectedCategoryBinding;
            }
            set
            {
                if (selectedCategoryBinding != value)
                {
                    if (selectedCategoryBinding != null)
                    {
                        selectedCategoryBinding.Dispose();
                    }

                    selectedCategoryBinding = value;

                    if (selectedCategoryBinding != null)
                    {
                        selectedCategoryBinding.Target = this;
                        selectedCategoryBinding.TargetPath = "SelectedCategory";
                        selectedCategoryBinding.UpdateTarget();
                    }

                    OnPropertyChanged("SelectedCategoryBinding");
                }
            }
        }

        protected override void OnDisposed()
        {
            // Assigning null through the binding properties disposes each binding before the
            // palette is released.
            CategoriesBinding = null;
            SelectedCategoryBinding = null;

            if (palette != null)
            {
                palette.Dispose();
                palette = null;
            }

            base.OnDisposed();
        }

        void AddAllCategories()
        {
            if (categories != null)
            {
                foreach (var category in categories)
                {
                    var item = new PickBillersCategoryPivotItem();

                    // The colour is set once at build time; unlike the other item values, it is
                    // not bound.
                    item.Color = palette.GetColor(category);
                    item.Id = "firstrun-pivot-item";
                    item.ImageBinding = new Binding(category, "Category", converterImage);
                    // Completion, selection and skip state come from each category itself, not
                    // from this pivot.
                    item.IsCompletedBinding = new Binding(category, "IsCompleted");
                    item.IsSelectedBinding = new Binding(category, "IsSelected");
                    item.IsSkippedBinding = new Binding(category, "IsSkipped");

                    items.Add(item);
                    // Every item is attached as soon as it is built, so all items are shown at
                    // once.
                    AddControlView(item);
                }
            }

            UpdateSelectedItem();
        }

        void RemoveAllCategories()
        {
            // Child controls are removed before the list is emptied, so items and attached
            // children start the rebuild in step.
            RemoveAllControls();
            items.Clear();
        }

        void UpdateSelectedItem()
        {
            if (categories != null && selectedCategory != null)
            {
                // With categories [A, B, C] and B selected, index is 1 and the second item's view
                // becomes the selected item. A category that is not in the list leaves the current
                // selection as it was.
                var index = categories.IndexOf(selectedCategory);

                if (index != -1)
                {
                    View.SelectedItem = items[index].View;
                }
            }
        }

        void InitializeTheme()
        {
            // Runs in the constructor because the Categories setter uses the palette and the items
            // list.
            converterImage = new BillerCategoryToImageConverter();
            palette = new PickBillersCategoryPalette();
            items = new List<PickBillersCategoryPivotItem>();
        }
    }
}

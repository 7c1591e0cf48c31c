/*
 * Shows one panel per biller category view model inside a container view, and keeps the
 * container's selected panel in step with SelectedCategory. Assigning Categories removes the old
 * panels, points the shared palette at the new list and builds a panel for each category. Each
 * panel is wired by bindings to its view model and to this control's IsCompleted. Panel views are
 * attached lazily: the first panel at build time, then the selected panel and its neighbours on
 * each selection change. The *Binding properties feed source values in through the plain
 * properties, and disposal releases every binding and the palette.
 */
using Android.Support.V4.View;
using Android.Support.V4.Widget;
using Android.Views;
using Android.Widget;
using Dorladex.Data;
using Dorladex.ViewModels.Start;
using Java.Lang;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Dorladex.Controls.Specialized
{
    internal class PickBillersCategoryPanelContainer : Control<MBPickBillersCategoryPanelContainer>
    {
        /// <summary>
        /// Passed to every panel's image binding, where it converts the category's Category value
        /// for the panel's ImageBinding.
        /// </summary>
        BillerCategoryToImageConverter converterImage;

        ObservableCollection<PickBillersCategoryViewModel> categories;
        PickBillersCategoryViewModel selectedCategory;

        Binding categoriesBinding;
        Binding selectedCategoryBinding;

        PickBillersCategoryPalette palette;
        /// <summary>
        /// Matched to categories by position as the list stood when Categories was last assigned:
        /// panels[i] belongs to categories[i]. UpdateSelectedPanel relies on this when it maps the
        /// selected category to a panel through IndexOf.
        /// </summary>
        List<PickBillersCategoryPanel> panels;

        bool isCompleted;
        Binding isCompletedBinding;

        /// <summary>
        /// Copied into each panel when the panels are built, so assign it before Categories. A
        /// later assignment reaches only panels built after it.
        /// </summary>
        ICommand backCommand;

        public PickBillersCategoryPanelContainer()
            : base(new MBPickBillersCategoryPanelContainer())
        {
            // Must run before any setter is used, because Categories needs the palette and the
            // panels list created here.
            InitializeTheme();
        }

        public bool IsCompleted
        {
            get
            {
                return isCompleted;
            }
            set
            {
                if (isCompleted != value)
                {
                    isCompleted = value;
                    OnPropertyChanged("IsCompleted");
                }
            }
        }

        public Binding IsCompletedBinding
        {
            get
            {
                return isCompletedBinding;
            }
            set
            {
                // Replacing a binding disposes the previous one first. The new binding targets
                // IsCompleted by name, and UpdateTarget pushes the current source value in at
                // once. Assigning null only disposes the old binding.
                if (isCompletedBinding != value)
                {
                    if (isCompletedBinding != null)
                    {
                        isCompletedBinding.Dispose();
                    }

                    isCompletedBinding = value;

                    if (isCompletedBinding != null)
                    {
                        isCompletedBinding.Target = this;
                        isCompletedBinding.TargetPath = "IsCompleted";
                        isCompletedBinding.UpdateTarget();
                    }

                    OnPropertyChanged("IsCompletedBinding");
                }
            }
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
                    // The old panels are removed while the field still refers to the old list. The
                    // new list's order then defines the panel positions.
                    RemoveAllCategories();

                    categories = value;
                    // The palette gets the new list before AddAllCategories asks it for each
                    // category's colour.
                    palette.Items = categories;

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
                        // Because UpdateTarget writes through Categories straight away, assigning
                        // this binding is enough to build all the panels.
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
                    // Does nothing until Categories is set and contains the value.
                    // AddAllCategories calls it again after building, so setting SelectedCategory
                    // before Categories still takes effect.
                    UpdateSelectedPanel();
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

        public ICommand BackCommand
        {
            get
            {
                return backCommand;
            }
            set
            {
                if (backCommand != value)
                {
                    backCommand = value;
                    OnPropertyChanged("BackCommand");
                }
            }
        }

        public void OnBackPressed()
        {
            View.OnBackPressed();
        }

        protected override void OnDisposed()
        {
            // Assigning null through each binding property disposes that binding. The palette is
            // disposed next, and the base class finishes last.
            CategoriesBinding = null;
            IsCompletedBinding = null;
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
            // One logo converter per build, shared by both Logo bindings of every panel in that
            // build.
            var converterLogo = new LogoToImageConverter();

            if (categories != null)
            {
                foreach (var category in categories)
                {
                    var panel = new PickBillersCategoryPanel();
                    // IndexOf returns the first match. If the same view model is listed twice, as
                    // in [A, B, A], the third panel gets index 0 and hides its back command like
                    // the first.
                    var index = categories.IndexOf(category);

                    panel.BillersBinding = new Binding(category, "Billers");
                    panel.Color = palette.GetColor(category);
                    panel.DetailsBinding = new Binding(category, "Details");
                    panel.Id = "firstrun-panel";
                    panel.ImageBinding = new Binding(category, "Category", converterImage);
                    // Bound to this container rather than to the category, so every panel follows
                    // the container's single IsCompleted value.
                    panel.IsCompletedBinding = new Binding(this, "IsCompleted");
                    panel.IsConfirmCommandVisibleBinding = new Binding(category, "IsConfirmCommandVisible");
                    panel.IsSearchLoadingBinding = new Binding(category, "IsSearchLoading");
                    // IsSearchVisible and SearchQuery are the only bindings created as TwoWay, so
                    // the panel can write these two back to the category.
                    panel.IsSearchVisibleBinding = new Binding(category, "IsSearchVisible", BindingMode.TwoWay);
                    panel.IsSuggestCommandVisibleBinding = new Binding(category, "IsSuggestCommandVisible");
                    panel.ConfirmCommandImageBinding = new Binding(category, "Logo", converterLogo);
                    panel.ConfirmCommandTextBinding = new Binding(category, "ConfirmCommandText");
                    panel.NextCommandTextBinding = new Binding(category, "NextCommandText");
                    panel.SearchDescriptionBinding = new Binding(category, "SearchDescription");
                    panel.SearchQueryBinding = new Binding(category, "SearchQuery", BindingMode.TwoWay);
                    panel.SearchResultsBinding = new Binding(category, "SearchResults");
                    panel.SearchUpsellButtonImageBinding = new Binding(category, "Logo", converterLogo);
                    panel.SearchUpsellButtonTextBinding = new Binding(category, "SearchUpsellCommandText");
                    panel.SuggestionsBinding = new Binding(category, "Suggestions");
                    panel.TitleBinding = new Binding(category, "Title");
                    panel.BackCommandText = "Back";

                    // The first category's panel never shows a back command; every later panel
                    // follows its category's IsBackCommandVisible.
                    if (index == 0)
                    {
                        panel.IsBackCommandVisible = false;
                    }
                    else
                    {
                        panel.IsBackCommandVisibleBinding = new Binding(category, "IsBackCommandVisible");
                    }

                    // The commands are read from the view model once. Replacing a command on the
                    // category later does not reach the panel.
                    panel.ConfirmCommand = category.ConfirmCommand;
                    panel.NextCommand = category.NextCommand;
                    panel.SuggestCommand = category.SuggestCommand;

                    panel.BackCommand = backCommand;

                    panels.Add(panel);
                }
            }

            // Only the first panel's view is attached here; UpdateSelectedPanel attaches the
            // others when they are needed.
            if (panels.Count > 0)
            {
                AddControlView(panels[0]);
            }

            UpdateSelectedPanel();
        }

        void RemoveAllCategories()
        {
            // Removes each panel built by the last AddAllCategories, then empties the list so
            // positions start again from zero.
            foreach (var panel in panels)
            {
                RemoveControl(panel);
            }

            panels.Clear();
        }

        void UpdateSelectedPanel()
        {
            if (categories != null && selectedCategory != null)
            {
                // Example with four categories and the third selected: index is 2. Panel 2 is
                // attached if needed and becomes the selected panel, panel 3 is appended as the
                // next one, and panel 1 is inserted at position 1.
                var index = categories.IndexOf(selectedCategory);

                if (index != -1)
                {
                    var panel = panels[index];

                    // A null Parent means the view is not attached yet; the check keeps a panel
                    // from being added twice on repeated selections.
                    if (panel.View.Parent == null)
                    {
                        AddControlView(panel);
                    }

                    View.SelectedPanel = panel.View;

                    // Always add the next category so it's ready to go
                    if (panels.Count > index + 1)
                    {
                        var panelNext = panels[index + 1];

                        if (panelNext.View.Parent == null)
                        {
                            AddControlView(panelNext);
                        }
                    }

                    // Always add the previous category so we can preview it
                    if (index > 0)
                    {
                        var panelPrevious = panels[index - 1];

                        if (panelPrevious.View.Parent == null)
                        {
                            // The previous panel is inserted at position 1 rather than appended
                            // like the next one.
                            InsertControlView(panelPrevious, 1);
                        }
                    }
                }
            }
        }

        void InitializeTheme()
        {
            // Creates the converter, palette and panel list that the setters depend on. All three
            // are created once, in the constructor.
            converterImage = new BillerCategoryToImageConverter();
            palette = new PickBillersCategoryPalette();
            panels = new List<PickBillersCategoryPanel>();
        }
    }
}

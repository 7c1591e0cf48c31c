/*
 * Shows the billers of a chosen category in a basket-style table whose source pairs each listed
 * item with its suggestion by matching RecordId. CreateSource gives that nested source to the base
 * table. The IsCompleted flag is kept on the control and pushed into the source whenever it
 * changes. IsCompletedBinding attaches a binding that targets this control's IsCompleted property,
 * and disposal releases it.
 */
using System;
using Dorladex.Data;
using Dorladex.ViewModels.Start;

namespace Dorladex.Controls.Specialized
{
    internal class PickBillersCategoryBillerTableView : BasketTableView<PickBillersBillerViewModel>
    {
        /// <summary>
        /// Delegate for the table view source.
        /// </summary>
        private class PickBillersCategoryBillerTableViewSource : BasketTableViewSource<PickBillersBillerViewModel>
        {
            public PickBillersCategoryBillerTableViewSource(PickBillersCategoryBillerTableView table)
                : base(table)
            {
            }

            /// <summary>
            /// Scans Items in order and returns the first entry whose RecordId equals the
            /// suggestion's; with duplicate ids the earlier entry wins, and null means the
            /// suggestion has no listed counterpart.
            /// </summary>
            protected override PickBillersBillerViewModel FindItemFromSuggestion(PickBillersBillerViewModel suggestion)
            {
                foreach (PickBillersBillerViewModel item in this.Items)
                {
                    if (item.RecordId == suggestion.RecordId)
                    {
                        return item;
                    }
                }

                return null;
            }

            /// <summary>
            /// Mirror of FindItemFromSuggestion over SuggestedItems: also the first match by
            /// RecordId, and null when none matches.
            /// </summary>
            protected override PickBillersBillerViewModel FindSuggestionFromItem(PickBillersBillerViewModel item)
            {
                foreach (PickBillersBillerViewModel suggestion in this.SuggestedItems)
                {
                    if (suggestion.RecordId == item.RecordId)
                    {
                        return suggestion;
                    }
                }

                return null;
            }
        }

        private Boolean isCompleted;

        private Binding isCompletedBinding;

        public Boolean IsCompleted
        {
            get
            {
                return this.isCompleted;
            }
            set
            {
                // Only a real change updates the source and raises a notification, so writing back
                // an equal value causes no extra event.
                if (this.isCompleted != value)
                {
                    this.isCompleted = value;
                    this.Source.IsCompleted = value;

                    OnPropertyChanged(@"IsCompleted");
                }
            }
        }

        public Binding IsCompletedBinding
        {
            get
            {
                return this.isCompletedBinding;
            }
            set
            {
                if (this.isCompletedBinding != value)
                {
                    // The previous binding is disposed before it is replaced, so the control owns
                    // whichever binding it currently holds.
                    if (this.isCompletedBinding != null)
                    {
                        this.isCompletedBinding.Dispose();
                    }

                    this.isCompletedBinding = value;

                    if (this.isCompletedBinding != null)
                    {
                        this.isCompletedBinding.Target = this;
                        this.isCompletedBinding.TargetPath = @"IsCompleted";
                        this.isCompletedBinding.UpdateTarget();
                    }

                    OnPropertyChanged(@"IsCompletedBinding");
                }
            }
        }

        protected override void OnDisposed()
        {
            // Assigning null goes through the setter, which disposes the current binding.
            this.IsCompletedBinding = null;

            base.OnDisposed();
        }

        protected override TableViewSource<PickBillersBillerViewModel> CreateSource()
        {
            return new PickBillersCategoryBillerTableViewSource(this);
        }
    }
}

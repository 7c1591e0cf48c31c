/*
 * Wraps a branded form panel view so that a data binding can drive which form it shows, and so
 * that service and reminder forms can be added to it. SelectedForm reads and writes straight
 * through to the view, and it raises a change notification only when the value differs. Assigning
 * SelectedFormBinding disposes any earlier binding, sets the new one's target to SelectedForm and
 * refreshes it at once. Disposal clears the binding through that same setter.
 */
using System;
using Dorladex.ViewModels.Billers;
namespace Dorladex.Controls.Specialized
{
    internal class AddBillerFormPanel : Control<MBAddBillerBrandedFormPanel>
    {
        private Data.Binding selectedFormBinding;

        public AddBillerFormPanel()
            : base(new MBAddBillerBrandedFormPanel())
        {
        }

        public AddServiceForms SelectedForm
        {
            get { return this.View.SelectedForm; }
            set
            {
                // The equality check stops a rewrite of the same form from raising a SelectedForm
                // notification.
                if (this.View.SelectedForm != value)
                {
                    this.View.SelectedForm = value;
                    this.OnPropertyChanged("SelectedForm");
                }
            }
        }

        public Data.Binding SelectedFormBinding
        {
            get { return this.selectedFormBinding; }
            set
            {
                if (this.selectedFormBinding != value)
                {
                    if (this.selectedFormBinding != null)
                    {
                        this.selectedFormBinding.Dispose();
                    }

                    this.selectedFormBinding = value;

                    if (this.selectedFormBinding != null)
                    {
                        this.selectedFormBinding.Target = this;
                        this.selectedFormBinding.TargetPath = "SelectedForm";
                        // UpdateTarget runs here so the bound value reaches SelectedForm at once,
                        // without waiting for a later source change.
                        this.selectedFormBinding.UpdateTarget();
                    }

                    this.OnPropertyChanged("SelectedFormBinding");
                }
            }
        }

        public void AddServiceForm(AddServiceForm form)
        {
            this.AddControl(form);
            this.View.AddServiceForm(form.View);
        }

        public void AddReminderForm(AddReminderForm form)
        {
            this.AddControl(form);
            this.View.AddReminderForm(form.View);
        }

        // IDisposable /////////////////////////////////////////////////////////////////////////////////////////////////

        protected override void OnDisposed()
        {
            // Setting null goes through the setter, so the current binding is disposed before the
            // base disposal runs.
            this.SelectedFormBinding = null;

            base.OnDisposed();
        }
    }
}

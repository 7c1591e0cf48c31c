/*
 * Hosts the add-account forms. Each Add method takes a bank, card or choose form wrapper, passes
 * it to AddControl and hands its view to the matching method on the panel view. SelectedForm, an
 * AddAccountForms value, lives on the view and can be driven by SelectedFormBinding. The panel
 * disposes that binding when it is replaced or in OnDisposed.
 */
using Dorladex.Data;
using Dorladex.ViewModels.Accounts;

namespace Dorladex.Controls.Specialized
{
    internal class AddAccountFormPanel : Control<MBAddAccountFormPanel>
    {
        #region Properties

        /// <summary>
        /// Notifies only when the view's value actually changes, so a binding that repeats the same
        /// value raises nothing.
        /// </summary>
        public AddAccountForms SelectedForm
        {
            get
            {
                return View.SelectedForm;
            }

            set
            {
                if (View.SelectedForm != value)
                {
                    View.SelectedForm = value;
                    OnPropertyChanged("SelectedForm");
                }
            }
        }

        private Binding selectedFormBinding;

        /// <summary>
        /// Targets SelectedForm and calls UpdateTarget at once, so the view takes the source's
        /// current value as soon as the binding is assigned. Reassigning the same instance is
        /// skipped and does not dispose it.
        /// </summary>
        public Binding SelectedFormBinding
        {
            get
            {
                return selectedFormBinding;
            }

            set
            {
                if (selectedFormBinding != value)
                {
                    selectedFormBinding?.Dispose();

                    selectedFormBinding = value;

                    if (selectedFormBinding != null)
                    {
                        selectedFormBinding.Target = this;
                        selectedFormBinding.TargetPath = nameof(SelectedForm);
                        selectedFormBinding.UpdateTarget();
                    }

                    OnPropertyChanged("SelectedFormBinding");
                }
            }
        }
        #endregion

        #region Construction and Destruction

        public AddAccountFormPanel() : base(new MBAddAccountFormPanel())
        {
        }

        protected override void OnDisposed()
        {
            // Clearing through the property runs the setter, which disposes the held binding
            // before the base class tears down.
            SelectedFormBinding = null;

            base.OnDisposed();
        }
        #endregion

        #region Methods

        public void AddBankForm(AddAccountBankForm form)
        {
            AddControl(form);
            View.AddBankForm(form.View);
        }

        public void AddCardForm(AddAccountCardForm form)
        {
            AddControl(form);
            View.AddCardForm(form.View);
        }

        public void AddChooseForm(AddAccountChooseForm form)
        {
            AddControl(form);
            View.AddChooseForm(form.View);
        }
        #endregion
    }
}

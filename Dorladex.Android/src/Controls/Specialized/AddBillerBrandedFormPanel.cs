/*
 * Wraps a native panel that holds a service form and a reminder form and shows one at a time
 * according to SelectedForm. The panel switches visibility directly when leaving None and fades
 * between the two forms otherwise. Each Add method registers the child control and then hands its
 * native view to the panel.
 */
using Dorladex.Data;
using Dorladex.ViewModels.Billers;

namespace Dorladex.Controls.Specialized
{
  //########################################################################################################################
  internal class AddBillerBrandedFormPanel : Control<MBAddBillerBrandedFormPanel>
  {
    //fields
    private Binding selectedFormBinding;

    
    //.ctor
    public AddBillerBrandedFormPanel()
      : base(new MBAddBillerBrandedFormPanel())
    {
    }



    
    //properties
    public AddServiceForms SelectedForm
    {
      get { return View.SelectedForm; }
      set
      {
        // Compares against the view's value, so assigning the current form again raises no change
        // notification.
        if (View.SelectedForm != value)
        {
          View.SelectedForm = value;
          OnPropertyChanged("SelectedForm");
        }
      }
    }

    public Binding SelectedFormBinding
    {
      get { return selectedFormBinding; }
      set
      {
        if (selectedFormBinding != value)
        {
          if (selectedFormBinding != null)
            selectedFormBinding.Dispose();

          selectedFormBinding = value;
          if (selectedFormBinding != null)
          {
            selectedFormBinding.Target = this;
            selectedFormBinding.TargetPath = "SelectedForm";
            selectedFormBinding.UpdateTarget();
          }

          OnPropertyChanged("SelectedFormBinding");
        }
      }
    }



    
    //methods
    public void AddServiceForm(AddServiceBrandedForm form)
    {
      // Registers the child control before its native view is added to the panel.
      AddControl(form);
      View.AddServiceForm(form.View);
    }

    public void AddReminderForm(AddReminderBrandedForm form)
    {
      AddControl(form);
      View.AddReminderForm(form.View);
    }

    protected override void OnDisposed()
    {
      // Setting null disposes the current binding through the setter.
      SelectedFormBinding = null;

      base.OnDisposed();
    }
  }
}

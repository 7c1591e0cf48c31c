using System;
using Dorladex.ViewModels.Billers;

namespace Dorladex.Controls.Specialized
{
  //########################################################################################################################
  internal class MBAddBillerBrandedFormPanel : MBView, IMBForm
  {
    //fields
    private AddServiceForms selectedForm;
    private MBView formService;
    private MBView formReminder;

    private bool isAnimating;


    //.ctor
    public MBAddBillerBrandedFormPanel()
    {
    }

#if __ANDROID__
    public MBAddBillerBrandedFormPanel(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership)
      : base(ptr, ownership)
    {
    }
#endif


    
    //properties
    public AddServiceForms SelectedForm
    {
      get { return selectedForm; }
      set
      {
        if (selectedForm != value)
        {
          AddServiceForms oldValue = selectedForm;
          selectedForm = value;

          if (formReminder != null && formService != null)
          {
            if (oldValue == AddServiceForms.None)
            {
              formReminder.SetVisibility(value == AddServiceForms.Reminder);
              formService.SetVisibility(value == AddServiceForms.Service);
              this.SetNeedsLayoutOnSuperviews();
            }
            else
              AnimateForms(oldValue, value);
          }
        }
      }
    }



    //methods
    public void AddServiceForm(MBView form)
    {
      formService = form;
      formService.SetVisibility(selectedForm == AddServiceForms.Service);

      AddSubview(formService);
      this.SetNeedsLayoutOnSuperviews();
    }

    public void AddReminderForm(MBView form)
    {
      formReminder = form;
      formReminder.SetVisibility(selectedForm == AddServiceForms.Reminder);

      AddSubview(formReminder);
      this.SetNeedsLayoutOnSuperviews();
    }


    protected override MBSizeF OnMeasure(MBSizeF size)
    {
      MBView view = GetView(selectedForm);
      if (view != null)
        return view.Measure(size);

      return MBSizeF.Empty;
    }

    protected override void OnLayout(bool changed)
    {
      if (isAnimating)
        return;

      //we will always layout the form since its height can change
      PositionViews();
    }

    private void PositionViews()
    {
      MBRectangleF rect = GetRelativeFrame();
      MBSizeF size = rect.Size;

      if (formReminder != null)
      {
        MBSizeF sizeTemp = formReminder.Measure(size);
        formReminder.SetFrame(new MBRectangleF(0, 0, sizeTemp.Width, sizeTemp.Height), false);
      }

      if (formService != null)
      {
        MBSizeF sizeTemp = formService.Measure(size);
        formService.SetFrame(new MBRectangleF(0, 0, sizeTemp.Width, sizeTemp.Height), false);
      }
    }


    private void AnimateForms(AddServiceForms oldForm, AddServiceForms newForm)
    {
      MBSizeF size = GetRelativeFrame().Size;

      MBView oldView = GetView(oldForm);
      MBView newView = GetView(newForm);
      
      newView.Opacity = 0;
      newView.SetVisibility(true);

      MBAnimationChain chain = new MBAnimationChain();
      chain.StartWith(() => MBAnimation.FadeOutView(oldView, TimeSpan.FromMilliseconds(200)),
                      () =>
                      {
                        oldView.SetVisibility(false);
                        this.SetNeedsLayoutOnSuperviews();
                      }, null);
      chain.Then(() => MBAnimation.FadeInView(newView, TimeSpan.FromMilliseconds(200)), null, null);


      isAnimating = false;
      chain.Execute(() => isAnimating = false, null);
    }


    private MBView GetView(AddServiceForms form)
    {
      switch (form)
      {
        case AddServiceForms.Reminder:
          return formReminder;

        case AddServiceForms.Service:
          return formService;
      }

      return null;
    }
  }
}

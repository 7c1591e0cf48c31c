/*
 * Wraps MBTippingHeader as a bindable control. Title, Step, TippingType and BackgroundHeaderImage
 * read and write the wrapped view directly and raise a property change only when the value
 * differs. Each Binding property attaches a binding that targets the matching property. A help tap
 * comes up from the view through HelpClicked and runs HelpCommand. Disposal detaches every binding
 * and the view handler.
 */
using System;
using Dorladex;
using Dorladex.Data;
using Dorladex.Models;
using Dorladex.Resources;
using Binding = Dorladex.Data.Binding;

namespace Dorladex.Controls.Specialized
{
  internal class TippingHeader : Control<MBTippingHeader>
  {
    private ICommand helpCommand;
    private Binding backgroundHeaderImageBinding;
    private Binding stepBinding;
    private Binding tippingTypeBinding;
    private Binding titleBinding;

    public TippingHeader() : base(new MBTippingHeader())
    {
      InitializeTheme();
    }

    public ICommand HelpCommand
    {
      get { return helpCommand; }
      set
      {
        if (helpCommand != value)
        {
          helpCommand = value;
          OnPropertyChanged(nameof(HelpCommand));
        }
      }
    }

    /// <summary>
    /// The value lives on the view, with no field here, so the getter always reflects what the view
    /// holds.
    /// </summary>
    public MBImage BackgroundHeaderImage
    {
      get { return View.BackgroundImage; }
      set
      {
        if (View.BackgroundImage != value)
        {
          View.BackgroundImage = value;
          OnPropertyChanged(nameof(BackgroundHeaderImage));
        }
      }
    }

    public Binding BackgroundHeaderImageBinding
    {
      get { return backgroundHeaderImageBinding; }
      set
      {
        // Assigning the same binding again does nothing; a different one first disposes the
        // previous binding.
        if (backgroundHeaderImageBinding != value)
        {
          if (backgroundHeaderImageBinding != null)
            backgroundHeaderImageBinding.Dispose();

          backgroundHeaderImageBinding = value;

          if (backgroundHeaderImageBinding != null)
          {
            // Target and TargetPath must be set before UpdateTarget, which then pushes the
            // binding's current value into BackgroundHeaderImage through the setter above.
            backgroundHeaderImageBinding.Target = this;
            backgroundHeaderImageBinding.TargetPath = nameof(BackgroundHeaderImage);
            backgroundHeaderImageBinding.UpdateTarget();
          }

          OnPropertyChanged(nameof(BackgroundHeaderImageBinding));
        }
      }
    }

    public int Step
    {
      get { return View.Step; }
      set
      {
        if (View.Step != value)
        {
          View.Step = value;
          OnPropertyChanged(nameof(Step));
        }
      }
    }

    /// <summary>
    /// Same pattern as BackgroundHeaderImageBinding, aimed at Step.
    /// </summary>
    public Binding StepBinding
    {
      get { return stepBinding; }
      set
      {
        if (stepBinding != value)
        {
          if (stepBinding != null)
            stepBinding.Dispose();

          stepBinding = value;

          if (stepBinding != null)
          {
            stepBinding.Target = this;
            stepBinding.TargetPath = nameof(Step);
            stepBinding.UpdateTarget();
          }

          OnPropertyChanged(nameof(StepBinding));
        }
      }
    }

    public TippingType TippingType
    {
      get { return View.TippingType; }
      set
      {
        if (View.TippingType != value)
        {
          View.TippingType = value;
          OnPropertyChanged(nameof(TippingType));
        }
      }
    }

    /// <summary>
    /// Same pattern, aimed at TippingType; an update here makes the view reload its images.
    /// </summary>
    public Binding TippingTypeBinding
    {
      get { return tippingTypeBinding; }
      set
      {
        if (tippingTypeBinding != value)
        {
          if (tippingTypeBinding != null)
            tippingTypeBinding.Dispose();

          tippingTypeBinding = value;

          if (tippingTypeBinding != null)
          {
            tippingTypeBinding.Target = this;
            tippingTypeBinding.TargetPath = nameof(TippingType);
            tippingTypeBinding.UpdateTarget();
          }

          OnPropertyChanged(nameof(TippingTypeBinding));
        }
      }
    }

    public string Title
    {
      get { return View.Title; }
      set
      {
        if (View.Title != value)
        {
          View.Title = value;
          OnPropertyChanged(nameof(Title));
        }
      }
    }

    /// <summary>
    /// Same pattern, aimed at Title.
    /// </summary>
    public Binding TitleBinding
    {
      get { return titleBinding; }
      set
      {
        if (titleBinding != value)
        {
          if (titleBinding != null)
            titleBinding.Dispose();

          titleBinding = value;

          if (titleBinding != null)
          {
            titleBinding.Target = this;
            titleBinding.TargetPath = nameof(Title);
            titleBinding.UpdateTarget();
          }

          OnPropertyChanged(nameof(TitleBinding));
        }
      }
    }

    protected override void OnDisposed()
    {
      // Setting each binding to null goes through its setter, which disposes the current binding.
      BackgroundHeaderImageBinding = null;
      StepBinding = null;
      TippingTypeBinding = null;
      TitleBinding = null;
      // Unhooking pairs with the subscription made in InitializeTheme.
      View.HelpClicked -= OnHelpClicked;

      base.OnDisposed();
    }

    protected virtual void OnHelp()
    {
      // A null command makes a help tap do nothing; the command always receives null as its
      // parameter.
      helpCommand?.Execute(null);
    }

    private void OnHelpClicked(object sender, EventArgs e)
    {
      OnHelp();
    }

    private void InitializeTheme()
    {
      // Subscribed once, from the constructor, and removed in OnDisposed.
      View.HelpClicked += OnHelpClicked;
    }
  }
}

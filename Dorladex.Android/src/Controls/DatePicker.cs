/*
 * Wraps an MBDatePicker view as a bindable control. SelectedDate reads and writes the view
 * directly. Date changes reported by the view's SelectedDateChanged event are raised again as
 * SelectedDate property changes, so bindings also see edits the user makes. A Binding assigned to
 * SelectedDateBinding is aimed at SelectedDate and pushes its value at once. Disposing the control
 * releases the binding and unhooks the view event.
 */
using System;
using Android.Content;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Text.Method;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Dorladex.Data;

namespace Dorladex.Controls
{
    internal class DatePicker : Control<MBDatePicker>
    {
        private Dorladex.Data.Binding selectedDateBinding;

        public DatePicker() : base(new MBDatePicker())
        {
            InitializeTheme();
        }

        public System.DateTime SelectedDate
        {
            get
            {
                return View.SelectedDate;
            }
            set
            {
                // Comparing with the view's current date stops a binding that pushes an unchanged
                // date from raising a second change notification.
                if (value != SelectedDate)
                {
                    View.SelectedDate = value;
                    OnPropertyChanged("SelectedDate");
                }
            }
        }

        public Dorladex.Data.Binding SelectedDateBinding
        {
            get
            {
                return selectedDateBinding;
            }
            set
            {
                if (selectedDateBinding != value)
                {
                    // The previous binding is disposed first, so it no longer writes into
                    // SelectedDate after it has been replaced.
                    if (selectedDateBinding != null)
                    {
                        selectedDateBinding.Dispose();
                    }

                    selectedDateBinding = value;

                    if (selectedDateBinding != null)
                    {
                        selectedDateBinding.Target = this;
                        selectedDateBinding.TargetPath = "SelectedDate";
                        // Runs after Target and TargetPath are set, so the binding's current value
                        // lands on SelectedDate right away.
                        selectedDateBinding.UpdateTarget();
                    }

                    OnPropertyChanged("SelectedDateBinding");
                }
            }
        }

        protected override void OnDisposed()
        {
            // Assigning null through the property setter disposes the current binding and raises
            // SelectedDateBinding.
            SelectedDateBinding = null;
            View.SelectedDateChanged -= OnSelectedDateChanged;
            base.OnDisposed();
        }

        private void OnSelectedDateChanged(object sender, System.EventArgs e)
        {
            OnPropertyChanged("SelectedDate");
        }

        private void InitializeTheme()
        {
            View.SelectedDateChanged += OnSelectedDateChanged;
        }
    }
}

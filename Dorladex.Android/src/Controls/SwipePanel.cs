/*
 * Wraps a native MBSwipePanel view as a control, forwarding indicator and analytics properties to
 * it and raising a property change only when a value changes. It keeps its own ordered list of
 * SwipePanelItem controls in step with the view. Each add, remove or bulk update changes that
 * list, registers or unregisters the child control, and updates the view's panels in the same
 * order. AnalyticsName can also be fed by a binding that the panel owns and disposes when the
 * binding is replaced or the panel is disposed.
 */
using System;
using System.Collections.Generic;
using Dorladex.Data;

namespace Dorladex.Controls
{
    class SwipePanel: Control<MBSwipePanel>
    {
        public SwipePanel() : this(new MBSwipePanel())
        {
        }

        public SwipePanel(MBSwipePanel view) : base(view)
        {
            panels= new List<SwipePanelItem>();
        }

        public string AnalyticsName {
            get => View.AnalyticsName;
            set {
                if(View.AnalyticsName != value) {
                    View.AnalyticsName= value;
                    OnPropertyChanged("AnalyticsName");
                }
            }
        }

        Binding analyticsNameBinding;
        public Binding AnalyticsNameBinding {

            get => analyticsNameBinding;
            set {
                // Replacing the binding disposes the previous one; assigning the same instance
                // again does nothing.
                if(!ReferenceEquals(analyticsNameBinding, value)) {
                    if(analyticsNameBinding != null)
                        analyticsNameBinding.Dispose();

                    analyticsNameBinding= value;

                    if(analyticsNameBinding != null) {
                        analyticsNameBinding.Target= this;
                        analyticsNameBinding.TargetPath= "AnalyticsName";
                        // Pushes the binding's current value into AnalyticsName immediately.
                        analyticsNameBinding.UpdateTarget();
                    }

                    OnPropertyChanged("AnalyticsNameBinding");
                }
            }
        }

        public float IndicatorHeight {
            get => View.IndicatorHeight;
            set {
                if(View.IndicatorHeight != value) {
                    View.IndicatorHeight= value;
                    OnPropertyChanged("IndicatorHeight");
                }
            }
        }

        public MBColor IndicatorDotColor {
            get => View.IndicatorDotColor;
            set {
                if(!MBColor.Equals(View.IndicatorDotColor, value)) {
                    View.IndicatorDotColor= value;
                    OnPropertyChanged("IndicatorDotColor");
                }
            }
        }

        public float IndicatorDotHeight {
            get => View.IndicatorDotHeight;
            set {
                if(View.IndicatorDotHeight != value) {
                    View.IndicatorDotHeight= value;
                    OnPropertyChanged("IndicatorDotHeight");
                }
            }
        }

        public void AddPanel(SwipePanelItem item)
        {
            AddPanel(panels.Count, item);
        }

        public void AddPanel(int index, SwipePanelItem item)
        {
            // Adding an item that is already present does nothing. An index past the end is
            // clamped, so AddPanel(99, item) on three panels inserts at 3.
            if(!panels.Contains(item)) {
                index= Math.Min(index, panels.Count);

                panels.Insert(index, item);

                AddControl(item);
                View.AddPanel(index, item.View);
            }
        }

        public void RemovePanel(SwipePanelItem panel)
        {
            // Only a panel that was in the list is removed from the view, detached and
            // unregistered; any other panel is ignored.
            if(panels.Remove(panel)) {
                View.RemovePanel(panel.View);

                panel.DetachView();
                RemoveControl(panel);
            }
        }

        public void UpdatePanels(List<SwipePanelItem> panels)
        {
            // Old panels are detached and unregistered before the list is replaced, so none of
            // them stay registered with this control.
            foreach(SwipePanelItem control in this.panels) {
                control.DetachView();
                RemoveControl(control);
            }

            this.panels.Clear();
            this.panels.AddRange(panels);

            var views= new List<MBSwipePanelItem>();
            foreach(var panel in panels) {
                AddControl(panel);
                views.Add(panel.View);
            }

            // The view receives all the new panel views in one call, in list order.
            View.UpdatePanels(views);
        }

        protected override void OnDisposed()
        {
            // Clearing the binding through the property disposes it.
            AnalyticsNameBinding= null;

            base.OnDisposed();
        }

        List<SwipePanelItem> panels;
    }
}

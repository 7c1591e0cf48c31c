/*
 * Keeps a swipe panel of HomeScreenNotice items in step with an observable collection of notice
 * view models, showing only the notices whose IsVisible is true. The Notices setter moves the
 * collection and item subscriptions from the old collection to the new one, then rebuilds every
 * panel. Add, Remove and Replace events change single panels, and IsVisible changes on an item add
 * or remove that item's panel. The panels dictionary maps each notice Id to its item so a later
 * removal can find it. The watched list copies the collection after each change so that a Reset
 * can unsubscribe items that are already gone.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.ComponentModel;

using Dorladex.ViewModels.Main;

namespace Dorladex.Controls.Specialized
{
    class HomeScreenNoticePanel : SwipePanel
    {
        public HomeScreenNoticePanel()
            : base(new MBHomeScreenNoticePanel())
        {
            // Keyed by notice Id, so each Id has at most one panel.
            panels = new Dictionary<string, HomeScreenNotice>();
        }

        public new MBHomeScreenNoticePanel View
        {
            get
            {
                return (MBHomeScreenNoticePanel)base.View;
            }
        }

        // Properties

        public ObservableCollection<HomeScreenNoticeViewModel> Notices 
        {
            get
            {
                return notices;
            }

            set
            {
                if (notices != value)
                {
                    if (notices != null)
                    {
                        notices.CollectionChanged -= OnNoticeCollectionChanged;

                        foreach (HomeScreenNoticeViewModel notice in notices)
                        {
                            notice.PropertyChanged -= OnNoticePropertyChanged;
                        }
                    }

                    notices = value;

                    if (notices != null)
                    {
                        notices.CollectionChanged += OnNoticeCollectionChanged;

                        foreach (HomeScreenNoticeViewModel notice in notices)
                        {
                            notice.PropertyChanged += OnNoticePropertyChanged;
                        }

                        // This snapshot gives the Reset handler the items it must unsubscribe.
                        watched = new List<HomeScreenNoticeViewModel>(notices);
                    }

                    // The rebuild also runs when value is null, and then it produces an empty item
                    // list.
                    UpdatePanels();
                    OnPropertyChanged("Notices");
                }
            }
        }
        
        public Dorladex.Data.Binding NoticesBinding
        {
            get
            {
                return noticesBinding;
            }

            set
            {
                if (value != noticesBinding)
                {
                    if (noticesBinding != null)
                    {
                        noticesBinding.Dispose();
                    }

                    noticesBinding = value;

                    if (noticesBinding != null)
                    {
                        // Target and TargetPath are set before UpdateTarget is called, and
                        // TargetPath must match the property name "Notices".
                        noticesBinding.Target = this;
                        noticesBinding.TargetPath = "Notices";
                        noticesBinding.UpdateTarget();
                    }

                    OnPropertyChanged("NoticesBinding");
                }
            }
        }

        // Overrides

        protected override void OnDisposed() 
        {
            // Setting the property to null disposes the current binding through its setter.
            NoticesBinding = null;

            if (notices != null)
            {
                foreach (HomeScreenNoticeViewModel notice in notices)
                {
                    notice.PropertyChanged -= OnNoticePropertyChanged;
                }

                notices.CollectionChanged -= OnNoticeCollectionChanged;
                notices = null;
            }

            panels = null;

            base.OnDisposed();
        }
        
        // Event handlers

        void OnNoticeCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Add, Remove and Replace update single panels; Move and Reset rebuild all panels.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (HomeScreenNoticeViewModel notice in e.NewItems)
                    {
                        if (notice.IsVisible)
                        {
                            AddPanel(notice);
                        }

                        // Every new item is subscribed even when hidden, so a later IsVisible
                        // change to true can add its panel.
                        notice.PropertyChanged += OnNoticePropertyChanged;
                    }

                    break;

                case NotifyCollectionChangedAction.Remove:
                    foreach (HomeScreenNoticeViewModel notice in e.OldItems)
                    {
                        // A hidden notice has no panel, so only visible notices are removed.
                        if (notice.IsVisible)
                        {
                            RemovePanel(notice);
                        }

                        notice.PropertyChanged -= OnNoticePropertyChanged;
                    }

                    break;

                case NotifyCollectionChangedAction.Replace:
                    foreach (HomeScreenNoticeViewModel notice in e.OldItems)
                    {
                        // Old items are removed without a visibility check, because RemovePanel
                        // does nothing when no panel exists for the Id.
                        RemovePanel(notice);
                        notice.PropertyChanged -= OnNoticePropertyChanged;
                    }

                    // The new items are taken in as Add takes them.
                    goto case NotifyCollectionChangedAction.Add;

                case NotifyCollectionChangedAction.Move:
                    UpdatePanels();
                    break;

                case NotifyCollectionChangedAction.Reset:
                    // A Reset event carries no old items, for example after
                    // ObservableCollection.Clear, so the previous snapshot supplies the items to
                    // unsubscribe.
                    foreach (HomeScreenNoticeViewModel notice in watched)
                    {
                        notice.PropertyChanged -= OnNoticePropertyChanged;
                    }

                    foreach (HomeScreenNoticeViewModel notice in notices)
                    {
                        notice.PropertyChanged += OnNoticePropertyChanged;
                    }

                    UpdatePanels();
                    break;
            }

            // The snapshot is refreshed after every kind of change, so the next Reset sees the
            // current items.
            watched = new List<HomeScreenNoticeViewModel>(notices);
        }

        void OnNoticePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "IsVisible":
                    // The cast holds because this handler is attached only to items of the notice
                    // collection.
                    HomeScreenNoticeViewModel notice = (HomeScreenNoticeViewModel)sender;

                    if (notice.IsVisible)
                    {
                        AddPanel(notice);
                    }

                    else
                    {
                        RemovePanel(notice);
                    }

                    break;
            }
        }

        // Helpers

        void UpdatePanels()
        {
            // A rebuild creates a new HomeScreenNotice for every visible notice, replacing all Id
            // entries.
            panels.Clear();

            List<SwipePanelItem> items = new List<SwipePanelItem>();

            if (notices != null)
            {
                foreach (HomeScreenNoticeViewModel notice in notices)
                {
                    if (notice.IsVisible)
                    {
                        HomeScreenNotice panel = new HomeScreenNotice(notice);
                        panels[notice.Id] = panel;
                        items.Add(panel);
                    }
                }
            }

            // The new list is passed to the SwipePanel overload that takes items.
            UpdatePanels(items);
        }

        void AddPanel(HomeScreenNoticeViewModel notice)
        {
            // A notice whose Id already has a panel is skipped.
            if (!panels.ContainsKey(notice.Id))
            {
                HomeScreenNotice panel = new HomeScreenNotice(notice);
                panels[notice.Id] = panel;

                // The insert position is the notice's index minus the hidden notices before it:
                // with [A hidden, B visible, C new], IndexOf(C) is 2, A lowers it to 1, and C goes
                // after B.
                int index = notices.IndexOf(notice);

                for (int i = index - 1; i >= 0; i--)
                {
                    if (notices[i].IsVisible == false)
                    {
                        index--;
                    }
                }

                AddPanel(index, panel);
            }
        }

        void RemovePanel(HomeScreenNoticeViewModel notice)
        {
            // An Id with no panel, such as a hidden notice, is ignored.
            if (panels.ContainsKey(notice.Id))
            {
                HomeScreenNotice panel = panels[notice.Id];
                panels.Remove(notice.Id);
                RemovePanel(panel);
            }
        }

        // Fields

        ObservableCollection<HomeScreenNoticeViewModel> notices;
        Dorladex.Data.Binding noticesBinding;
        Dictionary<string, HomeScreenNotice> panels;
        /// <summary>
        /// Starts empty so that it is never null when the Reset case walks it.
        /// </summary>
        List<HomeScreenNoticeViewModel> watched = new List<HomeScreenNoticeViewModel>();
    }
}

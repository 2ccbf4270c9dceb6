/*
 * Wraps a DoorPackage list so a listener can hear of property changes in any item through the
 * single PropertyUpdateHandler event. OnCollectionChanged subscribes to or drops each item's
 * PropertyChanged as items enter or leave, then passes the change to each CollectionChanged
 * handler, moving handlers bound to another thread's dispatcher onto that thread.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Threading;

namespace SydeBex.Wpf.Models
{
    public delegate void DoorPackageUpdateHandler(DoorPackage sender, EventArgs e);

    public class ObservableDoorPackageCollection : ObservableCollection<DoorPackage>
    {
        public event DoorPackageUpdateHandler? PropertyUpdateHandler;

        /// <summary>
        /// Handlers attached here are stored by this class and called by the loop in
        /// OnCollectionChanged.
        /// </summary>
        public override event NotifyCollectionChangedEventHandler? CollectionChanged;

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            var observers = CollectionChanged;
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    RegisterProperyChange(e.NewItems!);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    UnRegisterPropertyChange(e.OldItems!);
                    break;
                case NotifyCollectionChangedAction.Replace:
                    UnRegisterPropertyChange(e.OldItems!);
                    RegisterProperyChange(e.NewItems!);
                    break;
                // Reset and Move leave item subscriptions as they are.
                default:
                    break;
            }
            base.OnCollectionChanged(e);
            if (observers != null)
            {
                foreach (NotifyCollectionChangedEventHandler? observer in observers?.GetInvocationList())
                {
                    // A handler whose target belongs to another thread's dispatcher is queued
                    // there at DataBind priority with a Reset instead of e, so it rereads the
                    // whole list rather than using item positions that may be stale when it runs.
                    if (observer.Target is DispatcherObject dispatcherObject && dispatcherObject.Dispatcher != null && !dispatcherObject.Dispatcher.CheckAccess())
                    {
                        dispatcherObject.Dispatcher.BeginInvoke(
                            new Action(() => observer.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset))),
                            DispatcherPriority.DataBind);
                    }
                    else
                        observer(this, e);
                }
            }
        }

        private void RegisterProperyChange(System.Collections.IList items)
        {
            // Null entries are skipped; an instance added twice is subscribed twice, so each
            // change it makes is reported twice.
            foreach (DoorPackage? item in items)
            {
                if (item != null)
                    item.PropertyChanged += ItemPropertyChanged;
            }
        }

        private void UnRegisterPropertyChange(System.Collections.IList items)
        {
            foreach (DoorPackage? item in items)
            {
                if (item != null)
                    item.PropertyChanged -= ItemPropertyChanged;
            }
        }

        private void ItemPropertyChanged(object? sender, EventArgs e)
        {
            if (this.PropertyUpdateHandler != null)
            {
                this.PropertyUpdateHandler((DoorPackage)sender!, e);
            }
        }
    }
}

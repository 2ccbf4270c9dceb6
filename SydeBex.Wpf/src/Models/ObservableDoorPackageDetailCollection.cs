/*
 * Holds DoorPackageDetail items and relays each item's PropertyChanged through
 * PropertyUpdateHandler with the item as sender. Subscriptions follow items as they are added,
 * removed, replaced or cleared; OnCollectionChanged then forwards each change to every
 * CollectionChanged handler, queuing a Reset onto the owning dispatcher for handlers whose target
 * lives on another thread.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Threading;

namespace SydeBex.Wpf.Models
{
    public delegate void DoorPackageDetailUpdateHandler(DoorPackageDetail sender, EventArgs e);

    public class ObservableDoorPackageDetailCollection : ObservableCollection<DoorPackageDetail>
    {
        public event DoorPackageDetailUpdateHandler? PropertyUpdateHandler;

        public override event NotifyCollectionChangedEventHandler? CollectionChanged;

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // Taken before any work, so handlers attached or removed during this call don't change
            // who hears of it.
            var observers = CollectionChanged;
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    RegisterPropertyChange(e.NewItems!);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    UnRegisterPropertyChange(e.OldItems!);
                    break;
                case NotifyCollectionChangedAction.Replace:
                    UnRegisterPropertyChange(e.OldItems!);
                    RegisterPropertyChange(e.NewItems!);
                    break;
                // A Reset from Clear needs no work here because ClearItems has already
                // unsubscribed; Move keeps the same items.
                default:
                    break;
                
            }
            base.OnCollectionChanged(e);
            if (observers != null)
            {
                foreach (NotifyCollectionChangedEventHandler observer in observers.GetInvocationList())
                {
                    // Cross-thread handlers get a Reset instead of e, since the indices in e may
                    // no longer match the list when the queued call runs at DataBind priority.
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

        protected override void ClearItems()
        {
            // Done before clearing because the Reset event raised afterwards carries no old items
            // to unsubscribe from.
            UnRegisterPropertyChange(this);
            base.ClearItems();
        }

        private void RegisterPropertyChange(System.Collections.IList items)
        {
            foreach (DoorPackageDetail? item in items)
            {
                if (item != null)
                    item.PropertyChanged += ItemPropertyChanged;
            }
        }

        private void UnRegisterPropertyChange(System.Collections.IList items)
        {
            foreach (DoorPackageDetail? item in items)
            {
                if (item != null)
                    item.PropertyChanged -= ItemPropertyChanged;
            }
        }

        /// <summary>
        /// The cast relies on each subscribed item passing itself as sender.
        /// </summary>
        private void ItemPropertyChanged(object? sender, EventArgs e)
        {
            if (this.PropertyUpdateHandler != null)
            {
                this.PropertyUpdateHandler((DoorPackageDetail)sender!, e);
            }
        }
    }
}

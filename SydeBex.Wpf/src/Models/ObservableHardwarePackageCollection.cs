/*
 * Relays PropertyChanged from each HardwarePackage in the collection through
 * PropertyUpdateHandler, with the item as sender. Add, Remove and Replace notifications attach or
 * detach the relay; Move and Reset leave subscriptions as they are. Collection-change subscribers
 * are invoked one at a time after the base method runs, and a handler owned by a dispatcher object
 * on another thread receives a queued Reset instead of the original arguments.
 */
using SydeBex.WpfControls.MBSeachTextBox;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace SydeBex.Wpf.Models
{
    public delegate void UpdateHandler(HardwarePackage sender, EventArgs e);

    public delegate void ContentChangedEventHandler(Hardware sender, EventArgs e);

    public class ObservableHardwarePackageCollection : ObservableCollection<HardwarePackage>
    {
             public event UpdateHandler PropertyUpdateHandler;
        public event ContentChangedEventHandler HardwareContentChanged;


        /// <summary>
        /// This override holds its own handler list, so the loop below, not the base class, is what
        /// calls subscribers.
        /// </summary>
        public override event System.Collections.Specialized.NotifyCollectionChangedEventHandler CollectionChanged;
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // Copying the delegate to a local fixes the set of handlers for this notification,
            // even if subscriptions change during the loop.
            System.Collections.Specialized.NotifyCollectionChangedEventHandler CollectionChanged = this.CollectionChanged;
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Respond to item being added.
                    RegisterProperyChange(e.NewItems);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    // Respond to item being removed.
                    UnRegisterPropertyChange(e.OldItems);
                    break;
                case NotifyCollectionChangedAction.Replace:
                    // Respond to item being replaced with another.
                    UnRegisterPropertyChange(e.OldItems);
                    RegisterProperyChange(e.NewItems);
                    break;
            }
            base.OnCollectionChanged(e);
            if (CollectionChanged != null)
                foreach (System.Collections.Specialized.NotifyCollectionChangedEventHandler nh in CollectionChanged.GetInvocationList())
                {
                    // Cross-thread listeners get a Reset at DataBind priority because, by the time
                    // the post runs, indices in e may no longer match the list; same-thread and
                    // non-dispatcher handlers, including static ones with a null Target, get e
                    // synchronously.
                    System.Windows.Threading.DispatcherObject dispObj = nh.Target as System.Windows.Threading.DispatcherObject;
                    if (dispObj != null)
                    {
                        System.Windows.Threading.Dispatcher dispatcher = dispObj.Dispatcher;
                        if (dispatcher != null && !dispatcher.CheckAccess())
                        {
                            dispatcher.BeginInvoke(
                                (System.Action)(() => nh.Invoke(this,
                                    new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Reset))),
                                System.Windows.Threading.DispatcherPriority.DataBind);
                            continue;
                        }
                    }
                    nh.Invoke(this, e);
                }
        }

        private void RegisterProperyChange(System.Collections.IList items)
        {
            // Each element is cast to HardwarePackage; null entries are skipped, and an item
            // present twice is subscribed twice.
            foreach (HardwarePackage item in items)
            {
                if (item != null)
                {
                    item.PropertyChanged += ItemPropertyChanged;
                }
            }
        }

        private void UnRegisterPropertyChange(System.Collections.IList items)
        {
            foreach (HardwarePackage item in items)
            {
                if (item != null)
                {
                    item.PropertyChanged -= ItemPropertyChanged;
                }
            }
        }

        private void ItemPropertyChanged(object sender, System.EventArgs e)
        {
            var handler = PropertyUpdateHandler;
            if (handler != null)
                handler((HardwarePackage)sender, e);
        }
    }

}

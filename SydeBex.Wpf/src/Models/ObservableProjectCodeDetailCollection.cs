/*
 * Forwards every PropertyChanged raised by a ProjectCodeDetail in this collection to
 * PropertyUpdateHandler, passing the detail as sender. The relay is attached on Add, detached on
 * Remove and swapped on Replace, and ClearItems removes it from all items before they are cleared.
 * After the base OnCollectionChanged runs, each collection-change subscriber is invoked
 * separately, and one tied to a dispatcher object on another thread is sent a queued Reset.
 */
using SydeBex.WpfControls.MBSeachTextBox;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace SydeBex.Wpf.Models
{
    public delegate void ProjectCodeDetailHandler(ProjectCodeDetail sender, EventArgs e);

    public class ObservableProjectCodeDetailCollection : ObservableCollection<ProjectCodeDetail>
    {
             public event ProjectCodeDetailHandler PropertyUpdateHandler;


        /// <summary>
        /// Because the event is overridden, subscribers live in this class's handler list and are
        /// called by the loop in OnCollectionChanged.
        /// </summary>
        public override event System.Collections.Specialized.NotifyCollectionChangedEventHandler CollectionChanged;
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // Reading the event into a local fixes which handlers run for this change, even if one
            // unsubscribes during the loop.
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
                    // Dispatcher-bound listeners called from another thread receive a Reset at
                    // DataBind priority, so they re-read the list rather than apply indices from e
                    // that may be stale when the post runs; other handlers, including static ones
                    // whose Target is null, get e immediately.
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

        protected override void ClearItems()
        {
            // Must come before base.ClearItems: once the list is cleared the items are gone, and
            // the Reset notification has no OldItems.
            UnRegisterPropertyChange(this);
            base.ClearItems();
        }

        private void RegisterProperyChange(System.Collections.IList items)
        {
            // Null entries are skipped; a detail present twice is subscribed twice, so one change
            // raises PropertyUpdateHandler twice.
            foreach (ProjectCodeDetail item in items)
            {
                if (item != null)
                {
                    item.PropertyChanged += ItemPropertyChanged;
                }
            }
        }

        private void UnRegisterPropertyChange(System.Collections.IList items)
        {
            foreach (ProjectCodeDetail item in items)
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
                handler((ProjectCodeDetail)sender, e);
        }
    }

}

/*
 * Relays PropertyChanged from each DoorPivotField in the collection through PropertyUpdateHandler,
 * with the item as sender. Add, Remove and Replace notifications attach or detach the relay, and
 * ClearItems detaches it from all items first. Collection-change subscribers are invoked one at a
 * time, and dispatcher-bound ones called from another thread receive a queued Reset.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Threading;

namespace SydeBex.Wpf.Models
{
    public delegate void DoorPivotFieldHander(DoorPivotField sender, System.EventArgs e);

    public class ObservableDoorPivotCollection : ObservableCollection<DoorPivotField>
    {
        public event DoorPivotFieldHander PropertyUpdateHandler;

        /// <summary>
        /// Overriding the event gives this class its own handler list, which OnCollectionChanged
        /// walks after the base method runs.
        /// </summary>
        public override event NotifyCollectionChangedEventHandler CollectionChanged;

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            NotifyCollectionChangedEventHandler CollectionChanged = this.CollectionChanged;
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
                foreach (NotifyCollectionChangedEventHandler nh in CollectionChanged.GetInvocationList())
                {
                    // A handler bound to a DispatcherObject and called off that object's thread
                    // gets a Reset posted at DataBind priority, so it re-reads the list instead of
                    // trusting indices that may be stale when the post runs; null targets, as with
                    // static handlers, run directly.
                    DispatcherObject dispObj = nh.Target as DispatcherObject;
                    if (dispObj != null)
                    {
                        Dispatcher dispatcher = dispObj.Dispatcher;
                        if (dispatcher != null && !dispatcher.CheckAccess())
                        {
                            dispatcher.BeginInvoke(
                                (System.Action)(() => nh.Invoke(this,
                                    new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset))),
                                DispatcherPriority.DataBind);
                            continue;
                        }
                    }

                    nh.Invoke(this, e);
                }
        }

        protected override void ClearItems()
        {
            // Runs before base.ClearItems while the items remain, since the Reset raised by
            // clearing carries no OldItems to detach.
            UnRegisterPropertyChange(this);
            base.ClearItems();
        }

        /// <summary>
        /// Null entries are skipped; an item added twice is subscribed twice and raises
        /// PropertyUpdateHandler twice per change.
        /// </summary>
        private void RegisterProperyChange(IList items)
        {
            foreach (DoorPivotField item in items)
            {
                if (item != null)
                {
                    item.PropertyChanged += ItemPropertyChanged;
                }
            }
        }

        private void UnRegisterPropertyChange(IList items)
        {
            foreach (DoorPivotField item in items)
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
            handler?.Invoke((DoorPivotField) sender, e);
        }
    }
}

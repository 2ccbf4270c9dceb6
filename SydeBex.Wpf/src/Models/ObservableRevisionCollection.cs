/*
 * Relays PropertyChanged from each Revision in the collection to PropertyUpdateHandler, with the
 * revision as sender. Add, Remove and Replace attach or detach the relay, and ClearItems detaches
 * it from all items first. Collection-change subscribers are called one at a time, and
 * cross-thread ones bound to a dispatcher object get a queued Reset.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Controls;
using System.Windows.Threading;

namespace SydeBex.Wpf.Models
{
    public delegate void RevisionUpdateHandler(Revision sender, System.EventArgs e);

    public class ObservableRevisionCollection : ObservableCollection<Revision>
    {
        public event RevisionUpdateHandler PropertyUpdateHandler;

        /// <summary>
        /// Overriding gives this class its own handler list, so the loop in OnCollectionChanged,
        /// not the base class, calls subscribers.
        /// </summary>
        public override event NotifyCollectionChangedEventHandler CollectionChanged;

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            NotifyCollectionChangedEventHandler CollectionChanged = this.CollectionChanged;
            // Move and Reset change no subscriptions; the Reset from Clear has already been
            // handled by ClearItems.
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

                    // A handler whose target is a DispatcherObject and that is reached from
                    // another thread is posted a Reset at DataBind priority, since indices in e
                    // may be stale by the time the post runs; a null Target, as with static
                    // handlers, is invoked directly.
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
            // Runs before base.ClearItems while the items remain, because the clearing Reset
            // carries no OldItems.
            UnRegisterPropertyChange(this);
            base.ClearItems();
        }

        private void RegisterProperyChange(IList items)
        {
            // Null entries are skipped; a revision added twice is subscribed twice and raises
            // PropertyUpdateHandler twice per change.
            foreach (Revision item in items)
            {
                if (item != null)
                {
                    item.PropertyChanged += ItemPropertyChanged;
                }
            }
        }

        private void UnRegisterPropertyChange(IList items)
        {
            foreach (Revision item in items)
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
            handler?.Invoke((Revision)sender, e);
        }
    }

}

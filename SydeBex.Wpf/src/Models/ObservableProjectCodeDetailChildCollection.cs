/*
 * Relays PropertyChanged from each ProjectCodeDetailChild in the collection through
 * PropertyUpdateHandler, with the child as sender. Add, Remove and Replace notifications attach or
 * detach the relay, and ClearItems detaches it from every item before they are removed.
 * Collection-change subscribers are called one by one after the base method runs; one owned by a
 * dispatcher object and reached from another thread receives a queued Reset rather than the
 * original arguments.
 */
using SydeBex.WpfControls.MBSeachTextBox;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace SydeBex.Wpf.Models
{
    public delegate void ProjectCodeDetailChildUpdateHandler(ProjectCodeDetailChild sender, EventArgs e);

    public class ObservableProjectCodeDetailChildCollection : ObservableCollection<ProjectCodeDetailChild>
    {
             public event ProjectCodeDetailChildUpdateHandler PropertyUpdateHandler;


        /// <summary>
        /// Overriding the event gives the class its own handler list, which is why
        /// OnCollectionChanged invokes subscribers itself.
        /// </summary>
        public override event System.Collections.Specialized.NotifyCollectionChangedEventHandler CollectionChanged;
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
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
                    // Posting a Reset at DataBind priority lets a cross-thread listener rebuild
                    // from the current list, since indices in e may be stale when the post runs;
                    // handlers with a null Target, such as static methods, run directly.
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
            // Detaches before base.ClearItems, because afterwards the items are gone and the Reset
            // event lists no OldItems.
            UnRegisterPropertyChange(this);
            base.ClearItems();
        }

        private void RegisterProperyChange(System.Collections.IList items)
        {
            // Null entries are skipped; an item added twice is subscribed twice and raises
            // PropertyUpdateHandler twice per change.
            foreach (ProjectCodeDetailChild item in items)
            {
                if (item != null)
                {
                    item.PropertyChanged += ItemPropertyChanged;
                }
            }
        }

        private void UnRegisterPropertyChange(System.Collections.IList items)
        {
            foreach (ProjectCodeDetailChild item in items)
            {
                if (item != null)
                {
                    item.PropertyChanged -= ItemPropertyChanged;
                }
            }
        }

        /// <summary>
        /// Arguments pass through unchanged; the cast holds because only ProjectCodeDetailChild
        /// items are subscribed here.
        /// </summary>
        private void ItemPropertyChanged(object sender, System.EventArgs e)
        {
            var handler = PropertyUpdateHandler;
            if (handler != null)
                handler((ProjectCodeDetailChild)sender, e);
        }
    }

}

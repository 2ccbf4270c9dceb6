/*
 * Relays PropertyChanged from each HardwarePackageDetails in the collection through
 * PropertyUpdateHandler, with the item as sender. Add, Remove and Replace detach or attach the
 * relay, and ClearItems detaches it from all items before they are removed. CollectionChanged is
 * not overridden here, so the base class raises collection notifications directly on the calling
 * thread.
 */
using SydeBex.WpfControls.MBSeachTextBox;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace SydeBex.Wpf.Models
{
    public delegate void UpdateHardwarePackageDetailsHandler(HardwarePackageDetails sender, EventArgs e);

    public class ObservableHardwarePackageDetailsCollection : ObservableCollection<HardwarePackageDetails>
    {

        public event UpdateHardwarePackageDetailsHandler PropertyUpdateHandler;
        public event ContentChangedEventHandler HardwareContentChanged;


        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
        }


        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // Move and Reset change no subscriptions; the Reset from Clear is handled beforehand
            // in ClearItems.
            if(e.Action == NotifyCollectionChangedAction.Add)
            {
                RegisterPropertyChanged(e.NewItems);
            }
            else if(e.Action == NotifyCollectionChangedAction.Remove)
            {
                UnRegisterPropertyChanged(e.OldItems);
            }
            else if (e.Action == NotifyCollectionChangedAction.Replace)
            {
                UnRegisterPropertyChanged(e.OldItems);
                RegisterPropertyChanged(e.NewItems);
            }
            base.OnCollectionChanged(e);
        }

        protected override void ClearItems()
        {
            // Runs while the items are still present, since the Reset raised by clearing carries
            // no OldItems.
            UnRegisterPropertyChanged(this);
            base.ClearItems();
        }

        private void RegisterPropertyChanged(IList items)
        {
            // Calls ResetPropertyChangedEvents on every non-null item before the relay is attached
            // below.
            RemovePropertyChangedEvents(items);
            foreach (HardwarePackageDetails item in items)
            {
                if (item != null)
                {
                    item.PropertyChanged += item_PropertyChanged;
                    // The relay is also attached to the item's Hardware when one is present, but
                    // item_PropertyChanged forwards only HardwarePackageDetails senders, so
                    // Hardware changes are not passed on.
                    if (item.Hardware != null)
                    {
                        item.Hardware.PropertyChanged += item_PropertyChanged;
                    }
                }
            }
        }

        private void UnRegisterPropertyChanged(IList items)
        {
            foreach (HardwarePackageDetails item in items)
            {
                if (item != null)
                {
                    item.PropertyChanged -= item_PropertyChanged;
                    if (item.Hardware != null)
                    {
                        item.Hardware.PropertyChanged -= item_PropertyChanged;
                    }
                }
            }
        }

        private void RemovePropertyChangedEvents(IList items)
        {
            foreach (HardwarePackageDetails item in items)
            {
                if (item != null)
                {
                    item.ResetPropertyChangedEvents();
                }
            }
        }

        private void item_PropertyChanged(object sender, EventArgs e)
        {
            var handler = PropertyUpdateHandler;
            // The check compares the exact runtime type, so a Hardware sender, or a subclass of
            // HardwarePackageDetails, is dropped rather than cast.
            if (handler != null && sender.GetType() == typeof(HardwarePackageDetails))
                handler((HardwarePackageDetails)sender, e);
        }

        private void hardware_ContentChanged(Hardware sender, EventArgs e)
        {
            ContentChangedEventHandler handler = HardwareContentChanged;
            if (handler != null)
                handler(sender, e);
        }
    }

}

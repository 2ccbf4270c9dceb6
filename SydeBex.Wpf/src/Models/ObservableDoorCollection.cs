/*
 * Collection of doors that hooks OnCollectionChanged to subscribe to each door as it enters and
 * unsubscribe as it leaves, and re-raises door events as collection events. A listener on the
 * collection thus hears any door property change, including child changes the door has already
 * turned into its own, without subscribing per door.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace SydeBex.Wpf.Models
{
    /// <summary>
    /// Signature of PropertyUpdatedEventHandler: the door that changed, with the
    /// PropertyChangedEventArgs passed as EventArgs.
    /// </summary>
    public delegate void UpdateEventHandler(Door sender, EventArgs e);

    /// <summary>
    /// Passes property changes of its doors on through PropertyUpdatedEventHandler, and the
    /// Content changes of their Hardware through HardwareContentChanged (before) and
    /// AfterHardwareContentChanged (after).
    /// </summary>
    public class ObservableDoorCollection : ObservableCollection<Door>
    {
        public event UpdateEventHandler PropertyUpdatedEventHandler;
        public event ContentChangedEventHandler HardwareContentChanged;
        public event ContentChangedEventHandler AfterHardwareContentChanged;

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // Old items are released before new ones are wired, so a Move, which lists the same
            // door in both, ends with one handler per event, not zero or two.
            if (e.OldItems != null)
            {
                UnRegisterPropertyChanged(e.OldItems);
            }
            if (e.NewItems != null)
            {
                RegisterPropertyChanged(e.NewItems);
            }
            // The base call runs last, so CollectionChanged subscribers see doors that are already
            // wired.
            base.OnCollectionChanged(e);
        }

        private void RegisterPropertyChanged(IList items)
        {
            foreach (Door door in items)
            {
                if (door != null)
                {
                    door.PropertyChanged += Door_PropertyChanged;
                    door.HardwareContentChanged += Door_HardwareContentChanged;
                    door.AfterHardwareContentChanged += Door_AfterHardwareContentChanged;
                }
            }
        }

        private void UnRegisterPropertyChanged(IList items)
        {
            foreach (Door door in items)
            {
                if (door != null)
                {
                    door.PropertyChanged -= Door_PropertyChanged;
                    door.HardwareContentChanged -= Door_HardwareContentChanged;
                    door.AfterHardwareContentChanged -= Door_AfterHardwareContentChanged;
                }
            }
        }

        private void Door_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            PropertyUpdatedEventHandler?.Invoke((Door)sender, e);
        }

        private void Door_HardwareContentChanged(Hardware sender, EventArgs e)
        {
            HardwareContentChanged?.Invoke(sender, e);
        }

        private void Door_AfterHardwareContentChanged(Hardware sender, EventArgs e)
        {
            AfterHardwareContentChanged?.Invoke(sender, e);
        }
    }
}

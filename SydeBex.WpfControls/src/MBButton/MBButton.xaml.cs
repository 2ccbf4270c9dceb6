using System;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using System.Windows.Data;

namespace SydeBex.WpfControls.MBButton
{
    public partial class MBButton : Button
    {
        /// <summary>
        /// Create an event handler for click, so code won't be able to do double clicks and destroy your events
        /// </summary>
        public event RoutedEventHandler SafeClick;

        public MBButton()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The binding must be read before IsEnabled is assigned, because that assignment removes
        /// it.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Get the binding        
            BindingBase myBinding = GetBinding();

            // Disable the button
            IsEnabled = false;


            // The button stays disabled for the whole SafeClick call, so further clicks during
            // that call are ignored. If a handler throws, the exception still propagates, and the
            // finally block re-enables the button first.
            try
            {
                // Raise the safe event
                if (SafeClick != null) SafeClick(sender, e);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // IsEnabled = false replaced any binding on IsEnabled, so the saved binding is set
                // again here; otherwise the button would stay disabled, or stay at a fixed value
                // and stop tracking its source.
                if (myBinding != null)
                {
                    // Re-enable the binding
                    SetBinding(IsEnabledProperty, myBinding);
                }
                else
                {
                    // Re-enable the button
                    IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// Returns the single or multi binding on IsEnabled, or null when the value was set
        /// directly.
        /// </summary>
        private BindingBase GetBinding()
        {
            BindingBase myBinding = BindingOperations.GetBinding(this, IsEnabledProperty);
            if (myBinding == null)
            {
                myBinding = BindingOperations.GetMultiBinding(this, IsEnabledProperty);
            }

            return myBinding;
        }
    }
}

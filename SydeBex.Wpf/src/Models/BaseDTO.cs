using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace SydeBex.Wpf.Models
{
    /// <summary>
    /// Base for client objects whose property changes reach bindings and the observable
    /// collections.
    /// </summary>
    public class BaseDTO : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Stores the value and raises PropertyChanged, also when the value is unchanged.
        /// </summary>
        protected void SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            field = value;
            OnPropertyChanged(propertyName);
        }
    }
}

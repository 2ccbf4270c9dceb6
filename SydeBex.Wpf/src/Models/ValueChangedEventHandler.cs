namespace SydeBex.Wpf.Models
{
    /// <summary>
    /// Handler for a value that changed from oldValue to newValue.
    /// </summary>
    public delegate void ValueChangedEventHandler(object oldValue, object newValue);
}

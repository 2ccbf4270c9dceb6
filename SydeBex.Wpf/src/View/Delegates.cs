using System;
using System.Dynamic;
using System.Windows;

namespace SydeBex.Wpf.View
{
    /// <summary>
    /// Raised by a flyout page when its action is done; action names what was done.
    /// </summary>
    public delegate void ActionCompletedEvent(object sender, EventArgs e, string action);

    /// <summary>
    /// Gives a pointer position relative to an element, e.g. DragEventArgs.GetPosition or
    /// Mouse.GetPosition.
    /// </summary>
    public delegate Point GetDragDropPosition(IInputElement element);

    /// <summary>
    /// Holds no state and does no work.
    /// </summary>
    class Delegates
    {
        public Delegates()
        {
            
        }
    }
}

/*
 * Declares a delegate type for handlers that receive only EventArgs, without a sender.
 */
using System;

namespace SydeBex.Wpf.ViewModel
{
    public delegate void EventRaisedEventHandler(EventArgs e);
}

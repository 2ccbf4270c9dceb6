/*
 * Keeps a stack of open dialogs, OpenedWindows from VML. Each dialog is pushed when shown and
 * popped when closed, and is always shown with an explicit owner window. The parameterless
 * ShowDialog is hidden and marked obsolete as an error, so calls to it fail at compile time.
 */
using SydeBex.Wpf.Logging;
using static SydeBex.Wpf.ViewModel.VML;
using System;
using System.Linq;
using System.Windows;

namespace SydeBex.Wpf.View
{
    public class MBWindow : Window
    {
        /// <summary>
        /// Assigned only in ShowDialog(MBWindow), so it is null until the window has been shown
        /// that way.
        /// </summary>
        protected Logger Logger;

        [Obsolete("This is not supported as it doesn't keep focus on child windows.", error: true)]
        public new bool? ShowDialog()
        {
            throw new NotSupportedException("Don't use!!");
        }

        public bool? ShowDialog(MBWindow parentWindow)
        {
            OpenedWindows.Push(this);
            Owner = parentWindow;
            Logger = new Logger(GetType().ToString());
            return base.ShowDialog();
        }

        protected override void OnClosed(EventArgs e)
        {
            // The Any() check stops Pop from throwing when the stack is already empty.
            if (OpenedWindows.Any())
            {
                OpenedWindows.Pop();
            }
            base.OnClosed(e);
        }
    }
}

using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace SydeBex.Wpf.Utils
{
    /// <summary>
    /// Helpers for running work off the UI thread and marshalling back to it.
    /// </summary>
    public static class MBWorker
    {
        /// <summary>
        /// This method queues the delegate to the Thread Pool.
        /// Use this method whenever you want to perform an operation other than UI updating on another thread.
        /// </summary>
        /// <param name="action"></param>
        public static Task RunAsync(Action action)
        {
            return Task.Run(action);
        }
        /// <summary>
        /// Fire-and-forget; exceptions in the action surface on the dispatcher, not to the caller.
        /// </summary>
        public static void BeginInvokeDispatcher(DispatcherPriority dispatcherPriority, Action action)
        {
            Application.Current.Dispatcher.BeginInvoke(dispatcherPriority, action);
        }
        /// <summary>
        /// Runs the action at once on the UI thread, or queues it there from any other thread.
        /// </summary>
        public static void RunOnDispatcher(DispatcherPriority dispatcherPriority, Action action)
        {
            if (Application.Current.Dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                BeginInvokeDispatcher(dispatcherPriority, action);
            }
        }
        /// <summary>
        /// this method will invoke asynchronously the action on the dispatcher thread in main thread of the User interface.
        /// Use this method inside the delegate passed to RunAsync method to update UI.
        /// </summary>
        public static Task InvokeAsyncDispatcher(DispatcherPriority dispatcherPriority, Action action)
        {
            return Application.Current.Dispatcher.InvokeAsync(action, dispatcherPriority).Task;
        }
    }
}

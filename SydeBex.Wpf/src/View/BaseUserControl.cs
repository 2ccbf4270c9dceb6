/*
 * Base user control that gives each derived control a logger named after its runtime type.
 */
using SydeBex.Wpf.Logging;

namespace SydeBex.Wpf.View
{
    public class BaseUserControl : System.Windows.Controls.UserControl
    {
        protected Logger Logger;

        public BaseUserControl()
        {
            Logger = new Logger(this.GetType().ToString());
        }
    }
}

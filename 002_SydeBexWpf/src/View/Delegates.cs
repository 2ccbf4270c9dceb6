using System.Dynamic;

namespace SydeBex.Wpf.View
{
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

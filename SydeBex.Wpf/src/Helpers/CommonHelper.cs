using System.Runtime.CompilerServices;

namespace SydeBex.Wpf.Helpers
{
    public static class CommonHelper
    {
        /// <summary>
        /// Returns the name of the calling member, or the name passed in; used to build loader keys.
        /// </summary>
        public static string GetCallerName([CallerMemberName] string callerName = "")
        {
            return callerName;
        }
    }
}

/*
 * Declares an empty class with no members in the utilities namespace.
 */
using System.Windows;

namespace SydeBex.Wpf.Utils
{
    public class ExceltoJson
    {
    }
}

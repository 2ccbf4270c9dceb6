/*
 * Reports whether text parses as an integer above zero.
 */
using System.Windows.Controls;
using System.Windows.Controls;

namespace SydeBex.Wpf.Validators
{
    public class NumberValidator
    {
        public static bool IsQty(string value)
        {


            // Inputs such as "0", "-3" and out-of-range text fail.
            return (int.TryParse(value, out int i) && i > 0);

        }

    }

}

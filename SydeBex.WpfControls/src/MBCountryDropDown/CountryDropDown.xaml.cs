using System.Windows.Controls;

namespace SydeBex.WpfControls.MBCountryDropDown
{
    /// <summary>
    /// The languages by country. The order gives the language id: SelectedIndex + 1, so 1 Norway,
    /// 2 Sweden, 3 United States, 4 Denmark.
    /// </summary>
    public partial class CountryDropDown : ComboBox
    {
        public CountryDropDown()
        {
            InitializeComponent();
        }
    }
}

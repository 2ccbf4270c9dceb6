/*
 * Pairs a country identifier with its display name.
 */
namespace SydeBex.Wpf.ViewModel
{
	public class LanguageCountry
	{
		public string CountryId { get; set; }
		public string CountryName { get; set; }
	}
}

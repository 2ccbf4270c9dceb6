using GalroVik.API.Dto.Models;
using SydeBex.Wpf.Models;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Threading.Tasks;

namespace SydeBex.Wpf.ViewModel
{
    /// <summary>
    /// The languages the service offers.
    /// </summary>
    public class LanguageViewModel : BaseViewModel
    {
        private ObservableCollection<Language> _languages = new ObservableCollection<Language>();

        public ObservableCollection<Language> Languages
        {
            get => _languages;
            set
            {
                _languages = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// On a failed response the list stays as it was and the response is logged.
        /// </summary>
        public async Task GetLanguages()
        {
            HttpResponseMessage response = await VML.Client.GetAsync("languages");
            if (response.IsSuccessStatusCode)
            {
                var dtos = await response.Content.ReadAsAsync<ObservableCollection<LanguageDto>>();
                Languages = VML.Mapper.Map<ObservableCollection<Language>>(dtos);
                return;
            }

            Logger.ServerResponseError(response, nameof(GetLanguages));
        }
    }
}

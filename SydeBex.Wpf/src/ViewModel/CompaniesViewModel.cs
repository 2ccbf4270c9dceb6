/*
 * Holds the company list and the signed-in user's company, and calls the companies API to load,
 * find and update them. GetUserCompany uses the already loaded list when there is one and
 * otherwise requests the company by user id. It stores its result on the shared VML instance
 * rather than on the instance it is called on. The single-company lookup and the update both block
 * their caller until the request completes.
 */
using GalroVik.API.Dto.Company;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using SydeBex.Wpf.Models;

namespace SydeBex.Wpf.ViewModel
{
    public class CompaniesViewModel : BaseViewModel
    {
        private ObservableCollection<Company> _companies;
        public ObservableCollection<Company> Companies
        {
            get { return _companies; }
            set
            {
                _companies = value;
                // Raises change notification so bound views refresh when the whole collection is
                // replaced.
                OnPropertyChanged("Companies");
            }
        }

        public Company userCompany { get; set; }

        public BitmapImage companyLogo { get; set; }

        public async Task<bool> GetAllCompanies()
        {
            var response = await VML.Client.GetAsync("companies");
            if (response.IsSuccessStatusCode)
            {
                var result = await response.Content.ReadAsAsync<ObservableCollection<CompanyDto>>();
                Companies = VML.Mapper.Map<ObservableCollection<Company>>(result);
                return true;
            }
            Logger.ServerResponseError(response, "GetAllCompanies");
            return false;
        }

        public Company GetCompanyByUserId(string userId)
        {
            // Running the request inside Task.Run keeps its continuations off the caller's
            // synchronization context, so blocking with GetResult on the UI thread does not wait
            // on itself. Returns null after a logged non-success response.
            return Task.Run(async () =>
            {
                HttpResponseMessage response = await VML.Client.GetAsync($"company/byuser/{userId}");
                if (response.IsSuccessStatusCode)
                {
                    CompanyDto projectResult = await response.Content.ReadAsAsync<CompanyDto>();
                    return VML.Mapper.Map<Company>(projectResult);
                }
                Logger.ServerResponseError(response, nameof(GetCompanyByUserId));
                return null;
            }).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Sends userCompany as it stands, not a DTO, to companies/{Id}, and returns the mapped
        /// response, or null on failure. The method contains no await: the blocking GetResult
        /// finishes the request before the already completed Task is returned.
        /// </summary>
        public async Task<Company> UpdateCompany()
        {
            return Task.Run(async () =>
            {
                HttpResponseMessage response = await VML.Client.PutAsJsonAsync($"companies/{VML.CompaniesViewModel.userCompany.Id}", VML.CompaniesViewModel.userCompany);
                if (response.IsSuccessStatusCode)
                {
                    CompanyDto projectResult = await response.Content.ReadAsAsync<CompanyDto>();
                    return VML.Mapper.Map<Company>(projectResult);
                }
                Logger.ServerResponseError(response, nameof(UpdateCompany));
                return null;
            }).GetAwaiter().GetResult();
        }

        public void GetUserCompany(User user)
        {
            if (VML.CompaniesViewModel.Companies != null)
            {
                // Picks the first company whose Users contain the user's id. If no company lists
                // the user, the result is null and no fallback request is made.
                VML.CompaniesViewModel.userCompany = VML.CompaniesViewModel.Companies.FirstOrDefault(c => c.Users.Any(u => u.UserId.Equals(user.Id)));
            }
            else
            {
                VML.CompaniesViewModel.userCompany = VML.CompaniesViewModel.GetCompanyByUserId(user.Id);
            }
        }
    }
}

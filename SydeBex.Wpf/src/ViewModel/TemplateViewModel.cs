/*
 * Saves screens as templates. The detail rows of each screen get their Header from the project's
 * door structure by FieldName, then are wrapped with the screen's name into a ScreenTemplate,
 * mapped to a DTO and posted. The plural methods run this for all selected screens concurrently,
 * or for a single screen.
 */
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using GalroVik.API.Dto.Screen;
using SydeBex.Wpf.Extension;
using SydeBex.Wpf.Models;
using SydeBex.Wpf.Models.Templates;

namespace SydeBex.Wpf.ViewModel
{
    public class TemplateViewModel : BaseViewModel
    {
        public async Task<bool> CreateScreenTemplate(Screen screen)
        {
            // Writes Header into the screen's own detail objects; details with no matching field
            // keep their current Header.
            foreach (var detail in screen.ScreenDetails)
            {
                var finded = VML.ProjectViewModel.CurrentProject.ProjectDoorStructure.FirstOrDefault(s => s.FieldName == detail.FieldName);
                if (finded != null)
                {
                    detail.Header = finded.Header;
                }
               
            }

            ScreenTemplate template = new ScreenTemplate()
            {
                Name = screen.Name, ScreenDetails = screen.ScreenDetails.ToList()
            };

            var dto = VML.Mapper.Map<ScreenTemplateDto>(template);

            var response = await VML.Client.PostAsJsonAsync($"templates/screen", dto);

            if (response.IsSuccessStatusCode)
            {
                return true;
            }
            Logger.ServerResponseError(response, nameof(CreateScreenTemplate));

            return false;
        }

        /// <summary>
        /// Returns true whatever each post returns; failed posts are logged inside
        /// CreateScreenTemplate.
        /// </summary>
        public async Task<bool> CreateScreenTemplates()
        {
            await Task.WhenAll(VML.ScreensViewModel.SelectedScreens.Select(t => CreateScreenTemplate(t)));

            return true;
        }

        /// <summary>
        /// Discards the result of CreateScreenTemplate and returns true whenever it completes.
        /// </summary>
        public async Task<bool> CreateScreenTemplates(Screen screen)
        {
            await CreateScreenTemplate(screen);

            return true;
        }
    }
}

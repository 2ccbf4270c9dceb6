using AutoMapper;
using GalroVik.API.Dto;
using Newtonsoft.Json;
using SydeBex.Wpf.Utils;
using Xunit;

namespace SydeBex.Wpf.Tests
{
    public class AutoMappingTests
    {
        // Built as App.Application_Startup builds it; an invalid map stops the program at start.
        [Fact]
        public void MapperConfiguration_IsValid()
        {
            var config = new MapperConfiguration(cfg => cfg.AddProfile(new AutoMapping()));
            config.AssertConfigurationIsValid();

            // An old revision row, mapped from its DTO, serializes under the export's column names.
            string row = JsonConvert.SerializeObject(config.CreateMapper().Map<Models.OldRevisionLog>(new OldRevisionLogDto { DoorNo = "D1", ProjectStructureId = "S1", UserId = 7 }));
            Assert.Contains("\"doorNo\":\"D1\"", row);
            Assert.Contains("\"projectStructure_Id\":\"S1\"", row);
            Assert.Contains("\"user_Id\":7", row);
        }
    }
}

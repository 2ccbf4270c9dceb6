using AutoMapper;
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
        }
    }
}

using GalroVik.API.Dto;
using GalroVik.API.Dto.Door;
using Newtonsoft.Json;
using Xunit;

namespace GalroVik.SignalR.Tests
{
    public class BaseDtoTests
    {
        [Theory]
        [InlineData(typeof(BaseDto))]
        [InlineData(typeof(DoorPackageDto))]
        public void IdAndDatesSurviveJsonRoundTrip(Type type)
        {
            const string json = "{\"Id\":\"id-1\",\"CreatedDate\":\"2024-01-02T03:04:05Z\",\"ChangedDate\":\"2024-02-03T04:05:06Z\"}";

            var dto = (BaseDto)JsonConvert.DeserializeObject(JsonConvert.SerializeObject(JsonConvert.DeserializeObject(json, type)), type);

            Assert.Equal("id-1", dto.Id);
            Assert.Equal(new DateTime(2024, 1, 2, 3, 4, 5, DateTimeKind.Utc), dto.CreatedDate);
            Assert.Equal(new DateTime(2024, 2, 3, 4, 5, 6, DateTimeKind.Utc), dto.ChangedDate);
        }
    }
}

/*
 * Holds the token string that Newtonsoft.Json reads from the JSON key "access_token".
 */
using Newtonsoft.Json;

namespace GalroVik.API.Dto.ClassicMbe
{
    public class ClassicMBEAccessTokenDto
    {
        [JsonProperty("access_token")]
        public string AccessToken { get; set; }

    }
}

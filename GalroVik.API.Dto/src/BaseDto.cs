/*
 * Base record for stored items: a string Id plus created and changed timestamps, both null until
 * set. Subclasses can assign Id through its protected setter.
 */
using Newtonsoft.Json;
using System;
namespace GalroVik.API.Dto
{
    public class BaseDto
    {
        [JsonProperty]
        public string Id { get; protected set; }

        /// <summary>
        /// [JsonProperty] lets Json.NET fill this private setter when deserializing, so only JSON
        /// input or this class can change it.
        /// </summary>
        [JsonProperty]
        public DateTime? CreatedDate { get; private set; }

        [JsonProperty]
        public DateTime? ChangedDate { get; private set; }
    }
}

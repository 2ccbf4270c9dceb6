/*
 * Log entry recording which project was synced, when, from which app and by which user.
 */
using System;

namespace GalroVik.API.Dto.Models.Dto
{
    public class SyncLogDto
    {
        public string Id { get; set; }
        public string ProjectId { get; set; }

        /// <summary>
        /// Not nullable, so an unset value stays DateTime.MinValue.
        /// </summary>
        public DateTime SyncDate { get; set; }
        public string FromApp { get; set; }
        public string UserId { get; set; }
    }
}

/*
 * Release note: a version string and a date with a list of item texts, which the constructor
 * starts empty.
 */
using System;
using System.Collections.Generic;

namespace GalroVik.API.Dto
{
    public class ReleaseDto
    {
        public ReleaseDto()
        {
            this.ReleaseItems = new List<ItemDto>();
        }

        public string Version { get; set; }
        public DateTime VersionDate { get; set; }
        public List<ItemDto> ReleaseItems { get; set; }
    }

    /// <summary>
    /// Holds the text of one release item.
    /// </summary>
    public class ItemDto
    {
        public string ReleaseItem { get; set; }
    }
}

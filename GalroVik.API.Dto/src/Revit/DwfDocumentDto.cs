/*
 * Stored record holding a project's DWF bytes and the time they were last updated.
 */
using System;

namespace GalroVik.API.Dto.Revit
{
    public class DwfDocumentDto : BaseDto
    {
        public string ProjectId { get; set; }
        public byte[] dwf { get; set; }
        public DateTime Updated { get; set; }

    }
}

/*
 * Template that also carries screen detail rows; Users comes from TemplateDto's constructor, but
 * ScreenDetails starts null.
 */
using System.Collections.Generic;

namespace GalroVik.API.Dto.Screen
{
   public class ScreenTemplateDto  : TemplateDto
    {
        public List<ScreenDetailDto> ScreenDetails { get; set; }
    }
}

/*
 * Holds one code entry as four strings, whose mixed-case names bind unchanged as JSON keys.
 */
using System;

namespace GalroVik.API.Dto.ClassicMbe
{
    public class ClassicMbeProjectCodeDetail
    {
        public String     Id          { get; set; }
        public String     fieldName   { get; set; }
        public String     innhold     { get; set; }
        public String     description { get; set; }
    }
}

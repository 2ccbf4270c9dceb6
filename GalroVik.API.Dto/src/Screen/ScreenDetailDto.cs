namespace GalroVik.API.Dto.Screen
{
    /// <summary>
    /// One column of a screen: its place, whether it shows, its width and, in a screen template,
    /// the header the template gives it.
    /// </summary>
    public class ScreenDetailDto
    {
        public string FieldName { get; set; }
        public int Index { get; set; }
        public bool Visible { get; set; }
        public int Width { get; set; }
        public string Header { get; set; }
    }
}

namespace SydeBex.Wpf.Models
{
    /// <summary>
    /// Type of a door template field; the service sends it as a number.
    /// </summary>
    public enum DoorFieldType
    {
        TEXT,
        HARDWARE,
        HARDWAREQUANTITY,
        HARDWARESURFACE,
        DOORPACKAGE,
        SCREENS,
        Door,
        HardwareProperty,
        CobComboPut
    }
}

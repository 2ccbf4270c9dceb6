/*
 * Column kinds an Excel import tells apart: Field and QuantityField.
 */
namespace SydeBex.Wpf.Enums
{
    public enum ExcelImportColumnTypesEnum
    {
        Field,
        QuantityField
    }
}

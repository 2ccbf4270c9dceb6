/*
 * Carries one field's new value along with a TypeCode derived from the Type given to the
 * constructor; Value itself is never checked against that code.
 */
using GalroVik.API.Dto.User;
using System;

namespace GalroVik.API.Dto.Door
{
    public class DoorValueDto
    {
        public DoorValueDto(Type type)
        {
            // Type.GetTypeCode returns TypeCode.Empty for a null type and TypeCode.Object for
            // non-primitive types such as Guid.
            ValueType = Type.GetTypeCode(type);
        }

        public string FieldName { get; set; }
        public object Value { get; set; }
        public TypeCode ValueType { get; set; }
    }
}

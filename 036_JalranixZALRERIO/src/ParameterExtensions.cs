using System;
using Jalranix.ZALRERIO.Geometry;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO
{
    /// <summary>
    /// Extension class for convenient access of instance parameters in revit and its value in specific type
    /// </summary>
    public static class ParameterExtensions
    {
        /// <summary>
        /// Parameter has display unit type
        /// </summary>
        /// <param name="parameter">parameter of Revit element</param>
        /// <returns>true, if the parameter has DisplayUnitType</returns>
        public static bool HasDisplayUnitType(this Parameter parameter)
        {
            // Definition is dereferenced without a check, so a null parameter throws.
            Autodesk.Revit.DB.ForgeTypeId dataTypeId = parameter.Definition.GetDataType();
            // IsMeasurableSpec tests whether the data type id is a measurable spec, which decides the
            // result.
            return UnitUtils.IsMeasurableSpec(dataTypeId);
        }

        /// <summary>
        /// Get the value of the given parameter as a string
        /// </summary>
        /// <param name="parameter">revit parameter</param>
        /// <returns>value of the parameter or Null</returns>
        public static string GetValue(this Parameter parameter)
        {
            // check the content type of the parameter to convert to the right output type
            switch (parameter.StorageType) {
            // Element ids are returned as their integer text, not the element name.
            case StorageType.ElementId:
                return parameter.AsElementId().ToString();
            case StorageType.String:
                // May return null for an empty string parameter, as with AsString.
                return parameter.AsString();
            case StorageType.Integer:
                return parameter.AsInteger().ToString();
            case StorageType.Double:
                // Plain ToString uses the current culture and internal units, so the decimal
                // separator and scale follow neither the project settings nor displayed units.
                return parameter.AsDouble().ToString();
            default:
                // StorageType.None has no value to show and returns null.
                return null;
            }
        }
    }
}

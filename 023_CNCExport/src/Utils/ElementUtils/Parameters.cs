#region Namespaces

using System;
using Autodesk.Revit.DB;

#endregion

namespace CNCExport.Utils.ElementUtils
{
    public static class Parameters
    {
        /// <summary>
        ///     Looks up the parameter with the given name on the element, falling back to its type.
        /// </summary>
        public static Parameter LookupParameter(Element elem, String paramName)
        {
            // Instance parameters take precedence, and the type is consulted only when the
            // instance has no parameter of that name.
            var param = elem.LookupParameter(paramName);
            if (null == param)
            {
                var elemType = elem.Document.GetElement(elem.GetTypeId());
                param = elemType?.LookupParameter(paramName);
            }

            return param;
        }

        /// <summary>
        ///     Looks up the built-in parameter on the element, falling back to its type.
        /// </summary>
        public static Parameter LookupParameter(Element elem, BuiltInParameter bip)
        {
            Element elemType = null;
            // Any failure to resolve the type is swallowed, and the lookup falls back to the
            // instance parameter only.
            try
            {
                elemType = elem.Document.GetElement(elem.GetTypeId());
            }
            catch
            {
            }

            var param = elem.get_Parameter(bip); //on instance level
            if (null == param && elemType != null)
            {
                param = elemType.get_Parameter(bip); //on type level
            }

            return param;
        }


        /// <summary>
        ///     This function builds and returns a String from the given Element and Parameter Name,
        ///     if value is not valid, return empty string.
        /// </summary>
        public static string GetParameterAsString(this Element elem, String paramName)
        {
            var param = LookupParameter(elem, paramName);
            var paramValue = "";
            if (null != param && param.HasValue)
            {
                paramValue = param.AsString();
            }

            // AsString can return null for parameters that are not strings, so callers always get
            // a non-null string.
            return paramValue ?? "";
        }

        /// <summary>
        ///     This function builds and returns a String from the given Element and Parameter Name,
        ///     if value is not valid, return empty string.
        /// </summary>
        public static string GetParameterAsString(Element elem, BuiltInParameter bip)
        {
            var param = LookupParameter(elem, bip);
            var paramValue = "";
            if (null != param && param.HasValue)
            {
                paramValue = param.AsString();
            }

            return paramValue ?? "";
        }

        public static ElementId GetParameterAsElementId(Element elem, BuiltInParameter bip)
        {
            var param = LookupParameter(elem, bip);
            var paramValue = ElementId.InvalidElementId;
            if (null != param && param.HasValue)
            {
                paramValue = param.AsElementId();
            }

            // The null-coalescing guard keeps the return value non-null, with InvalidElementId as
            // the fallback.
            return paramValue ?? ElementId.InvalidElementId;
        }

        /// <summary>
        ///     This function builds and returns an Int from the given Element and Parameter Name, if value is not valid, return
        ///     -1.
        /// </summary>
        public static int GetParameterAsInt(Element elem, String paramName)
        {
            var param = LookupParameter(elem, paramName);
            // A missing parameter yields -1, which cannot be told apart from a stored value of -1.
            var paramValue = -1;
            if (null != param && param.HasValue)
            {
                paramValue = param.AsInteger();
            }

            return paramValue;
        }

        /// <summary>
        ///     This function builds and returns a Bool from the given Element and Parameter Name, if value is not valid, return
        ///     false.
        /// </summary>
        public static bool GetParameterAsBool(Element elem, String paramName)
        {
            var param = LookupParameter(elem, paramName);
            var paramValue = -1;
            if (null != param && param.HasValue)
            {
                paramValue = param.AsInteger();
            }

            // Any integer of 1 or more counts as true. Zero, negative values and a missing
            // parameter all give false.
            return paramValue >= 1 ? true : false;
        }

        /// <summary>
        ///     This function builds and returns a Double from the given Element and Parameter Name, if value is not valid, return
        ///     -1.
        /// </summary>
        public static double GetParameterAsDouble(Element elem, String paramName)
        {
            var param = LookupParameter(elem, paramName);
            // This returns -1 when the parameter is missing. The -1 is in internal units and can
            // collide with a real negative value.
            double paramValue = -1;
            if (null != param && param.HasValue)
            {
                paramValue = param.AsDouble();
            }

            return paramValue;
        }

        /// <summary>
        ///     This function builds and returns a Double from the given Element and bip, if value is not valid, return
        ///     -1.
        /// </summary>
        public static double GetParameterAsDouble(Element elem, BuiltInParameter bipParam)
        {
            var param = LookupParameter(elem, bipParam);
            double paramValue = -1;
            if (null != param && param.HasValue)
            {
                paramValue = param.AsDouble();
            }

            return paramValue;
        }

        /// <summary>
        /// Same as GetParameterAsDouble, but a missing value gives 0, so the result can go straight
        /// into a sum.
        /// </summary>
        public static double GetParameterAsZeroBasedDouble(Element elem, String paramName)
        {
            var param = LookupParameter(elem, paramName);
            double paramValue = 0;
            if (null != param && param.HasValue)
            {
                paramValue = param.AsDouble();
            }

            return paramValue;
        }

        public static ElementId GetParameterAsElementId(Element elem, String paramName)
        {
            var param = LookupParameter(elem, paramName);
            var wfsID = ElementId.InvalidElementId;
            if (null != param && param.HasValue)
            {
                wfsID = param.AsElementId();
            }

            return wfsID;
        }

        public static String GetParameterValueStringValue(Element elem, String paramName)
        {
            var param = LookupParameter(elem, paramName);
            var paramValue = "";
            if (null != param && param.HasValue)
            {
                // AsValueString formats the value with the document's display units, not internal
                // units.
                paramValue = param.AsValueString();
            }

            return paramValue ?? "";
        }

        public static String GetParameterValueStringValue(Element elem, BuiltInParameter bipParam)
        {
            var param = LookupParameter(elem, bipParam);
            var paramValue = "";
            if (null != param && param.HasValue)
            {
                paramValue = param.AsValueString();
            }

            return paramValue ?? "";
        }
    }
}

/*
 * Reports which fields of a Revit IntersectionResult hold a value, by reading each field and
 * catching the exception thrown when it is not set. Reference-typed fields also count as unset
 * when they read as null.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;

namespace Jalranix.ZALRERIO
{
    public static class ItIntersectionExtensions
    {
        public static bool isEdgeSet(this IntersectionResult This)
        {
            try
            {
                // Since only Autodesk.Revit.Exceptions is imported, InvalidOperationException here
                // is Revit's type, not System's; any other exception propagates to the caller.
                return This.EdgeObject != null;
            }
            catch (InvalidOperationException)
            {
                return false;
            }
        }

        public static bool isXYZPointSet(this IntersectionResult This)
        {
            try
            {
                return This.XYZPoint != null;
            }
            catch (InvalidOperationException)
            {
                return false;
            }
        }

        public static bool isUVPointSet(this IntersectionResult This)
        {
            try
            {
                return This.UVPoint != null;
            }
            catch (InvalidOperationException)
            {
                return false;
            }
        }

        public static bool isParameterSet(this IntersectionResult This)
        {
            try
            {
                // The value is read only to see whether the getter throws; Parameter, Distance and
                // EdgeParameter are doubles, so there is no null case to check.
                double d = This.Parameter;
                return true;
            }
            catch (InvalidOperationException)
            {
                return false;
            }
        }

        public static bool isDistanceSet(this IntersectionResult This)
        {
            try
            {
                double d = This.Distance;
                return true;
            }
            catch (InvalidOperationException)
            {
                return false;
            }
        }

        public static bool isEdgeParameterSet(this IntersectionResult This)
        {
            try
            {
                double d = This.EdgeParameter;
                return true;
            }
            catch (InvalidOperationException)
            {
                return false;
            }
        }
    }
}

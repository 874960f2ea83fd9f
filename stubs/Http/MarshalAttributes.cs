// Stand-in for the internal REST library's marshalling attributes (Autodesk.Http.Reflection):
// MarshalTarget marks the property a response body is read into, MarshalHeader a request property
// sent as a header.
using System;

namespace Autodesk.Http.Reflection
{
    [AttributeUsage(AttributeTargets.Property)]
    public class MarshalTargetAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class MarshalHeaderAttribute : Attribute
    {
        public string HeaderName { get; set; }
    }
}

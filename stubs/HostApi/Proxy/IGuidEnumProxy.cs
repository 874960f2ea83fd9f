// Stand-in for the host's proxy of a GUID-identified native value (GuidEnum's proxy): the GUID it
// stands for.
namespace Autodesk.Revit.Proxy
{
    internal interface IGuidEnumProxy
    {
        System.Guid Guid { get; }
    }
}

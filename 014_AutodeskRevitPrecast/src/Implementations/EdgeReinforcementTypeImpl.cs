/*
 * Exposes an internal wall-edge reinforcement type through the public interface. The constructor
 * first gives the internal object the document. It then copies the cutout dimension, overlap,
 * layer count and edge type, and looks up the rebar bar type ID from the internal bar type name.
 * ToInternal returns the wrapped object itself.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Jalranix.ZALRERIO.Reinforcement;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.RevitPrecast.Reinforcement;
using JalranixReinfReinfTypeWallEdge = Jalranix.ZALRERIO.Reinforcement.ReinfTypeWallEdge;

namespace Autodesk.RevitPrecast.Implementations
{
  internal class EdgeReinforcementTypeImpl : Reinforcement.IEdgeReinforcementType
  {
    private readonly ItReinfTypeWallEdge _internalType;

    public EdgeReinforcementTypeImpl(Document document, ItReinfTypeWallEdge internalType)
    {
      _internalType = internalType;
      // This must run before GetIdFromBarTypeName, which reads the document back through
      // _internalType.doc.
      _internalType.setDocument(document);
      CutoutDimension = _internalType.cutOutDimension;
      OverlappingLength = _internalType.overlapping;
      NumberOfLayers = _internalType.numberLayers;
      Type = MapEdgeReinfTypeToAPI(_internalType.edgeWallReinfType);
      RebarBarTypeId = GetIdFromBarTypeName(_internalType.doc, _internalType.ironType);
    }

    public EdgeReinforcementType Type { get; }

    public int NumberOfLayers { get; }

    public double OverlappingLength { get; }

    public ElementId RebarBarTypeId { get; }

    public double CutoutDimension { get; }

    public ItReinfTypeWallEdge ToInternal()
    {
      return _internalType;
    }

    private static EdgeReinforcementType MapEdgeReinfTypeToAPI(JalranixReinfReinfTypeWallEdge
                                                                 internalTypeEdgeWallReinfType)
    {
      if (!Enum.IsDefined(typeof (JalranixReinfReinfTypeWallEdge), internalTypeEdgeWallReinfType))
      {
        throw new InvalidEnumArgumentException("internalTypeEdgeWallReinfType",
                                               (Int32) internalTypeEdgeWallReinfType,
                                               typeof (JalranixReinfReinfTypeWallEdge));
      }
      // The cast keeps the numeric value, so an internal edge type with value 2 becomes API value
      // 2. The IsDefined check above rejects values that have no internal member.
      return (EdgeReinforcementType) internalTypeEdgeWallReinfType;
    }

    private static ElementId GetIdFromBarTypeName(Document document, string rebarBarTypeName)
    {
      if (document == null)
        return ElementId.InvalidElementId;

      // Searches the document's element types for a RebarBarType whose Name equals the given name
      // exactly. The first match in collector order is used. A null document or no match gives
      // InvalidElementId rather than an exception.
      return new FilteredElementCollector(document)
               .WhereElementIsElementType()
               .OfClass(typeof (RebarBarType))
               .OfType<RebarBarType>()
               .FirstOrDefault(type => type.Name == rebarBarTypeName)?
               .Id ?? ElementId.InvalidElementId;
    }
  }
}

using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;

using Autodesk.AdvanceSteel.ApplicabilityRanges;
using Autodesk.AdvanceSteel.CADLink.Database;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.SteelConnectionsDB;
using Autodesk.SteelConnectionsUI;

using AdvanceSteel.ConnectionAutomation;
using AdvanceSteel.ConnectionAutomation.Nodes;

using RevitServices.Persistence;

namespace Dynamo.Applications.AdvanceSteel
{
  /// <summary>
  /// IConnectionUtils Implementation for Revit command context.
  /// </summary>
  public class RevitConnectionUtils : IConnectionUtils
  {
    /// <summary>
    /// Method that will retrieve the internal connection Object/Type names (ConnectionName, TypeName, InternalConnectionName) from a connection name/type name pair.
    /// </summary>
    /// <param name="connectionName"> Connection Name. </param>
    /// <param name="typeName"> Type Name. </param>
    /// <param name="libraryPath"> Model where the internal connection is located. </param>
    /// <returns> ConnectionType with ConnectionName, TypeName and InternalConnectionName. </returns>
    public ConnectionType GetConnectionType(string connectionName, string typeName, string libraryPath = null)
    {
      // Stays null when no handler type matches the name pair or when no internal name can be
      // resolved, so callers must expect a null result.
      ConnectionType conn = null;

      Document doc = RevitDocumentManager.GetDocument(libraryPath);

      // Get structural connection handler type from annoted elements currently in the open document.
      var strConnTypeRvt = GetConnectionHandlerType(doc, connectionName, typeName);
      if (strConnTypeRvt != null)
      {
        // Generate connection object to be displayed in the node.
        string connTypeInternalName = GetSteelInternalConnectionName(strConnTypeRvt);
        // An empty internal name means neither a registered steel connection nor a type name was
        // found; no type is built in that case.
        if (connTypeInternalName.Length > 0)
          conn = new RevitConnectionType(strConnTypeRvt.Id, connectionName, typeName, connTypeInternalName, strConnTypeRvt.IsCustom(), doc.PathName);
      }
      return conn;
    }

    /// <summary>
    /// The connection will be created and bended to the in input steel elements. 
    /// </summary>
    /// <param name="connType"> Connection type. </param>
    /// <param name="connInput"> List of selected elements with their selected points. </param>
    public ObjectId CreateConnectionByType(ConnectionType connType, List<Tuple<ObjectId, Point3d>> connInput)
    {
      // Stays kNull when the steel model has no Revit link, so a missing attachment yields no
      // connection rather than an exception.
      ObjectId connObjId = ObjectId.kNull;

      UIDocument uidoc = RevitServices.Persistence.DocumentManager.Instance.CurrentUIDocument;

      // Get steel model manager.
      var attach = SteelModelManager.Instance.GetAttachments(uidoc.Document);
      if (attach != null && attach.RevitLink != null)
      {
        // Convert input to Revit input list.
        var rvtConnInput = new List<Tuple<string, Autodesk.AdvanceSteel.Geometry.Point3d>>();
        {
          var xrvtLink = attach.RevitLink;
          // Each input handle is translated to the Revit-side unique id, because the connection
          // helper works on Revit ids rather than CADLink handles.
          foreach (var entry in connInput)
          {
            string sExhande = entry.Item1.Handle;
            var intId = xrvtLink.GetExtUniqueId(sExhande);
            rvtConnInput.Add(new Tuple<string, Autodesk.AdvanceSteel.Geometry.Point3d>(intId.ToString(), entry.Item2));
          }
        }

        // Create the connection.
        var connObjGuid = HelperMethods.CreateConnectionByType(uidoc.Document, connType.ConnectionName, connType.TypeName, rvtConnInput);
        var connExHand = attach.RevitLink.GetExtHandle(connObjGuid);

        // An empty external handle means the connection did not map back to a steel object, so any
        // Revit element it left behind is deleted.
        if (string.IsNullOrEmpty(connExHand))
        {
          // Check operation result and remove unneeded connection parts.
          var connElemId = attach.RevitLink.GetRevitId(connObjGuid);
          if (connElemId != null && connElemId != ElementId.InvalidElementId)
          {
            uidoc.Document.Delete(connElemId);
          }
          connObjId = ObjectId.kNull;
        }
        else
        {
          // Returning CADLink handle.
          connObjId = attach.Db?.getObjectIdFromHandle(connExHand);
        }
      }

      return connObjId;
    }

    /// <summary>
    /// Methond that returns the available Revit connection types belonging to open document in the current command context.
    /// Loading those types calls this method is required as connection building method input.
    /// </summary>
    /// <returns>List of available Revit connection types</returns>
    public ConnectionType[] GetConnectionTypes(string libraryPath = null)
    {
      // Get document from library path. if the library path is null, the currently open document will be returned.
      Document doc = RevitDocumentManager.GetDocument(libraryPath);

      List<ConnectionType> types = new List<ConnectionType>();

      // Only types whose category is visible in the UI are listed, which keeps internal handler
      // types out of the result.
      var connTypesGroupRvt = GetElementsFromModel<StructuralConnectionHandlerType>(doc).Where(x => x.Category.IsVisibleInUI);
      foreach (var connTypeRvt in connTypesGroupRvt.ToList())
      {
        // Obtain the connection type object and it's hanadles (internal id, internal name) from the container object.
        string connName = connTypeRvt.FamilyName;
        string typeName = connTypeRvt.Name;

        // Entries may be null when a type has no resolvable internal name; such nulls still go
        // into the list.
        ConnectionType nConn = GetConnectionType(connName, typeName, libraryPath);
        types.Add(nConn);
      }

      // Order by connection name, type name.
      types = types.OrderBy(c => c.ConnectionName + "|" + c.TypeName).ToList();

      return types.ToArray();
    }

    /// <summary>
    /// Copy connection Type from annotated elements in library path to active document.
    /// </summary>
    /// <param name="modelPath"> Model that contains the internal connection. If null, the current model is used. </param>
    /// <param name="connectionName"> The connection Name that will be copied, from all the connections present in the open file. </param>
    /// <param name="typeName"> The connection Type that will be copied, from all the connections present in the open file. </param>
    public void LoadConnectionType(string modelPath, string connectionName, string typeName)
    {
      Document doc = RevitDocumentManager.GetDocument(modelPath);
      var conn = GetConnectionHandlerType(doc, connectionName, typeName);

      UIDocument currentDoc = RevitServices.Persistence.DocumentManager.Instance.CurrentUIDocument;

      // The handler type is looked up by name only; if none matches, an exception reports the
      // missing type.
      if (conn == null)
        throw new ArgumentException($"Connection type '{connectionName}' / '{typeName}' was not found in the model.");
      ElementTransformUtils.CopyElements(doc, (new[] { conn.Id }).ToList(), currentDoc.Document, null, new Autodesk.Revit.DB.CopyPasteOptions());
    }

    /// <summary>
    /// IConnectionUtils interface implementation.
    /// </summary>
    /// <param name="connType"></param>
    /// <param name="libraryPath"></param>
    /// <returns></returns>
    public RuleApplicabilityRangeTable GetRangeTable(ConnectionType connType, string libraryPath = null)
    {
      Document doc = RevitDocumentManager.GetDocument(libraryPath);
      // This cast only succeeds for types created by this class; any other ConnectionType gives
      // null here.
      RevitConnectionType rConnType = connType as RevitConnectionType;


      var connType2 = doc.GetElement(rConnType.Id) as StructuralConnectionHandlerType;
      return ApplicabilityRangesAccess.GetRanges(connType2);
    }

    /// <summary>
    /// IConnectionUtils interface implementation.
    /// </summary>
    /// <param name="node"></param>
    /// <param name="indexes"></param>
    /// <param name="analysisResult"></param>
    /// <param name="descs"></param>
    /// <param name="ends"></param>
    /// <returns></returns>
    public bool BuildRangeDescriptors(ConnectionNode node, int[] indexes, string analysisResult, out List<RuleApplicabilityObjectDescriptor> descs, out List<RuleApplicabilityPropertyId.eLocation> ends)
    {
      descs = new List<RuleApplicabilityObjectDescriptor>();
      ends = new List<RuleApplicabilityPropertyId.eLocation>();

      var rvtDoc = RevitDocumentManager.GetDocument(null);

      // Each index selects one zone; descs and ends are filled in step so the same position refers
      // to the same zone.
      foreach (var index in indexes)
      {
        var zone = node.Zones.ElementAt(index);
        var rvtBeam = RevitAppInteraction.GetRvtElement(rvtDoc, zone.Parent.Handle);
        if (rvtBeam == null)
        {
          // One unresolved member aborts the whole build and leaves the lists partly filled.
          return false;
        }

        // Zone types other than Start, End and Body add no end entry, which would put ends out
        // of step with descs.
        switch (zone.Type)
        {
          case Zone.Zone_Type.Start:
            ends.Add(RuleApplicabilityPropertyId.eLocation.eLocSolverStart);
            break;
          case Zone.Zone_Type.End:
            ends.Add(RuleApplicabilityPropertyId.eLocation.eLocSolverEnd);
            break;
          case Zone.Zone_Type.Body:
            ends.Add(RuleApplicabilityPropertyId.eLocation.eLocSolverAny);
            break;
        }

        var provider = RevitStructuralModelAccess.GetForceProvider(analysisResult);
        descs.Add(ApplicabilityRangeDescBuilder.Build(rvtDoc, rvtBeam.Id, provider.GetName(), analysisResult));
      }
      return true;
    }


    /// <summary>
    /// Method that uses a filtered collector to gather elements that pass the received filter. 
    /// </summary>
    /// <typeparam name="T"> The type of elements that we want from our model. For example, Curtain Walls. </typeparam>
    /// <param name="doc"> Document where the collector will extract the model elements from. </param>
    /// <returns> List of elements. If no such element could be avertised, the list will be empty. </returns>
    private static List<T> GetElementsFromModel<T>(Document doc) where T : class
    {
      FilteredElementCollector collector = new FilteredElementCollector(doc);
      collector.OfClass(typeof(T));

      // An empty collector returns a fresh empty list, so callers never receive null.
      if (collector.Count() == 0)
      {
        return new List<T>();
      }

      // Convert collection to List.
      return collector.Cast<T>().ToList();
    }

    public StructuralConnectionHandlerType GetConnectionHandlerType(Document doc, string connectionName, string typeName)
    {
      var listStrucConnHand = GetElementsFromModel<StructuralConnectionHandlerType>(doc);

      // Matching ignores case for both names and takes the first hit, so duplicates differing only
      // in case resolve to one type.
      var conType = listStrucConnHand.Where(x => x.FamilyName.Equals(connectionName, StringComparison.InvariantCultureIgnoreCase)
                                 && x.Name.Equals(typeName, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();

      return conType;
    }

    private string GetSteelInternalConnectionName(StructuralConnectionHandlerType connTypeRvt)
    {
      string internalConnectionName = string.Empty;
      // Determine the type of connection type (detailed or generic).
      PaletteItem connCommandRegistration = null;
      // Only detailed types are looked up in the registered connection container; generic types go
      // straight to the type name fallback.
      if (connTypeRvt.IsDetailed())
      {
        // Search in steel local registered connections by guid. 
        connCommandRegistration = ConnectionTypesContainer.Instance.GetConnectionByType(connTypeRvt.ConnectionGuid);
      }

      // Determine the internal handle required for CreateConnection call.
      if (connCommandRegistration == null)
      {
        // Generic built in.
        Type connType = connTypeRvt.GetType();
        if (connType != null)
          internalConnectionName = connType.Name;

      }
      else
      {
        // Dynamo library load type.
        internalConnectionName = ConnectionTypesContainer.Instance.GetConnectionByType(connTypeRvt.ConnectionGuid).Command;
      }
      return internalConnectionName;
    }

    /// <summary>
    /// Helper method that will return the external IdMapping handle for the given object.
    /// </summary>
    /// <param name="steelId">Input steel object.</param>
    /// <param name="externalHandle">Output external Id.</param>
    /// <returns>False in case input steel object is unknown.</returns>
    public bool GetExternalHandle(Autodesk.AdvanceSteel.CADLink.Database.ObjectId steelId, ref string externalHandle)
    {
      // Check input steel Id.
      var document = RevitDocumentManager.GetDocument(null);
      // With no current document the steel object counts as unknown and externalHandle is left
      // unchanged.
      if (document != null)
      {
        Element elem = RevitAppInteraction.GetRvtElement(document, steelId.Handle);
        if (elem == null)
        {
          return false;
        }
        // The Revit ElementId text is the external handle, the same form that BuildDescriptors
        // parses back with long.Parse.
        externalHandle = elem.Id.ToString();
        return true;
      }
      return false;
    }
  }
}

/*
 * Reads the X, Y and Z location results of the package's surface graphs for one Revit case and
 * adds one physical value per graph point to the given collection. The graphs are read as
 * consecutive triples of X, Y and Z. Add files a node in the project header under its Revit
 * element id, keyed by its own id.
 */
using System.Collections.Generic;
using System.Windows.Forms;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ResultsBuilder;
using Autodesk.Revit.UI;

using ResultsExplorer.Avf;
using ResultsExplorer.Sdx;

namespace ResultsExplorer.Explorer
{
  public partial class ResultsExplorerClass : IWin32Window
  {
    protected virtual bool DownloadDeformationSurfaces(ResultsPackage package, ElementId idRevitCase, SdxPhysical physical)
    {
      bool rc = false;

#region Get the surface graphs to determine number or nodes
      // Recuperation des graphes SURFACE
      List<SurfaceResultType> srtSrtTypes = new List<SurfaceResultType>();
      srtSrtTypes.Add(SurfaceResultType.LocationX);
      srtSrtTypes.Add(SurfaceResultType.LocationY);
      srtSrtTypes.Add(SurfaceResultType.LocationZ);

      ICollection<ElementId> surRevitIds = package.ElementIds;

      List<ElementId> surCaseIds = new List<ElementId>();
      surCaseIds.Add(idRevitCase);

      SurfaceGraphParameters surGrpParameters = new SurfaceGraphParameters(UnitsSystem.Metric);

      IList<SurfaceGraph> surGraphs = package.GetSurfaceGraphs(surRevitIds, surCaseIds, srtSrtTypes, surGrpParameters);
#endregion
      // If the graph count is not a multiple of 3, nothing is added and false is returned. With 6
      // graphs, the triples start at i = 0 and i = 3.
      if (surGraphs.Count % 3 == 0) {
        rc = true;

#region Set the physical value for each node
        const double metersPerFoot = 0.3048;

        int id = 0;
        for(int i = 0; i < surGraphs.Count; i++) {
          if((i % 3) == 0) {
            SurfaceGraph surLocationX = surGraphs[i];
            SurfaceGraph surLocationY = surGraphs[i + 1];
            SurfaceGraph surLocationZ = surGraphs[i + 2];
            // Node ids restart for each triple, so every element numbers its points from 1.
            id = 0;
            for(int j = 0; j < surGraphs[i].Points.Count; j++) {
              id ++;
              SdxPhysicalValue value = new SdxPhysicalValue();
              // The scalar value is the Z location alone.
              value.Value = surLocationZ.Values[j];
              value.ValueXYZ = new XYZ(surLocationX.Values[j], surLocationY.Values[j], surLocationZ.Values[j]);
              value.IdNode = id;
              value.IdRevit = surGraphs[i].ElementId.Value;
              // Dividing by 0.3048 turns metres into feet, so 3.048 becomes 10.
              XYZ point = new XYZ(surGraphs[i].Points[j].X / metersPerFoot, surGraphs[i].Points[j].Y / metersPerFoot, surGraphs[i].Points[j].Z / metersPerFoot);
              value.Point = point;
              physical.Add(value);
            }
          }
        }
#endregion
      }
      return rc;
    }
#region SdxProject
    void Add(SdxNode? node)
    {
      // Null or invalid nodes are ignored.
      if(node == null || !node.IsValid()) {
        return;
      }
      if(!Project_Header.Node.ContainsKey(node.IdRevit)) {
        Project_Header.Node.Add(node.IdRevit, new SortedList<long, SdxNode>());
      }
      // A node with the same id is replaced, so the last one added wins.
      if(Project_Header.Node[node.IdRevit].ContainsKey(node.Id)) {
        Project_Header.Node[node.IdRevit].Remove(node.Id);
      }
      Project_Header.Node[node.IdRevit].Add(node.Id, node);
    }

#endregion
  }
}

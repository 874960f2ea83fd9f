/*
 * Pairs a connection family instance with the part it belongs to, as a plain holder with settable
 * properties; the private parameterless constructor leaves both null and only code inside the
 * class can call it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Jalranix.ZALRERIO.PrecastWall.DoubleWall;
using Jalranix.ZALRERIO.PrecastWall.SandwichWall;
using Jalranix.ZALRERIO.Reinforcement;
using Jalranix.ZALRERIO.ProjectData;

namespace Jalranix.ZALRERIO.PrecastWall
{
  public class ItConnectionInfo
  {
    public FamilyInstance connection { get; set; }
    public Part part { get; set; }

    private ItConnectionInfo() { }
    public ItConnectionInfo(FamilyInstance connection, Part element)
    {
      this.connection = connection;
      part = element;
    }
  }
}

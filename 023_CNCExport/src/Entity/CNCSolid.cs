/*
 * Holds a Revit Solid together with its vertex lists and the numeric and layer data that go with
 * it; it has no XML mapping.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace CNCExport.Entity;

public class CNCSolid
{
    public Solid solid { get; set; }
    public List<List<CNCSVertex>> vertextList { get; set; }

    public double height { get; set; }

    public double unitWeight { get; set; }

    public double volume { get; set; }

    public string layer { get; set; }

    public double startingHeight { get; set; }

    public CNCSolid()
    {
    }
}

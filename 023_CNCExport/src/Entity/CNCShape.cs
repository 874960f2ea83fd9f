/*
 * Holds a vertex list and an optional cutout flag for XML output.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace CNCExport.Entity;

public class CNCShape
{
    /// <summary>
    /// A public field that XmlSerializer checks for Cutout. Only the two-argument constructor sets
    /// it true, so otherwise Cutout is left out even if assigned.
    /// </summary>
    [XmlIgnore] public bool CutoutSpecified = false;

    [XmlElement(Order = 0)]
    public bool Cutout { get; set; }



    [XmlElement(Order = 1)]
    public List<CNCSVertex> SVertex { get; set; }


    public CNCShape()
    {
    }

    public CNCShape(bool isCutOut, List<CNCSVertex> vertexes)
    {
        Cutout = isCutOut;
        CutoutSpecified = true;
        SVertex = vertexes;
    }
    public CNCShape(List<CNCSVertex> vertexes)
    {
        CutoutSpecified = false;
        SVertex = vertexes;
    }
};

/*
 * Describes a 2D arc for XML output by its center, its radius and its start and end angles in
 * whole degrees, and computes an integer bounding box for it. The box comes from tessellating an
 * equivalent Revit arc.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.MachineData.UXML;

[UxmlVerification]
public class UxmlArc2d : UxmlGeometry
{
    #region properties

    /// <remarks />
    [XmlElement(ElementName = "COORDS", Order = 0)]
    [UxmlVerification(MinOccurs = 1, MaxOccurs = 1)]
    public UxmlCoordsXY Coords { get; set; }

    /// <remarks />
    [XmlElement(ElementName = "RADIUS", Order = 1)]
    [UxmlVerification(MinOccurs = 1, MaxOccurs = 1, MinValue = 0, MaxValue = 99999)]
    public uint Radius { get; set; }

    /// <remarks />
    [XmlElement(ElementName = "START_ANGLE", Order = 2)]
    [UxmlVerification(MinOccurs = 1, MaxOccurs = 1, MinValue = 0, MaxValue = 360)]
    public ushort StartAngle { get; set; }

    /// <remarks />
    [XmlElement(ElementName = "END_ANGLE", Order = 3)]
    [UxmlVerification(MinOccurs = 1, MaxOccurs = 1, MinValue = 0, MaxValue = 360)]
    public ushort EndAngle { get; set; }

    /// <remarks />
    [XmlElement(ElementName = "ATTRIBUTES", Order = 4)]
    [UxmlVerification(MinOccurs = 0, MaxOccurs = 1)]
    public UxmlLineAttributes Attributes { get; set; } = new();

    /// <summary>
    /// ATTRIBUTES is omitted when Attributes is null or reports no values, and it starts as an
    /// empty instance.
    /// </summary>
    [XmlIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool AttributesSpecified => Attributes?.HasValues ?? false;

    #endregion properties

    #region methods

    /// <summary>
    /// Bounds use tessellated points rather than the two endpoints, so the bulge counts. An arc
    /// from 0 to 180 degrees around (0,0) with radius 100 has endpoints with Y of 0, but its points
    /// reach close to Y = 100.
    /// </summary>
    internal override void GetDimensions(out int minX, out int maxX, out int minY, out int maxY)
    {
        // Z is 0 because the arc lies in the XY plane spanned by BasisX and BasisY.
        XYZ center = new(Coords.X, Coords.Y, 0);

        // Angle is stored in degree, we need radian
        double startAngleRadian = Math.PI * StartAngle / 180;
        // For example, 90 degrees becomes PI/2.
        double endAngleRadian = Math.PI * EndAngle / 180;

        Arc arc = Arc.Create(center, Radius, startAngleRadian, endAngleRadian, XYZ.BasisX, XYZ.BasisY);
        IList<XYZ> tessellate = arc.Tessellate();

        // Starting at opposite extremes lets the first point set all four values.
        minX = int.MaxValue;
        maxX = int.MinValue;
        minY = int.MaxValue;
        maxY = int.MinValue;
        foreach (XYZ point in tessellate)
        {
            // Each cast truncates toward zero, so 99.7 becomes 99 and -0.5 becomes 0.
            minX = (int) Math.Min(minX, point.X);
            maxX = (int) Math.Max(maxX, point.X);
            minY = (int) Math.Min(minY, point.Y);
            maxY = (int) Math.Max(maxY, point.Y);
        }
    }

    #endregion methods
}

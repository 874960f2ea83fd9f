// Stand-in for the host API's selection types (Autodesk.Revit.UI.Selection): what a pick selects,
// the snaps of a point pick and the box style.
using System;

namespace Autodesk.Revit.UI.Selection
{
    public enum ObjectType { Nothing = 0, Element = 1, PointOnElement = 2, Edge = 3, Face = 4, LinkedElement = 5, Subelement = 6 }

    [Flags]
    public enum ObjectSnapTypes { None = 0, Endpoints = 1, Midpoints = 2, Nearest = 4, WorkPlaneGrid = 8, Intersections = 16, Centers = 32, Perpendicular = 64, Tangents = 128, Quadrants = 256, Points = 512, CodePoints = 1024 }

    public enum PickBoxStyle { Crossing = 0, Enclosing = 1, Directional = 2 }
}

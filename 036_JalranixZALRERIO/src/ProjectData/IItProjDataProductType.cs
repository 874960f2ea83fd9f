using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.ProjectData
{
    public interface IItProjDataProductType
    {
        // ReSharper disable once UnusedMember.Global
        ElementType elementType { get; }
        // ReSharper disable once UnusedMember.Global
        List<Tuple<String, Double, int, Boolean>> startPositionsNumber2 { get; }
    }
}

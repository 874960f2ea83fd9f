using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace Autodesk.RevitPrecast.Reinforcement;

/// <summary>
/// Defines the area reinforcement type.
/// </summary>
public interface IAreaReinforcementType
{
    /// <summary>
    /// Gets the name of the reinforcement type.
    /// </summary>
    string Name { get; }

    /// <summary>
    /// Gets the layers which defines this type.
    /// </summary>
    IEnumerable<IReinforcementLayer> Layers { get; }
}

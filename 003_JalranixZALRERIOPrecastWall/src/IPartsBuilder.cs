using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.PrecastWall;

//interface to generate in the split the parts tree inside of the formWork
internal interface IPartsBuilder {
    /// <summary>
    /// Adds parts built from one input element to the parts tree inside the formwork.
    /// </summary>
    void addAssociatedPart( RevitElement<Element> inputElement,
        List<RevitElement<Part>> associatedParts );
}

/*
 * Declares queries for section shapes, either all of them or only web-flange ones, plus a MIN/MAX
 * envelope kind hidden from the Dynamo library.
 */
using System.Collections.Generic;

using Autodesk.DesignScript.Runtime;

using AdvanceSteel.ConnectionAutomation.Nodes;

namespace AdvanceSteel.ConnectionAutomation.Nodes
{

    [SupressImportIntoVMAttribute]

    [IsVisibleInDynamoLibrary(false)]

    public enum EnvelopeType
    {
        MIN, MAX
    };

    [SupressImportIntoVMAttribute]
    public interface ISectionShapeUtils
    {
        IList<SectionShape> GetShapes();

        IList<SectionShape> GetWebFlangeShapes();

    }
}

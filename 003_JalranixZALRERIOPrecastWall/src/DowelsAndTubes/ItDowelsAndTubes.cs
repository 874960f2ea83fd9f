/*
 * Runs dowel and tube creation for a batch of assemblies and then renumbers them. create returns
 * false without touching any assembly when neither side is enabled, or when the active rule has a
 * zero count or a zero maximum distance. Otherwise each assembly is processed on its own, and a
 * split-by-opening exception becomes a warning on that element so the rest still run. Other
 * exceptions are not caught here. Finally, assemblies flagged by the position number check get new
 * position numbers, and the method returns true.
 */
using System.Collections.Generic;
using System.Linq;
using Jalranix.ZALRERIO.Exceptions;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.PrecastWall.DowelsAndTubes;

public class ItDowelsAndTubes
{
    private readonly Document mDocument;
    private readonly List<AssemblyInstance> mAssemblies;

    public ItDowelsAndTubes(Document document, IEnumerable<AssemblyInstance> assemblies)
    {
        mDocument = document;
        mAssemblies = assemblies.ToList();
    }

    public bool create(ItDowelsAndTubesSettings mData)
    {
        if (!mData.createTopParts && !mData.createBottomParts)
            return false;
        if (mData.rule == ZalrerioLayoutRule.FixedNumber && mData.ruleNumber == 0)
            return false;
        if (mData.rule == ZalrerioLayoutRule.MaxDistance && mData.ruleMaxDistance.Eq(0.0))
            return false;
        foreach (var mAssembly in mAssemblies)
        {
            try
            {
                var createDowelsAndTubes = new ItCreateDowelsAndTubes(mAssembly, mData);
                createDowelsAndTubes.create();
            }
            catch (SplitByOpeningNotSupportedException ex)
            {
                ItFailures.PostFailure(ItFailures.SplitByOpeningNotSupported, ex.ElementId);
            }
        }

        var posNrCreator = new ItPosNrCreator(mDocument, ElementType.Wall);
        var assembliesContainer = new AssembliesContainer(mDocument);
        mAssemblies.ForEach(assembly => assembliesContainer.checkPositionNumber(assembly.Id));
        posNrCreator.createPosNumbers(assembliesContainer.AssembliesToUpdate);
        return true;
    }
}

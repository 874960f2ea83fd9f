/*
 * Places dowel or tube family instances along the top and bottom edges of a precast wall part and
 * adds them to the part's assembly. create() runs inside one transaction and handles the bottom
 * side, then the top side, each with the family symbol from the setting that matches the assembly
 * thickness. Insertion points come first from neighbouring dowel or tube instances tagged for the
 * opposite side, and otherwise from the layout rule along the part's local X axis. Each point is
 * projected onto the part solid by a vertical line intersection before an instance is hosted on
 * the wall's largest side face. A second transaction then adds the collected ids to the assembly.
 */
using Jalranix.ZALRERIO.Exceptions;
using Jalranix.ZALRERIO.Geometry;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Jalranix.ZALRERIO.PrecastWall.DowelsAndTubes;

public class ItCreateDowelsAndTubes
{
    private readonly AssemblyInstance mAssembly;
    private readonly ItDowelsAndTubesSettings mSettingsData;
    private readonly RevitElement<Part> mPart;
    private readonly Wall mWall;
    private readonly double mWallThickness;
    /// <summary>
    /// Chosen once per assembly by its thickness through the settings indexer, which yields null
    /// when no width entry matches.
    /// </summary>
    private readonly ItDowelsAndTubesSetting mSettingsDataForAssembly;
    private readonly Document mDoc;
    /// <summary>
    /// Maps the part's local coordinates to world coordinates; both layout rules build their points
    /// in local X/Y/Z and pass them through this matrix.
    /// </summary>
    private readonly ItGeMatrix3d mEcsToWcs;
    private readonly Position mViewsidePosition;
    /// <summary>
    /// Filled by create(points) with each new instance's id and sub ids, and read again after the
    /// first transaction commits.
    /// </summary>
    private readonly List<ElementId> assemblyElements = [];

    public ItCreateDowelsAndTubes(AssemblyInstance assembly, ItDowelsAndTubesSettings datas)
    {
        mAssembly = assembly;
        mSettingsData = datas;
        mPart = assembly.getPart();
        mWall = mPart.getMainElement() as Wall;
        mWallThickness = mAssembly.thickness();
        mSettingsDataForAssembly = datas[mWallThickness];
        mDoc = assembly.Document;
        mEcsToWcs = mPart.ecs();
        mViewsidePosition = mAssembly.getViewsidePosition();
    }

    /// <summary>
    /// Returns Error for a missing assembly or settings, and NothingToDo when neither side is
    /// enabled; otherwise the two side results are combined with a bitwise OR.
    /// </summary>
    public ItResult create()
    {
        if (mAssembly == null)
            return ItResult.Error;
        if (mSettingsData == null)
            return ItResult.Error;
        if (!mSettingsData.createTopParts && !mSettingsData.createBottomParts)
            return ItResult.NothingToDo;
        var result = ItResult.None;
        using (var transaction = ItTransactionManager.Instance.start(mDoc, _lclTransactionDowelsTubes))
        {
            try
            {
                if (mSettingsData.createBottomParts)
                {
                    var symbol = mSettingsDataForAssembly.bottomSymbol(mDoc);
                    result |= create(Position.Bottom, symbol, DowelOrTube.BottomPart);
                }

                if (mSettingsData.createTopParts)
                {
                    var symbol = mSettingsDataForAssembly.topSymbol(mDoc);
                    result |= create(Position.Top, symbol, DowelOrTube.TopPart);
                }

                // A mixed outcome, such as NoInsertionPointFound for one side OR'd with Succeded
                // for the other, posts the warning, yet the instances already placed are still
                // committed.
                if (result != ItResult.Succeded)
                {
                    postFailure(mAssembly, result);
                }

                transaction.commit();
            }
            catch (Exception)
            {
                postFailure(mAssembly, ItResult.Error);
                transaction.rollback();
                return result;
            }
        }
        // Runs as a separate transaction after the placement transaction has committed, so the
        // members are added only when instances were collected.
        if (assemblyElements.Any())
        {
            using var transaction = ItTransactionManager.Instance.start(mDoc, _lclTransactionDowelsTubes);
            var instances = assemblyElements.Select(mDoc.GetElement).OfType<FamilyInstance>();
            var list = instances.SelectMany(inst => inst.getIdAndSubIds()).ToList();
            assemblyElements.AddRange(list);
            // Sub ids already added in create(points) come back a second time from the
            // re-expansion above, so duplicates are removed with the element id comparer before
            // AddMemberIds.
            var toadd = assemblyElements.Distinct(RvtComparer.ElementIdEqualityComparer).ToList();
            mAssembly.AddMemberIds(toadd);
            transaction.commit();
        }
        return result;
    }

    /// <summary>
    /// Posts the same dowel/tube warning on the assembly whatever result is passed in.
    /// </summary>
    private void postFailure(AssemblyInstance assembly, ItResult result)
    {
        result.unused();
        ItFailures.PostFailure(ItFailures.DowelTubesFailedWarning, assembly.Id);
    }

    /// <summary>
    /// Neighbour-based points take precedence; the layout rule is used only when no valid neighbour
    /// point is left after filtering.
    /// </summary>
    private ItResult create(Position position, FamilySymbol familySymbol, DowelOrTube type)
    {
        var insertionPoints = getInsertionPointsFromNeighbor(position);
        revisePoints(insertionPoints);
        if (insertionPoints.none())
        {
            insertionPoints = getInsertionPointsRuleBased(position);
            revisePoints(insertionPoints);
        }

        var result = ItResult.NoInsertionPointFound;
        if (!insertionPoints.none())
            result = create(insertionPoints, familySymbol, type);

        return result;
    }

    private void revisePoints(List<XYZ> insertionPoints)
    {
        insertionPoints.RemoveAll(isInvalidOrAbsurd);
    }

    /// <summary>
    /// Values beyond ±1e22 catch the double.MaxValue and double.MinValue starting points that
    /// getInsertionPoints returns when its line never passes through the solid.
    /// </summary>
    private static bool isInvalidOrAbsurd(XYZ p)
    {
        var isInvalid = p.isNull();
        isInvalid |= p.X > 1e22 || p.X < -1e22;
        isInvalid |= p.Y > 1e22 || p.Y < -1e22;
        isInvalid |= p.Z > 1e22 || p.Z < -1e22;

        return isInvalid;
    }

    private List<XYZ> getInsertionPointsRuleBased(Position position)
    {
        if (mSettingsData.rule == ZalrerioLayoutRule.FixedNumber)
            return getInsertionPointsFixedNumberRule(position);
        if (mSettingsData.rule == ZalrerioLayoutRule.MaxDistance)
            return getInsertionPointsMaxDistanceRule(position);
        return null;
    }

    /// <summary>
    /// Example: local width 5.0 and edge distance 0.5 give a border of 4.0; a max distance of 1.5
    /// gives 4.0/1.5 = 2.67, floored to 2 intervals, so the spacing becomes 2.0 and points fall at
    /// +0.5, +2.5 and +4.5 from the minimum X.
    /// </summary>
    private List<XYZ> getInsertionPointsMaxDistanceRule(Position position)
    {
        var viewsidePosition = mAssembly.getViewsidePosition();
        var itSolid = mPart.getSolid(false, mEcsToWcs.asTransform());
        var localExtents = mPart.getLocalExtents();
        var localElemWidth = Math.Abs(localExtents.maxPoint.x - localExtents.minPoint.x);
        var localBorderWidth = localElemWidth - 2.0 * mSettingsData.edgeDistance;
        var maxDistance = Math.Abs(mSettingsData.ruleMaxDistance);

        var code = localBorderWidth / maxDistance;
        var floor = (int)(Math.Floor(code) + 1e-5);
        maxDistance = localBorderWidth / floor;
        var xmin = localExtents.minPoint.x;
        // Front-view assemblies take the minimum local Y face of the part, and all others take the
        // maximum; Z is the mid-height of the extents.
        var y = viewsidePosition == Position.Front ? localExtents.minPoint.y : localExtents.maxPoint.y;
        var z = (localExtents.maxPoint.z + localExtents.minPoint.z) / 2.0;
        var start = xmin + mSettingsData.edgeDistance;
        // The extra 1% of the spacing keeps the last point at the far border from being lost to
        // rounding in the Le comparison.
        var end = localExtents.maxPoint.x - mSettingsData.edgeDistance + maxDistance * 0.01;
        var direction = position == Position.Top
            ? ItGeVector3d.kZAxis
            : ItGeVector3d.kZAxis.negate();
        var list = new List<XYZ>();
        for (xmin = start; xmin.Le(end); xmin += maxDistance)
        {
            var worldPoint = new ItGePoint3d(xmin, y, z).transformBy(mEcsToWcs)!;
            list.Add(getInsertionPoints(position, itSolid, direction, (XYZ)worldPoint));
        }

        return list;
    }

    /// <summary>
    /// Points run evenly from edgeDistance after the minimum X to edgeDistance before the maximum
    /// X; a rule number of zero yields no points.
    /// </summary>
    private List<XYZ> getInsertionPointsFixedNumberRule(Position position)
    {
        if (mSettingsData.ruleNumber == 0)
            return [];

        var itSolid = mPart.getSolid(false, mEcsToWcs.asTransform());
        var localExtents = mPart.getLocalExtents();
        var localElemWidth = localExtents.maxPoint.x - localExtents.minPoint.x;
        var localBorderWidth = localElemWidth - 2.0 * mSettingsData.edgeDistance;
        // Example: a border of 4.0 with four parts gives a step of 4.0/3 ≈ 1.333, so points fall
        // at +0.5, +1.833, +3.167 and +4.5 from the minimum X.
        var step = Math.Abs(localBorderWidth / (mSettingsData.ruleNumber - 1));
        var xmin = localExtents.minPoint.x;
        var y = mViewsidePosition == Position.Front ? localExtents.minPoint.y : localExtents.maxPoint.y;
        var z = (localExtents.maxPoint.z + localExtents.minPoint.z) / 2.0;
        var direction = position == Position.Top
            ? ItGeVector3d.kZAxis
            : ItGeVector3d.kZAxis.negate();
        var list = new List<XYZ>();
        xmin += mSettingsData.edgeDistance;
        // A tenth of a step is added so that the last point at the far border still passes the Le
        // test after the repeated additions.
        var end = localExtents.maxPoint.x - mSettingsData.edgeDistance + step / 10.0;
        while (xmin.Le(end))
        {
            var worldPoint = new ItGePoint3d(xmin, y, z).transformBy(mEcsToWcs)!;
            list.Add(getInsertionPoints(position, itSolid, direction, (XYZ)worldPoint));
            xmin += step;
        }

        return list;
    }

    /// <summary>
    /// Collects family instances that meet a thin slab just above the part for the top, or just
    /// below it for the bottom. It then keeps those whose stored ItDowelsTubesData marks the
    /// opposite side and projects each location point onto this part's solid.
    /// </summary>
    private List<XYZ> getInsertionPointsFromNeighbor(Position position)
    {
        var direction = ItGeVector3d.kZAxis;
        if (position == Position.Bottom)
            direction.negate();

        getFilterObjects(position, direction, out var resultOutline, out var resultSolid);
        var filteredElementCollector = new FilteredElementCollector(mDoc);
        var classFilter = new ElementClassFilter(typeof(FamilyInstance));
        var boundingBoxFilter = new BoundingBoxIntersectsFilter(resultOutline);
        var solidFilter = new ElementIntersectsSolidFilter(resultSolid);
        filteredElementCollector.WherePasses(classFilter);
        filteredElementCollector.WherePasses(boundingBoxFilter);
        filteredElementCollector.WherePasses(solidFilter);
        var enumerable = filteredElementCollector.ToElements().OfType<FamilyInstance>();
        var list = new List<XYZ>();
        var itSolid = mPart.getSolid();
        foreach (var familyInstance in enumerable)
        {
            switch (familyInstance.Location)
            {
                case LocationPoint locationPoint:
                {
                    var data = familyInstance.load<ItDowelsTubesData>(ItBase.guid);
                    if (data != null)
                    {
                        // A top part of this wall pairs with a neighbour's bottom part, and a
                        // bottom part pairs with a neighbour's top part.
                        if (data.type == DowelOrTube.BottomPart && position == Position.Top ||
                            data.type == DowelOrTube.TopPart && position == Position.Bottom)
                        {
                            var insertionPoints =
                                getInsertionPoints(position, itSolid, direction.negate(), locationPoint.Point);
                            list.Add(insertionPoints);
                        }
                    }

                    break;
                }
            }
        }

        return list;
    }

    private XYZ getInsertionPoints(Position position, ItSolid itSolid, ItGeVector3d direction, XYZ initialPoint)
    {
        var line = Line.CreateBound(initialPoint - (XYZ)(direction * 10000.0),
            initialPoint + (XYZ)(direction * 10000.0));
        // These extremes remain when nothing intersects, and isInvalidOrAbsurd later discards
        // them.
        var lowestPoint = new XYZ(double.MaxValue, double.MaxValue, double.MaxValue);
        var highestPoint = new XYZ(double.MinValue, double.MinValue, double.MinValue);
        var options = new SolidCurveIntersectionOptions();
        options.ResultType = SolidCurveIntersectionMode.CurveSegmentsInside;
        SolidCurveIntersection? intersectCurve = itSolid.Solid.IntersectWithCurve(line, options);
        foreach (var curve in intersectCurve)
        {
            var endPoint1 = curve.GetEndPoint(0);
            var endPoint2 = curve.GetEndPoint(1);
            if (endPoint1.Z.Gt(lowestPoint.Z))
                lowestPoint = endPoint1;
            if (endPoint2.Z.Lt(lowestPoint.Z))
                lowestPoint = endPoint2;
            if (endPoint1.Z.Gt(highestPoint.Z))
                highestPoint = endPoint1;
            if (endPoint2.Z.Gt(highestPoint.Z))
                highestPoint = endPoint2;
        }

        return position == Position.Top ? highestPoint : lowestPoint;
    }

    /// <summary>
    /// Builds a rectangle on the top or bottom face of the part's world bounding box and extrudes
    /// it 0.15 m along the direction, giving the solid filter. The bounding box outline is
    /// stretched by the same 0.15 m on that side, giving the coarser outline filter.
    /// </summary>
    private void getFilterObjects(Position position, ItGeVector3d direction, out Outline resultOutline,
        out Solid resultSolid)
    {
        var itSolid = mPart.getSolid();
        var itGeBoundBlock3d = itSolid.getLocalExtents().transformBy(mEcsToWcs);
        IList<CurveLoop> list = new List<CurveLoop>();
        itGeBoundBlock3d.getMinMaxPoints(out var minPoint, out var maxPoint);
        ItGePoint3d corner1;
        ItGePoint3d corner2;
        ItGePoint3d corner3;
        ItGePoint3d corner4;
        ItGePoint3d outlineMin;
        ItGePoint3d outlineMax;
        if (position == Position.Top)
        {
            corner1 = new ItGePoint3d(minPoint.x, minPoint.y, maxPoint.z, null);
            corner2 = new ItGePoint3d(minPoint.x, maxPoint.y, maxPoint.z, null);
            corner3 = new ItGePoint3d(maxPoint.x, maxPoint.y, maxPoint.z, null);
            corner4 = new ItGePoint3d(maxPoint.x, minPoint.y, maxPoint.z, null);
            outlineMin = itGeBoundBlock3d.minPoint;
            outlineMax = itGeBoundBlock3d.maxPoint + direction * ItBaseExtensions.MeterToFeet(0.15);
        }
        else
        {
            corner1 = new ItGePoint3d(minPoint.x, minPoint.y, minPoint.z, null);
            corner2 = new ItGePoint3d(minPoint.x, maxPoint.y, minPoint.z, null);
            corner3 = new ItGePoint3d(maxPoint.x, maxPoint.y, minPoint.z, null);
            corner4 = new ItGePoint3d(maxPoint.x, minPoint.y, minPoint.z, null);
            outlineMin = itGeBoundBlock3d.minPoint + direction * ItBaseExtensions.MeterToFeet(0.15);
            outlineMax = itGeBoundBlock3d.maxPoint;
        }

        var curveLoop = new CurveLoop();
        curveLoop.Append(Line.CreateBound((XYZ)corner1, (XYZ)corner2));
        curveLoop.Append(Line.CreateBound((XYZ)corner2, (XYZ)corner3));
        curveLoop.Append(Line.CreateBound((XYZ)corner3, (XYZ)corner4));
        curveLoop.Append(Line.CreateBound((XYZ)corner4, (XYZ)corner1));
        list.Add(curveLoop);
        resultSolid = GeometryCreationUtilities.CreateExtrusionGeometry(list, (XYZ)direction,
            ItBaseExtensions.MeterToFeet(0.15));
        resultOutline = new Outline((XYZ)outlineMin, (XYZ)outlineMax);
    }

    /// <summary>
    /// Every point gets an instance hosted on the chosen wall face with the part's local X axis in
    /// world coordinates as reference direction. Each instance is tagged with its side and the
    /// owning wall and part, and the method returns Succeded once the loop ends.
    /// </summary>
    private ItResult create(IEnumerable<XYZ> insertionPoints, FamilySymbol symbol, DowelOrTube type)
    {
        var rightPlacementFace = getRightPlacementFace();
        var normal = ItGeVector3d.kXAxis.transformBy(mEcsToWcs);
        var n = (XYZ)normal;

        foreach (var insertionPoint in insertionPoints)
        {
            var instance = mDoc.createNewFamilyInstance(rightPlacementFace.FaceForRevitFunctions, insertionPoint, n,
                symbol);
            setParameters(instance);
            var data = new ItDowelsTubesData();
            data.type = type;
            data.ownerUid = mWall.UniqueId;
            data.ownerPartUid = mPart.UniqueId;
            instance.save(data, ItBase.guid);
            // The document is regenerated before the instance's id and sub ids are read into
            // assemblyElements.
            mDoc.Regenerate();
            assemblyElements.AddRange(instance.getIdAndSubIds());
        }
        return ItResult.Succeded;
    }

    /// <summary>
    /// Sets the element width parameter to the part thickness; a null instance, a thickness of zero
    /// or less, or a missing parameter ends the method before the shell type and mounting side are
    /// set.
    /// </summary>
    private void setParameters(FamilyInstance instance)
    {
        if (instance == null)
            return;
        var thickness = mPart.thickness();
        if (thickness.Le(0.0))
            return;
        var parameter = ItParameter.getParameter(instance, ItGlobals.ELEMENTWIDTHPARAM);
        if (parameter == null)
            return;
        parameter.Set(thickness);
        instance.setShellType(mPart);
        instance.setMountingPartSide();
    }

    /// <summary>
    /// Uses the exterior side faces of the wall for front-view assemblies and the interior ones
    /// otherwise, picking the face with the largest area; returns null when no face is found.
    /// </summary>
    private ItFace getRightPlacementFace()
    {
        var layerType = mViewsidePosition == Position.Front ? ShellLayerType.Exterior : ShellLayerType.Interior;
        var sideFaces = HostObjectUtils.GetSideFaces(mWall, layerType);
        var source = sideFaces.Select(refe => mWall.GetGeometryObjectFromReference(refe) as Face);
        var first = source.OrderByDescending(f => f.Area).FirstOrDefault();
        ItFace itFace = null;

        if (first != null)
        {
            var solid = ItSolid.getSolid(mWall, mWall.ecs());
            itFace = new ItFace(first, solid);
        }

        return itFace;
    }

    /// <summary>
    /// Localised name shared by both transactions opened in create().
    /// </summary>
    public static string _lclTransactionDowelsTubes =
        RalraNia.Localisation.Localise("transactionDowelsAndTubes");
}

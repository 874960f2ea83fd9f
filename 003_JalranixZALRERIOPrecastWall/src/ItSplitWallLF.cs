using System;
using System.Collections.Generic;
using System.Linq;
using Jalranix.ZALRERIO.Config;
using Jalranix.ZALRERIO.Exceptions;
using Jalranix.ZALRERIO.Geometry;
using Jalranix.ZALRERIO.Events;
using RalraNia;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using MivoVel.ADP;

namespace Jalranix.ZALRERIO.PrecastWall
{

    /// <summary>
    /// Class to split a wall with a layered field
    /// </summary>
    public class ItSplitWallLF : ItSplitWall
    {
        #region Private fields

        private const string _debugWarnUnknownCrossSection = "Wall cross section is not implemented";

        /// <summary>
        /// The horizontal and vertical reference planes
        /// </summary>
        private List<ElementId> m_refPlanesHoriz = null;
        private List<ElementId> m_refPlanesVert = null;
        /// <summary>
        /// The collection of curves to split wall
        /// </summary>
        protected List<Curve> m_arrayHorizSplittingLines;
        #endregion

        #region Protected fields

        /// <summary>
        /// The matrix that turns the wall's side axis into x axis
        /// </summary>
        protected ItGeMatrix3d matEcsToWcs { get; set; }

        protected ItGeMatrix3d matWcsToEcs { get; set; }
        #endregion

        #region Output

        /// <summary>
        /// The extents of the openings
        /// </summary>
        protected List<ItGeBoundBlock3d> openingPositions { get; set; }

        /// <summary>
        /// The outlines of the openings
        /// </summary>
        public List<ItGePolyline2d> profileOpenings { get; set; }

        #endregion

        #region Configuration fields

        /// <summary>
        /// The minimum wall height
        /// </summary>
        public double minWallHeight { get; set; }

        /// <summary>
        /// The maximum wall height
        /// </summary>
        public double maxWallHeight { get; set; }

        /// <summary>
        /// The gap in between parts after splitting in height
        /// </summary>
        public double gapInHeight { get; set; }

        /// <summary>
        /// The gap in between parts after splitting in width
        /// </summary>
        public double gapInWidth { get; set; }

        /// <summary>
        /// The minimum distance from a field to an opening side
        /// </summary>
        public double minDistanceToOpening { get; set; }

        /// <summary>
        /// The value of gap for horizontal parts layers
        /// </summary>
        public double profileOverlappingHeight { get; set; }

        /// <summary>
        /// The value of gap for vertical parts layers
        /// </summary>
        public double profileOverlappingWidth { get; set; }

        #endregion

        /// <summary>
        /// The wall connection type to neigboring walls for start and end
        /// </summary>
        private ConnectionPriority connectionTypeStart { get; set; }
        private ConnectionPriority connectionTypeEnd { get; set; }

        /// <summary>
        /// The neighboring wall ids with a side bool. Line is false if lower part of wall
        /// </summary>
        private List<KeyValuePair<ItGeLineSeg3d, bool>> arrayNeighbors { get; set; }

        /// <summary>
        /// All the created parts
        /// </summary>
        protected List<ElementId> createdParts { get; set; }

        /// <summary>
        /// The amount of created parts while splitting
        /// </summary>
        protected int createdPartsCount { get; set; } = 1;

        protected ItPartsToDivide partsToDivide { get; set; }

        public ItSplitWallLF(ItPartsToDivide partsDivided) : this()
        {
            partsToDivide = partsDivided;
        }

        #region Constructor

        /// <summary>
        /// Default constructor
        /// </summary>
        private ItSplitWallLF() : base()
        {
            matEcsToWcs = null;
            matWcsToEcs = null;

            minWallHeight = 0.0;
            maxWallHeight = 0.0;
            MaxWeight = 0.0;
            gapInHeight = 0.0;
            gapInWidth = 0.0;
            // Default clearance of 0.5 m to openings and 0.1 m height overlap, both replaced by
            // settings when present.
            minDistanceToOpening = 0.5.MeterToFeet();
            profileOverlappingHeight = 0.1.MeterToFeet();
            profileOverlappingWidth = 0.0;
            arrayNeighbors = new List<KeyValuePair<ItGeLineSeg3d, bool>>();
            createdParts = new List<ElementId>();
        }

        #endregion

        #region Override Method

        /// <summary>
        /// Initialize all config file parameters, that are available in configuration file.
        /// </summary>
        /// <param name="elem">The wall to divide.</param>
        protected override void initSplitting(Element elem, Element elemParent)
        {
            string path = ItConfig.getPathSplitting(productType());
            ItCfgNode p = ItConfig.getNode(elem.Document, path);

            ItCfgNode cfgValue;
            if ((cfgValue = p["MinDistanceToOpenings"]) != null)
            {
                minDistanceToOpening = cfgValue.value.asDoubleCfg();
            }
            if ((cfgValue = p["OverlappingHeightProfile"]) != null)
            {
                profileOverlappingHeight = cfgValue.value.asDoubleCfg();
            }
            base.initSplitting(elem, elemParent);
        }

        #endregion

        #region Virtual(overridable) methods

        #region Public methods

        /// <summary>
        /// Gets the collections of divided parts.
        /// </summary>
        /// <param name="elem">The wall to divide.</param>
        /// <param name="refPlanes">The reference planes to sort results.</param>
        /// <param name="newParts">The new parts.</param>
        /// <returns>The result of the splitting.</returns>
        public override ItSplit.Result splitElement(Element elem, List<ElementId> refPlanes, ref List<ElementId> newParts)
        {
            m_refPlanesHoriz = getRefPlanes(elem, refPlanes, true);
            m_refPlanesVert = getRefPlanes(elem, refPlanes, false);
            return base.splitElement(elem, refPlanes, ref newParts);
        }

        /// <summary>
        /// Gets the collections of divided parts.
        /// </summary>
        /// <returns>The result of the splitting.</returns>
        public override ItSplit.Result split()
        {
            if (!(elementToDivide.getMainElement() is Wall wall))
            {
                return ItSplit.Result.InvalidArgs;
            }

            //pre-check to exclude slanted and tapered walls
            Parameter wallCrossSection = wall.get_Parameter(BuiltInParameter.WALL_CROSS_SECTION);
            // Slanted or tapered walls with a non-zero angle cannot be cut into flat panels and
            // are rejected with a failure; a zero angle is handled like a vertical wall.
            if (wallCrossSection.isNotNull())
            {
                int crossSectionType = wallCrossSection.AsInteger();
                switch (crossSectionType)
                {
                    case 1:
                        // vertical wall
                        break;
                    case 0: // slanted wall
                        Parameter slantAngleParam = wall.get_Parameter(BuiltInParameter.WALL_SINGLE_SLANT_ANGLE_FROM_VERTICAL);
                        if (slantAngleParam.isNotNull() && slantAngleParam.AsDouble().Ne(0.0))
                        {
                            // a non-zero slant angle is not supported
                            ItFailures.PostFailure(ItFailures.UnsupportedElementGeometry, wall.Id);
                            return ItSplit.Result.InvalidArgs;
                        }
                        break;
                    case 2: // tapered wall
                        Parameter interiorAngleParam = wall.get_Parameter(BuiltInParameter.WALL_TAPERED_INTERIOR_INWARD_ANGLE);
                        Parameter exteriorAngleParam = wall.get_Parameter(BuiltInParameter.WALL_TAPERED_EXTERIOR_INWARD_ANGLE);
                        if (interiorAngleParam.isNotNull() && exteriorAngleParam.isNotNull() && (exteriorAngleParam.AsDouble().Ne(0.0) || interiorAngleParam.AsDouble().Ne(0.0)))
                        {
                            // non-zero taper angles are not supported
                            ItFailures.PostFailure(ItFailures.UnsupportedElementGeometry, wall.Id);
                            return ItSplit.Result.InvalidArgs;
                        }
                        break;
                    // An unknown cross section is only logged and splitting goes on.
                    default:
                        ItDebug.assert(false, _debugWarnUnknownCrossSection);
                        ItGlobals.WriteToJournal(_debugWarnUnknownCrossSection, (Document)null);
                        break;
                }
            }

            Document activeDoc = wall.Document;
            if (activeDoc.isNull())
            {
                return ItSplit.Result.InvalidArgs;
            }

            ItGeBoundBlock3d wallExtents = PartExtensions.getLocalExtents(elementToDivide, true);
            if (wallExtents.isNull())
            {
                ItFailures.PostFailure(ItFailures.UnsupportedElementGeometry, wall.Id);
                return ItSplit.Result.InvalidArgs;
            }
            double dWallHeight = Math.Abs(wallExtents.minPoint.z - wallExtents.maxPoint.z);
            double dWallWidth = Math.Abs(wallExtents.minPoint.x - wallExtents.maxPoint.x);
            // Walls below the minimum height or length are left whole and reported as not needing
            // a split.
            if (dWallHeight.Lt(minWallHeight) ||
                dWallWidth.Lt(MinDimension))
            {
                return ItSplit.Result.ReinforcementNotNeeded;
            }

            bool bMultilayer = wall.productType().isMultiLayerWall();
            // Multilayer walls taller than the maximum height are rejected rather than cut in
            // height.
            if (dWallHeight.Gt(maxWallHeight) && bMultilayer)
            {
                return ItSplit.Result.GeometryError;
            }

            //Head and tail connections determinated.
            determineWallConnection(wall);

            //Openings are proved.
            setOpeningPositions(wall);

            //Splitting in height of wall.
            ItSplit.Result eResult = splitInHeightOfWall(activeDoc, wall);
            // Splitting in length runs on the horizontal layers found here, so it is skipped when
            // the height split fails.
            if (eResult != ItSplit.Result.Succeeded)
            {
                return eResult;
            }

            //Splitting in length of wall.
            SplitInLengthOfWall(wall);

            //Activate gap and overlapping geometry.
            correctGapsOnCreatedParts();

            var numLayers = 1;
            if (ItBaseExtensions.isNotNull(wall.WallType) &&
                ItBaseExtensions.isNotNull(wall.WallType.GetCompoundStructure()))
            {
                numLayers = wall.WallType.GetCompoundStructure().LayerCount;
            }
            ADPUtils.AddSplitEvent(productType(), numLayers, createdPartsCount);

            return ItSplit.Result.Succeeded;
        }

        /// <summary>
        /// The minimum dimension of a part
        /// </summary>
        protected override double MinDimension { get; set; }

        /// <summary>
        /// The maximum dimension of a part
        /// </summary>
        protected override double MaxDimension { get; set; }

        /// <summary>
        /// Correct the gapInHeight and the gapInWidth of created parts.
        /// </summary>
        private void correctGapsOnCreatedParts()
        {
            // With both gaps zero there is nothing to apply.
            if (gapInWidth.Eq(0) && gapInHeight.Eq(0))
            {
                return;
            }

            //All parts only in width are divided
            //All parts in width
            HashSet<Part> listPartWidthHorizonLayer = new HashSet<Part>();
            // All parts with level splitting
            HashSet<Part> listPartHeightWithOutHorizonLayer = new HashSet<Part>();

            foreach (RevitElement<Part> part in partsToDivide.associatedParts)
            {
                // Parent of a final part is its horizontal layer part, which gets the width gap;
                // the grandparent is the height strip, which gets the height gap.
                RevitElement<Part> partHorizon = (RevitElement<Part>)part.getParentPart();
                if (!partHorizon.isNull())
                {
                    listPartWidthHorizonLayer.Add(partHorizon); // Wand layers
                    // Horizontal division
                    RevitElement<Part> partVertical = (RevitElement<Part>)partHorizon.getParentPart();
                    if (partVertical.isNotNull())
                    {
                        listPartHeightWithOutHorizonLayer.Add(partVertical); // Level wall without layer
                    }
                }
            }

            //Set gapInWidth for parts with widht division.
            foreach (Part part in listPartWidthHorizonLayer)
            {
                setGapAndProfile(part, gapInWidth);
            }
            //Set gapInHeight
            foreach (Part part in listPartHeightWithOutHorizonLayer)
            {
                setGapAndProfile(part, gapInHeight);
            }
        }

        protected virtual bool setExtendedDataPart(Part part, ItWallElement wallPart)
        {
            wallPart.createdByUser = false;
            return true;
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Creates a divided part in revit, make this part 
        /// association for its weight and inside the weight parameter.
        /// </summary>
        /// <param name="part">The part to divide.</param>
        /// <param name="parentElem">Output parameter, to identify the element,
        /// which has been divided.</param>
        /// <returns>True if the division has been done correctly, else otherwise.</returns>
        protected override bool dividePart(RevitElement<Part> part, out Element parentElem)
        {
            parentElem = null;

            if (part == null)
            {
                return false;
            }
            if (!(part.getMainElement() is Wall wall))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets the points in which to split in height the wall
        /// </summary>
        /// <param name="arrayDividerCurves">Output param. The division lines info</param>
        protected void getHorizontalSplittingLines(out List<Curve> arrayDividerCurves)
        {
            arrayDividerCurves = new List<Curve>();

            ItGeBoundBlock3d localExtentsWall = partsToDivide.extents;
            ItGeMatrix3d ecsWall = elementToDivide.ecs(false);
            if (localExtentsWall.isNull())
            {
                return;
            }

            //Condition to check if it's neccessary to split in height.
            if (maxWallHeight.Ge(localExtentsWall.maxPoint.z - localExtentsWall.minPoint.z - gapInHeight) &&
                minWallHeight.Le(localExtentsWall.maxPoint.z - localExtentsWall.minPoint.z - gapInHeight))
            {
                return;
            }

            //Initialize the begin au end horizontal coordinate of of a strip.
            //  0.5 * profileOverlappingHeight to get the right vertical position of the first split in z-direction.
            double dPosVert = localExtentsWall.minPoint.z + maxWallHeight + 0.5 * gapInHeight - profileOverlappingHeight / 2.0;
            //  estimate value of the top strip position
            double dUpperStripPosVert = localExtentsWall.maxPoint.z - dPosVert;
            // The loop may run past the wall top by the overlap less the gap, so a cut that falls
            // just under the top still gets added.
            while (dPosVert.Le(localExtentsWall.maxPoint.z - gapInHeight + profileOverlappingHeight))
            {
                // Cut lines reach one metre past each wall end so they fully cross the part after
                // the transform into world coordinates.
                ItGePoint3d pt0 = new ItGePoint3d(localExtentsWall.minPoint.x - 1.0.MeterToFeet(),
                                                  localExtentsWall.minPoint.y,
                                                  dPosVert);
                ItGePoint3d pt1 = new ItGePoint3d(localExtentsWall.maxPoint.x + 1.0.MeterToFeet(),
                                                  localExtentsWall.minPoint.y,
                                                  dPosVert);
                pt0.transformBy(ecsWall);
                pt1.transformBy(ecsWall);
                try
                {
                    Curve division = Autodesk.Revit.DB.Line.CreateBound(pt0, pt1);
                    arrayDividerCurves.Add(division);
                }
                catch (Autodesk.Revit.Exceptions.ArgumentsInconsistentException ex)
                {
                    throw new ItLineToSmallException(Localisation.LocaliseFormat("errorMessageInvalidOutlineInElement", Parent.Id.ToString()), ex);
                }

                // Each further cut moves up one strip height plus one gap, minus the full overlap,
                // so neighbouring strips share the profile overlap. With the numbers above the
                // step is 3.0 + 0.02 - 0.1 = 2.92.
                dPosVert += maxWallHeight + gapInHeight - profileOverlappingHeight;
                dUpperStripPosVert = localExtentsWall.maxPoint.z - dPosVert;
                if (dUpperStripPosVert.Le(0.0))
                {
                    // end while loop, no need to add separator if position goes above z-max of wall
                    break;
                }
                else if (dUpperStripPosVert.Le(minWallHeight + (gapInHeight - profileOverlappingHeight) / 2))
                {
                    // the division curves for creating a new strip can't be arranged in a way, to divide a wall in specific strip hights
                    // only solution is to adjust the last inner horizontal position
                    dPosVert -= (minWallHeight - dUpperStripPosVert) + (gapInHeight - profileOverlappingHeight) / 2;
                }
            }
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Split in height of the wall.
        /// </summary>
        /// <param name="activeDoc">The active document</param>
        /// <param name="wall">Wall to split</param>
        /// <returns>The status of the action.</returns>
        private ItSplit.Result splitInHeightOfWall(Document activeDoc, Wall wall)
        {
            ItGeMatrix3d matECStoWCS = elementToDivide.ecs(false);

            //Get curves for each individual part.

            ItGeVector3d zAxis = new ItGeVector3d(ItGeVector3d.kYAxis);
            zAxis.transformBy(matECStoWCS);

            ItGeMatrix3d matWallECS = elementToDivide.ecs(false);
            getHorizontalSplittingLines(out m_arrayHorizSplittingLines);

            ItConfig config = new ItConfig(activeDoc);
            ItXmlConfig xmlConfig = config.GetOrCreate(false);
            ItCfgNode node = xmlConfig.rootNode;

            ItCfgNode ConBindingProfH = node[ItConfig.getBasePathForProduct(wall.productType()) + ItConfig.formatConfigNodePath("Element", "Connections", "ProfileHorizontal")];
            string strBindingProfH = ConBindingProfH?["FamilyName"].value, strBindCTypeProfH = ConBindingProfH?["FamilyType"].value;

            if (partsToDivide.associatedParts.none())
            {
                return ItSplit.Result.InvalidArgs;
            }
            // A height split happens when cut lines exist and no grid is set, or horizontal
            // reference planes were given. Stud header products are never cut in height.
            if ((((m_arrayHorizSplittingLines.Count > 0) && grid == null) || (m_refPlanesHoriz.isNotNull() && m_refPlanesHoriz.Count > 0)) &&
                wall.productType() != ProductType.ProfileStudHeader)
            {
                ItGeVector3d normalPlane = new ItGeVector3d(ItGeVector3d.kYAxis);
                normalPlane.transformBy(matWallECS);
                ItGePoint3d vOrigin = new ItGePoint3d(0, 0, 0);
                vOrigin.transformBy(matWallECS);

                dividePart(vOrigin, normalPlane, m_arrayHorizSplittingLines, partsToDivide.associatedParts.Select(e => e.Element).ToList(), m_refPlanesHoriz);
                // Binding copy profile for divided horizontal layers.
                // change feature copy profile from single wall to horizon layer
                if (strBindingProfH == Localisation.Localise("cfgNoSelection"))
                {
                    strBindingProfH = null;
                    strBindCTypeProfH = null;
                }
                else if (string.IsNullOrWhiteSpace(strBindCTypeProfH) || (strBindCTypeProfH == Localisation.Localise("cfgNoSelection")))
                {
                    strBindCTypeProfH = strBindingProfH;
                }

                //IntializeParts with Copy Property and Family and Type
                setGapAndProfile(partsToDivide.associatedParts[0], gapInHeight, strBindingProfH, strBindCTypeProfH);
                // Regenerate so the parts made by the height split exist before they are read
                // back.
                activeDoc.Regenerate();

                foreach (RevitElement<Part> initialPart in partsToDivide.associatedParts)
                {
                    List<ElementId> horizLayerPartIds =
                        PartUtils.GetAssociatedParts(activeDoc, initialPart.Id, true, false).ToList();
                    IEnumerable<Part> horizLayerParts = horizLayerPartIds.Select(id => activeDoc.GetElement(id) as Part);


                    //We need to calculate the part datas
                    IEnumerable<RevitElement<Part>> validHorizontalLayerParts =
                        horizLayerParts.Select(p => new RevitElement<Part>(p))
                            .Where(p => p.volume().Gt(0.0));


                    foreach (var horizLayerPart in validHorizontalLayerParts)
                    {

                        addPartToHorizontalLayerParts(horizLayerPart);
                    }
                }

                foreach (var part in partsToDivide.associatedParts)
                {
                    SetFieldData(wall, part);
                }
            }
            else
            {
                foreach (RevitElement<Part> newpart in partsToDivide.associatedParts)
                {
                    addPartToHorizontalLayerParts(newpart);
                }

                ItWallFieldLF field = wall.createExtendedDataFeld() as ItWallFieldLF;
                foreach (var part in partsToDivide.associatedParts)
                {
                    SetFieldData(wall, part);
                }
            }

            return ItSplit.Result.Succeeded;
        }

        private void SetFieldData(Wall wall, Part part)
        {
            ItWallFieldLF field = wall.createExtendedDataFeld() as ItWallFieldLF;

            if (part.load<ItWallFieldLF>(ItBase.guid, false) == null)
            {
                setExtendedDataField(part, field);
            }

            AddFieldDataToParentParts((RevitElement<Part>)part, wall);
        }

        private void AddFieldDataToParentParts(RevitElement<Part> part, Wall wall)
        {
            // Recursion stops at an invalid part or a part with no parent; every ancestor without
            // field data receives it.
            if (part.IsInvalid() || wall.isNull())
            {
                return; //The begin of the recursion.
            }
            ItWallFieldLF field = wall.createExtendedDataFeld() as ItWallFieldLF;
            RevitElement<Part> parentPart = (RevitElement<Part>)(part.getParent() as Part);
            if (parentPart == null)
            {
                return;
            }

            if (parentPart.load<ItWallFieldLF>(ItBase.guid, false) == null)
            {
                setExtendedDataField(parentPart, field);
            }

            AddFieldDataToParentParts(parentPart, wall);//To complete the whole tree of parts in the cache.
        }



        /// <summary>
        /// Split in length of the wall.
        /// </summary>
        /// <param name="wall">Wall to split</param>
        protected void SplitInLengthOfWall(Wall wall)
        {
            Document document = wall.Document;

            ItSplit.Result result = ItSplit.Result.Succeeded;
            foreach (ItPartsToDivide part in partsToDivide.dividedParts)
            {
                List<Curve> arrayDividerCurves = null;
                bool bGetVertDivLines = true;

                if (part.associatedParts.any())
                {
                    // Stud header and footer products compute cut lines once from the first part
                    // of a group and split all of its parts together, so every layer gets the same
                    // cuts.
                    if ((productType() == ProductType.ProfileStudHeader) || (productType() == ProductType.ProfileStudFooter))
                    {
                        if (bGetVertDivLines)
                        {
                            bGetVertDivLines = false;
                            result = getVerticalSplittingLines(wall, part.associatedParts.First(), out arrayDividerCurves);
                        }
                        if (result != ItSplit.Result.Succeeded)
                        {
                            ItFailures.PostFailure(ItFailures.SplitInvalidConfig, part.associatedParts.First().Id);
                        }
                        else
                        {
                            if (arrayDividerCurves.any())
                            {
                                part.associatedParts.ForEach(elem =>
                                    SplitIntEvents.OnSplittingElement(document, elem.Id, productType(), arrayDividerCurves)
                                    );
                                DivideParts(part.associatedParts, arrayDividerCurves);
                            }
                        }
                    }
                }
                foreach (RevitElement<Part> partToDivide in part.associatedParts)
                {
                    if (partToDivide == null)
                    {
                        continue;
                    }
                    if ((productType() != ProductType.ProfileStudHeader) && (productType() != ProductType.ProfileStudFooter))
                    {
                        result = getVerticalSplittingLines(wall, partToDivide, out arrayDividerCurves);
                        if (result != ItSplit.Result.Succeeded)
                        {
                            ItFailures.PostFailure(ItFailures.SplitInvalidConfig, partToDivide.Id);
                            continue;
                        }
                    }

                    if (arrayDividerCurves.any())
                    {
                        if ((productType() != ProductType.ProfileStudHeader) && (productType() != ProductType.ProfileStudFooter))
                        {
                            SplitIntEvents.OnSplittingElement(document, partToDivide.Id, productType(), arrayDividerCurves);
                            DivideParts(new List<RevitElement<Part>> { partToDivide } , arrayDividerCurves);
                        }
                        var replacedPartIds = PartUtils.GetAssociatedParts(document, partToDivide.Id, true, false);

                        IEnumerable<RevitElement<Part>> createdParts = replacedPartIds.Select(document.GetElement).OfType<Part>().Select(p => new RevitElement<Part>(p)).Where(p => p.volume().Gt(0.0));

                        // Holds the count for the last part split only, not a running total.
                        createdPartsCount = createdParts.Count();
                        this.createdParts.AddRange(createdParts.Select(e => e.Id));
                        // Regenerate before extended data is written to the new parts.
                        document.Regenerate();


                        foreach (RevitElement<Part> newPart in createdParts)
                        {
                            ItWallElementLF wallPart = wall.createExtendedDataPart() as ItWallElementLF;
                            wallPart.createdByUser = false;
                            setExtendedDataPart(newPart, wallPart);
                        }

                        //Set the field data on the original layer part.
                        ItWallFieldLF wallField = wall.createExtendedDataFeld() as ItWallFieldLF;
                        setExtendedDataField(partToDivide, wallField);

                        //Make the extended data of Part and Wall
                        createExtendedData(wall);
                    }
                    else
                    {
                        // A part that gets no cuts is itself a final panel and is recorded as
                        // created.
                        createdParts.Add(partToDivide.Id);
                        //We need to add the extended data of wall and wall layer in each part. This extended data was already added on corresponding horizontal part
                        ItWallElementLF wallPart = wall.createExtendedDataPart() as ItWallElementLF;
                        wallPart.createdByUser = false;
                        setExtendedDataPart(partToDivide, wallPart);
                    }

                    SplitIntEvents.OnSplitElement(document, partToDivide.Id, productType(), createdParts);
                }
            }
        }

        /// <summary>
        /// Divides the parts according to curves
        /// </summary>
        /// <param name="partsToDivide">Parts to be divided</param>
        /// <param name="divisionCurves">Division curves</param>
        private void DivideParts(List<RevitElement<Part>> partsToDivide, List<Curve> divisionCurves)
        {
            if (!partsToDivide.any() || !divisionCurves.any())
            {
                return;
            }
            // Parts are cut in the plane normal to the first part's local z axis through its
            // origin; every part in the list uses that first part's frame.
            ItGeVector3d normalPlane = new ItGeVector3d(ItGeVector3d.kZAxis);
            normalPlane.transformBy(partsToDivide.First().ecs(false));
            ItGePoint3d centerPoint = new ItGePoint3d(0, 0, 0);
            centerPoint.transformBy(partsToDivide.First().ecs(false));

            dividePart(centerPoint, normalPlane, divisionCurves, partsToDivide.Select(elem => elem.Element).ToList(), m_refPlanesVert);

            setGapAndProfile(partsToDivide.First(), gapInWidth);
            partsToDivide.First().Document.Regenerate();
        }

        /// <summary>
        /// Set the extended Data in the layer part of the wall
        /// </summary>
        /// <param name="partHorizLayer">The element to associate the data.</param>
        /// <param name="wallField">The field data to save.</param>
        private void setExtendedDataField(Part partHorizLayer, ItWallFieldLF wallField)
        {
            partHorizLayer.save(wallField, ItBase.guid, false);
        }

        /// <summary>
        /// Gets the positions in which to split in length the wall
        /// </summary>
        /// <param name="wall">The wall to analyze</param>
        /// <param name="partHorizontalLayer">The horizontal layer part to divide</param>
        /// <param name="arrayDividerCurves">Output param. The division lines info</param>
        protected ItSplit.Result getVerticalSplittingLines(Wall wall, RevitElement<Part> partHorizontalLayer, out List<Curve> arrayDividerCurves)
        {
            ItGeBoundBlock3d wallExtents = partHorizontalLayer.getLocalExtents(true);
            arrayDividerCurves = new List<Curve>();
            ItSplit.Result result = ItSplit.Result.Succeeded;

            try
            {
                if (grid == null)
                {
                    double lastValidPosition = wallExtents.minPoint.x;
                    //Offset the max value for splitting wall. It should be not more as MinDimension. Otherwise it is impossible to divide.
                    double dMaxLength = GetMaxDimensionByWeight(partHorizontalLayer, lastValidPosition);
                    // If even the weight-limited length is below the minimum dimension, no valid
                    // panel can be made and splitting stops.
                    if (dMaxLength.Lt(MinDimension))
                        return ItSplit.Result.ReinforcementNotNeeded;

                    // The first trial cut is one maximum length plus half a gap from the part
                    // start, clamped to the part end.
                    double nextValidPosition = Math.Min(wallExtents.minPoint.x + dMaxLength + gapInWidth / 2, wallExtents.maxPoint.x);

                    double surplusLength = 0.0;
                    List<Tuple<double, double>> openingsCoordinatesOnX = getOpeningsCoordinatesOnX(partHorizontalLayer);
                    List<double> dividingCoordinatesX = new List<double>();
                    dividingCoordinatesX.Add(wallExtents.minPoint.x);
                    do
                    {
                        // Provide wall neigbotr logik.
                        nextValidPosition = searchNeighborWall(wall, partHorizontalLayer, wallExtents.maxPoint.x, lastValidPosition, nextValidPosition);
                        // A cut at the part end is never moved for openings, so the last part
                        // always closes the run.
                        if (nextValidPosition != wallExtents.maxPoint.x)
                        {
                            result = testOpening(openingsCoordinatesOnX, lastValidPosition, ref nextValidPosition);
                        }

                        if (result != ItSplit.Result.Succeeded)
                        {
                            dividingCoordinatesX.Clear();
                            return result;
                        }						

						dividingCoordinatesX.Add(nextValidPosition);
                        // Surplus is how far the part just closed falls short of the minimum
                        // dimension once half a gap is added; a positive value means earlier cuts
                        // must move left.
                        surplusLength = MinDimension - (nextValidPosition - lastValidPosition) + gapInWidth / 2;
                        if (nextValidPosition.Eq(wallExtents.maxPoint.x))
                        {
                            // The wall end has no joint after it, so the half gap is not charged
                            // for the last part.
                            surplusLength -= gapInWidth / 2;
                        }

                        // Correct output.
                        result = CorrectDivisionPoints(surplusLength, openingsCoordinatesOnX, ref dividingCoordinatesX);
                        if (result != ItSplit.Result.Succeeded)
                        {
                            dividingCoordinatesX.Clear();
                            // to avoid creation of part wiht width = 0
                            return result;
                        }

                        // Carry on from the possibly corrected last cut: the next part starts half
                        // a gap past it and the next trial cut lies one maximum length plus one
                        // gap further on.
                        nextValidPosition = dividingCoordinatesX.LastOrDefault();
                        lastValidPosition = nextValidPosition + gapInWidth / 2;
                        nextValidPosition += dMaxLength + gapInWidth;

                        if (nextValidPosition.Ge(wallExtents.maxPoint.x))
                        {
                            nextValidPosition = wallExtents.maxPoint.x;
                        }
                    } while (lastValidPosition.Lt(wallExtents.maxPoint.x));

                    // The first and last entries are the part ends; only inner coordinates become
                    // cut lines.
                    for (int i = 1; i < dividingCoordinatesX.Count - 1; i++)
                    {
                        ItGePoint3d pt0 = new ItGePoint3d(dividingCoordinatesX[i], wallExtents.minPoint.y - 1.0.MeterToFeet(), wallExtents.midPoint.z);
                        ItGePoint3d pt1 = new ItGePoint3d(dividingCoordinatesX[i], wallExtents.maxPoint.y + 1.0.MeterToFeet(), wallExtents.midPoint.z);
                        pt0.transformBy(partHorizontalLayer.ecs(false));
                        pt1.transformBy(partHorizontalLayer.ecs(false));

                        Curve division = Autodesk.Revit.DB.Line.CreateBound(pt0, pt1);
                        arrayDividerCurves.Add(division);
                    }
                }
                else
                {
                    // create arrayDividerCurves from grid: each line lies in the middle of the joint
                    // between two entries, as the division leaves the gap centred on it.
                    for (int i = 1 ; i < grid.Count ; i++)
                    {
                        double x = (grid[i - 1].endsAt + grid[i].startsAt) / 2;
                        ItGePoint3d pt0 = new ItGePoint3d(x, wallExtents.minPoint.y - 1.0.MeterToFeet(), wallExtents.midPoint.z);
                        ItGePoint3d pt1 = new ItGePoint3d(x, wallExtents.maxPoint.y + 1.0.MeterToFeet(), wallExtents.midPoint.z);
                        pt0.transformBy(partHorizontalLayer.ecs(false));
                        pt1.transformBy(partHorizontalLayer.ecs(false));

                        Curve division = Autodesk.Revit.DB.Line.CreateBound(pt0, pt1);
                        arrayDividerCurves.Add(division);
                    }
                }
            }
            catch (Autodesk.Revit.Exceptions.ArgumentsInconsistentException ex)
            {
                throw new ItLineToSmallException(Localisation.LocaliseFormat("errorMessageInvalidOutlineInElement", Parent.Id.ToString()), ex);
            }

            return result;
        }

        /// <summary>
        /// Search for a neighbour wall that intersect within the min/max boundary
        /// </summary>
        /// <param name="wall">The wall to divide.</param>
        /// <param name="partToDivide">The part to divide.</param>
        /// <param name="maxPartLength">The maximum coordinate of the part.</param>
        /// <param name="dStart">The minimum wall boundary.</param>
        /// <param name="dEnd">The maximum wall boundary.</param>
        /// <returns>The position of the division line.</returns>
        protected double searchNeighborWall(Wall wall, RevitElement<Part> partToDivide, double maxPartLength, double dStart, double dEnd)
        {
            ItGeMatrix3d partEcs = partToDivide.ecsInverse(false);
            ItGeMatrix3d wallEcs = wall.ecs(false);

            double dDiv = dEnd;

            foreach (KeyValuePair<ItGeLineSeg3d, bool> neighbor in arrayNeighbors)
            {
                // True if the neighbor is at the same top position of the element
                if (neighbor.Value == true)
                {
                    ItGePoint3d position = neighbor.Key.midPoint;
                    position.transformBy(partEcs * wallEcs);
                    // A neighbour junction is used as the cut only if it leaves at least the
                    // minimum dimension plus a gap after the start, lies before the trial cut, and
                    // leaves the minimum dimension plus half a gap up to the part end. The first
                    // such neighbour from the left wins.
                    if (position.x.Ge(dStart + MinDimension + gapInWidth) && position.x.Lt(dEnd) && (maxPartLength - position.x).Ge(MinDimension + (gapInWidth / 2)))
                    {
                        dDiv = position.x;
                        break;
                    }
                }
            }

            return dDiv;
        }

        public void createExtendedData(Element elem)
        {
            if (elem is Wall w && elem.load<ItWall>(ItBase.guid, false) == null)
            {
                w.createExtendedData(productType());
            }
        }

        /// <summary>
        /// Heuristic function that estimate the part weighting. The lower the better.
        /// </summary>
        /// <param name="partToDivide">The part to divide.</param>
        /// <param name="solidPart">The solid representaton of the part.</param>
        /// <param name="localExtentsPart">The local ectents box of the part</param>
        /// <param name="dStart">The start coordinate of the division line</param>
        /// <param name="dEnd">The end coordinate of the division line.</param>
        /// <returns>The weight of the given part.</returns>
        protected virtual double computeWeight(RevitElement<Part> partToDivide, Solid solidPart, ItGeBoundBlock3d localExtentsPart, double dStart, double dEnd)
        {
            return 0;
        }

        /// <summary>
        /// Sets the position of the openings inside the openingPositions field.
        /// </summary>
        /// <param name="wall">The wall to analyze</param>
        protected void setOpeningPositions(Wall wall)
        {
            if (wall == null)
            {
                return;
            }

            ItGeMatrix3d matWorldToLocalWall = WallExtensions.ecsInverse(wall, false);

            openingPositions = new List<ItGeBoundBlock3d>();
            List<Rebar> arrRebarsInSolid = null;

            ItGeBoundBlock3d wallExtents = wall.getLocalExtents(false);
            List<Element> openings = wall.getOpenings(false);
            foreach (Element elem in openings)
            {
                ItGeMatrix3d openingEcs = null;
                ItGeBoundBlock3d openingExtents = null;
                //Get the openings extents and ecs.
                if (elem is FamilyInstance)
                {
                    FamilyInstance opening = (FamilyInstance)elem;
                    openingExtents = opening.getLocalExtents();
                    openingEcs = opening.ecs();
                }
                else if (elem is Opening)
                {
                    Opening hostOpening = (Opening)elem;
                    openingExtents = hostOpening.getLocalExtents();
                    openingEcs = hostOpening.getEcs();
                }
                else
                {
                    continue;
                }

                if (openingExtents == null || openingEcs == null)
                {
                    continue;
                }

                //Input in WCS, then input in ECS.
                openingExtents.setToBox(false);
                openingExtents.transformBy(matWorldToLocalWall * openingEcs);

                // Openings that already reach the wall ends are noted before the clearance is
                // added, so only openings pushed past an end by the clearance post a warning.
                bool bIsCloseLeft = openingExtents.minPoint.x.Le(wallExtents.minPoint.x);
                bool bIsCloseRight = openingExtents.maxPoint.x.Ge(wallExtents.maxPoint.x);

                //Recalculate a new opening area
                openingExtents.origin -= minDistanceToOpening * openingExtents.xAxis;
                openingExtents.length += 2.0 * minDistanceToOpening;

                if (arrRebarsInSolid == null)
                {
                    // Wall reinforcement is collected once, on the first opening, and reused for
                    // the rest.
                    arrRebarsInSolid = getWallReinforcements(wall).ToList();
                }

                List<Rebar> rebarsOwned = arrRebarsInSolid.Where(r => rebarOwnedBy(r, elem.UniqueId)).ToList();
                if (rebarsOwned.Any())
                {
                    ItGeBoundBlock3d rebarsInContainer = rebarsOwned.getLocalExtents(matWorldToLocalWall);
                    //Recalculate a new opening area
                    wall.getOtherRebarCover(out double rebarCover);
                    // Reinforcement owned by the opening is grown by the rebar cover plus a joint
                    // gap, and the zone kept free of cuts is extended to hold it.
                    rebarsInContainer.swell(rebarCover + gapInWidth);
                    openingExtents.extend(rebarsInContainer.minPoint);
                    openingExtents.extend(rebarsInContainer.maxPoint);
                }

                openingPositions.Add(openingExtents);
                // A warning is posted when only the added clearance or reinforcement pushes the
                // opening zone past a wall end.
                if (openingExtents.minPoint.x.Lt(wallExtents.minPoint.x) && !bIsCloseLeft ||
                    openingExtents.maxPoint.x.Gt(wallExtents.maxPoint.x) && !bIsCloseRight)
                {
                    ItFailures.PostFailure(ItFailures.OpeningCloseToEdge, elem.Id);
                }
            }
        }

        private bool rebarOwnedBy(Rebar rebar, string ownerUniqueId)
        {
            if (rebar.load<ItReinforcement>(ItBase.guid, false) is { } structReinforcement)
            {
                return structReinforcement.uniqueOwner == ownerUniqueId;
            }
            else
            {
                return false;
            }
        }

        private IEnumerable<Rebar> getWallReinforcements(Wall wall)
        {
            FilteredElementCollector collector = new FilteredElementCollector(wall.Document);

            collector.OfClass(typeof(Rebar));

            var rebarCol = collector.ToElements().OfType<Rebar>();

            return rebarCol.Where(r => r.GetHostId() == wall.Id);
        }

        /// <summary>
        /// Test if the new width possition intersect with some opening.
        /// </summary>
        /// <param name="openingsPosOnX">The coordinates of openings.</param>
        /// <param name="dStart">The initial implemented coordinate value of next part.</param>
        /// <param name="dEnd">The new value of the divider line.</param>
        /// <returns>The result of the operation.</returns>
        protected ItSplit.Result testOpening(List<Tuple<double, double>> openingsPosOnX, double dStart, ref double dEnd)
        {
            for (int i = openingsPosOnX.Count - 1; i >= 0; i--)
            {
                // A cut strictly inside an opening range is moved to the left edge of that range,
                // less half a gap, so the joint stays clear of the opening. Only the first match
                // found from the end is used.
                if (dEnd.Gt(openingsPosOnX[i].Item1) && dEnd.Lt(openingsPosOnX[i].Item2))
                {
                    dEnd = openingsPosOnX[i].Item1 - gapInWidth / 2;
                    break;
                }
            }

            // A cut that lands at or before the part start would leave a part of zero or negative
            // width.
            if (dStart >= dEnd)
            {
                return ItSplit.Result.SplitOpeningsCollision;
            }

            return ItSplit.Result.Succeeded;

        }

        /// <summary>
        /// Determines the connection of the wall in head an bottom position and
        /// fill internal list arrayNeighbors.
        /// </summary>
        /// <param name="wall">The wall to divide.</param>
        protected void determineWallConnection(Wall wall)
        {
            // Bolt length is the width gap plus 3 cm.
            double boltLength = gapInWidth + 0.03.MeterToFeet();
            //Set bottom and top connections

            //Determines the wall connection
            ConnectionHelper connectionType = new ConnectionHelper(connectionTypeStart, connectionTypeEnd);
            // The list is cleared so a repeated call does not keep junctions from an earlier wall.
            arrayNeighbors.Clear();
            connectionType.determineWallConnection(wall, gapInWidth, arrayNeighbors, true);

            IComparer<KeyValuePair<ItGeLineSeg3d, bool>> wallSorter =
                ItComparerFactory.getComparer<KeyValuePair<ItGeLineSeg3d, bool>>((leftSide, rightSide) =>
                    leftSide.Key.midPoint.x.Lt(rightSide.Key.midPoint.x) ? -1 :
                    leftSide.Key.midPoint.x.Eq(rightSide.Key.midPoint.x) ? 0 : 1);

            // Neighbours are sorted by the x of their midpoint so the left-most usable junction is
            // found first.
            arrayNeighbors.Sort(wallSorter);
            connectionTypeStart = connectionType.ConnectionTypeStart;
            connectionTypeEnd = connectionType.ConnectionTypeEnd;
            
        }

        protected virtual ItGeBoundBlock3d getLocalExtents(RevitElement<Part> part)
        {
            return part.getLocalExtents(false);
        }

        #endregion

        #endregion

        /// <summary>
        /// Adds the new part to the horizontal layer parts inside elementsToDivide.
        /// </summary>
        /// <param name="newPartLayer"></param>
        private void addPartToHorizontalLayerParts(RevitElement<Part> newPartLayer)
        {
            if (newPartLayer.IsInvalid())
            {
                return;
            }

            ItPartsToDivide partsToDiv = null;
            foreach (ItPartsToDivide partsDiv in partsToDivide.dividedParts)
            {
                RevitElement<Part> firstPart = partsDiv.associatedParts.FirstOrDefault();
                // A new layer part joins the first group whose first part lies beside it across
                // the wall width; otherwise it starts a new one-layer group.
                if (PartExtensions.IsNeighborPartInWallWidth(firstPart, newPartLayer))
                {
                    partsToDiv = partsDiv;
                    break;
                }
            }

            if (partsToDiv == null)
            {
                ItPartsToDivide newparts = new ItPartsToDivide(PartCreationType.OneLayer);
                newparts.addAssociatedPart(newPartLayer);
                partsToDivide.addDividedPart(newparts);
            }
            else
            {
                partsToDiv.addAssociatedPart(newPartLayer);
            }
        }

        /// <summary>
        /// Gets all levels and reference planes collection in a revit document
        /// </summary>
        /// <param name="elemToDivide">The element to divide.</param>
        /// <param name="refPlanes">the input collection</param>
        /// <param name="bHorizRefPlanes">Differentiates between horizontal reference planes which are also used for FLB/pocket walls.</param>
        /// <returns>All uids that are verified as levels or referenceplanes.</returns>
        public virtual List<ElementId> getRefPlanes(Element elemToDivide, List<ElementId> refPlanes, bool bHorizRefPlanes)
        {
            List<ElementId> sortedPlanes = new List<ElementId>();

            foreach (var elemID in refPlanes)
            {
                Element elem = elemToDivide.Document.GetElement(elemID);
                if (elem is Level levelPlane)
                {
                    if (bHorizRefPlanes)
                    {
                        sortedPlanes.Add(elemID);
                    }
                }
                if (elem is ReferencePlane rplane)
                {
                    // Horizontal splits take levels and reference planes with a vertical normal;
                    // length splits take grids and reference planes with a horizontal normal.
                    if (bHorizRefPlanes && rplane.GetPlane().Normal.asVector().isParallelTo(ItGeVector3d.kZAxis))
                    {
                        sortedPlanes.Add(elemID);
                    }
                    else if (!bHorizRefPlanes && rplane.GetPlane().Normal.asVector().isPerpendicularTo(ItGeVector3d.kZAxis))
                    {
                        sortedPlanes.Add(elemID);
                    }
                }
                if (!bHorizRefPlanes)
                {
                    if (elem is Grid gplane)
                    {
                        sortedPlanes.Add(elemID);
                    }
                }
            }

            return sortedPlanes;
        }
           


        /// <summary>
        /// Check validity for split points on openings and corners of other walls.
        /// </summary>
        /// <param name="neighborWall">The neighboring wall.</param>
        /// <param name="zMin">The minimum height.</param>
        /// <param name="zMax">The maximum height.</param>
        /// <param name="startPoint">The start point of the split line.</param>
        /// <param name="endPoint">The end point of the split line.</param>
        /// <returns>True, if the position do not collide with openings, otherwise false</returns>
        private bool canSplitOnNeighborIntersection(Wall neighborWall, double zMin, double zMax, ItGePoint3d startPoint, ItGePoint3d endPoint)
        {
            BoundingBoxXYZ bba = neighborWall.get_BoundingBox(null);

            // A neighbour wall that does not overlap the given height range cannot carry a cut.
            if (zMax.Le(bba.Min.Z) || zMin.Ge(bba.Max.Z))
            {
                return false;
            }

            ItGePoint3d pnt1 = neighborWall.startPoint();
            ItGePoint3d pnt2 = neighborWall.endPoint();

            // A cut line that starts or ends at one of the neighbour wall's end points is
            // rejected.
            if (startPoint == pnt1 || startPoint == pnt2 || endPoint == pnt1 || endPoint == pnt2)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Get the positions of the openings in the wall
        /// </summary>
        /// <param name="partToDivide">The part to get the openings for</param>
        /// <returns>A list of min and max x coordinates of the openings</returns>
        private List<Tuple<double, double>> getOpeningsCoordinatesOnX(RevitElement<Part> partToDivide)
        {
            List<Tuple<double, double>> openingsExtentsOnX = new List<Tuple<double, double>>();
            Wall wall = partToDivide.getMainElement() as Wall;

            if (partToDivide == null || wall == null)
            {
                return openingsExtentsOnX;
            }

            ItGeMatrix3d wallECS = wall.ecs(false);
            ItGeMatrix3d partECSInverse = partToDivide.ecsInverse(false);

            ItGeBoundBlock3d partExtents = partToDivide.getLocalExtents(false);

            foreach (ItGeBoundBlock3d positionOpening in openingPositions)
            {
                ItGeBoundBlock3d positionOpeningManipulated = new ItGeBoundBlock3d(positionOpening);
                positionOpeningManipulated.transformBy(partECSInverse * wallECS);

                // Only openings that overlap the part in height count; an opening that only
                // touches the part's top or bottom is left out.
                if (!positionOpeningManipulated.minPoint.z.Ge(partExtents.maxPoint.z) &&
                    !positionOpeningManipulated.maxPoint.z.Le(partExtents.minPoint.z))
                {
                    openingsExtentsOnX.Add(new Tuple<double, double>(positionOpeningManipulated.minPoint.x, positionOpeningManipulated.maxPoint.x));
                }
            }

            // Ranges are sorted by their right edge so overlapping neighbours sit next to each
            // other for merging.
            openingsExtentsOnX.Sort(delegate (Tuple<double, double> x, Tuple<double, double> y) { return Comparer<double>.Default.Compare(x.Item2, y.Item2); });

            for (int i = 0; i < openingsExtentsOnX.Count - 1; i++)
            {
                // Overlapping or touching ranges are merged into one, and the scan restarts from
                // the front because a merge can make a new overlap with an earlier range.
                if (openingsExtentsOnX[i].Item2.Ge(openingsExtentsOnX[i + 1].Item1))
                {
                    double dMin = Math.Min(openingsExtentsOnX[i].Item1, openingsExtentsOnX[i + 1].Item1);
                    double dMax = openingsExtentsOnX[i + 1].Item2;

                    openingsExtentsOnX.RemoveAt(i + 1);
                    openingsExtentsOnX.RemoveAt(i);
                    openingsExtentsOnX.Insert(i, new Tuple<double, double>(dMin, dMax));
                    i = -1;
                    continue;
                }
            }

            return openingsExtentsOnX;
        }

        /// <summary>
        /// If the input of the axis has a small difference over minDimension. 
        /// This method will distribute the minDimension over the divisionlines.
        /// </summary>
        /// <param name="dSurplus">The data surplus</param>
        /// <param name="OpeningsExtentsOnX">The openings max width.</param>
        /// <param name="divisionsCoordX">The division line coordinate input.</param>
        /// <returns>The result of the operation.</returns>
        private ItSplit.Result CorrectDivisionPoints(double dSurplus, List<Tuple<double, double>> OpeningsExtentsOnX, ref List<double> divisionsCoordX)
        {
            ItSplit.Result result = ItSplit.Result.Succeeded;
            // movement position
            int i = divisionsCoordX.Count - 2;
            // Walks back from the newest inner cut, shifting each one left by the current surplus
            // until the shortfall is gone or the first cut is reached.
            for (; i > 0 && dSurplus > 0.0; i--)
            {
                double newPos = divisionsCoordX[i] - dSurplus;
                double previousPos = divisionsCoordX[i - 1];

                if ((result = testOpening(OpeningsExtentsOnX, previousPos, ref newPos)) != ItSplit.Result.Succeeded)
                {
                    return result;
                }
                divisionsCoordX[i] = newPos;

                // After a shift the shortfall moves to the part before, this time counting a full
                // gap because that part has joints on both sides.
                dSurplus = MinDimension - (newPos - previousPos) + gapInWidth;
            }

            // A shortfall still left after the first inner cut has been moved means the cuts
            // cannot all meet the minimum dimension.
            if ((i < 1) && dSurplus.Gt(0))
            {
                result = ItSplit.Result.ReinforcementNotNeeded;
            }

            return result;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Linq;
using System.Windows;
using Jalranix.ZALRERIO.Config;
using Jalranix.ZALRERIO.Exceptions;
using Jalranix.ZALRERIO.Geometry;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.Reinforcement
{
    #region ItReinfGirder

    /// <summary>
    /// Base class for girder reinforcement layers
    /// </summary>
    [DataContract]
    public abstract class ItReinfLayerGirder : ItReinfLayer
    {
        const string _NodeGirderName      = "GirderName";
        const string _NodeGirderType      = "GirderType";
        const string _NodeIronDirection   = "IronDirection";
        const string _NodeNumberOrDistance= "NumberOrDistance";
        const string _NodeNumber          = "Number";
        const string _NodeDistance        = "Distance";
        const string _NodeMaxDistance     = "MaxDistance";

        /// <summary>
        /// girder name
        /// </summary>
        [DataMember]
        public string girderName
        {
            get; set;
        }

        /// <summary>
        /// girder type
        /// </summary>
        [DataMember]
        public string girderType
        {
            get; set;
        }

        /// <summary>
        /// girder orientation
        /// </summary>
        [DataMember]
        public IronDirection ironDirection
        {
            get;set;
        }

        /// <summary>
        /// defines the meaning of members number and distance
        /// </summary>
        [DataMember]
        public NumberOrDistance numberOrDistance
        {
            get; set;
        }

        /// <summary>
        /// number of trusses
        /// </summary>
        [DataMember]
        public int number
        {
            get; set;
        }

        /// <summary>
        /// fixed distance between trusses
        /// </summary>
        [DataMember]
        public double distance
        {
            get; set;
        }
        
        /// <summary>
        /// maximum distance between trusses
        /// </summary>
        [DataMember]
        public double maxDistance
        {
            get; set;
        }

        /// <summary>
        /// Offsets for mesh ends...
        /// </summary>
        [DataMember]
        public ItOffsetArea offset
        {
            get; set;
        }

        /// <summary>
        /// Girder direction
        /// </summary>
        const IronDirection GirderDirection = IronDirection.Vertical;

        /// <summary>
        /// 
        /// </summary>
        protected ItReinfLayerGirder()
         : base()
        {
            // init must run in every constructor, because readFromConfig and copyFrom call into
            // offset and expect it to exist.
            init();            
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="doc"></param>
        protected ItReinfLayerGirder(Document doc)
         : base(doc)
        {
            init();            
        }

        /// <summary>
        /// 
        /// </summary>
        void init()
        {
            //copy values from ItConfig
            girderName          = string.Empty;
            girderType          = string.Empty;
            numberOrDistance    = NumberOrDistance.Distance;
            ironDirection       = IronDirection.Horizontal;
            number              = ItConfig._ConstTrussNumber;
            distance            = ItConfig._ConstTrussDistance;
            maxDistance         = ItConfig._ConstTrussMaxDistance;
            offset              = new ItOffsetArea();
            // The reinforcement kind is always set to Girder here. This overrides the kind passed
            // to the base constructor by the parameterised constructor.
            reinforcementKind   = ReinforcementKind.Girder;
        }

        /// <summary>
        /// copy ctor
        /// </summary>
        /// <param name="other"></param>
        public ItReinfLayerGirder(ItReinfLayerGirder other)
        : base(other)
        {
            // init runs first so that the kind and defaults are set before the other layer's
            // values overwrite them.
            init();
            girderName          = other.girderName;
            girderType          = other.girderType;
            ironDirection       = other.ironDirection;
            numberOrDistance    = other.numberOrDistance;
            number              = other.number;
            distance            = other.distance;
            maxDistance         = other.maxDistance;
            // A new offset object is made, so changes to this copy never reach the source layer.
            offset              = new ItOffsetArea(other.offset);
        }

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="dirIrons"></param>
        /// <param name="numberOrDistance"></param>
        /// <param name="iNumber"></param>
        /// <param name="dDistance"></param>
        /// <param name="dMaxDistance"></param>
        /// <param name="doc"></param>
        /// <param name="offset"></param>
        public ItReinfLayerGirder(PosReinfLayer            posLayer,
                                  string                   sGirderFamilyName,
                                  string                   sGirderFamilyType,
                                  IronDirection            dirIrons,
                                  NumberOrDistance         numberOrDistance,
                                  int                      iNumber,
                                  double                   dDistance,
                                  double                   dMaxDistance,
                                  Document                 doc,
                                  ItOffsetArea ?           offset = null )
         : base(ReinforcementKind.Mesh, posLayer, doc)
        {
            ItDebug.assert(!ItBaseExtensions.Eq(iNumber, 0) ||
                           !ItBaseExtensions.Eq(dDistance,    0.0, -1.0) ||
                           !ItBaseExtensions.Eq(dMaxDistance, 0.0, -1.0),
                           "Failure in: ");

            // init runs after the base constructor, so the kind ends up Girder even though Mesh
            // was passed to the base.
            init();
            girderName = sGirderFamilyName;
            girderType = sGirderFamilyType;
            ironDirection = dirIrons;
            this.numberOrDistance = numberOrDistance;
            number = iNumber;
            distance = dDistance;
            maxDistance = dMaxDistance;
            // A copy of the given offset is made, so the caller's object is not shared with this
            // layer.
            this.offset = new ItOffsetArea(offset);
        }

        /// <summary>
        /// Member function reading from config file setting initial values for this instance
        /// </summary>
        /// <param name="node">the existing ItCfgNode</param>
        /// <returns></returns>
        public override bool readFromConfig(ItCfgNode node, ReinforcementType reinfType = ReinforcementType.NotDefined)
        {
            // The base settings are read first. If they fail, none of this layer's members change.
            if (!base.readFromConfig(node, reinfType))
            {
                return false;
            }

            girderName          = node[_NodeGirderName].value;
            girderType          = node[_NodeGirderType].value;
            // Enum.Parse and int.Parse throw on text that does not match, so a bad node aborts
            // reading partway. The members assigned before it keep their new values.
            ironDirection       = (IronDirection)Enum.Parse(typeof(IronDirection),    node[_NodeIronDirection].value);
            numberOrDistance    = (NumberOrDistance)Enum.Parse(typeof(NumberOrDistance), node[_NodeNumberOrDistance].value);
            number              = int.Parse(node[_NodeNumber].value);
            // asDoubleCfg reads the format written by toStringCfg in writeToConfig, so the two
            // must stay in step.
            distance            = node[_NodeDistance].value.asDoubleCfg();
            maxDistance         = node[_NodeMaxDistance].value.asDoubleCfg();
            offset.readFromConfig(node);
            
            return true;
        }

        /// <summary>
        /// Member function writing this instance to config file.
        /// </summary>
        /// <returns></returns>
        public override bool writeToConfig(ItCfgNode node)
        {
            if (!base.writeToConfig(node))
            {
                return false;
            }
            // The node names must match those read in readFromConfig, or saved settings will not
            // load back.
            node.appendChild(_NodeGirderName).value           = girderName;
            node.appendChild(_NodeGirderType).value           = girderType;
            node.appendChild(_NodeIronDirection).value        = ironDirection.ToString();
            node.appendChild(_NodeNumberOrDistance).value     = numberOrDistance.ToString();
            node.appendChild(_NodeNumber).value               = number.ToString();
            node.appendChild(_NodeDistance).value             = distance.toStringCfg();
            node.appendChild(_NodeMaxDistance).value          = maxDistance.toStringCfg();
            // The offset writes its children into the same node, and readFromConfig reads them
            // back from that same node.
            offset.writeToConfig(node);

            return true;
        }

        /// <summary>
        /// Creates this reinforcement for the current document.
        /// </summary>
        /// <param name="part">Part the created reinforcement belongs to</param>
        /// <param name="host">the wall the part is embedded into</param>
        /// <param name="dThickness"></param>
        /// <param name="solidsPart">solids which geometrie is used for abstracting the reinforcement geometry</param>
        /// <param name="layers"></param>
        /// <param name="covers">struct of intern, extern and other Covers</param>
        /// <param name="assembly">assembly the created girders are added to</param>
        /// <param name="dIronDiameterAcross"></param>
        /// <returns>elementIds of created girders</returns>
        public override IEnumerable<ElementId> createReinforcement(RevitElement<Autodesk.Revit.DB.Part> part,
                                                                   HostObject                  host,
                                                                   double                      dThickness,
                                                                   List<ItSolid>               solidsPart,
                                                                   List<ItReinfLayer>          layers,
                                                                   ItRebarCover                covers,
                                                                   AssemblyInstance            assembly = null,
                                                                   double                      dIronDiameterAcross = 0.0)
        {
            // Every later step needs the part, its host and at least one solid, so any of them
            // missing stops creation here with an exception rather than returning an empty list.
            if (part.isNull() || ((HostObject)host).isNull() || solidsPart.none())
            {
                throw new ReinforcementFailureException("part or host or solidsPart is null or empty");
            }

            doc = ((Element)host).Document;
            this.getOffsets(covers.dIntCover, covers.dExtCover, covers.dOtherCover,
                            out var _, out var dOffset, out var dOffsetStart,
                            out var dOffsetTop, out var dOffsetBottom, out var dOffsetEnd);
            
            //Geometry...
            var girderWidth = this.getGirderWidth((Part)part);
            // Half the girder width is added at both ends so that the girder's edge, not its
            // centre line, stays within the start and end offsets. For example, a 0.3 ft wide
            // girder moves each end inward by 0.15 ft. A width of 0.0 leaves the offsets
            // unchanged.
            dOffsetStart += girderWidth / 2;
            dOffsetEnd += girderWidth / 2;
            var dPartitionPlaneZPos = this.zPosition(part, dOffset);
            var ecsPartRevit = part.ecs();
            var ecsPartInverse = part.ecsInverse();
            
            //Determine the elevation contours
            var ok = this.reinfContour(host, solidsPart, posReinfLayer, covers.dOtherCover, 
                                       part.productType() == ProductType.Beton 
                                            ? new ReinfOffset(0.0, 0.0, 0.0, 0.0, dPartitionPlaneZPos) 
                                            : new ReinfOffset(dOffsetStart, dOffsetEnd, dOffsetBottom, dOffsetTop, dPartitionPlaneZPos),
                                       out List<ItGePolyline2d> elevationContours, ecsPartRevit,
                                       new SpacingAndDiameter(0, 0), new SpacingAndDiameter(0, 0), this.ironDirection == IronDirection.Horizontal);
            if (ok != ItReinfType.Result.Ok)
            {
                throw new ReinforcementFailureException("Error in reinfContour: " + ok);
            }

            var translatedPartition = this.translation(dOffset);
            // The contours come back in Revit coordinates. They are moved into part coordinates
            // and shifted to the girder plane, and all later positions and lengths are measured in
            // that frame.
            elevationContours.transformBy(translatedPartition * ecsPartInverse);
            
            ItGeBoundBlock3d extents = null;
            // Holes are left out of the extents when there is at least one outer contour. The
            // bound block falls back to all contours only when every contour is a hole.
            var outerContours = elevationContours.Where(contour => !contour.isHole).ToList();
            if (outerContours.any())
            {
                extents = outerContours.AlignedBoundBlock();
            }
            else
            {
                extents = elevationContours.AlignedBoundBlock();
            }

            var face = this.findFaceForGirder(solidsPart) as PlanarFace;
            if (face == null)
            {
                throw new ReinforcementFailureException("Error: InvalidElement");
            }
            var faceOrigin = face.Origin.asPoint().transformBy(ecsPartInverse);

            // The X positions are computed from the extents and contours. Derived classes may
            // change the contours through the ref parameter before they are intersected below.
            var girderPositions = this.determineXPositions(extents, (Part)part, ref elevationContours, dOffsetStart, dOffsetEnd);
            var createdGirders = new List<Tuple<double, double, double>>();
            var name = this.girderName;
            var type = this.girderType;
            // Only for walls can the family name and type be replaced per layer. The girder width
            // above was measured with the layer's own name and type.
            if(host is Wall w)
            {
                w.getAppropriateGirderType(layers, IronDirection.Vertical, ref name, ref type);
            }

            var reinforcementIds = new List<ElementId>();
            foreach (var position in girderPositions)
            {
                var girder = this.girderSegmentAt(position, extents, faceOrigin.y);
                // A girder line can be cut by holes or notches into several segments, and each
                // segment becomes its own family instance.
                elevationContours.getInterSegments(girder, out var segments, true);
                this.ModifySegmentsByInLengthOffset(segments, elevationContours, dOffsetBottom, dOffsetTop);
                foreach (var segment in segments)
                {
                    // A true result means the segment is too short. A warning is posted for the
                    // part and that segment is skipped, while the other segments at the same
                    // position are still placed.
                    if(this.CheckMinimumLength(segment))
                    {
                        ItFailures.PostFailure(ItFailures.GirderLengthTooShortWarning, part.Id);
                        continue;
                    }
                    // The position is recorded in part coordinates before the segment is
                    // transformed back to Revit coordinates in the next line.
                    createdGirders.Add(new Tuple<double, double, double>(position, segment.startPoint.z, segment.endPoint.z));
                    segment.transformBy(ecsPartRevit);
                    var instance = doc.addFamilyToPart((Part)part, name, type, new ItFace(face, solidsPart[0]), segment.startPoint, segment.endPoint, FamilyGroup.MountingParts);
                    
                    if (!instance.isNull())
                    {
                        var elevationParameter = ((Element)instance).get_Parameter(BuiltInParameter.INSTANCE_FREE_HOST_OFFSET_PARAM);
                        if (elevationParameter != null && !elevationParameter.IsReadOnly)
                        {
                            // The instance is lowered from the host face by the layer offset plus
                            // the diameter of the crossing bars. The value is negative, so the
                            // girder sits inside the part.
                            elevationParameter.Set(-(dOffset+dIronDiameterAcross));
                        }
                        var lengthPar = ItParameter.getParameter((Element)instance, ItGlobals.LENGTHOFINSTANCEPARAM, true, true);
                        if (lengthPar != null && !lengthPar.IsReadOnly)
                        {
                            lengthPar.Set(segment.len);
                        }

                        instance.setPrecastElementType(PrecastElementType.Girder);
                        ((Element)instance).setShellType(part);

                        ItReinforcement reinfGirder = new ItReinforcementAreaGirder();
                        reinfGirder.uniqueOwner           = part.UniqueId;
                        reinfGirder.owner                 = part.Id.Value;
                        reinfGirder.reinforcementType     = this.getReinforcementType();
                        reinfGirder.hostMayNotBeNull      = true;
                        reinfGirder.isIdatCreated         = true;
                        reinfGirder.resetWithPart         = true;
                        reinfGirder.LayerPosition         = posReinfLayer;
                        // The stored reinforcement data ties the instance to the part, so it can
                        // be found again through the part's id and unique id.
                        instance.save(reinfGirder, ItBase.guid, false);
                        try
                        {
                            // A failure to add the member to the assembly is swallowed. The
                            // instance is still created and returned.
                            assembly?.AddMemberIds(new List<ElementId>() { instance.Id } );
                        }
                        catch
                        {
                        }  
                        instance.setMountingPartSide();
                        reinforcementIds.Add(instance.Id);
                    }
                }
            }

            // Positions are written even when no girder was placed; an empty list is passed on in
            // that case.
            this.writeGirderPositions(assembly, createdGirders, this.offset);
            return (reinforcementIds);
        }

        /// <summary>
        /// Calculates number and distance of the girders for the given width
        /// </summary>
        /// <param name="dWidth">distance between the outermost girders</param>
        /// <param name="iNumber">number of girders</param>
        /// <param name="dDistance">distance between the girders</param>
        /// <param name="dAdditionalOffset">additional offset at both ends</param>
        /// <returns>true if number and distance were determined</returns>
        protected virtual bool calculateNoAndDistance(double dWidth, out int iNumber,
            out double dDistance, out double dAdditionalOffset)
        {
            // The out values are -1 unless a branch sets them, and callers can use this to tell
            // that no count or distance was derived.
            bool bRetVal = false;
            iNumber = -1;
            dDistance = -1;
            dAdditionalOffset = 0.0;
            switch (this.numberOrDistance)
            {
                // With a fixed count the girders span the whole width. For example, a width of 3.0
                // with 4 girders gives a distance of 1.0. A count of 1 or less sets the distance
                // to the full width.
                case NumberOrDistance.Number:
                    iNumber = this.number;
                    if (number > 1)
                    {
                        dDistance = dWidth / (number - 1);
                    }
                    else
                    {
                        dDistance = dWidth;
                    }
                    bRetVal = true;
                    break;
                case NumberOrDistance.Distance:
                    // Example: a width of 2.5 with a distance of 1.0 gives 2.5 -> 3 girders. The
                    // leftover (2.5 - 2.0) / 2 = 0.25 is added at each end to centre the group. If
                    // the distance is not positive, the number and distance stay -1 but the result
                    // is still true.
                    if (ItBaseExtensions.Gt(this.distance, 0.0, -1.0))
                    {
                        dDistance = this.distance;
                        var numberFraction = dWidth / this.distance;      //decimal partition of number of trusses
                        iNumber = (int)Math.Truncate(numberFraction) + 1; //integer number of trusses
                        dAdditionalOffset = (dWidth - (iNumber - 1) * dDistance) / 2.0;
                    }
                    bRetVal = true;
                    break;
                case NumberOrDistance.MaxDistance:
                    if (ItBaseExtensions.Gt(this.maxDistance, 0.0, -1.0))
                    {
                        // Rounding up and adding one keeps every gap at or below the maximum. For
                        // example, a width of 2.5 with a maximum of 1.0 gives 4 girders at 0.833.
                        // A width of exactly 2.0 gives 3 girders at 1.0.
                        var iNumberFraction = dWidth / this.maxDistance;      //decimal partition of number of trusses
                        iNumber = (int)Math.Ceiling(iNumberFraction) + 1; //integer number of trusses
                        if (iNumber > 1)
                        {
                            dDistance = dWidth / (iNumber - 1);
                        }
                        bRetVal = true;
                    }
                    break;
            }
            return (bRetVal);
        }

        /// <summary>
        /// Checks whether segment fulfills a certain minimum length, else is not created
        /// minimum length is 0.5m
        /// </summary>
        /// <param name="line">segment of a girder</param>
        /// <returns>true if segment is to short, otherwise false</returns>
        protected virtual bool CheckMinimumLength(ItGeLineSeg3d line)
        {
            // Segment lengths are in Revit's internal feet and are converted before comparing with
            // 0.5 m, which is about 1.64 ft.
            if (line.len.FeetToMeter().Lt(0.5, -1.0))
            {
                return true;
            }
            return false;
        }
        
        protected void GetFirstAndLastSegment(IList<ItGeLineSeg3d> segments, out ItGeLineSeg3d firstSeg, out ItGeLineSeg3d lastSeg)
        {
            firstSeg = null;
            lastSeg  = null;
            // Both outputs stay null for a null or empty list.
            if(segments.isNull() || segments.Count < 1)
            {
                return;
            }
            // Both start at the first element. The first segment is then the one with the lowest
            // start y, and the last is the one with the highest end y.
            firstSeg = segments.First();
            lastSeg  = segments.First();
            
            foreach(var seg in segments)
            {
                if(seg.endPoint.y > lastSeg.endPoint.y)
                {
                    lastSeg  = seg;
                }
                if(seg.startPoint.y < firstSeg.startPoint.y)
                {
                    firstSeg = seg;
                }
            }
            return;
        }

        /// <summary>
        /// Returns the width of the girder family symbol
        /// </summary>
        /// <param name="part"></param>
        /// <returns></returns>
        protected double getGirderWidth(Part part)
        {
            // The width falls back to 0.0 when the symbol or its width parameter cannot be found,
            // and then no end offset is added for it.
            double dWidth = 0.0;
            var productType = part.productType();
            var symbol = doc.getSymbol(productType, FamilyGroup.MountingParts, girderName, girderType, LoadBehaviour.OverwriteWithParam);
            if (symbol != null)
            {
                var widthParameter = ((Element)symbol).get_Parameter(ItGlobals.ELEMENTWIDTHPARAM);
                if (widthParameter != null && widthParameter.HasValue)
                {
                    dWidth = widthParameter.AsDouble();
                }
            }
            return dWidth;
        }

        /// <summary>
        /// Modifies the segments by the offsets along the girder length
        /// </summary>
        /// <param name="segments">list of girderelements</param>
        protected abstract void ModifySegmentsByInLengthOffset(IList<ItGeLineSeg3d> segments, List<ItGePolyline2d> contours, double offsetStart, double offsetEnd);

        /// <summary>
        /// Determines cover and offsets of the girder layer.
        /// </summary>
        public abstract void getOffsets(double dIntCover, double dExtCover, double dOtherCover, out double dCover, out double dOffset, out double dOffsetStart,out double dOffsetTop ,
                                         out double dOffsetBottom, out double dOffsetEnd);
        
        /// <summary>
        /// Returns the z coordinate of the selected partition plane.
        /// </summary>
        /// <param name="dOffset"></param>
        /// <returns></returns>
        public abstract double zPosition(RevitElement<Autodesk.Revit.DB.Part> part, double dOffset);

        /// <summary>
        /// Returns the y axis translation to the girder position.
        /// </summary>
        /// <param name="dOffset"></param>
        /// <returns></returns>
        public abstract ItGeMatrix3d translation(double dOffset);
        
        /// <summary>
        /// Returns the normal of the face the girder is placed on.
        /// </summary>
        /// <param name="part"></param>
        /// <returns></returns>
        public abstract ItGeVector3d normal(RevitElement<Autodesk.Revit.DB.Part> part);

        /// <summary>
        /// Helper function to determin the positions of the girders
        /// </summary>
        /// <param name="extents"></param>
        ///<param name="part"></param>
        ///<param name="contours"></param>
        ///<param name="offsetStart"></param>
        ///<param name="offsetEnd"></param>
        /// <returns></returns>
        public abstract List<double> determineXPositions(ItGeBoundBlock3d extents,
                                                                            Part part,
                                                                            ref List<ItGePolyline2d> contours,
                                                                            double offsetStart     = 0,
                                                                            double offsetEnd       = 0);

        /// <summary>
        /// Returns a list of line segments formed by the girder at the given position
        /// </summary>
        /// <param name="dPos"></param>
        /// <param name="extents"></param>
        /// <param name="dYPos"></param>
        /// <returns></returns>
        public abstract ItGeLineSeg3d girderSegmentAt(double dPos, ItGeBoundBlock3d extents, double dYPos);

        /// <summary>
        /// 
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="barInsideDiameter"></param>
        /// <param name="barOutsideDiameter"></param>
        /// <param name="ironDirection"></param>
        /// <returns></returns>
        public override bool getReinfDataForGirderSelection(Document doc, out double barInsideDiameter, out double barOutsideDiameter, out IronDirection ironDirection)
        {
            barInsideDiameter = 0.0;
            barOutsideDiameter = 0.0;
            ironDirection = IronDirection.Horizontal;
            // Girder layers supply no bar data for girder selection, so the result is always false
            // with zero diameters.
            return false;
        }

        /// <summary>
        /// Finds the face where the girder should be placed on
        /// </summary>
        /// <param name="solidsPart"></param>
        /// <returns></returns>
        protected virtual Face findFaceForGirder(List<ItSolid> solidsPart)
        {
            if(solidsPart.none())
            {
                return null;
            }
            // Only the first solid is used, both to find the part for the normal and to search for
            // the face.
            var normal = this.normal((RevitElement<Autodesk.Revit.DB.Part>)(solidsPart[0].Document.GetElement(solidsPart[0].ElementId) as Autodesk.Revit.DB.Part));
            var face = solidsPart[0].findFace(normal, true, false).Face;
            return face;
        }

        /// <summary>
        /// Writes information about the positions of girders to the assembly.
        /// All positions are along the girder z axis which
        /// on B&gp; walls and inner walls is the global x axis while on bolster trusses
        /// it is the local trusses x axis.
        /// </summary>
        /// <param name="assembly">The assembly to read and write to</param>
        /// <param name="createdGirders">A list of tuples where item1 is the position along the non varying axis
        /// item2 is the position along the z axis of the first created segment
        /// item3 is the position along the z axis of the second created segment</param>
        /// <param name="offsetArea"></param>
        protected virtual void writeGirderPositions(AssemblyInstance                 assembly,
                                                    List<Tuple<double, double, double>> createdGirders,
                                                    ItOffsetArea offsetArea)
        {
            if(assembly == null)
            {
                return;
            }
            // Nothing is written if the assembly has no stored assembly data under this guid.
            var assemblyModel = assembly.load<ItAssembly>(ItBase.guid);
            if(assemblyModel != null)
            {
                assemblyModel.writeGirderData(createdGirders, offsetArea);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public virtual ReinforcementType getReinforcementType()
        {
            // Derived layers override this to give the type stored on each created girder.
            return ReinforcementType.NotDefined;
        }

        /// <summary>
        /// Copies the list of members params
        /// </summary>
        /// <param name="reinfLayer"></param>
        /// <returns></returns>
        public override bool copyFrom(ItReinfLayer reinfLayer)
        {
            if (!base.copyFrom(reinfLayer))
            {
                return false;
            }

            // A null layer is reached only after the base copy succeeded. This class's members are
            // then reset to their defaults and false is returned.
            if (reinfLayer == null)
            {
                init();
                return false;
            }
            
            var reinfLayerS = reinfLayer as ItReinfLayerGirder;
            // A layer that is not a girder layer keeps whatever the base copy changed, and false
            // is returned.
            if (reinfLayerS == null)
            {
                return false;
            }

            girderName          = reinfLayerS.girderName;
            girderType          = reinfLayerS.girderType;
            ironDirection       = reinfLayerS.ironDirection;
            numberOrDistance    = reinfLayerS.numberOrDistance;
            number              = reinfLayerS.number;
            distance            = reinfLayerS.distance;
            maxDistance         = reinfLayerS.maxDistance;
            // The offset is copied into this instance's own object, so the two layers do not share
            // it.
            offset.copyFrom(reinfLayerS.offset);

            return true;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            if (obj == null)
            { 
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            if (obj.GetType() != GetType())
            {
                return false;
            }

            // The exact type must match, so a derived girder layer never equals a different
            // derived type even when all members agree.
            return Equals((ItReinfLayer)obj);
            //mind GetHashCode() if changing implementation !!!
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>        
        public override bool Equals(ItReinfLayer other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            if (!base.Equals(other))
            {
                return false;
            }

            var otherS = other as ItReinfLayerGirder;
            if (otherS == null)
            {
                return false;
            }

            // The distances are compared exactly, so values that differ only by rounding make two
            // layers unequal.
            if (girderName     != otherS.girderName     || 
                girderType     != otherS.girderType     ||
                ironDirection  != otherS.ironDirection  || 
                numberOrDistance !=    otherS.numberOrDistance || 
                number          != otherS.number         ||
                distance        != otherS.distance       || 
                maxDistance    != otherS.maxDistance    ||
                !offset.Equals(otherS.offset))
            {
                return false;
            }
            return true;
            //mind GetHashCode() if changing implementation !!!
        }

        /// <summary>
        /// constant hash code, consistent with Equals
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Every layer has the same hash, so equal objects always agree on it. This holds no
            // matter which members Equals compares, at the cost of all layers falling into one
            // hash bucket.
            return 2016;
        }

        /// <summary>
        /// implicit standard serializing constructor
        /// </summary>
        [OnDeserializing]
        private void onDeserializing(StreamingContext context)
        {
            // DataContract deserialization does not run a constructor. Calling init first gives
            // defaults to members missing from the stream and ensures offset is never null.
            init();
        }
    }
    #endregion ItReinfLayerGirder
}

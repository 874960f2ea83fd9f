/*
 * Defines a lintel reinforcement type: its height, its bearing width, and three rebar containers
 * (bottom irons, top irons and rectangular stirrups). It can copy itself from another type, read
 * and write itself as config nodes, and create Revit rebars above a wall opening.
 * createReinforcement first validates through the base class and switches the host to the
 * wall-hole strategy, then hands that host to all three containers. It then builds a cover-reduced
 * wall box, the opening box in wall coordinates, and the wall's outer outline, and from these
 * derives the lintel box that every container receives. Stirrups are created first because their
 * thickness feeds the bottom and top irons. init holds the default state and runs from every
 * constructor and before deserialization.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.ComponentModel;

using Jalranix.ZALRERIO.Config;
using Jalranix.ZALRERIO.Exceptions;
using Jalranix.ZALRERIO.Geometry;

namespace Jalranix.ZALRERIO.Reinforcement
{
    /// <summary>
    /// Lintel reinforcement definition.
    /// </summary>
    [DataContract]
    public class ItReinfTypeLintel : ItReinfType
	{
		/// <summary>
		/// These child-node names are shared by readFromConfig and writeToConfig, so renaming one
		/// makes nodes written under the old name unreadable.
		/// </summary>
		private const string _NodeLintelHeight    = "LintelHeight";
		private const string _NodeHeightToTopEdge = "HeightToTopEdge";
		private const string _NodeSupportWidth    = "SupportWidth";
		private const string _NodeRebarAreaBottom = "RebarAreaBottom";
		private const string _NodeRebarAreaTop    = "RebarAreaTop";
		private const string _NodeRectangularStirrup = "RectangularStirrup";

		#region Data members

		/// <summary>
		/// Height of lintel.
		/// </summary>
		[DataMember]
		public double lintelHeight { get; set; } 

		/// <summary>
		/// Height of lintel to topmost edge of opening.
		/// </summary>
		[DataMember]
		public bool heightToTopEdge { get; set; }

		/// <summary>
		/// Width of lintel separate support.
		/// </summary>
		[DataMember]
		public double bearingWidth { get; set; }

		/// <summary>
		/// Container for bottom bars of lintel.
		/// </summary>
		[DataMember]
		public ItRebarAreaLintel rebarAreaBottom { get; set; }
        
		/// <summary>
		/// Container for top bars of lintel.
		/// </summary>
		[DataMember]
		public ItRebarAreaLintel rebarAreaTop { get; set; }

		/// <summary>
		/// Container for rectangular stirrup rebars.
		/// </summary>
		[DataMember]
		public ItRectStirrupLintel rebarRectStirrups { get; set; }

		#endregion // Data members

		#region Constructors

        /// <summary>
        /// Creation of a new instance is possible with using class constructor during deserialization.
        /// In this case method "ItReinfTypeLintel(Jalranix::ZALRERIO::Config::ItCfgNode, Autodesk::Revit::DB::Document)" is not invoked.
        /// It will be invoked by request from client-side. 
        /// To provide invoking method onDeserializing(...) is marked.
        /// </summary>
        public ItReinfTypeLintel()
        {
            // init gives the three containers non-null instances, which copyFrom, writeToConfig
            // and createReinforcement dereference without null checks.
            init();
        }

        /// <summary>
        /// Constructor that initializes class data from config node.
        /// </summary>
        public ItReinfTypeLintel(ItCfgNode node, Autodesk.Revit.DB.Document doc) : base(node, doc)
        {
            // init runs after the base constructor, so any lintel field set during base
            // construction is reset to defaults here; lintel values from the node are loaded only
            // through readFromConfig.
            init();
        }

        public ItReinfTypeLintel(string sReinfTypeName, Autodesk.Revit.DB.Document doc,
                                 double dLintelHeight, bool bHeightToTopEdge, double dBearingWidth,
                                 ItRebarAreaLintel rebarBottom, ItRebarAreaLintel rebarTop,
                                 ItRectStirrupLintel rectStirrups)
            : base(sReinfTypeName, doc)
        {
			// init must run first so the containers exist before copyFrom is called on them below.
			init();

            lintelHeight        = dLintelHeight;
            heightToTopEdge     = bHeightToTopEdge;
			bearingWidth        = dBearingWidth;
            // The passed containers' data goes into instances owned by this object; the copyFrom
            // results are not checked here, unlike in copyFrom(ItReinfType).
            rebarAreaBottom.copyFrom(rebarBottom);            
            rebarAreaTop.copyFrom(rebarTop);            
            rebarRectStirrups.copyFrom(rectStirrups);
        }

        #endregion //Constructors

        /// <summary>
        /// Defaults are zero height, a fixed-height lintel (no top-edge mode), zero bearing width
        /// and fresh empty containers.
        /// </summary>
        private void init()
        {
            lintelHeight = 0.0;
            heightToTopEdge = false;
            bearingWidth = 0.0;
            rebarAreaBottom = new ItRebarAreaLintel();
            rebarAreaTop = new ItRebarAreaLintel();
            rebarRectStirrups = new ItRectStirrupLintel();
		}

		#region Public methods

		/// <summary>
		/// Copies base data first, then lintel data; any false result can leave the object partly
		/// copied, because earlier steps are not rolled back.
		/// </summary>
		public override bool copyFrom(ItReinfType reinfType)
        {
            if (base.copyFrom(reinfType) == false)
                return false;

            // Reached only if the base class accepted a null source; lintel fields are then reset
            // rather than left stale.
            if (reinfType == null)
            {
                init();
                return false;
            }

            ItReinfTypeLintel thereLintel = reinfType as ItReinfTypeLintel;
            // For a source that is not a lintel, the base data is already copied but the lintel
            // fields keep their current values.
            if (thereLintel == null)
                return false;

            lintelHeight = thereLintel.lintelHeight;
			heightToTopEdge = thereLintel.heightToTopEdge;
			bearingWidth = thereLintel.bearingWidth;
            
            // Containers copy in order: bottom, then top, then stirrups. A failure stops the copy
            // with the earlier containers already overwritten.
            if (rebarAreaBottom.copyFrom(thereLintel.rebarAreaBottom) == false)
                return false;

            if (rebarAreaTop.copyFrom(thereLintel.rebarAreaTop) == false)
                return false;

            if (rebarRectStirrups.copyFrom(thereLintel.rebarRectStirrups) == false)
                return false;

            return true;
        } // End copyFrom

        /// <summary>
        /// Reads stored in config object data.
        /// </summary>
        /// <exception cref="CorruptedConfig"></exception>
        /// <exception cref="CommandException"></exception>
        public override bool readFromConfig(ItCfgNode node, ReinforcementType reinfType = ReinforcementType.NotDefined)
        {
            if (!base.readFromConfig(node, reinfType))
            {
                return false;
            }

            // Checked after the base call, so a null node only reaches here if the base class
            // returned true for it.
            if (node == null)
            {
                return false;
            }

            // Numbers are parsed with asDoubleCfg, the counterpart of toStringCfg in
            // writeToConfig, so the stored text format stays consistent.
            lintelHeight = node[_NodeLintelHeight].value.asDoubleCfg();
            heightToTopEdge = node[_NodeHeightToTopEdge].valueAsBool;
            bearingWidth = node[_NodeSupportWidth].value.asDoubleCfg();

            // Bottom container
            ItCfgNode nodeRebArea = node[_NodeRebarAreaBottom];
            // A new container replaces the old one so no earlier data survives a reload. The
            // containers' own readFromConfig results are ignored, so this method still returns
            // true if one of them fails.
            rebarAreaBottom = new ItRebarAreaLintel();
            rebarAreaBottom.readFromConfig(nodeRebArea);

            // Top container
            nodeRebArea = node[_NodeRebarAreaTop];
            rebarAreaTop = new ItRebarAreaLintel();
            rebarAreaTop.readFromConfig(nodeRebArea);

            // Stirrups
            ItCfgNode nodeStirr = node[_NodeRectangularStirrup];
            rebarRectStirrups = new ItRectStirrupLintel();
            rebarRectStirrups.readFromConfig(nodeStirr);

            return true;
        }//End readFromConfig

        /// <summary>
        /// Save object data to xml.
        /// </summary>
        /// <exception cref="CorruptedConfig"></exception>
        public override ItCfgNode writeToConfig(ItCfgNode nodeReinfTypes)
        {
            // Checks input data
            if (nodeReinfTypes == null)
                return null;

            // Save base class data
            ItCfgNode nodeReinfType = base.writeToConfig(nodeReinfTypes);
            // A null from the base means nothing was written, and the lintel children are not
            // appended.
            if (nodeReinfType == null)
                return null;

            // Children are appended in the same set read by readFromConfig; order does not matter
            // there because nodes are looked up by name.
            nodeReinfType.appendChild(_NodeLintelHeight).value = lintelHeight.toStringCfg();
            nodeReinfType.appendChild(_NodeHeightToTopEdge).valueAsBool = heightToTopEdge;
            nodeReinfType.appendChild(_NodeSupportWidth).value = bearingWidth.toStringCfg();

            // Bottom container
            ItCfgNode nodeRebArea = nodeReinfType.appendChild(_NodeRebarAreaBottom);
            // Container write results are ignored, so a partly written node can still be returned.
            rebarAreaBottom.writeToConfig(nodeRebArea);

            // Top container
			nodeRebArea = nodeReinfType.appendChild(_NodeRebarAreaTop);
            rebarAreaTop.writeToConfig(nodeRebArea);

            // Stirrups
            ItCfgNode nodeStirr = nodeReinfType.appendChild(_NodeRectangularStirrup);
            rebarRectStirrups.writeToConfig(nodeStirr);

            return nodeReinfType;
        }

        /// <exception cref="x.ItReinforcementException"></exception>
        /// <exception cref="CorruptedRevitFile"></exception>
        /// <exception cref="ItNotEnoughSpaceForRebar"></exception>
        /// <exception cref="x.ItNoRebarSymbolInRebarType"></exception>
        /// <exception cref="ItCommonException"></exception>
        public override IEnumerable<Autodesk.Revit.DB.ElementId> createReinforcement(Autodesk.Revit.DB.Element elem, Autodesk.Revit.DB.Element parent,
                                                                                     Autodesk.Revit.DB.AssemblyInstance assembly = null,
                                                                                     Autodesk.Revit.DB.Element elem2 = null,
                                                                                     List<ItReinfLayer> forLayers = null)
        {
            try
            {
                // The base call's returned ids are discarded; it is used only for its checks and
                // host setup. An InvalidOperationException from it means the element is skipped.
                base.createReinforcement(elem, parent, assembly, elem2);
            }
            catch (InvalidOperationException)
            {
                // Report about skipping of reinforcement for element with global exclude has been placed logged in base class.
                return Enumerable.Empty<Autodesk.Revit.DB.ElementId>();
            }

            // The host must switch to the wall-hole strategy before reinfHost is read below; the
            // containers then share this same host object.
            ChangeHost(elem, parent, new Jalranix.ZALRERIO.Reinforcement.HostStrategy.WallHoleReinfHostStrategy());

            rebarRectStirrups.reinfHost = reinfHost;
            rebarAreaBottom.reinfHost = reinfHost;
            rebarAreaTop.reinfHost    = reinfHost;

            Autodesk.Revit.DB.Element elemMain = reinfHost.StructuralElement;
            Autodesk.Revit.DB.Wall wall = reinfHost.StructuralElementOwner as Autodesk.Revit.DB.Wall;

            // An assembly passed by the caller takes precedence over the one looked up for the
            // element.
            assembly = assembly ?? GetAssembly(elem);

            //Retrieval of covers
            ItRebarCover rebarCover = new ItRebarCover();
            wall.getRebarCovers(rebarCover);
            var side = wall.exteriorSide();

			double innerCover = rebarCover.dIntCover;
			double outerCover = rebarCover.dExtCover;
			// The covers are swapped when the exterior side is OutSide, so min-y gets the exterior
			// cover. For example, with an internal cover of 0.1 and an external cover of 0.2,
			// OutSide gives innerCover 0.2 and outerCover 0.1.
			if (side == Position.OutSide)
			{
				innerCover = rebarCover.dExtCover;
				outerCover = rebarCover.dIntCover;
			}

			//Extend wall extends by cover value.
			//Here we retrieve wall's local extents and reduce it by cover values for further calculations.
			ItGeBoundBlock3d wallLocalBounds = wall.getLocalExtents(true);

            // The wall's local box is shrunk by the covers: x and z by the other cover, y by the
            // side covers. Example: x from 0 to 10 with an other cover of 0.1 becomes 0.1 to 9.9.
            ItGeBoundBlock3d outlineSectionInternal = new ItGeBoundBlock3d(wallLocalBounds.minPoint.x + rebarCover.dOtherCover,
                                                                           wallLocalBounds.maxPoint.x - rebarCover.dOtherCover,
                                                                           wallLocalBounds.minPoint.y + innerCover,
                                                                           wallLocalBounds.maxPoint.y - outerCover,
                                                                           wallLocalBounds.minPoint.z + rebarCover.dOtherCover,
                                                                           wallLocalBounds.maxPoint.z - rebarCover.dOtherCover);

            ItGeMatrix3d matWcsToEcs = wall.ecsInverse();
            ItGeMatrix3d matHostLocalToParentLocal = null;
            ItGeBoundBlock3d bbHostLocal = null;
            // Only Opening and FamilyInstance hosts are handled; any other element returns an
            // empty result before geometry is built.
            if (elem is Autodesk.Revit.DB.Opening)
            {
                //Opening case
                Autodesk.Revit.DB.Opening opening = elem as Autodesk.Revit.DB.Opening;
                bbHostLocal = opening.getLocalExtents();
                matHostLocalToParentLocal = opening.matEcsToWcs();//Autodesk.Revit.DB.Transform object is used for building ItGeMatrix3d object
            }
            else if (elem as Autodesk.Revit.DB.FamilyInstance != null)
            {
                //FamilyInstance case
                Autodesk.Revit.DB.FamilyInstance famInst = elem as Autodesk.Revit.DB.FamilyInstance;

                bbHostLocal = famInst.getLocalExtents();
                matHostLocalToParentLocal = famInst.ecs();
            }
            else
            {
                return Enumerable.Empty<Autodesk.Revit.DB.ElementId>();
            }

            //Set opening box in coordinates of wall. As a side effect this procedure sets isNull = false for bounding box 
            //(because transformBy does not sets isNull to false)
            bbHostLocal.setToBox(false);
            // The product maps host-local coordinates to world coordinates and then into the
            // wall's ECS, so bbHostLocal ends up in the same frame as outlineSectionInternal.
            bbHostLocal.transformBy(matWcsToEcs * matHostLocalToParentLocal);

            List<ItGePolyline2d> wallLines = new List<ItGePolyline2d>();
            List<ItSolid> wallSolids = ItSolid.getSolids(wall, wall.ecs());
            // Only a planar exterior side face is used. Otherwise wallLines stays empty and
            // wallInnerPoly remains null.
            var refs = Autodesk.Revit.DB.HostObjectUtils.GetSideFaces(wall, Autodesk.Revit.DB.ShellLayerType.Exterior);
            var curveRef = refs.FirstOrDefault();
            Autodesk.Revit.DB.Face planeFace = wall.GetGeometryObjectFromReference(curveRef) as Autodesk.Revit.DB.Face;
            
            if (planeFace is Autodesk.Revit.DB.PlanarFace planar)
            {
                // Finds wall solid faces matching the exterior face's normal and origin, then
                // collects their planar outlines.
                var wallFaces = wallSolids.findFaces(planar.normal().asVector(), planar.Origin.asPoint());

                foreach (ItFace face in wallFaces)
                {
                    if (face != null && face.IsPlanar)
                    {
                        List<ItGePolyline2d> lines = face.asPolyList(doc);
                        wallLines.AddRange(lines);
                    }
                }
            }

            // The index stays -1 unless exactly one polyline is not a hole. None, or a second
            // outer polyline, leaves wallInnerPoly null.
            int indexOfOuterBoundPoly = -1;
            if (wallLines != null)
            {
                wallLines.markHoles();
                for (int i = 0; i < wallLines.Count; ++i)
                {
                    if (wallLines[i].isHole == false)
                    {
                        if (indexOfOuterBoundPoly == -1)
                        {
                            indexOfOuterBoundPoly = i;
                        }
                        else if(indexOfOuterBoundPoly >= 0)
                        {
                            //Smth wrong - polygons sequence is wrong
                            indexOfOuterBoundPoly = -1;
                            break;
                        }
                    }
                }
            }

            //Polyline is filling close to cover (cover from opening edges should be equal to parameters "Other Cover" value)
            ItGePolyline2d wallInnerPoly = null;
            if (indexOfOuterBoundPoly >= 0)
            {
                wallInnerPoly = new ItGePolyline2d(wallLines[indexOfOuterBoundPoly]);

                ItGeRectangle wallPolyExts = wallInnerPoly.extents;
                // Shifts the outline so its extents start at the origin. Extents starting at (3,
                // 2), for example, move by (-3, -2) before the cover offset is applied.
                wallInnerPoly.translateBy(new ItGeVector2d(-wallPolyExts.startX, -wallPolyExts.startY));
                wallInnerPoly.move(-rebarCover.dOtherCover);
            }

			// The left corner sits one bearing width past the opening's left edge, on the inner
			// covered face, and one other cover above the opening top. Its x is clamped to the
			// covered box. For example, an opening min x of 2.0 with bearing 0.5 gives 1.5, which
			// is raised to 1.7 if the box starts at 1.7.
			var leftPosition = new ItGePoint3d(bbHostLocal.minPoint.x - bearingWidth,
											   outlineSectionInternal.minPoint.y,
											   bbHostLocal.maxPoint.z + rebarCover.dOtherCover);
			if (leftPosition.x.Lt(outlineSectionInternal.minPoint.x))
			{
				leftPosition.x = outlineSectionInternal.minPoint.x;
			}

			double dLintelHeight = lintelHeight;
			// In top-edge mode the height runs from the opening top to the covered wall top,
			// replacing the configured value. Example: a covered top of 3.0 and an opening top of
			// 2.2 give 0.8.
			if (heightToTopEdge == true)
			{
				//New lintelHeight will be calculated according to opening height.
				//Note: First temporary lintel height is converted from world coordinates according to element orientation.
				dLintelHeight = outlineSectionInternal.maxPoint.z - bbHostLocal.maxPoint.z;
			}

			// The right corner mirrors the left one on x and uses the outer covered face for y.
			// Its z is the opening top plus the lintel height, without the other-cover offset used
			// on the left.
			var rightPosition = new ItGePoint3d(bbHostLocal.maxPoint.x + bearingWidth,
												outlineSectionInternal.maxPoint.y,
												bbHostLocal.maxPoint.z + dLintelHeight);
			if (rightPosition.x.Gt(outlineSectionInternal.maxPoint.x))
			{
				rightPosition.x = outlineSectionInternal.maxPoint.x;
			}

			// This clamp keeps the configured height from pushing the lintel above the covered
			// wall top.
			if (rightPosition.z.Gt(outlineSectionInternal.maxPoint.z))
			{
				rightPosition.z = outlineSectionInternal.maxPoint.z;
			}

			//Extended lintel box. Lintel should be longer than its host
			ItGeBoundBlock3d lintelBB = new ItGeBoundBlock3d(leftPosition, rightPosition);

            //Creating list of Revit rebars to return as result.
            IEnumerable<Autodesk.Revit.DB.ElementId> stirrUniqIds = rebarRectStirrups.createStirrups(lintelBB, bbHostLocal, outlineSectionInternal,
                                                                                                     wallInnerPoly, rebarCover.dOtherCover,
                                                                                                     out double dStirrupThickness, assembly);

            // Bottom irons run after the stirrups because they need dStirrupThickness from that
            // call. The flag is true here and false for the top container.
            IEnumerable<Autodesk.Revit.DB.ElementId> bottRebarIds = rebarAreaBottom.createIrons(lintelBB, bbHostLocal, outlineSectionInternal,
                                                                                                wallInnerPoly, rebarCover.dOtherCover,
                                                                                                true, dStirrupThickness, assembly);

            IEnumerable<Autodesk.Revit.DB.ElementId> topRebarIds = rebarAreaTop.createIrons(lintelBB, bbHostLocal, outlineSectionInternal,
                                                                                        wallInnerPoly, rebarCover.dOtherCover,
                                                                                        false, dStirrupThickness, assembly);

            // The returned ids are ordered stirrups, then bottom irons, then top irons.
            List<Autodesk.Revit.DB.ElementId> revitRebarIds = new List<Autodesk.Revit.DB.ElementId>();
            revitRebarIds.AddRange(stirrUniqIds);
            revitRebarIds.AddRange(bottRebarIds);
            revitRebarIds.AddRange(topRebarIds);
            
            return revitRebarIds;
        }

        #endregion //Public methods

        #region Private methods

        [OnDeserializing]
        private void onDeserializing(StreamingContext context)
        {
            // DataContract deserialization does not run constructors, so init here gives the
            // containers instances before the data members are assigned.
            init();
        }

        #endregion //Private methods
	} // End class
} // End namespace

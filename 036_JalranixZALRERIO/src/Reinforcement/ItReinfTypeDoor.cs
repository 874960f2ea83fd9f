using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Runtime.Serialization;

using Jalranix.ZALRERIO.Config;
using Jalranix.ZALRERIO.Geometry;
using Jalranix.ZALRERIO.Exceptions;

namespace Jalranix.ZALRERIO.Reinforcement
{
    /// <summary>
    /// Door reinforcement definition.
    /// </summary>
    [DataContract]
    public class ItReinfTypeDoor : ItReinfTypeWallOpening
    {
        /// <summary>
        /// Name of XML config node for transport irons definition.
        /// </summary>
        private const string _NodeTransportIrons = "TransportIrons";

		#region Data members

		/// <summary>
		/// Container for door transport irons.
		/// </summary>
		[DataMember]
        public ItOpeningEdgeIron transportIrons { get; set; }

		#endregion // Data members
		#region Constructors

        /// <summary>
        /// Creation of a new instance is possible with using class constructor during deserialization.
        /// In this case method "ItReinfTypeDoor(Jalranix::ZALRERIO::Config::ItCfgNode, Autodesk::Revit::DB::Document)" is not invoked.
        /// It will be invoked by request from client-side.
        /// To provide invoking method onDeserializing(...) is marked.
        /// </summary>
        public ItReinfTypeDoor()
        {
            // Runs the same setup as deserialization, so transportIrons is never null after
            // construction.
            init();
        }

        /// <summary>
        /// Constructor that initializes class data from config node.
        /// </summary>
        public ItReinfTypeDoor(ItCfgNode node, Autodesk.Revit.DB.Document doc) : base(node, doc)
        {
            // The base constructor reads the config, and init() then resets transportIrons to an
            // empty transport iron, so it has to be read again with readFromConfig.
            init();
        }

        public ItReinfTypeDoor(string sReinfTypeName, Autodesk.Revit.DB.Document doc,
                               ItOpeningEdgeIron parallelIrons, ItOpeningEdgeIron diagonalIrons, ItOpeningEdgeIron transportIrons)
                               : base(sReinfTypeName, doc, parallelIrons, diagonalIrons)
        {
            // init() runs first so transportIrons holds an empty transport iron when the argument
            // is null.
            init();

            // Stores the caller's instance itself rather than a copy, so later changes to it show
            // up in this rule.
            if (transportIrons != null)
                this.transportIrons = transportIrons;
        }

        #endregion //Constructors

        #region Public methods

        /// <summary>
        /// Reads stored in config object data.
        /// </summary>
        /// <exception cref="CorruptedConfig"></exception>
        /// <exception cref="CommandException"></exception>
        public override bool readFromConfig(ItCfgNode node, ReinforcementType reinfType = ReinforcementType.NotDefined)
        {
            // Stops on a base failure and leaves transportIrons as it was.
            if (!base.readFromConfig(node, reinfType))
            {
                return false;
            }

            // Get transport irons info
            ItCfgNode nodeIrons = node[_NodeTransportIrons];
            // A fresh instance replaces the old one, so a failed read never mixes old and new
            // values. On a false result transportIrons keeps whatever was partly read.
            transportIrons = new ItOpeningEdgeIron(doc);
            if (!transportIrons.readFromConfig(nodeIrons))
                return false;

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
            if (nodeReinfType == null)
                return null;

            // Transport irons
            ItCfgNode nodeEdgeIrons = nodeReinfType.appendChild(_NodeTransportIrons);
            // A failed child write returns null, but the node already appended under
            // nodeReinfTypes stays in the tree.
            if (!transportIrons.writeToConfig(nodeEdgeIrons))
                return null;

            return nodeReinfType;
        }

        public override bool copyFrom(ItReinfType reinfType)
        {
            // The base call runs before the null check, so its own handling of a null source
            // decides the result first.
            if (base.copyFrom(reinfType) == false)
                return false;

            if (reinfType == null)
            {
                // A null source resets the transport irons to empty defaults and still reports
                // failure.
                init();
                return false;
            }

            ItReinfTypeDoor thereDoor = reinfType as ItReinfTypeDoor;
            // Base data has already been copied when the source is not a door, so a false result
            // here can leave a half-copied rule.
            if (thereDoor == null)
                return false;

            // A new instance keeps this rule from sharing its transport irons with the source. The
            // copyFrom result is ignored.
            transportIrons = new ItOpeningEdgeIron();
            transportIrons.copyFrom(thereDoor.transportIrons);

            return true;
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
                // An InvalidOperationException from the base means the element is excluded. The
                // base also sets reinfHost, which is used below.
                base.createReinforcement(elem, parent, assembly, elem2);
            }
            catch (InvalidOperationException)
            {
                // Report about skipping of reinforcement for element with global exclude has been placed logged in base class.
                return Enumerable.Empty<Autodesk.Revit.DB.ElementId>();
            }

            // Only family instance hosts get door reinforcement; anything else yields an empty
            // result rather than an error.
            Autodesk.Revit.DB.FamilyInstance famInst = reinfHost.StructuralElement as Autodesk.Revit.DB.FamilyInstance;
            if (famInst == null)
            {
                return Enumerable.Empty<Autodesk.Revit.DB.ElementId>();
            }

            // A passed-in assembly takes priority; otherwise it is looked up from the family
            // instance.
            assembly = assembly ?? GetAssembly(famInst);
            Autodesk.Revit.DB.Wall wall = reinfHost.StructuralElementOwner as Autodesk.Revit.DB.Wall;

            ItRebarCover rebarCover = new ItRebarCover();
            // wall is used without a null check, so the host owner must be a wall.
            wall.getRebarCovers(rebarCover);
            var side = wall.exteriorSide();

            // Covers are taken relative to the wall's local y axis. When the exterior side is
            // OutSide, interior and exterior covers swap so y-min always gets the matching cover.
            double innerCover = rebarCover.dIntCover;
            double outerCover = rebarCover.dExtCover;
            if (side == Position.OutSide)
            {
                innerCover = rebarCover.dExtCover;
                outerCover = rebarCover.dIntCover;
            }

            //Extend wall extends by cover value.
            //Here we retrieve wall's local extents and move minX and maxX only. Because parallelIrons may used for intersected doors and
            //for setting irons between doors (we assume it).
            //We don't want to change size of iron for intersected doors and increase iron length and additionally we don't want irons for the
            //second door to have intersection with rebars of the first door.
            ItGeBoundBlock3d wallLocalBounds = wall.getLocalExtents(true);
            // Example: extents x 0..6 with Other Cover 0.05 give x 0.05..5.95.
            ItGeBoundBlock3d outlineSectionInternal = new ItGeBoundBlock3d(wallLocalBounds.minPoint.x + rebarCover.dOtherCover,
                                                                           wallLocalBounds.maxPoint.x - rebarCover.dOtherCover,
                                                                           wallLocalBounds.minPoint.y + innerCover,
                                                                           wallLocalBounds.maxPoint.y - outerCover,
                                                                           wallLocalBounds.minPoint.z + rebarCover.dOtherCover,
                                                                           wallLocalBounds.maxPoint.z - rebarCover.dOtherCover);

            ItGeMatrix3d wallEcsInverse = wall.ecsInverse();
            ItGeMatrix3d famInstEcs = famInst.ecs();
            ItGeBoundBlock3d knockBounds = famInst.getLocalExtents();
            // setToBox(false) must come before transformBy so the box is marked non-null in wall
            // coordinates.
            knockBounds.setToBox(false);
            // The right operand applies first: door local to world, then world to wall local.
            knockBounds.transformBy(wallEcsInverse * famInstEcs);

            List<ItGePolyline2d> wallLines = new List<ItGePolyline2d>();
            List<ItSolid> wallSolids = ItSolid.getSolids(wall, wall.ecs());
            // Only the first exterior side face is used. If it is not planar, wallLines stays
            // empty and no outline polygon is built.
            var refs = Autodesk.Revit.DB.HostObjectUtils.GetSideFaces(wall, Autodesk.Revit.DB.ShellLayerType.Exterior);
            var curveRef = refs.FirstOrDefault();
            Autodesk.Revit.DB.Face planeFace = wall.GetGeometryObjectFromReference(curveRef) as Autodesk.Revit.DB.Face;
            
            if (planeFace is Autodesk.Revit.DB.PlanarFace planar)
            {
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

            // Exactly one non-hole polygon must exist. A second outer polygon resets the index to
            // -1, and then wallInnerPoly stays null.
            int indexOfOuterBoundPoly = -1;
            if (wallLines != null)
            {
                // markHoles sets isHole, which the loop below relies on.
                wallLines.markHoles();
                for (int i = 0; i < wallLines.Count; ++i)
                {
                    if (wallLines[i].isHole == false)
                    {
                        if (indexOfOuterBoundPoly == -1)
                        {
                            indexOfOuterBoundPoly = i;
                        }
                        else if (indexOfOuterBoundPoly >= 0)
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
                // Works on a copy so the face polylines stay unchanged.
                wallInnerPoly = new ItGePolyline2d(wallLines[indexOfOuterBoundPoly]);
                wallInnerPoly.transformBy(wallEcsInverse);
                // A negative offset moves the outline by Other Cover, keeping bars that distance
                // from the wall edge and any openings in the outline.
                wallInnerPoly.move(-rebarCover.dOtherCover);
            }

            List<Autodesk.Revit.DB.ElementId> creatingReinfIds = new List<Autodesk.Revit.DB.ElementId>();
            IEnumerable<Autodesk.Revit.DB.ElementId> createdIronsIds;
            // Parallel, diagonal and transport bars are placed in this order, and their ids are
            // returned in the same order.
            createdIronsIds = parallelEdgeIrons.CreateParallelRebars(reinfHost, famInst, knockBounds, outlineSectionInternal, wallInnerPoly,
                                                                     rebarCover.dOtherCover, ReinforcementType.DoorReinf, assembly);
            creatingReinfIds.AddRange(createdIronsIds);

            createdIronsIds = diagonalEdgeIrons.CreateDiagonalRebars(reinfHost, famInst, knockBounds, outlineSectionInternal, wallInnerPoly,
                                                                     rebarCover.dOtherCover, ReinforcementType.DoorReinf, assembly);
            creatingReinfIds.AddRange(createdIronsIds);

            // wallInnerPoly may be null here when no single outer polygon was found.
            createdIronsIds = transportIrons.createTransportRebars(reinfHost, famInst, knockBounds, outlineSectionInternal, wallInnerPoly,
                                                                  rebarCover.dOtherCover, assembly);
            creatingReinfIds.AddRange(createdIronsIds);

            return creatingReinfIds;
        }

        public override void setDocument(Autodesk.Revit.DB.Document document)
        {
            base.setDocument(document);
            // The edge iron containers keep their own document reference, so each one has to be
            // updated along with the base.
            transportIrons.doc = document;
            parallelEdgeIrons.doc = document;
            diagonalEdgeIrons.doc = document;
        }

        #endregion //Public methods

        #region Private methods

        [OnDeserializing]
        private void onDeserializing(StreamingContext context)
        {
            // The serializer skips constructors, so this keeps transportIrons non-null before data
            // members are filled in.
            init();
        }

        private void init()
        {
            // Holds an empty transport iron with zero counts and sizes until config or a copy
            // fills it.
            transportIrons = new ItOpeningEdgeIron(doc, string.Empty, 0, 0, 0.0, 0.0, ItOpeningEdgeIron.TypeEdgeIron.TransportIron);
        }

        #endregion //Private methods
    }
}

/*
 * Defines the abstract base of configured reinforcement types and the static helpers they use to
 * create and delete Revit rebar. Each created rebar is tagged with an ItReinforcement record
 * holding its owner's UniqueId, owner id and ReinforcementType. The delete helpers find elements
 * by class or bounding box and then delete only those whose record matches the owner and one of
 * the two requested types. Instances keep a name and a configuration node, which readFromConfig,
 * writeToConfig and findNode match by name. ChangeHost must run before GetAssembly can fall back
 * to the rebar host.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Runtime.Serialization;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Jalranix.ZALRERIO.Config;
using Jalranix.ZALRERIO.Geometry;

/*
 * Base class to user reinforcement types.
 */

namespace Jalranix.ZALRERIO.Reinforcement
{
    [DataContract]
    public abstract class ItReinfType : IExtensibleDataObject
    {
        /// <summary>
        /// Resolved once, when the type is first initialised, so later changes to the localisation
        /// settings do not update it.
        /// </summary>
        public static readonly string _lclStrUserDefinedReinf = RalraNia.Localisation.Localise("userDefinedReinfType");

        /// <summary>
        /// The values are bit flags and can be combined. For example, Ok | InvalidBarType is 1 + 4
        /// = 5, and 5 is not equal to Result.Ok, so callers that compare with != Result.Ok treat
        /// any combined value as a failure.
        /// </summary>
        [Flags]
        public enum Result
        {
            Nothing = 0,
            Ok = 1 << 0,
            InvalidElement = 1 << 1,
            InvalidBarType = 1 << 2,
            InvalidRebarShape = 1 << 3,
            InvalidFabricType = 1 << 4,
            InvalidTrussType = 1 << 5,
            NotImplemented = 1 << 6,
            Error = 1 << 7,
            NothingToDo = 1 << 8
        }

        #region public methodes

        //creates a rebar from a rebar shape
        public virtual IEnumerable<ElementId> createReinforcement(Element elem, Element parent, AssemblyInstance assembly = null, Element elem2 = null, List<ItReinfLayer> forLayers = null)
        {
            // ChangeHost returns only InvalidElement or Ok, and it sets reinfHost as a side
            // effect. Derived overrides can call this base to bind the host before they build
            // anything.
            Result result = ChangeHost(elem, parent);
            if (result != Result.Ok)
                throw new InvalidOperationException("Invalid Element encountered");

            // The base creates nothing, so callers must handle a null sequence.
            return null;
        }

        //Deletes all rebars form an owner
        public static void deleteRebars(Document doc, Element owner, ReinforcementType reinfType1, ReinforcementType reinfType2 = ReinforcementType.NotDefined, bool bDeleteGirder = false)
        {
            // A null owner gives no UniqueId to match against, so nothing is deleted.
            if (owner == null)
                return;

            // The two flags are chosen from the pair of types. For example, (AreaReinfWall,
            // NotDefined) deletes area reinforcement only. (Stirrup-like type, NotDefined) deletes
            // rebar only. (AreaReinfWall, any other defined type) deletes both.
            bool bDeleteAreaReins = (reinfType1 == ReinforcementType.AreaReinfWall || reinfType2 == ReinforcementType.AreaReinfWall);
            bool bDeleteRebar = (reinfType1 != ReinforcementType.AreaReinfWall && reinfType1 != ReinforcementType.NotDefined) ||
                                (reinfType2 != ReinforcementType.AreaReinfWall && reinfType2 != ReinforcementType.NotDefined);

            List<ElementFilter> elementFilters = new List<ElementFilter>();

            ElementFilter filter = null;
            if (bDeleteRebar == true)
            {
                var rebarFilter = new ElementClassFilter(typeof(Rebar));
                elementFilters.Add(rebarFilter);
            }
            // Area reinforcement, fabric areas and fabric sheets are treated as one group, so all
            // three classes are collected together.
            if (bDeleteAreaReins == true)
            {
                var areaReinforcementFilter = new ElementClassFilter(typeof(AreaReinforcement));
                elementFilters.Add(areaReinforcementFilter);

                var areaReinforcementArea = new ElementClassFilter(typeof(FabricArea));
                elementFilters.Add(areaReinforcementArea);

                var areaFabricSheetFilter = new ElementClassFilter(typeof(FabricSheet));
                elementFilters.Add(areaFabricSheetFilter);
            }

            if (bDeleteGirder)
            {
                // Girder deletion runs before the rebar and area deletion, and it runs even when
                // no class filter was built.
                deleteGirders(doc, owner, reinfType1, reinfType2);
            }

            if (elementFilters.Count > 0)
            {
                // A single filter is used directly. A LogicalOrFilter is built only when there are
                // two or more, because the OR filter is meant to combine several filters.
                if (elementFilters.Count == 1)
                    filter = elementFilters[0];
                else
                    filter = new LogicalOrFilter(elementFilters);

                deleteByFilter(doc, owner, reinfType1, reinfType2, filter);
            }
        }

        public static void deleteGirders(Document doc, Element owner, ReinforcementType reinfType1, ReinforcementType reinfType2 = ReinforcementType.NotDefined)
        {
            // Only Part owners are handled. Any other owner makes this method a no-op.
            Part part = owner as Part;
            if (part != null)
            {
                // The stored geometry extents are in assembly coordinates. They are transformed
                // into world coordinates with the assembly's ecs before they can be used as a
                // Revit bounding box.
                ItGeometryStorage geoStor = part.load<ItGeometryStorage>(ItGeometryStorage.guid, false);
                BoundingBoxXYZ boundBoxXYZ = null;
                if (geoStor != null && geoStor.valid)
                {
                    // This code assumes the part belongs to an assembly whenever valid geometry is
                    // stored.
                    AssemblyInstance assemblyInstance = part.Document.GetElement(part.AssemblyInstanceId) as AssemblyInstance;
                    ItGeMatrix3d ecs = assemblyInstance.ecs();
                    ItGeBoundBlock3d block = geoStor.extents;

                    ItGeBoundBlock3d bboxInWCS = block.transformBy(ecs);
                    boundBoxXYZ = new BoundingBoxXYZ();
                    boundBoxXYZ.Min = (XYZ)bboxInWCS.minPoint;
                    boundBoxXYZ.Max = (XYZ)bboxInWCS.maxPoint;
                    boundBoxXYZ.Enabled = true;

                }
                // When there is no valid stored geometry, the part's own model bounding box is
                // used instead.
                if (boundBoxXYZ == null)
                    boundBoxXYZ = part.get_BoundingBox(null);

                //slighlty eneat the outline because the found element might have the exactly same size
                double eneatExt = ItBaseExtensions.MeterToFeet(0.001);

                // Each corner moves outward on every axis by 0.001 m converted with MeterToFeet.
                // This lets an element whose box coincides with the part's box still pass the
                // intersects test.
                XYZ eneatedMin = new XYZ(boundBoxXYZ.Min.X - eneatExt, boundBoxXYZ.Min.Y - eneatExt, boundBoxXYZ.Min.Z - eneatExt);
                XYZ eneatedMax = new XYZ(boundBoxXYZ.Max.X + eneatExt, boundBoxXYZ.Max.Y + eneatExt, boundBoxXYZ.Max.Z + eneatExt);

                Outline outline = new Outline(eneatedMin, eneatedMax);
                BoundingBoxIntersectsFilter bbFilter = new BoundingBoxIntersectsFilter(outline);

                ElementClassFilter classfilter = new ElementClassFilter(typeof(Autodesk.Revit.DB.FamilyInstance));
                // The candidates are all family instances whose boxes touch the grown outline.
                // deleteByFilter then keeps only those tagged with this owner and type.
                LogicalAndFilter logicalFilter = new LogicalAndFilter(classfilter, bbFilter);

                deleteByFilter(doc, owner, reinfType1, reinfType2, logicalFilter);
            }
        }

        private static void deleteByFilter(Document doc, Element owner, ReinforcementType reinfType1, ReinforcementType reinfType2, ElementFilter filter)
        {
            FilteredElementCollector collector = new FilteredElementCollector(doc);
            // The collector scans the whole document and not only the owner, so the owner and type
            // check below is what limits the deletion.
            IList<Element> foundElements = collector.WherePasses(filter).ToElements();

            List<ElementId> elemsToDelete = new List<ElementId>();

            foreach (Element el in foundElements)
            {
                ItReinforcement reinfStore = el.load<ItReinforcement>(ItBase.guid, false);
                // An element counts as owned when its stored uniqueOwner equals owner.UniqueId.
                // Elements without a stored record are skipped.
                if (reinfStore != null && reinfStore.uniqueOwner == owner.UniqueId)
                {
                    // When reinfType2 is left at NotDefined, elements stored with NotDefined also
                    // match here.
                    if (reinfStore.reinforcementType == reinfType1 || reinfStore.reinforcementType == reinfType2)
                        elemsToDelete.Add(el.Id);
                }
            }

            // All matches are deleted in a single Delete call. An empty list is passed through
            // unchanged.
            doc.Delete(elemsToDelete);
        }

        // Creates rebar within a RebarShape
        // The input arguments define the pass position relative to the host axes.

        public static Rebar createRebar(Part host, Element owner, /*in*/ ItGeMatrix3d matHostToWcs, /*in*/ RebarBarType barType, /*in*/ RebarShape rebarShape, /*in*/ Jalranix.ZALRERIO.Geometry.ItGePoint3d ptOrigin, /*in*/ Jalranix.ZALRERIO.Geometry.ItGeVector3d xVec, /*in*/ Jalranix.ZALRERIO.Geometry.ItGeVector3d yVec, /*in*/ int iNumberOfRebars, /*in*/ double dLenArea, /*in*/ bool bBarsOnNormalSide, /*in*/ bool bIncludeFirstBar, /*in*/ bool bIncludeLastBar, /*in*/ReinforcementType reinfType, List<string> listParameterNames, List<double> listParameterValues)
        {
            // Returns null without creating anything if the host, owner, bar type or shape is
            // missing.
            if (host == null || owner == null || barType == null || rebarShape == null)
                return null;

            Rebar rebar = Rebar.CreateFromRebarShape(host.Document, rebarShape, barType, host, ptOrigin.asXYZ(), xVec.asXYZ(), yVec.asXYZ());
            if (rebar != null)
            {
                // Named parameters are applied only when both lists exist and have equal length.
                // For each name, only the first rebar parameter with that name is set. Names with
                // no match are ignored.
                if (listParameterNames != null && listParameterValues != null && listParameterNames.Count == listParameterValues.Count)
                {
                    for (int i = 0; i < listParameterNames.Count; i++)
                    {
                        foreach (Autodesk.Revit.DB.Parameter param in rebar.Parameters)
                        {
                            if (param.Definition.Name == listParameterNames[i])
                            {
                                param.Set(listParameterValues[i]);
                                break;
                            }
                        }
                    }
                }


                RebarShapeDrivenAccessor shapeAccessor = null;
                // If the rebar is not shape driven, it is returned straight away. It then gets no
                // layout, no visibility setting and no ownership record, so deleteRebars will not
                // find it.
                if (!rebar.GetShapeAccessor(out shapeAccessor))
                {
                    return rebar;
                }

                shapeAccessor.SetLayoutAsFixedNumber(iNumberOfRebars, dLenArea, bBarsOnNormalSide, bIncludeFirstBar, bIncludeLastBar);
                // Regenerating after the layout change lets getIrons read the laid-out bar
                // geometry.
                host.Document.Regenerate();

                List<ItGeLineSeg3d> segments = rebar.getIrons();
                //align bb with origin
                segments.transformBy(matHostToWcs.inverse());

                ItGeBoundBlock3d bb = segments.boundBlock();
                // The host-frame minimum corner is mapped back to world coordinates, and the rebar
                // is moved so that this corner lands on ptOrigin. Example: a minimum corner at
                // (0.1, 0, 0) with ptOrigin at (0, 0, 0) gives a move of (-0.1, 0, 0).
                ItGeVector3d move = ptOrigin - bb.minPoint.transformBy(matHostToWcs);
                XYZ moveVec = (XYZ)move;
                ElementTransformUtils.MoveElement(host.Document, rebar.Id, moveVec);

                ItCreateIron.setVisible(host.Document, rebar);

                // The ownership record ties the rebar to its owner and type. deleteByFilter later
                // matches on exactly these values.
                ItReinforcement reinforcement = new ItReinforcement();
                reinforcement.uniqueOwner = owner.UniqueId;
                reinforcement.owner = owner.Id.Value;
                reinforcement.reinforcementType = reinfType;
                rebar.save(reinforcement, ItBase.guid);

                rebar.setShellType(host);
                ItCreateIron.addToCreatedRebars(rebar);
            }

            return rebar;
        }

        // Creates rebar from a collection of 2D lines.

        public static Rebar createRebar(Part host, Element owner, RebarBarType barType, /*in*/ Jalranix.ZALRERIO.Geometry.ItGePoint3d pntIronStart, Jalranix.ZALRERIO.Geometry.ItGePoint3d pntIronEnd, Jalranix.ZALRERIO.Geometry.ItGeVector3d norm, int iNumberOfRebars, double dLenArea, bool bBarsOnNormalSide, bool bIncludeFirstBar, bool bIncludeLastBar, ReinforcementType reinfType)
        {
            // The assert reports the problem in debug builds. The check that follows also returns
            // null for zero or negative counts in every build.
            ItDebug.assert(iNumberOfRebars > 0, "number of rebars can not be zero.");
            if (iNumberOfRebars <= 0)
                return null;

            XYZ start = pntIronStart.asXYZ();
            XYZ end = pntIronEnd.asXYZ();
            Line line = Line.CreateBound(start, end);

            List<Curve> lines = new List<Curve>();
            // The bar is built from one straight segment between the two points, and norm gives
            // the plane normal.
            lines.Add((Curve)line);

            BarTerminationsData terminationData = new BarTerminationsData(host.Document);
            // The start termination is oriented left and the end termination right.
            terminationData.TerminationOrientationAtStart = RebarTerminationOrientation.Left;
            terminationData.TerminationOrientationAtEnd = RebarTerminationOrientation.Right;
            Rebar rebar = Rebar.CreateFromCurves(host.Document, RebarStyle.Standard, barType, host, norm.asXYZ(), lines, terminationData, true, true);

            if (rebar != null)
            {
                RebarShapeDrivenAccessor shapeAccessor = null;
                if (!rebar.GetShapeAccessor(out shapeAccessor))
                {
                    return rebar;
                }
                // Unlike the shape-based overload, there is no Regenerate here and no move to an
                // origin, so the bar stays where its curve was placed.
                shapeAccessor.SetLayoutAsFixedNumber(iNumberOfRebars, dLenArea, bBarsOnNormalSide, bIncludeFirstBar, bIncludeLastBar);

                ItCreateIron.setVisible(host.Document, rebar);

                ItReinforcement reinforcement = new ItReinforcement();
                reinforcement.uniqueOwner = owner.UniqueId;
                reinforcement.owner = owner.Id.Value;
                reinforcement.reinforcementType = reinfType;
                rebar.save(reinforcement, ItBase.guid);

                rebar.setShellType(host);
                ItCreateIron.addToCreatedRebars(rebar);
            }
            return rebar;
        }

        //Creates a single rebar from a rebar shape
        public static Rebar createSingleRebar(Part host,
            Element owner,
            /*in*/ ItGeMatrix3d matHostToWcs,
            /*in*/ RebarBarType barType,
            /*in*/ RebarShape rebarShape,
            /*in*/ Jalranix.ZALRERIO.Geometry.ItGePoint3d pntOrigin,
            /*in*/ Jalranix.ZALRERIO.Geometry.ItGeVector3d xVec,
            /*in*/ Jalranix.ZALRERIO.Geometry.ItGeVector3d yVec,
            /*in*/ ReinforcementType reinfType,
            List<string> listParameterNames, List<double> listParameterValues,
            ICollection<ElementId> createdElements)
        {
            if (host == null || owner == null || barType == null || rebarShape == null)
                return null;

            Rebar rebar = Rebar.CreateFromRebarShape(host.Document, rebarShape, barType, host, pntOrigin.asXYZ(), xVec.asXYZ(), yVec.asXYZ());

            // The document is regenerated right after creation and before the null check. This is
            // so that the parameters set below act on regenerated rebar.
            host.Document.Regenerate();

            if (rebar != null)
            {
                // The new id is recorded for the caller before any parameter is set. A later
                // exception therefore still leaves the id in createdElements.
                if (createdElements != null)
                    createdElements.Add(rebar.Id);

                if (listParameterNames != null && listParameterValues != null && listParameterNames.Count == listParameterValues.Count)
                {
                    for (int i = 0; i < listParameterNames.Count; i++)
                    {
                        foreach (Autodesk.Revit.DB.Parameter param in rebar.Parameters)
                        {
                            // Unlike createRebar, there is no break here, so every parameter with
                            // the given name is set. A read-only match throws an ItException that
                            // names the parameter and the shape.
                            if (param.Definition.Name == listParameterNames[i])
                            {
                                if (param.IsReadOnly)
                                    throw new ItException(RalraNia.Localisation.LocaliseFormat("errorMessageRebarShapeParamReadOnly", param.Definition.Name, rebarShape.Name));
                                
                                param.Set(listParameterValues[i]);
                            }
                        }
                    }
                }

                // The shell type is set before visibility and the ownership record are applied,
                // whereas createRebar sets it after saving the record.
                rebar.setShellType(host);

                ItCreateIron.setVisible(host.Document, rebar);

                ItReinforcement reinforcement = new ItReinforcement();
                reinforcement.uniqueOwner = owner.UniqueId;
                reinforcement.owner = owner.Id.Value;
                reinforcement.reinforcementType = reinfType;
                rebar.save(reinforcement, ItBase.guid);

                // No fixed-number layout is applied, so this produces a single bar set as the
                // shape defines it.
                ItCreateIron.addToCreatedRebars(rebar);

            }

            return rebar;
        }


        #endregion

        #region properties
        /// <summary>
        /// Only the name is serialized. The configuration node, document and host must be restored
        /// after deserialization, for example through readFromConfig, setDocument and ChangeHost.
        /// </summary>
        [DataMember]
        public string nameReinfType { get; set; }

        [IgnoreDataMember]
        public ItCfgNode nodeReinfType { get; set; }

        [IgnoreDataMember]
        public Document doc { get; set; }

        /// <summary>
        /// Set only by ChangeHost. It stays null until ChangeHost succeeds.
        /// </summary>
        [IgnoreDataMember]
        public HostStrategy.ReinfHost reinfHost { get; private set; }
        #endregion

        #region constructor, copy constructor and destructor
        public ItReinfType()
        {
            init();
        }
        /// <summary>
        /// The name is set to null rather than empty here. It is expected to come from the node
        /// through readFromConfig.
        /// </summary>
        public ItReinfType(ItCfgNode node, Document doc)
        {
            init();
            this.doc = doc;
            this.nodeReinfType = node;
            this.nameReinfType = null;
        }
        public ItReinfType(string sName, Document doc)
        {
            init();
            this.doc = doc;
            this.nodeReinfType = null;
            this.nameReinfType = sName;
        }
        /// <summary>
        /// Derived classes override this to read their own settings. The node must have a "Name"
        /// child, because its value is read without a null check.
        /// </summary>
        public virtual bool readFromConfig(ItCfgNode node, ReinforcementType reinfType = ReinforcementType.NotDefined)
        {
            if (node == null)
                return false;

            this.nodeReinfType = node;

            // The type keeps a reference to the node itself, so writeToConfig and removeFromConfig
            // later act on the same node.
            nameReinfType = node["Name"].value;

            return true;
        }

        /// <summary>
        /// Seaches for a reinforcement type with the given name in the whole list of reinforcement types.
        /// Before calling this function the correct node for reinforcement tpe shall stored it 'nodeReinfTypes'.
        /// </summary>
        /// <param name="sReinfType">Name of the reinforcement type.</param>
        /// <param name="nodeReinfTypes">top node of the reinforcement type configuration</param>
        /// <returns>true, if the configuration with the reinforcement type of its name was found.</returns>
        public bool readFromConfig(string sReinfType, ItCfgNode nodeReinfTypes)
        {
            // A null or empty name, or a missing parent node, is reported in debug builds and
            // returns false.
            if (sReinfType == null || sReinfType.Length <= 0 || nodeReinfTypes == null)
            {
                ItDebug.assert(false, "invalid reinforcement type or searched in wrong location inside the XML configuration");
                return false;
            }
            IList<ItCfgNode> reinfTypes = nodeReinfTypes.getNamedChildren("ReinforcementType");
            foreach (ItCfgNode nodeReinfType in reinfTypes)
            {
                string sReinfType2 = nodeReinfType["Name"].value;

                if (sReinfType2 == sReinfType)
                {
                    // The virtual overload is called, so a derived type's own readFromConfig runs
                    // for the matched node. The first node whose Name matches wins.
                    return this.readFromConfig(nodeReinfType);
                }
            }
            return false;
        }

        public virtual ItCfgNode writeToConfig(ItCfgNode nodeReinfTypes)
        {
            // When there is no node yet, an existing child with the same name is reused. Otherwise
            // a new ReinforcementType child is appended, and null is returned if that fails.
            if (nodeReinfType == null)
            {
                nodeReinfType = findNode(nodeReinfTypes);
                if (nodeReinfType == null)
                {
                    nodeReinfType = nodeReinfTypes.appendChild("ReinforcementType");
                    if (nodeReinfType == null)
                        return null;
                }
            }

            // All existing children are cleared first, so derived overrides must write all their
            // settings again after calling this base.
            nodeReinfType.removeChildren();

            nodeReinfType.hideThisAndChildren = true;

            // After the clear, "Name" is normally absent, so the append branch usually runs.
            ItCfgNode nodeNameTmp = nodeReinfType["Name"];
            if (nodeNameTmp == null)
                nodeNameTmp = nodeReinfType.appendChild("Name");
            nodeNameTmp.value = nameReinfType;

            return nodeReinfType;
        }

        public bool removeFromConfig()
        {
            if (nodeReinfType == null)
                return false;

            // The node is detached from its parent and the reference is dropped. A later
            // writeToConfig will then search for or create a node again.
            nodeReinfType.remove();
            nodeReinfType = null;

            return true;
        }

        public ItCfgNode findNode(ItCfgNode nodeReinfTypes)
        {
            if (nodeReinfTypes == null)
                return null;

            // The match is by exact, case-sensitive name equality, and the first match is
            // returned.
            IList<ItCfgNode> reinfTypes = nodeReinfTypes.getNamedChildren("ReinforcementType");
            foreach (ItCfgNode nodeReinfType in reinfTypes)
            {
                string sReinfType2 = nodeReinfType["Name"].value;

                if (sReinfType2 == nameReinfType)
                {
                    return nodeReinfType;
                }
            }
            return null;
        }
        #endregion

        #region IExtensibleDataObject
        /// <summary>
        /// Holds data members the current contract does not know, so they survive a round trip
        /// through DataContractSerializer.
        /// </summary>
        public ExtensionDataObject ExtensionData
        {
            get;
            set;
        }
        #endregion

        #region Signature #DeSerialize_Legacy
        //default constructor or all not loaded items will be null
        [OnDeserializing]
        private void onDeserializing(StreamingContext context)
        {
            // DataContractSerializer does not run constructors, so init is called here to give
            // non-serialized state its defaults before the members are filled in.
            init();
        }

        private void init()
        {
            // Every constructor and deserialization starts from an empty name, not null.
            nameReinfType = String.Empty;
        }
        #endregion

        public Result ChangeHost(Element elem, Element parent, HostStrategy.IReinfHostStrategy hostStrategy = null)
        {
            // A null element or parent leaves reinfHost unchanged and reports InvalidElement.
            if (elem.isNull() || parent.isNull())
                return Result.InvalidElement;

            // The strategy argument may be null. In that case ReinfHost.Create chooses how the
            // host is resolved.
            reinfHost = HostStrategy.ReinfHost.Create(elem, parent, hostStrategy);

            return Result.Ok;
        }
        public AssemblyInstance GetAssembly(Element elem)
        {
            AssemblyInstance assembly = null;
            if (elem.isNull())
                return null;

            // The element's own assembly takes priority. The rebar host's assembly is used only
            // when the element has none.
            if (elem.AssemblyInstanceId.isValid())
            {
                assembly = elem.Document.GetElement(elem.AssemblyInstanceId) as AssemblyInstance;
            }
            if (assembly.isNull())
            {
                // If the element has no assembly, this line needs reinfHost, so ChangeHost must
                // have succeeded before this method is called.
                var host = reinfHost.GetRebarHost(ShellType.Restricted);
                if (host.isNotNull())
                {
                    ElementId idAssembly = host.AssemblyInstanceId;
                    if (idAssembly.isValid())
                    {
                        assembly = elem.Document.GetElement(idAssembly) as AssemblyInstance;
                    }
                }
            }
            return assembly;
        }

        public virtual bool copyFrom(ItReinfType reinfType)
        {
            // A null source resets the name to empty and returns false. The node and document are
            // left as they were.
            if (reinfType == null)
            {
                init();
                return false;
            }
            nameReinfType = reinfType.nameReinfType;
            // The node and document are shared by reference, not copied, so both instances now
            // write to the same configuration node.
            nodeReinfType = reinfType.nodeReinfType;
            doc = reinfType.doc;
            return true;
        }
        public override bool Equals(object obj)
        {
            if (obj == null) return false;

            if (object.ReferenceEquals(this, obj))
                return true;

            if (!(obj is ItReinfType))
                return false;

            return Equals((ItReinfType)obj);
        }


        public virtual bool Equals(ItReinfType other)
        {
            if (other == null) return false;

            if (Object.ReferenceEquals(this, other))
                return true;

            // Two types are equal when their names are equal. The node and document are not
            // compared.
            return other.nameReinfType.Equals(nameReinfType);
        }
        public override int GetHashCode()
        {
            // The hash is the same constant for every instance. This stays consistent with Equals,
            // including for derived types that compare extra fields.
            int hash = 2016;

            return hash;
        }
        public virtual void setDocument(Document document)
        {
            // The document is not serialized, so deserialized instances need it set here before
            // they are used with Revit.
            doc = document;
        }
    }
}

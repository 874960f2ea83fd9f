/*
 * Defines the shared behaviour of area reinforcement types: a list of layers that is read from and
 * written to config nodes, copied, compared and turned into Revit reinforcement. readFromConfig
 * builds one layer object per Layer child and picks the slab or wall class from the
 * ReinforcementType it receives, which the slab and wall subclasses fix. createReinforcement lets
 * the base type create its schema, then finds the shell parts in the assembly and maps each layer
 * to its part. Each layer then creates its own bars from the covers, thickness, solids and the
 * overridable GetRebarAreaOffset value. init keeps the layers list non-null on construction and
 * before data-contract deserialization.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Jalranix.ZALRERIO;
using Jalranix.ZALRERIO.Config;
using Jalranix.ZALRERIO.Geometry;
using Autodesk;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.ExtensibleStorage;
using Jalranix.ZALRERIO.Exceptions;


namespace Jalranix.ZALRERIO.Reinforcement
{
    using BuildPoint = Jalranix.ZALRERIO.Geometry.ItGePoint3d;
    using BuildVector = Jalranix.ZALRERIO.Geometry.ItGeVector3d;
    using Autodesk.Revit.UI;
    using System.Diagnostics.Contracts;
    using System.Runtime.Serialization;

    [DataContract]
    public abstract class ItReinfTypeArea : ItReinfType, IDeepCloneable
    {
        /// <summary>
        /// Config child names: each layer is stored under a Layer node, and that node's
        /// ReinforcementKind child chooses the layer class in readFromConfig.
        /// </summary>
        private const string _NodeLayer = "Layer";
        private const string _NodeReinforcementKind = "ReinforcementKind";

        /// <summary>
        /// Typed clone that each concrete subclass implements; the explicit
        /// IDeepCloneable.DeepClone at the end forwards here.
        /// </summary>
        abstract public ItReinfTypeArea DeepClone();

        #region 属性:
        /// <summary>
        /// Order matters: Equals compares layers by position, and writeToConfig emits them in this
        /// order.
        /// </summary>
        [DataMember]
        public List<ItReinfLayer> layers { get; set; }    //该钢筋类型的层信息

        #endregion

        #region 构造函数:

        /// <summary>
        /// default constructor. 
        /// </summary>
        public ItReinfTypeArea() { init(); }

        /// <summary>
        /// Constructor from config node. 
        /// </summary>
        /// <param name="node"></param>
        /// <param name="doc"></param>
        public ItReinfTypeArea(ItCfgNode node, Document doc) :
            base(node, doc) { init(); }

        /// <summary>
        /// The given layers are copied into a new list after init, so later changes to the caller's
        /// collection don't affect this type; the layer objects themselves are shared, not cloned.
        /// </summary>
        public ItReinfTypeArea(string sReinfTypeName,
                               IEnumerable<ItReinfLayer> reinfLayers,
                               Document doc) :
            base(sReinfTypeName, doc) 
        {
            init();
            layers = new List<ItReinfLayer>(reinfLayers);
        }

        #endregion

        /// <summary>
        ///   Update the data contract with values from the config file. 
        /// </summary>
        public override bool readFromConfig(ItCfgNode node, ReinforcementType reinfType = ReinforcementType.NotDefined)
        {
            // A false from the base reader stops here and leaves the existing layers untouched.
            if (!base.readFromConfig(node, reinfType))
                return false;

            // Existing layers are discarded, so reading the same node twice replaces the list
            // instead of appending duplicates.
            if (this.layers != null)
                this.layers.Clear();
            else
                this.layers = new List<ItReinfLayer>();

            IList<ItCfgNode> layerNodes = node.getNamedChildren(_NodeLayer);
            foreach (ItCfgNode l in layerNodes)
            {
                ItReinfLayer x = null;
                // A Layer node without a ReinforcementKind child produces no layer and is skipped.
                ItCfgNode forLayerNode = l[_NodeReinforcementKind];        //钢筋层子节点，是否为 Bars or Girders or Mesh. 
                if (forLayerNode != null)
                {
                    // The text must match a ReinforcementKind name exactly; Enum.Parse throws on
                    // any other value, which ends the whole read.
                    ReinforcementKind kind = (ReinforcementKind)Enum.Parse(typeof(ReinforcementKind), forLayerNode.value);
                    // Kinds with no case here leave x null, so such layers are dropped silently.
                    switch (kind)
                    {
                        case ReinforcementKind.RebarArea:       //Bar
                            // Only AreaReinfSlab selects slab classes; every other value,
                            // including the default NotDefined, falls through to the wall classes.
                            if (reinfType == ReinforcementType.AreaReinfSlab)
                                x = new ItReinfLayerBarsSlab();
                            else
                                x = new ItReinfLayersBarsWall();
                            break;
                        case ReinforcementKind.Mesh:            //焊接网
                            if (reinfType == ReinforcementType.AreaReinfSlab)
                                x = new ItReinfLayerMeshSlab();
                            else
                                x = new ItReinfLayerMeshWall();
                            break;

                        case ReinforcementKind.Girder:          //桁架筋，墙和板不同.
                            if (reinfType == ReinforcementType.AreaReinfSlab)
                            {    //如果是板，则生成没有顶铁的桁架筋.
                                x = new ItReinfLayerGirderSlab();
                            }
                            else
                            {
                                // Wall girders depend on the product type of the config node:
                                // DoubleWall gets the DB variant, and every other product gets the
                                // plain wall girder.
                                if (node.getProductType() != ProductType.DoubleWall)
                                    x = new ItReinfLayerGirderWall();
                                else
                                    x = new ItReinfLayerGirderWallDB();
                            }
                            break;
                    }
                }
                if (x != null)
                {
                    // The document is assigned before the layer reads its config, so it is already
                    // in place during that read.
                    x.doc = doc;
                    x.readFromConfig(l);
                    layers.Add(x);
                }
            }
            return true;
        }

        public override ItCfgNode writeToConfig(ItCfgNode nodeReinfTypes)
        {
            // Without a parent node nothing is written and null is returned.
            if (nodeReinfTypes == null)
                return null;

            // The base call writes the common fields; nodeReinfType is only read after it, and
            // when it is null no layers are written and null is returned.
            base.writeToConfig(nodeReinfTypes);

            if (nodeReinfType != null)
            {
                // Old Layer children are removed first, so repeated writes replace the layer list
                // rather than add to it.
                IList<ItCfgNode> layerNodes = nodeReinfType.getNamedChildren(_NodeLayer);
                foreach (ItCfgNode l in layerNodes)
                    l.remove();

                for (int i = 0; i < layers.Count; i++)
                {
                    
                    // One new Layer child is added per entry, in list order, so readFromConfig
                    // rebuilds the layers in the same order.
                    ItCfgNode layerNode = nodeReinfType.appendChild(_NodeLayer);
                    layers[i].writeToConfig(layerNode);
                }
            }
            return nodeReinfType;
        }
        public override IEnumerable<ElementId> createReinforcement(Element elem,
                                                                   Element parent,
                                                                   AssemblyInstance assembly = null,
                                                                   Element elem2 = null,
                                                                   List<ItReinfLayer> forLayers = null)
        {
            // With no layers the method returns before the base schema is created, so nothing is
            // written to the element.
            if (layers.Count < 1)
                return Enumerable.Empty<ElementId>();

            try
            {
                // call base class createReinforcement() function to create ItReinforcement schema. 
                base.createReinforcement(elem, parent, assembly, elem2, null);
            }
            catch (InvalidOperationException)
            {
                // For a DoubleWall parent the exception is rethrown so the caller sees it; for
                // every other product it ends the call with an empty result.
                if( parent.productType() != ProductType.DoubleWall )      
                    return Enumerable.Empty<ElementId>();

                throw;
            }

            Part part = null;           // 第一分片体
            Part part2 = null;          // 第二分片体
            // reinfHost is read only after the base call above; without a HostObject owner no
            // layer can be created.
            HostObject hObject = reinfHost.StructuralElementOwner as HostObject;
            if (hObject.isNull()) return Enumerable.Empty<ElementId>();

            // Later steps, including the bar-type lookups in GetRebarAreaOffset, use the owner's
            // document.
            doc = hObject.Document;

            // The offset is computed once per call and passed unchanged to every layer; the base
            // version returns 0.
            var offset = GetRebarAreaOffset();

            // Shell parts are only searched for on wall products that have an assembly. Otherwise
            // both stay null and every layer falls back to elem.
            if (assembly.isNotNull() && parent.productType().isWall())      //墙钢筋区域
            {
                foreach (var p in assembly.getParts())
                {
                    ShellType shell = p.shellType();
                    if (shell != ShellType.None)
                    {
                        // If several parts share a shell type, the last one in the assembly wins.
                        if (shell == ShellType.First)
                            part = p;

                        if (shell == ShellType.Second)
                            part2 = p;
                    }
                }
            }

            // 默认情况下，层是指当前类型的所有层；
            // 如果forLayers中有层，则仅创建这些层
            forLayers = forLayers ?? layers;        
            var retList = new List<ElementId>();      
            
            // Only a null forLayers selects all layers, so an empty list creates nothing. Each
            // layer still receives the full layers list, not just forLayers.
            foreach (ItReinfLayer l in forLayers)
            {
                //生成单层钢筋
                RevitElement<Part> partHost = getPartByLayer(l.locationOfReinfLayer, part, part2, elem);
                // A layer whose part can't be resolved is skipped without any failure message.
                if (partHost.isNotNull())
                {
                    // Slab and Floor parents read slab covers and every other product reads wall
                    // covers; the call fills the cover object in place.
                    ItRebarCover cover = new ItRebarCover();
                    // 获取包括钢筋保护层在内的尺寸信息
                    if (parent.productType() == ProductType.Slab || parent.productType() == ProductType.Floor)
                        partHost.getSlabPartRebarCovers(cover);
                    else
                        partHost.getWallPartRebarCovers(cover);

                    // Overridable; the base returns the part thickness, or 0 for a null host.
                    var thickness = getThickness(partHost);

                    // 获取分片体的实体对象
                    var solids = Jalranix.ZALRERIO.Geometry.ItSolid.getSolids(partHost, partHost.ecs(false), true);

                    // Failures are reported per part and the loop goes on, so one failing layer
                    // doesn't stop the others and ids already collected are kept.
                    try
                    {
                        // call layer's createReinforcement() function to reinforce. 
                        IEnumerable<ElementId> layerReinf = l.createReinforcement(partHost, hObject, thickness, solids, layers, cover, assembly, offset);
                        retList.AddRange(layerReinf);
                    }
                    catch (InvalidFabricTypeException)
                    {
                        ItFailures.PostFailure(ItFailures.MeshTypeNotFoundWarning, partHost.Id);
                    }
                    catch (ReinforcementFailureException)
                    {
                        ItFailures.PostFailure(ItFailures.ReinforcementFailed, partHost.Id);
                    }
                }
            }

            return retList;
        }
        
        /// <summary>
        /// Maps a layer location to the first or second shell part. Any other location, or a
        /// missing shell part, falls back to elem, which yields null when elem is not a Part.
        /// </summary>
        private RevitElement<Part> getPartByLayer( LocationReinfLayer location
                                                 , Part part
                                                 , Part part2
                                                 , Element elem )
        {
            RevitElement<Part> partHost = null;
            if (location == LocationReinfLayer.FirstShell)
                partHost = part;
            else if (location == LocationReinfLayer.SecondShell)
                partHost = part2;

            //无分片体信息，则以基体为partHost
            if (partHost.isNull())
                partHost = elem as Part;

            return partHost;
        }

        /// <summary>
        ///  copy from reinfType
        /// </summary>
        /// <param name="reinfType"></param>
        /// <returns></returns>
        public override bool copyFrom(ItReinfType reinfType)
        {
            if (!base.copyFrom(reinfType))
                return false;

            // A null source that the base accepted resets the layers to an empty list and reports
            // failure.
            if( reinfType == null )
            {
                init();
                return false;
            }

            // A source that isn't an area type leaves the layers unchanged and returns false.
            var reinfTypeArea = reinfType as ItReinfTypeArea;
            if( reinfTypeArea == null )
                return false;

            //copy ItReinfLayer lists. 
            if( layers == null )
                layers = new List<ItReinfLayer>();
            else
                layers.Clear();

            bool rtnResult = true;
            // Each layer is rebuilt as a fresh instance of its own class and filled by copyFrom,
            // so the copy shares no layer objects with the source.
            foreach( var layer in reinfTypeArea.layers )
            {
                ItReinfLayer newLayer = null;

                // More derived classes must be tested before their base classes.
                if( layer is ItReinfLayerGirderWallDB )
                    newLayer = new ItReinfLayerGirderWallDB();
                else if( layer is ItReinfLayerMeshWall )
                    newLayer = new ItReinfLayerMeshWall();
                else if( layer is ItReinfLayerMeshSlab )
                    newLayer = new ItReinfLayerMeshSlab();
                else if( layer is ItReinfLayersBarsWall )
                    newLayer = new ItReinfLayersBarsWall();
                else if( layer is ItReinfLayerBarsSlab )
                    newLayer = new ItReinfLayerBarsSlab();
                else if( layer is ItReinfLayerGirderSlab )
                    newLayer = new ItReinfLayerGirderSlab();
                else if( layer is ItReinfLayerGirderWall )
                    newLayer = new ItReinfLayerGirderWall();

                // A layer of an unlisted class is left out of the copy, the result becomes false
                // and a debug assertion fires, but the remaining layers are still copied.
                if( newLayer == null )
                {
                    rtnResult = false;
                    ItDebug.assert(rtnResult, "cloning a layer in ItReinfTypeArea.copyFrom failure!");
                    continue;
                }
                newLayer.copyFrom(layer);
                layers.Add(newLayer);
            }

            return rtnResult;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            if( this == obj )
                return true;

            if( !( obj is ItReinfType ) )
                return false;

            // Anything that is an ItReinfType goes to the typed overload, which rejects types that
            // aren't area types.
            return Equals((ItReinfType)obj);
        }

        public override bool Equals(ItReinfType other)
        {
            if (other == null)
                return false;

            if (this == other)
                return true;

            var reinfTypeArea = other as ItReinfTypeArea;
            if (reinfTypeArea == null)
                return false;

            // Layers are compared position by position, so the same layers in another order make
            // the types unequal.
            if (layers.Count() != reinfTypeArea.layers.Count())
                return false;

            for (int i = 0; i < layers.Count(); i++)
            {
                if (!layers[i].Equals(reinfTypeArea.layers[i]))
                    return false;
            }

            return true;
        }

        public override int GetHashCode()
        {
            // Every instance returns the same value, which keeps hashing consistent with the
            // layer-based Equals.
            return 2016;
        }

        public override void setDocument(Document document)
        {
            // The document is passed on to every layer, so the layers work against the same
            // document as the type.
            base.setDocument(document);
            foreach (var l in layers)
                l.setDocument(document);
        }

        /// <summary>
        /// DataContractSerializer does not run constructors, so this callback gives layers a
        /// non-null list before the serialized members are assigned.
        /// </summary>
        [OnDeserializing]
        void onDeserializing(StreamingContext context)
        {
            init();
        }

        private void init()
        {
            layers = new List<ItReinfLayer>();
        }

        protected virtual double getThickness(RevitElement<Part> host)
        {
            return host.isNotNull() ? host.thickness() : 0;
        }

        /// <summary>
        /// The base offset given to every layer is 0; the slab and wall subclasses derive it from
        /// their bar layers.
        /// </summary>
        protected virtual double GetRebarAreaOffset()
        {
            return 0;
        }

        object IDeepCloneable.DeepClone()
        {
            return DeepClone();
        }
    }
}

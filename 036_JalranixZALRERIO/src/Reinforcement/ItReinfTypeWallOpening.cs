/*
 * Base for wall opening reinforcement types, holding two edge iron settings, parallel and
 * diagonal, which it stores as named config child nodes and copies into new objects. Every
 * constructor and deserialization first runs init, so both settings exist even when nothing else
 * sets them. createReinforcement only prepares the host: it switches to the wall hole host
 * strategy and throws InvalidOperationException when no exterior host is found.
 */
using Jalranix.ZALRERIO.Config;
using Jalranix.ZALRERIO.Reinforcement.HostStrategy;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Jalranix.ZALRERIO.Reinforcement
{
    [DataContract]
    public abstract class ItReinfTypeWallOpening : ItReinfType
    {
        private const string _nodeParallelEdgeIrons = "ParallelEdgeIrons";
        private const string _nodeDiagonalEdgeIrons = "DiagonalEdgeIrons";

        [DataMember]
        public ItOpeningEdgeIron parallelEdgeIrons { get; set; }
        [DataMember]
        public ItOpeningEdgeIron diagonalEdgeIrons { get; set; }

        public ItReinfTypeWallOpening() : base()
        {
            this.init();
        }
        public ItReinfTypeWallOpening(ItCfgNode node, Document doc) : base(node, doc)
        {
            this.init();
        }

        /// <summary>
        /// Non-null arguments replace the defaults from init; a null argument leaves the default in
        /// place.
        /// </summary>
        public ItReinfTypeWallOpening(string sName, Document doc, ItOpeningEdgeIron parallelEdgeIrons,
            ItOpeningEdgeIron diagonalEdgeIrons) : base(sName, doc)
        {
            this.init();
            if (parallelEdgeIrons != null) this.parallelEdgeIrons = parallelEdgeIrons;
            if (diagonalEdgeIrons != null) this.diagonalEdgeIrons = diagonalEdgeIrons;
        }

        public override IEnumerable<ElementId> createReinforcement(Element elem, Element parent, AssemblyInstance? assembly = null,
           Element? elem2 = null, List<ItReinfLayer>? forLayers = null)
        {
            base.createReinforcement(elem, parent, assembly, elem2);
            // The host strategy is switched after the base setup, and a missing exterior host is
            // reported by throwing rather than by returning an empty list.
            this.ChangeHost(elem, parent, new WallHoleReinfHostStrategy());
            if (this.reinfHost.GetRebarHost(ShellType.Exterior).isNull())
            {
                throw new InvalidOperationException();
            }

            // Once the host check passes, null is returned in place of rebar IDs.
            return null;
        }

        public override bool readFromConfig(ItCfgNode? node, ReinforcementType reinfType = ReinforcementType.NotDefined)
        {
            if (!base.readFromConfig(node, reinfType))
                return false;
            // Each setting is rebuilt against this document and read from its own child node; when
            // the diagonal read fails, false is returned with the parallel setting already
            // replaced.
            var nodeRI = node[_nodeParallelEdgeIrons];
            this.parallelEdgeIrons = new ItOpeningEdgeIron(this.doc);
            if (!this.parallelEdgeIrons.readFromConfig(nodeRI))
            {
                return false;
            }
            var nodeRI2 = node[_nodeDiagonalEdgeIrons];
            this.diagonalEdgeIrons = new ItOpeningEdgeIron(this.doc);
            if (!this.diagonalEdgeIrons.readFromConfig(nodeRI2))
            {
                return false;
            }

            return true;
        }
        public override ItCfgNode? writeToConfig(ItCfgNode? nodeReinfTypes)
        {
            if (nodeReinfTypes == null)
                return null;           
            var nodeT = base.writeToConfig(nodeReinfTypes);
            if (nodeT == null)
                return null;

            // Each setting writes into its own new child node; if either write fails, the result
            // is null.
            var nodeRbT = nodeT.appendChild(_nodeParallelEdgeIrons);
            if (!this.parallelEdgeIrons.writeToConfig(nodeRbT))
            {
                return null;
            }

            nodeRbT = nodeT.appendChild(_nodeDiagonalEdgeIrons);
            if (!this.diagonalEdgeIrons.writeToConfig(nodeRbT))
            {
                return null;
            }

            return nodeT;
        }

        public override bool copyFrom(ItReinfType? reinfType)
        {
            if (!base.copyFrom(reinfType))
                return false;
            // If base.copyFrom accepts a null source, both settings are reset to their defaults
            // before false is returned.
            if (reinfType == null)
            {
                this.init();
                return false;
            }

            ItReinfTypeWallOpening item = reinfType as ItReinfTypeWallOpening;
            if (item == null) return false;

            // Copies go into new objects, so this instance does not hold the source's edge iron
            // objects; these new objects are built without a document.
            this.parallelEdgeIrons = new ItOpeningEdgeIron();
            this.parallelEdgeIrons.copyFrom(item.parallelEdgeIrons);
            this.diagonalEdgeIrons = new ItOpeningEdgeIron();
            this.diagonalEdgeIrons.copyFrom(item.diagonalEdgeIrons);
            return true;
        }

        /// <summary>
        /// Called before any deserialization code is called
        /// </summary>
        [OnDeserializing]
        void onDeserializing(StreamingContext context)
        {
            // With a data contract serializer no constructor runs, so init gives both settings
            // defaults that values from the stream then replace.
            this.init();
        }

        private void init()
        {
            // Both defaults pass an empty string and zero values and differ only in their edge
            // iron kind.
            this.parallelEdgeIrons = new ItOpeningEdgeIron(this.doc, string.Empty, 0, 0, 0.0, 0.0, ItOpeningEdgeIron.TypeEdgeIron.ParallelEdgeIron);
            this.diagonalEdgeIrons = new ItOpeningEdgeIron(this.doc, string.Empty, 0, 0, 0.0, 0.0, ItOpeningEdgeIron.TypeEdgeIron.DiagonalEdgeIron);
        }
    }
}

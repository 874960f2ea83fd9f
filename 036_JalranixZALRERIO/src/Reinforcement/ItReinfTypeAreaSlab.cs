/*
 * Specialises area reinforcement for slabs. Config reading always builds slab layer classes,
 * cloning creates a new slab type filled through copyFrom, and the offset handed to every layer
 * comes from the first bottom bar layer. The remaining overrides only forward to the base.
 */
using System;
using System.Collections.Generic;

using Jalranix.ZALRERIO.Config;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

namespace Jalranix.ZALRERIO.Reinforcement
{
    using System.Diagnostics.Contracts;
    using System.Runtime.Serialization;

    [DataContract]
    public class ItReinfTypeAreaSlab : ItReinfTypeArea
    {
        public ItReinfTypeAreaSlab() { init(); }

        /// <summary>   Constructor:  </summary>
        public ItReinfTypeAreaSlab(ItCfgNode node, Document doc) :
            base(node, doc) 
        { init(); }

        public ItReinfTypeAreaSlab(string sReinfTypeName,
                                   IEnumerable<ItReinfLayer> reinfLayers,
                                   Document doc) :
            base(sReinfTypeName, reinfLayers, doc) 
        { init(); }

        public override bool readFromConfig(ItCfgNode node, ReinforcementType reinfType = ReinforcementType.NotDefined)
        {
            // The caller's reinfType is ignored; AreaReinfSlab makes the base create slab bar,
            // mesh and girder layer classes.
            return base.readFromConfig(node, ReinforcementType.AreaReinfSlab);
        }

        public override ItCfgNode writeToConfig(ItCfgNode nodeReinfTypes)
        {
            return base.writeToConfig(nodeReinfTypes);
        }

        public override bool copyFrom(ItReinfType reinfType)
        {
            return base.copyFrom(reinfType);
        }

        public override void setDocument(Document document)
        {
            base.setDocument(document);
        }

        [OnDeserializing]
        void onDeserializing(StreamingContext context)
        {
            init();
        }

        private void init() { }
        
        protected override double GetRebarAreaOffset()
        {
            // 这个规则的起因，需要调整的起因可以在DTS00418855中找到.
            foreach (var layer in layers)
            {
                // Only the first Bottom RebarArea layer whose bar types resolve decides the
                // offset; if a lookup fails, the loop moves on to the next layer.
                if (layer.posReinfLayer == PosReinfLayer.Bottom && layer.reinforcementKind == ReinforcementKind.RebarArea)
                {
                    ItReinfLayerBars barLayer = layer as ItReinfLayerBars;
                    var adjustOffset = barLayer.ironsOutside.offset[(int)IronsOutside.Index.ExtendSlab];

                    // central directon.
                    if (barLayer.ironsOutside.ironDirection == IronDirection.Central)
                    {
                        // Central direction counts only the outer bar diameter plus the ExtendSlab
                        // offset, e.g. 0.04 + 0.01 = 0.05.
                        RebarBarType barType = doc.getBarType(barLayer.ironsOutside.ironType);
                        if (barType != null)
                            return barType.BarModelDiameter + adjustOffset;
                    }
                    else
                    {
                        // Any other direction adds both inner and outer diameters, e.g. 0.03 +
                        // 0.04 + 0.01 = 0.08.
                        RebarBarType barType1 = doc.getBarType(barLayer.ironsInside.ironType);
                        RebarBarType barType2 = doc.getBarType(barLayer.ironsOutside.ironType);
                        if (barType1 != null && barType2 != null)
                            return barType1.BarModelDiameter + barType2.BarModelDiameter + adjustOffset;
                    }
                }
            }

            // With no matching layer the result is 0, the same as the base.
            return 0;
        }

        public override ItReinfTypeArea DeepClone()
        {
            // A fresh slab type copies this one through copyFrom, which includes new instances of
            // each layer.
            ItReinfTypeAreaSlab target = new ItReinfTypeAreaSlab();
            target.copyFrom(this);
            return target;
        }

    }   //class ItReinfTypeAreaSlab : ItReinfTypeArea
}   //namespace Jalranix.ZALRERIO.Reinforcement

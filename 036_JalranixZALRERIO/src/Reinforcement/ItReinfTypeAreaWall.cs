/*
 * Specialises area reinforcement for walls and adds girder handling for shell walls.
 * createReinforcement and recreateGirders run the base creation and look up the shell parts. Given
 * a HostObject parent and a first shell part, they adjust, move the host to the second part, then
 * adjust again. The adjustment measures how far multi-segment rebar systems in the host part
 * extend along local X and Z, then pulls the assembly's reinforcement back by that distance
 * through its top-elevation parameter. GetRebarAreaOffset takes the layer offset from the outer
 * bar layer beside a girder layer.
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
using Autodesk.Revit.ApplicationServices;
using Jalranix.ZALRERIO.Exceptions;
using Autodesk.Revit.Exceptions;


namespace Jalranix.ZALRERIO.Reinforcement
{
    using BuildPoint = Jalranix.ZALRERIO.Geometry.ItGePoint3d;
    using BuildVector = Jalranix.ZALRERIO.Geometry.ItGeVector3d;
    using Autodesk.Revit.UI;
    using System.Diagnostics.Contracts;
    using System.Runtime.Serialization;

    [DataContract]
    public class ItReinfTypeAreaWall : ItReinfTypeArea
    {
        public ItReinfTypeAreaWall() { init(); }

        public ItReinfTypeAreaWall(ItCfgNode node, Document doc) :
            base(node, doc) 
        { init(); }

        public ItReinfTypeAreaWall(string sReinfTypeName,
                                   List<ItReinfLayer> reinfLayers,
                                   Document doc) :
            base(sReinfTypeName, reinfLayers, doc) 
        { init(); }

        public override bool readFromConfig(ItCfgNode node, ReinforcementType reinfType = ReinforcementType.NotDefined)
        {
            // The caller's reinfType is ignored; AreaReinfWall makes the base create wall layer
            // classes, with girders depending on the node's product type.
            return base.readFromConfig(node, ReinforcementType.AreaReinfWall);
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

        public override IEnumerable<ElementId> createReinforcement(Element elem,
                                                                   Element parent,
                                                                   AssemblyInstance assembly = null,
                                                                   Element elem2 = null,
                                                                   List<ItReinfLayer> forLayers = null)
        {
            List<ElementId> retList = new List<ElementId>();

            // The base rethrows InvalidOperationException for DoubleWall parents; here it ends the
            // call with no ids.
            try
            {
                // call base class createReinforcement() function to create ItReinforcement schema. 
                IEnumerable<ElementId> ids = base.createReinforcement(elem, parent, assembly, elem2, forLayers);
                retList.AddRange(ids);
            }
            catch (System.InvalidOperationException)
            {
                return Enumerable.Empty<ElementId>();
            }

            // Change Host. 
            Part part = null;           // First Part.
            Part part2 = null;          // Second Part.
            HostObject hObject = parent as HostObject;
            // This is the same shell scan as in the base: the last part of each shell type in the
            // assembly wins.
            var parts = assembly.getParts();
            if (parts.any())
            {
                foreach (var p in parts)
                {
                    ShellType shell = p.shellType();
                    if (shell != ShellType.None)
                    {
                        if (shell == ShellType.First)
                            part = p;

                        if (shell == ShellType.Second)
                            part2 = p;
                    }
                }
            }

            // Without a HostObject parent or a first shell part, the created ids are returned as
            // they are, with no host change and no adjustment.
            if (hObject.isNull() || part.isNull())
                return retList;

            // 在更改HOST前，调整桁架筋到合理的位置上，避免调整很久
            adjustLatticeGirdersPosition(assembly);

            // The second shell part becomes the host between the two adjustment passes; the second
            // pass runs on the state after the host change.
            ChangeHost(part2, hObject);

            // 调整桁架筋
            adjustLatticeGirdersPosition(assembly);

            return retList;
        }

        /// <summary>
        /// Rebuilds only the girders. Existing girders of the element are deleted, then the base
        /// creates just the Girder layers, followed by the same shell lookup, adjustments and host
        /// change as createReinforcement.
        /// </summary>
        public IEnumerable<ElementId> recreateGirders(Document document,
                                                      Element elem,
                                                      Element parent,
                                                      AssemblyInstance assembly = null,
                                                      Element elem2 = null)
        {
            // 删除所有桁架筋后，重建
            deleteGirders(document, elem, ReinforcementType.AreaReinfWall);
            // If the type has no Girder layers, the empty non-null list makes the base create
            // nothing, so only the deletion takes effect.
            List<ItReinfLayer> layersForGirders = new List<ItReinfLayer>();
            foreach (var layer in layers)
            {
                if (layer.reinforcementKind == ReinforcementKind.Girder)
                    layersForGirders.Add(layer);
            }

            List<ElementId> retList = new List<ElementId>();
            try
            {
                // call base class createReinforcement() function to create ItReinforcement schema. 
                IEnumerable<ElementId> ids = base.createReinforcement(elem, parent, assembly, elem2, layersForGirders);
                retList.AddRange(ids);
            }
            catch (System.InvalidOperationException)
            {
                return Enumerable.Empty<ElementId>();
            }

            // Change Host. 
            Part part = null;           // First Part.
            Part part2 = null;          // Second Part.
            HostObject hObject = parent as HostObject;
            var parts = assembly.getParts();
            if (parts.any())
            {
                foreach (var p in parts)
                {
                    ShellType shell = p.shellType();
                    if (shell != ShellType.None)
                    {
                        if (shell == ShellType.First)
                            part = p;

                        if (shell == ShellType.Second)
                            part2 = p;
                    }
                }
            }

            if (hObject.isNull() || part.isNull())
                return retList;

            // 在更改HOST前，调整桁架筋到合理的位置上，避免调整很久
            adjustLatticeGirdersPosition(assembly);

            ChangeHost(part2, hObject);

            // 调整桁架筋
            adjustLatticeGirdersPosition(assembly);

            return retList;
        }

        private void adjustLatticeGirdersPosition(AssemblyInstance assembly)
        {
            // The host part, its owner and the first-shell rebar host are all read from reinfHost;
            // if any of them is missing, nothing is changed.
            if (reinfHost == null)
                return;

            RevitElement<Part> hostPart = reinfHost.StructuralElement as Part;
            Element hostElem = reinfHost.StructuralElementOwner;
            Element part2 = reinfHost.GetRebarHost(ShellType.First);
            if (hostPart == null || part2 == null)
                return;

            // 局部的实体边界
            ItGeBoundBlock3d localExtent = hostPart.getLocalExtents();

            ItGeMatrix3d world2local = hostPart.ecsInverse();
            // Only RebarInSystem elements among the part's elements are measured; all other ids
            // are skipped.
            var rebarIds = hostPart.getPartElements(hostElem);
            // xExtent collects systems running along local X and yExtent those along local Z; both
            // stay null until a matching system is found.
            ItGeBoundBlock3d xExtent = null, yExtent = null;

            // 判断钢筋方向偏离X方向或Y方向的最大角度。
            double tanValue = Math.Tan(ItConstants.Deg_1_0 * 1.0);

            // 遍历获取墙基体上多段钢筋的范围，得到墙多段钢筋在X方向或Y方向的最大范围.
            if (rebarIds.isNotNull())
            {
                // A system counts as aligned when its direction deviates from the axis by less
                // than the Deg_1_0 angle, tested as a ratio of components against tanValue.
                foreach (ElementId id in rebarIds)
                {
                    RebarInSystem rebarInSys = doc.GetElement(id) as RebarInSystem;
                    if (rebarInSys.isNull())
                        continue;

                    ItGeBoundBlock3d rebarExtent = rebarInSys.isNotNull() ? rebarInSys.getWorldExtents(hostPart.ecs()) : null;
                    if (rebarExtent.isNull())
                        continue;

                    // Extents are transformed with the part's inverse ECS so they can be tested
                    // against the part's local extents.
                    rebarExtent.transformBy(world2local);
                    // 仅考虑在墙基体之内的钢筋
                    if (rebarExtent.isDisjoint(localExtent))
                        continue;

                    // 墙上多段钢筋不可能垂直于墙面，即方向不是X或Z，已限定是平板墙
                    ItGeVector3d direction = rebarInSys.GetDistributionPath().Direction.asVector().transformBy(world2local);
                    // The Ne checks keep the ratios from dividing by zero. For example, direction
                    // (1, 0, 0.01) gives |z/x| = 0.01 and joins xExtent when that is below
                    // tanValue.
                    if (direction.x.Ne(0, -1) && Math.Abs(direction.z / direction.x) < tanValue)
                    {
                        // 钢筋方向接近于X方向，可能稍有倾斜，在墙上表现为：在一个内侧的钢筋系统的同一直线段上重复显示
                        if (xExtent.isNull())
                            xExtent = new ItGeBoundBlock3d(rebarExtent);
                        else
                        {
                            // Extending by both corners grows the block into the union of all
                            // X-aligned systems.
                            xExtent.extend(rebarExtent.minPoint);
                            xExtent.extend(rebarExtent.maxPoint);
                        }
                    }
                    else if (direction.z.Ne(0, -1) && Math.Abs(direction.x / direction.z) < tanValue)
                    {
                        if (yExtent.isNull())
                            yExtent = new ItGeBoundBlock3d(rebarExtent);
                        else
                        {
                            yExtent.extend(rebarExtent.minPoint);
                            yExtent.extend(rebarExtent.maxPoint);
                        }
                    }
                    else
                        ItDebug.assert(false, "rebars in system should not go in Y direction of a DOUBLE WALL!");
                }
            }

            // X方向的最大边界块
            List<BuildPoint> xExtentPoints = null;
            // Y方向的最大边界块
            List<BuildPoint> yExtentPoints = null;
            // Each collected block is taken back through the part's ECS and reduced to corner
            // points, which are later projected onto reinforcement faces.
            if (xExtent.isNotNull() || yExtent.isNotNull())
            {
                if (xExtent.isNotNull())
                {
                    xExtent.transformBy(hostPart.ecs());
                    xExtent.getBoxPoints(out xExtentPoints);
                }
                if (yExtent.isNotNull())
                {
                    yExtent.transformBy(hostPart.ecs());
                    yExtent.getBoxPoints(out yExtentPoints);
                }

                // 获取此次生成的所有钢筋区域，是平面的钢筋区域，且主面与墙多段钢筋所在的表面一致，即柱体的缩回距离接近于桁架筋的厚度
                if (xExtentPoints.any() || yExtentPoints.any())
                {
                    // Only FamilyInstance members that carry ItReinforcement data of type
                    // LintelReinf or AreaReinfWall, and whose host face belongs to the host part,
                    // are adjusted.
                    foreach (var eid in assembly.GetMemberIds())
                    {
                        FamilyInstance elem = doc.GetElement(eid) as FamilyInstance;
                        if (elem.isNull())
                            continue;

                        ItReinforcement reinf = elem.load<ItReinforcement>(ItBase.guid);
                        if (reinf.isNotNull())
                        {
                            if (reinf.reinforcementType == ReinforcementType.LintelReinf ||
                                reinf.reinforcementType == ReinforcementType.AreaReinfWall)
                            {
                                // 下钢筋的顶面 or 上钢筋的底面,不存在双墙主面无钢筋的情况,不考虑门窗起拱.
                                if (elem.HostFace.ElementId == hostPart.Id)
                                {
                                    // 调整偏移
                                    PlanarFace pFace = null;
                                    // LintelReinf faces are resolved on the first-shell rebar
                                    // host, and AreaReinfWall faces on the host part itself.
                                    if (reinf.reinforcementType == ReinforcementType.LintelReinf)
                                        pFace = part2.GetGeometryObjectFromReference(elem.HostFace) as PlanarFace;
                                    else
                                        pFace = hostPart.Element.GetGeometryObjectFromReference(elem.HostFace) as PlanarFace;

                                    if (pFace.isNotNull())
                                    {
                                        /** 计算桁架筋位置调整量：
                                        **  用桁架筋所在墙多段钢筋一侧的面去投影X，Y方向的最大范围，
                                        **  两个投影值都是正数，取最大值，
                                        **  桁架筋应该反方向移动这个最大值
                                        **  (= 缩回多少就应该延伸多少)
                                        */
                                        double xOffset = Double.MinValue;
                                        // Starting at MinValue means a face with no successful
                                        // projection never passes the > 0 test below, so its
                                        // parameter stays unchanged.
                                        double yOffset = Double.MinValue;
                                        // LintelReinf uses the X-aligned points and AreaReinfWall
                                        // the Z-aligned ones; the largest projection distance
                                        // wins, e.g. distances 0.02, 0.05 and 0.03 give 0.05.
                                        if (reinf.reinforcementType == ReinforcementType.LintelReinf && xExtentPoints.any())
                                        {
                                            // 桁架筋
                                            foreach (var pt in xExtentPoints)
                                            {
                                                IntersectionResult iResult = pFace.Project(pt);
                                                if (iResult.isNotNull())
                                                    xOffset = Math.Max(xOffset, iResult.Distance);
                                            }
                                        }

                                        if (reinf.reinforcementType == ReinforcementType.AreaReinfWall && yExtentPoints.any())
                                        {
                                            // 钢筋网片
                                            foreach (var pt in yExtentPoints)
                                            {
                                                IntersectionResult iResult = pFace.Project(pt);
                                                if (iResult.isNotNull())
                                                    yOffset = Math.Max(yOffset, iResult.Distance);
                                            }
                                        }

                                        Parameter offsetPara = elem.get_Parameter(BuiltInParameter.STRUCTURAL_ELEVATION_AT_TOP);
                                        // Missing or read-only parameters are skipped. Otherwise
                                        // the top elevation is set to minus the offset, so 0.05
                                        // becomes -0.05.
                                        if (offsetPara.isNotNull() && !offsetPara.IsReadOnly)
                                        {
                                            if (reinf.reinforcementType == ReinforcementType.LintelReinf && xOffset > 0)
                                                offsetPara.Set(-xOffset);

                                            if (reinf.reinforcementType == ReinforcementType.AreaReinfWall && yOffset > 0)
                                                offsetPara.Set(-yOffset);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Among Outside RebarArea layers at the same location as a Girder layer, the one with the
        /// smallest ExtendSlab offset decides the offset given to every layer.
        /// </summary>
        protected override double GetRebarAreaOffset()
        {
            // 这个规则的起因，需要调整的起因可以在DTS00418855中找到.
            double maxAdjustOffset = Double.MaxValue;
            double rtnValue = 0;

            // 找到桁架筋方案的桁架筋层
            foreach (var layer in layers)
            {
                // Each Girder layer rescans all layers, so a bar layer beside several girder
                // layers is seen more than once; the strict < comparison lets repeats and equal
                // offsets keep the earlier choice.
                if (layer.reinforcementKind == ReinforcementKind.Girder)
                {
                    foreach (var layer2 in layers)
                    {
                        if (layer2.posReinfLayer == PosReinfLayer.Outside && layer2.reinforcementKind == ReinforcementKind.RebarArea
                            && layer2.locationOfReinfLayer == layer.locationOfReinfLayer)
                        {
                            ItReinfLayerBars barLayer = layer2 as ItReinfLayerBars;
                            // 取agent内层钢筋所有调整量的最小值.
                            if (barLayer.ironsOutside.offset[(int)IronsOutside.Index.ExtendSlab] < maxAdjustOffset)
                            {
                                // For example, offsets 0.02 then 0.01: 0.01 replaces the minimum,
                                // and with a central 0.04 bar the result becomes 0.05.
                                maxAdjustOffset = barLayer.ironsOutside.offset[(int)IronsOutside.Index.ExtendSlab];

                                // central directon.
                                if (barLayer.ironsOutside.ironDirection == IronDirection.Central)
                                {
                                    RebarBarType barType = doc.getBarType(barLayer.ironsOutside.ironType);
                                    if (barType != null)
                                        rtnValue = barType.BarModelDiameter + maxAdjustOffset;
                                }
                                else
                                {
                                    // A non-central direction adds inner and outer diameters. If a
                                    // bar type lookup fails, the minimum is still lowered but
                                    // rtnValue keeps its previous value.
                                    RebarBarType barType1 = doc.getBarType(barLayer.ironsInside.ironType);
                                    RebarBarType barType2 = doc.getBarType(barLayer.ironsOutside.ironType);
                                    if (barType1 != null && barType2 != null)
                                        rtnValue = barType1.BarModelDiameter + barType2.BarModelDiameter + maxAdjustOffset;
                                }
                            }
                        }
                    }
                }
            }

            // The result is 0 when no girder layer has a matching outer bar layer.
            return rtnValue;
        }

        public override ItReinfTypeArea DeepClone()
        {
            // A fresh wall type copies this one through copyFrom, which includes new instances of
            // each layer.
            ItReinfTypeAreaWall target = new ItReinfTypeAreaWall();
            target.copyFrom(this);
            return target;
        }
    }   // class ItReinfTypeAreaWall : ItReinfTypeArea
}   // namespace Jalranix.ZALRERIO.Reinforcement

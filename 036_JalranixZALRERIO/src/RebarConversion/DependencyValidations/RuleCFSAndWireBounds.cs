/*
 * Checks each wire's length against the configured wire length limits, and the overall extent of
 * the wires against the sheet's length limits (major direction) or width limits (minor direction).
 * Check runs the same test for both directions. Each pass reads the generator's sorted wire lists,
 * its wire geometry and the descriptor's axis. It then walks the wires of every distribution axis,
 * adding the gaps from getOffset and the wire lengths, and records failures for single wires and
 * for the whole direction.
 */
using Jalranix.ZALRERIO.Geometry;
using Autodesk.Revit.DB.Structure;
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.RebarConversion.DependencyValidations
{
    class RuleCFSAndWireBounds : ConstructabilityRule
    {
        public override Guid Id { get; protected set; } = new Guid("{8EC134F0-8BC4-4CB7-A2C6-CBBC2A130785}");
        public override FailureDefinitionId DefaultFailure { get; protected set; }

        public override bool Check(CFSGenerator generator)
        {
            bool valid = true;

            // check wire and CFS bounds in both dir
            valid = checkCFSAndWireBounds(WireDistributionDirection.Major, generator);
            // The major result is kept and the minor result is ANDed in, so both directions run
            // and record their failures even when the first one fails.
            valid &= checkCFSAndWireBounds(WireDistributionDirection.Minor, generator);

            return valid;
        }

        public bool checkCFSAndWireBounds(WireDistributionDirection wireDir, CFSGenerator generator)
        {
            bool valid = true;

            CFSDescriptor desc = new CFSDescriptor();
            // Without a descriptor the direction fails without recording any failure.
            if (!generator.GetCFSDescriptor(out desc))
                return false;

            Boolean bLengthDir = wireDir == WireDistributionDirection.Major ? true : false;

            // Major uses the length limits, the Y axis and the length failure id; minor uses the
            // width limits, the X axis and the width failure id.
            double MaxLength = bLengthDir ? generator.CfsConstrRules.LengthMax : generator.CfsConstrRules.WidthMax;
            double MinLength = bLengthDir ? generator.CfsConstrRules.LengthMin : generator.CfsConstrRules.WidthMin;

            List<IList<RebarDescriptor>> rebars = bLengthDir ? generator.RebarSortedMajor : generator.RebarSortedMinor;
            FailureDefinitionId failureId = bLengthDir ? ItFailures.RuleCFSLengthBounds : ItFailures.RuleCFSWidthBounds;
            IList<RebarDescriptor> rebarGeom = bLengthDir ? generator.RebarGeometryMajor : generator.RebarGeometryMinor;
            ItGeLineSeg3d axis = bLengthDir ? desc.AxisY : desc.AxisX;


            // belowMin stays true only if no distribution axis reaches MinLength; aboveMax turns
            // true if any axis exceeds MaxLength. ids collects every wire of the direction, so a
            // bounds failure is reported against all of them.
            bool belowMin = true;
            bool aboveMax = false;
            List<ElementId> ids = new List<ElementId>();
            foreach (IList<RebarDescriptor> rebarList in rebars) // list for each distribution axis
            {
                double sumOffsets = 0.0;
                ItGeLineSeg3d currSegment = axis;

                for (int i = 0; i < rebarList.Count; i++) // list for each wire
                {
                    RebarDescriptor rebar = rebarList[i];
                    var rebarSegment = generator.GetLineSegmentFromDescriptor(rebar.RebarId, rebarGeom);
                    var wireLength = rebarSegment.length();
                    // A wire outside LengthWiresMin..LengthWiresMax by more than Epsilon is
                    // flagged under RuleWireLengthBounds, but it still counts toward the extent.
                    if ((wireLength.Gt(generator.CfsConstrRules.LengthWiresMax, CFSGenerator.Epsilon)) ||
                        (wireLength.Lt(generator.CfsConstrRules.LengthWiresMin, CFSGenerator.Epsilon)))
                    {
                        StoreFailure(rebar.RebarId, ItFailures.RuleWireLengthBounds);
                        valid = false;
                    }

                    // calculate length between points per direction
                    sumOffsets += getOffset(i, rebarSegment, currSegment, axis);
                    // sumOffsets grows by the gap before each wire plus that wire's length. E.g. a
                    // first wire 0.1 from the axis and 2.0 long gives 2.1; a second wire whose
                    // near end is 2.3 from the axis, after one ending at 2.1, adds 0.2 + 2.0 and
                    // gives 4.3.
                    sumOffsets += wireLength;
                    currSegment = rebarSegment;
                    ids.Add(rebar.RebarId);
                }

                if (sumOffsets.Ge(MinLength, CFSGenerator.Epsilon))
                    belowMin = false;
                if (sumOffsets.Gt(MaxLength, CFSGenerator.Epsilon))
                    aboveMax = true;
            }

            // The non-short-circuit | evaluates both flags, and either one fails the whole
            // direction.
            if (belowMin | aboveMax)
            {
                StoreFailure(ids, failureId);
                valid = false;
            }

            return valid;
        }

        /// <summary>
        /// Returns the gap before the current wire, measured as distance from the axis. For the
        /// first wire this is the distance of its nearer end. For any later wire it is the current
        /// wire's nearer end minus the previous wire's farther end, so overlapping wires give a
        /// negative value that reduces the total.
        /// </summary>
        private double getOffset(int rebarIndex, ItGeLineSeg3d currSegment, ItGeLineSeg3d prevSegment, ItGeLineSeg3d axis)
        {
            double result = 0.0;

            // get additional offset in dir
            double currOffset = Math.Min(axis.distanceTo(currSegment.startPoint), axis.distanceTo(currSegment.endPoint));

            if (rebarIndex == 0) // first wire in CFS
            {
                // A near-zero distance for the first wire is dropped rather than added.
                if (currOffset.Ne(0, CFSGenerator.Epsilon))
                    result = currOffset;
            }
            else // existing CFS wire. Get diff.
            {
                // get distance of existing points for prev wire
                double prevOffset = Math.Max(axis.distanceTo(prevSegment.startPoint), axis.distanceTo(prevSegment.endPoint));

                result = currOffset - prevOffset;
            }

            return result;
        }
    }
}

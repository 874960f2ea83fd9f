/*
 * Data for walls with an exterior and an interior shell part. The product code depends on the
 * shell type. The inherited mounting-part and reinforcement filters are narrowed to elements
 * hosted on a part of the requested shell. Initialization builds one assembly-to-palette matrix
 * per shell, choosing between two layouts by comparing the shells' local Y positions, and only
 * then runs the base initialization. The shell gap and the expected part count are recomputed from
 * the assembly's parts on each call.
 */
using System;
using System.Linq;
using Autodesk.Revit.DB;
using Jalranix.ZALRERIO.Geometry;

namespace Jalranix.ZALRERIO.MachineData
{
    internal class ElementDataWallDB : ElementDataWallML
    {
        #region ctor

        public override int GetProductType(ShellType shellType)
        {
            // Exterior maps to 1 and Interior to 2. Undefined and any unlisted shell type fall
            // through to 0.
            switch (shellType)
            {
                case ShellType.Exterior:
                    return 1;
                case ShellType.Interior:
                    return 2;
                case ShellType.Undefined:
                default:
                    return 0;
            }
        }

        public override Func<FamilyInstance, bool> GetFilterForValidMountingParts(ShellType shellType)
        {
            var baseFilter = base.GetFilterForValidMountingParts(shellType);
            // The base predicate is combined via And with a shell check. A mounting part must
            // therefore pass the base rules and also sit on a part of the requested shell.
            return baseFilter.And(instance => IsCorrectShell(instance, shellType));
        }

        public override Func<Element, bool> GetReinforcementFilter(ShellType shellType)
        {
            var baseFilter = base.GetReinforcementFilter(shellType);
            return baseFilter.And(element => IsCorrectShell(element, shellType));
        }

        /// <summary>
        /// Reads the shell type of the hosting part, viewed as RevitElement&lt;Part&gt;. Undefined
        /// matches only when Undefined itself is requested.
        /// </summary>
        private bool IsCorrectShell(Element element, ShellType shellType)
        {
            var part = element.getHostingPart();
            return ((RevitElement<Part>)part).shellType() == shellType;
        }

        #endregion ctor

        /// <remarks>
        /// This method has been adapted to work with Revit's convention for balanced/offset walls.
        /// There has been no formal Revit convention in the past for this, however, the CAM interpreters
        /// rely on a known convention to work properly. 
        ///
        /// Additionally, the XDimension of the assembly bounding box is ambigous and should not be relied upon.
        /// </remarks>

        public override double GetDoubleWallGap()
        {

            var partExt = AssemblyInstance.getPartOfShellType(ShellType.Exterior);
            var partInt = AssemblyInstance.getPartOfShellType(ShellType.Interior);

            // If either shell is missing, a debug assertion fires and the gap is reported as 0.
            if (partExt.isNull() || partInt.isNull())
            {
                ItDebug.assert(false, "This method only works for double walls");
                return 0;
            }

            var thickness = AssemblyInstance.thickness();
            var thicknessExt = partExt.thickness();
            var thicknessInt = partInt.thickness();
            // Example: an assembly thickness of 0.30 with shells of 0.07 and 0.18 gives a gap of
            // 0.05.
            var gap = thickness - thicknessExt - thicknessInt;

            return gap;

        }

        public override int ValidNumberOfParts => GetValidNumberOfParts();

        int GetValidNumberOfParts()
        {
            var parts = AssemblyInstance.getParts();
            // Only exterior and interior parts are counted, and one is added to the count. One
            // part of each kind gives 3.
            var n = parts.Select(p => p.shellType()).Count(type => type == ShellType.Exterior || type == ShellType.Interior);
            return n+1; 
        }

        #region pantography matrix

        protected internal override void InitializeFromAssembly(AssemblyInstance? assemblyInstance)
        {
            if (assemblyInstance == null) return;

            // Handling of DB Walls - Part0
            var matRotateAroundX = ItGeMatrix3d.rotation(-Math.PI / 2, ItGeVector3d.kXAxis, ItGePoint3d.kOrigin); // transform into STL with row`s in Y

            // Both shell extents are taken through the assembly's inverse ECS, so they are
            // compared in one frame.
            var matEcsInverse = assemblyInstance.ecsInverse();

            var part1 = assemblyInstance.getPartOfShellType(ShellType.Exterior);
            var part2 = assemblyInstance.getPartOfShellType(ShellType.Interior);

            var part1Box = part1.getLocalExtents(matEcsInverse);
            var part2Box = part2.getLocalExtents(matEcsInverse);

            // Apply rotation to the bounding boxes
            var part1BoxType1 = part1Box.GetTransformed(matRotateAroundX);
            var part2BoxType1 = part2Box.GetTransformed(matRotateAroundX);

            var wallFlip = part1.getWall()?.Flipped ?? false;

            var isXAxisNotFlipped = !isXAxisFlipped(part1Box, part2Box, wallFlip);

            // Not flipped: shell 1 is rotated and then lifted so its rotated minimum Z becomes 0.
            // Shell 2 is rotated and then reflected in the Z-normal plane at half its rotated
            // maximum Z. For example, a Z range of 0.1..0.3 puts the plane at 0.15 and maps the
            // range to 0..0.2.
            if (isXAxisNotFlipped)
            {
                // exterior is at y < 0

                // move such that part1 is on XY, plan view
                var translation1 = new ItGeVector3d(0, 0, -part1BoxType1.minPoint.z);
                var matTranslate = ItGeMatrix3d.translation(translation1);
                MatAssemblyToPalette1stShell = matTranslate * matRotateAroundX;

                // move part2 to y > 0 and rotation around x axis in local y
                var zyMirrorOriginOnEcsPart2 = new ItGePoint3d(0, 0, part2BoxType1.maxPoint.z / 2);
                var zyNormal2 = ItGeVector3d.kZAxis;
                var plane = new ItGePlane(zyMirrorOriginOnEcsPart2, zyNormal2);
                ItGeMatrix3d matMirrorOnYZPlane = ItGeMatrix3d.mirroring(plane);
                MatAssemblyToPalette2ndShell = matMirrorOnYZPlane * matRotateAroundX;
            }
            else
            {
                // Flipped: both shells share one X reflection about half the larger rotated X
                // maximum; maxima of 2.4 and 2.5 put it at x = 1.25. Shell 1 is also reflected in
                // the Z-normal plane at half its own maximum Z. Shell 2 is instead lifted by minus
                // its rotated minimum Z.
                var maxXPoint = Math.Max(part1BoxType1.maxPoint.x, part2BoxType1.maxPoint.x);

                var zyMirrorOriginOnEcsPart1 = new ItGePoint3d(maxXPoint / 2, 0, 0);
                var mirrorAroundZY = GetMirrorZYPlaneMatrix(zyMirrorOriginOnEcsPart1);

                // set flipped element on the view
                var zyMirrorOriginOnEcsPart1Revit = new ItGePoint3d(0, 0, part1BoxType1.maxPoint.z / 2);
                var zyNormal1Revit = ItGeVector3d.kZAxis;
                var plane2 = new ItGePlane(zyMirrorOriginOnEcsPart1Revit, zyNormal1Revit);
                ItGeMatrix3d matMirrorOnYZPlane = ItGeMatrix3d.mirroring(plane2);
                
                // flip on ZY plane and then sets on the XY
                MatAssemblyToPalette1stShell = mirrorAroundZY * matMirrorOnYZPlane * matRotateAroundX;

                // move other element to acommodate first one
                var translation2 = new ItGeVector3d(0, 0, -part2BoxType1.minPoint.z);
                var matTranslate1 = ItGeMatrix3d.translation(translation2);
                MatAssemblyToPalette2ndShell = mirrorAroundZY * matTranslate1 * matRotateAroundX;
            }
        
            // Base initialization runs only after both palette matrices have been assigned.
            base.InitializeFromAssembly(assemblyInstance);
        }

        /// <summary>
        /// Reflects X about x = origin.x by moving the origin to zero, negating X and moving back,
        /// while Y and Z are kept. With origin x = 1.25, x = 0 maps to 2.5.
        /// </summary>
        private static ItGeMatrix3d GetMirrorZYPlaneMatrix(ItGePoint3d zyMirrorOrigin)
        {
            var toOrigin = ItGeMatrix3d.translation(-zyMirrorOrigin.asVector());
            var fromOrigin = toOrigin.inverse();

            var mirrorX = new ItGeMatrix3d();
            mirrorX[0, 0] = -1;
            mirrorX[1, 1] = 1;
            mirrorX[2, 2] = 1;
            mirrorX[3, 3] = 1;

            return fromOrigin * mirrorX * toOrigin;
        }

        private static bool isXAxisFlipped(ItGeBoundBlock3d part1Box, ItGeBoundBlock3d part2Box, bool wallFlipped)
        {
            // Reports not flipped only when Lt, called with -1 as its last argument, finds the
            // interior shell's minimum Y below the exterior shell's.
            return !ItBaseExtensions.Lt(part2Box.minPoint.y, part1Box.minPoint.y, -1);
        }


        #endregion
    }
}

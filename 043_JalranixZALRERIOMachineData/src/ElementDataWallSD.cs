/*
 * Wall data variant that reports product code 9 for every shell type and uses a single
 * assembly-to-palette matrix. Initialization sets the second-shell matrix to identity and requires
 * the assembly's main element to be a Revit Wall. It then rotates about X and either mirrors about
 * a Y-parallel line (unflipped wall) or shifts along Z by the wall thickness (flipped wall). The
 * base initialization runs afterwards.
 */
using System;
using Autodesk.Revit.DB;
using Jalranix.ZALRERIO.Geometry;
using Wall = Autodesk.Revit.DB.Wall;

namespace Jalranix.ZALRERIO.MachineData
{
    internal class ElementDataWallSD : ElementDataWallLF
    {
        #region ctor

        public override int GetProductType(ShellType shellType) => 9;
        

        #endregion ctor

        #region pantography matrix


        protected internal override void InitializeFromAssembly(AssemblyInstance? assemblyInstance)
        {
            if (assemblyInstance == null) return;

            //2nd shell not exists for studwall
            MatAssemblyToPalette2ndShell = ItGeMatrix3d.kIdentity;
           
            var wall = assemblyInstance.getMainElement() as Wall;
            if (wall == null)
            {
                // A non-wall assembly is rejected only after the second-shell matrix has already
                // been set to identity.
                throw new ArgumentException("Assembly is not a Wall Assembly", nameof(assemblyInstance));
            }

            // Stud walls - Part1 Pantography_new - Excel Sheet2 In Wood
            ItGeMatrix3d matRotateAroundX = ItGeMatrix3d.rotation(-Math.PI / 2, ItGeVector3d.kXAxis, ItGePoint3d.kOrigin);

            ItGeMatrix3d matRotateAroundY;
            if (!wall.Flipped)
            {
                ItGeBoundBlock3d bound1 = assemblyInstance.getLocalExtents(); //0.2, -0.0224, -2.04 : xmax, ymax, zmax
                var partAssemblyPart1TranType1 = bound1.transformBy(matRotateAroundX);


                // Example: a rotated X extent from 0 to 0.2 gives val 0.2 and a mirror line
                // through x = 0.1, which maps that X range onto itself.
                var val = Math.Abs(partAssemblyPart1TranType1.maxPoint.x - partAssemblyPart1TranType1.minPoint.x);
                var rotationAroundMinzAxisPoint = new ItGePoint3d(val / 2, 0, 0);
                var rotationAroundMinzAxis = new ItGeLine3d(rotationAroundMinzAxisPoint, ItGeVector3d.kYAxis);
                matRotateAroundY = ItGeMatrix3d.mirroring(rotationAroundMinzAxis);
            }
            else
            {
                // Flipped walls skip the mirror and are only shifted along Z by the wall's
                // thickness.
                var translation = new ItGeVector3d(0, 0, wall.thickness());
                matRotateAroundY = ItGeMatrix3d.translation(translation);
            }

            MatAssemblyToPalette1stShell = matRotateAroundY * matRotateAroundX;
            // Base initialization runs last, after both palette matrices are set.
            base.InitializeFromAssembly(assemblyInstance);
        }

        #endregion
    }
}

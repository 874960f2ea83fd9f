using System;
using System.Xml.Serialization;
using Autodesk.Revit.DB;
using Jalranix.ZALRERIO.Geometry;
using Wall = Autodesk.Revit.DB.Wall;

namespace Jalranix.ZALRERIO.MachineData
{
    internal class ElementDataWallSW : ElementDataWallML
    {
        #region ctor

        /// <summary>
        /// Sandwich walls report product code 11 for every shell type.
        /// </summary>
        public override int GetProductType(ShellType shellType) => 11;

        #endregion ctor

        /// <remarks> This method has been adapted to work with Revit's convention for balanced/offset walls.
        /// There has been no formal Revit convention in the past for this, however, the CAM interpreters
        /// rely on a known convention to work properly. 
        /// 
        /// Additionally, the XDimension of the assembly bounding box is ambigous and should not be relied upon.
        /// </remarks>
        public override double GetZPositionOfContour(RevitElement<Part> part)
        {
            // A null part reports a Z position of 0.
            if (part == null)
            {
                return 0.0;
            }

            var partExtLocalTypeTwo = part.getLocalExtents(false); // 0-3
            var matPartEquToEcsType = part.ecs(false);


            // Get extents of the Piece in palette's coordinate system
            var partExtInPaletteTypeTwo = partExtLocalTypeTwo.GetTransformed(MatWcsToPalette1stShell * matPartEquToEcsType); //0-3 type2
          
            // The part's extents are mapped through its ECS and the first-shell pallet matrix,
            // whichever shell the part belongs to. The lowest Z of the result is returned.
            return partExtInPaletteTypeTwo.minPoint.z;
        }

        #region pantography matrix

        protected internal override void InitializeFromAssembly(AssemblyInstance? assemblyInstance)
        {
            throw new NotImplementedException("CAM export for sandwich walls is not implemented yet");
        }

        #endregion
    }
}

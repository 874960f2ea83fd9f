/*
 * Gives each result item of a model item a display direction and a display style, and builds a
 * local axis frame for a straight linear element. SetModelItemResultInfo switches on the result's
 * physical kind. It picks one axis of the model item's local system (Lcs), possibly negated, or
 * the fixed global Z axis. It also sets whether the item is drawn as a diagram, a vector or a
 * deformation. GetLocalPlane builds such a frame from a curve: X runs along the element, Y and Z
 * are perpendicular to it, and the cross-section is rotated by gamma.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using System;
using System.Collections.Generic;
using System.Windows.Media.Media3D;

namespace ResultsExplorer.Sdx
{
    public partial class SdxHeader : SdxMultiFormatItem
    {
        /// <summary>
        /// Reads modelItem.Lcs in every branch, so the model item's local system must be in place
        /// before this is called; only Direction, DisplayType, IsVector and IsDeformation on
        /// resultItemInfo are written.
        /// </summary>
        protected void SetModelItemResultInfo(
          SdxModelItem modelItem,
          SdxResultItemInfo resultItemInfo,
          bool isVertElem = false)
        {
            // Reset first because only the deformation case and the force-reaction cases (FX, FY,
            // FZ) set it back to true; all other cases leave it false, including moment reactions
            // and point loads that still use VECTOR display.
            resultItemInfo.IsVector = false;
            switch (resultItemInfo.Physical)
            {
                // The only case that sets IsDeformation; this method never clears it, so a value
                // already true on the passed info stays true for other physical kinds.
                case SdxData.EPhysical.I_RES_DEFORMATION:
                    resultItemInfo.Direction.Set(modelItem.Lcs.BasisZ);
                    resultItemInfo.IsDeformation = true;
                    resultItemInfo.IsVector = true;
                    resultItemInfo.DisplayType = SdxData.EDisplaType.DEFORMATION;
                    break;
                // Each bar force groups its plain, BOTTOM and TOP variants, which share one
                // direction and style; FX, FZ and MX are drawn along the local Z axis.
                case SdxData.EPhysical.I_EVT_FORCE_BAR_FX:
                case SdxData.EPhysical.I_EVT_FORCE_BAR_FX_BOTTOM:
                case SdxData.EPhysical.I_EVT_FORCE_BAR_FX_TOP:
                    resultItemInfo.Direction.Set(modelItem.Lcs.BasisZ);
                    resultItemInfo.DisplayType = SdxData.EDisplaType.DIAGRAM;
                    break;
                case SdxData.EPhysical.I_EVT_FORCE_BAR_FY:
                case SdxData.EPhysical.I_EVT_FORCE_BAR_FY_BOTTOM:
                case SdxData.EPhysical.I_EVT_FORCE_BAR_FY_TOP:
                    resultItemInfo.Direction.Set(modelItem.Lcs.BasisY);
                    resultItemInfo.DisplayType = SdxData.EDisplaType.DIAGRAM;
                    break;
                case SdxData.EPhysical.I_EVT_FORCE_BAR_FZ:
                case SdxData.EPhysical.I_EVT_FORCE_BAR_FZ_BOTTOM:
                case SdxData.EPhysical.I_EVT_FORCE_BAR_FZ_TOP:
                    resultItemInfo.Direction.Set(modelItem.Lcs.BasisZ);
                    resultItemInfo.DisplayType = SdxData.EDisplaType.DIAGRAM;
                    break;
                case SdxData.EPhysical.I_EVT_FORCE_BAR_MX:
                case SdxData.EPhysical.I_EVT_FORCE_BAR_MX_BOTTOM:
                case SdxData.EPhysical.I_EVT_FORCE_BAR_MX_TOP:
                    resultItemInfo.Direction.Set(modelItem.Lcs.BasisZ);
                    resultItemInfo.DisplayType = SdxData.EDisplaType.DIAGRAM;
                    break;
                // MY uses the negated local Z axis, so its diagram is drawn on the opposite side
                // from FZ and MX, which use positive Z.
                case SdxData.EPhysical.I_EVT_FORCE_BAR_MY:
                case SdxData.EPhysical.I_EVT_FORCE_BAR_MY_BOTTOM:
                case SdxData.EPhysical.I_EVT_FORCE_BAR_MY_TOP:
                    resultItemInfo.Direction.Set(-modelItem.Lcs.BasisZ);
                    resultItemInfo.DisplayType = SdxData.EDisplaType.DIAGRAM;
                    break;
                case SdxData.EPhysical.I_EVT_FORCE_BAR_MZ:
                case SdxData.EPhysical.I_EVT_FORCE_BAR_MZ_BOTTOM:
                case SdxData.EPhysical.I_EVT_FORCE_BAR_MZ_TOP:
                    resultItemInfo.Direction.Set(modelItem.Lcs.BasisY);
                    resultItemInfo.DisplayType = SdxData.EDisplaType.DIAGRAM;
                    break;
                // Bar stresses follow the force pattern: values tied to Y bending or shear
                // (MZ-based extremes, SHEAR_Y) are drawn along local Y, and the rest along local
                // Z.
                case SdxData.EPhysical.I_EVT_STRESS_BAR_SMAX:
                case SdxData.EPhysical.I_EVT_STRESS_BAR_SMIN:
                    resultItemInfo.Direction.Set(modelItem.Lcs.BasisZ);
                    resultItemInfo.DisplayType = SdxData.EDisplaType.DIAGRAM;
                    break;
                case SdxData.EPhysical.I_EVT_STRESS_BAR_SMAX_MY:
                case SdxData.EPhysical.I_EVT_STRESS_BAR_SMIN_MY:
                    resultItemInfo.Direction.Set(modelItem.Lcs.BasisZ);
                    resultItemInfo.DisplayType = SdxData.EDisplaType.DIAGRAM;
                    break;
                case SdxData.EPhysical.I_EVT_STRESS_BAR_SMAX_MZ:
                case SdxData.EPhysical.I_EVT_STRESS_BAR_SMIN_MZ:
                    resultItemInfo.Direction.Set(modelItem.Lcs.BasisY);
                    resultItemInfo.DisplayType = SdxData.EDisplaType.DIAGRAM;
                    break;
                case SdxData.EPhysical.I_EVT_STRESS_BAR_SFX:
                    resultItemInfo.Direction.Set(modelItem.Lcs.BasisZ);
                    resultItemInfo.DisplayType = SdxData.EDisplaType.DIAGRAM;
                    break;
                case SdxData.EPhysical.I_EVT_STRESS_BAR_SHEAR_Y:
                    resultItemInfo.Direction.Set(modelItem.Lcs.BasisY);
                    resultItemInfo.DisplayType = SdxData.EDisplaType.DIAGRAM;
                    break;
                case SdxData.EPhysical.I_EVT_STRESS_BAR_SHEAR_Z:
                    resultItemInfo.Direction.Set(modelItem.Lcs.BasisZ);
                    resultItemInfo.DisplayType = SdxData.EDisplaType.DIAGRAM;
                    break;
                // Displacements and rotations use local Y for the Y components and local Z for X
                // and Z, so no bar diagram in this switch is drawn along the bar's own X axis.
                case SdxData.EPhysical.I_EVT_DISPLACEMENT_BAR_UX:
                case SdxData.EPhysical.I_EVT_DISPLACEMENT_BAR_UX_BOTTOM:
                case SdxData.EPhysical.I_EVT_DISPLACEMENT_BAR_UX_TOP:
                    resultItemInfo.Direction.Set(modelItem.Lcs.BasisZ);
                    resultItemInfo.DisplayType = SdxData.EDisplaType.DIAGRAM;
                    break;
                case SdxData.EPhysical.I_EVT_DISPLACEMENT_BAR_UY:
                case SdxData.EPhysical.I_EVT_DISPLACEMENT_BAR_UY_BOTTOM:
                case SdxData.EPhysical.I_EVT_DISPLACEMENT_BAR_UY_TOP:
                    resultItemInfo.Direction.Set(modelItem.Lcs.BasisY);
                    resultItemInfo.DisplayType = SdxData.EDisplaType.DIAGRAM;
                    break;
                case SdxData.EPhysical.I_EVT_DISPLACEMENT_BAR_UZ:
                case SdxData.EPhysical.I_EVT_DISPLACEMENT_BAR_UZ_BOTTOM:
                case SdxData.EPhysical.I_EVT_DISPLACEMENT_BAR_UZ_TOP:
                    resultItemInfo.Direction.Set(modelItem.Lcs.BasisZ);
                    resultItemInfo.DisplayType = SdxData.EDisplaType.DIAGRAM;
                    break;
                case SdxData.EPhysical.I_EVT_ROTATION_BAR_RX:
                case SdxData.EPhysical.I_EVT_ROTATION_BAR_RX_BOTTOM:
                case SdxData.EPhysical.I_EVT_ROTATION_BAR_RX_TOP:
                    resultItemInfo.Direction.Set(modelItem.Lcs.BasisZ);
                    resultItemInfo.DisplayType = SdxData.EDisplaType.DIAGRAM;
                    break;
                case SdxData.EPhysical.I_EVT_ROTATION_BAR_RY:
                case SdxData.EPhysical.I_EVT_ROTATION_BAR_RY_BOTTOM:
                case SdxData.EPhysical.I_EVT_ROTATION_BAR_RY_TOP:
                    resultItemInfo.Direction.Set(modelItem.Lcs.BasisY);
                    resultItemInfo.DisplayType = SdxData.EDisplaType.DIAGRAM;
                    break;
                case SdxData.EPhysical.I_EVT_ROTATION_BAR_RZ:
                case SdxData.EPhysical.I_EVT_ROTATION_BAR_RZ_BOTTOM:
                case SdxData.EPhysical.I_EVT_ROTATION_BAR_RZ_TOP:
                    resultItemInfo.Direction.Set(modelItem.Lcs.BasisZ);
                    resultItemInfo.DisplayType = SdxData.EDisplaType.DIAGRAM;
                    break;
                // Reaction forces are true vectors along the matching local axis, X to BasisX, Y
                // to BasisY and Z to BasisZ, with IsVector set so they are treated as arrows.
                case SdxData.EPhysical.I_EVT_REACTION_FX:
                case SdxData.EPhysical.I_EVT_REACTION_FX_BOTTOM:
                case SdxData.EPhysical.I_EVT_REACTION_FX_TOP:
                    resultItemInfo.Direction.Set(modelItem.Lcs.BasisX);
                    resultItemInfo.IsVector = true;
                    resultItemInfo.DisplayType = SdxData.EDisplaType.VECTOR;
                    break;
                case SdxData.EPhysical.I_EVT_REACTION_FY:
                case SdxData.EPhysical.I_EVT_REACTION_FY_BOTTOM:
                case SdxData.EPhysical.I_EVT_REACTION_FY_TOP:
                    resultItemInfo.Direction.Set(modelItem.Lcs.BasisY);
                    resultItemInfo.IsVector = true;
                    resultItemInfo.DisplayType = SdxData.EDisplaType.VECTOR;
                    break;
                // A point load on a bar always points along global Z (0, 0, 1), ignoring the model
                // item's orientation, while a surface point load below follows the item's local Z.
                case SdxData.EPhysical.I_LTD_POINT_LOAD_BAR_FZ:
                    resultItemInfo.Direction.Set(0.0, 0.0, 1.0);
                    resultItemInfo.DisplayType = SdxData.EDisplaType.VECTOR;
                    break;
                case SdxData.EPhysical.I_LTD_POINT_LOAD_SURF_FZ:
                    resultItemInfo.Direction.Set(modelItem.Lcs.BasisZ);
                    resultItemInfo.DisplayType = SdxData.EDisplaType.VECTOR;
                    break;
                case SdxData.EPhysical.I_EVT_REACTION_FZ:
                case SdxData.EPhysical.I_EVT_REACTION_FZ_BOTTOM:
                case SdxData.EPhysical.I_EVT_REACTION_FZ_TOP:
                    resultItemInfo.Direction.Set(modelItem.Lcs.BasisZ);
                    resultItemInfo.IsVector = true;
                    resultItemInfo.DisplayType = SdxData.EDisplaType.VECTOR;
                    break;
                // Moment reactions map to the local axis of the same name like the force
                // reactions, but keep IsVector false while still using VECTOR display.
                case SdxData.EPhysical.I_EVT_REACTION_MX:
                case SdxData.EPhysical.I_EVT_REACTION_MX_BOTTOM:
                case SdxData.EPhysical.I_EVT_REACTION_MX_TOP:
                    resultItemInfo.Direction.Set(modelItem.Lcs.BasisX);
                    resultItemInfo.DisplayType = SdxData.EDisplaType.VECTOR;
                    break;
                case SdxData.EPhysical.I_EVT_REACTION_MY:
                case SdxData.EPhysical.I_EVT_REACTION_MY_BOTTOM:
                case SdxData.EPhysical.I_EVT_REACTION_MY_TOP:
                    resultItemInfo.Direction.Set(modelItem.Lcs.BasisY);
                    resultItemInfo.DisplayType = SdxData.EDisplaType.VECTOR;
                    break;
                case SdxData.EPhysical.I_EVT_REACTION_MZ:
                case SdxData.EPhysical.I_EVT_REACTION_MZ_BOTTOM:
                case SdxData.EPhysical.I_EVT_REACTION_MZ_TOP:
                    resultItemInfo.Direction.Set(modelItem.Lcs.BasisZ);
                    resultItemInfo.DisplayType = SdxData.EDisplaType.VECTOR;
                    break;
                // Reinforcement areas are drawn toward the face they belong to: TOP along +Z,
                // BOTTOM along -Z, LEFT along -Y and RIGHT along +Y, so opposite faces plot on
                // opposite sides.
                case SdxData.EPhysical.I_REINF_BAR_AS_TOP:
                    resultItemInfo.Direction.Set(modelItem.Lcs.BasisZ);
                    resultItemInfo.DisplayType = SdxData.EDisplaType.DIAGRAM;
                    break;
                case SdxData.EPhysical.I_REINF_BAR_AS_BOTTOM:
                    resultItemInfo.Direction.Set(-modelItem.Lcs.BasisZ);
                    resultItemInfo.DisplayType = SdxData.EDisplaType.DIAGRAM;
                    break;
                case SdxData.EPhysical.I_REINF_BAR_AS_LEFT:
                    resultItemInfo.Direction.Set(-modelItem.Lcs.BasisY);
                    resultItemInfo.DisplayType = SdxData.EDisplaType.DIAGRAM;
                    break;
                case SdxData.EPhysical.I_REINF_BAR_AS_RIGHT:
                    resultItemInfo.Direction.Set(modelItem.Lcs.BasisY);
                    resultItemInfo.DisplayType = SdxData.EDisplaType.DIAGRAM;
                    break;
                case SdxData.EPhysical.I_RES_OTHER_BAR:
                    resultItemInfo.Direction.Set(modelItem.Lcs.BasisZ);
                    resultItemInfo.DisplayType = SdxData.EDisplaType.DIAGRAM;
                    break;
                // Any physical kind not listed falls back to a local Z diagram, the same result as
                // I_RES_OTHER_BAR.
                default:
                    resultItemInfo.Direction.Set(modelItem.Lcs.BasisZ);
                    resultItemInfo.DisplayType = SdxData.EDisplaType.DIAGRAM;
                    break;
            }
        }

        /// <summary>
        /// Returns only an orientation; gamma is the section rotation in radians and is replaced
        /// for point-located columns.
        /// </summary>
        internal static Autodesk.Revit.DB.Transform GetLocalPlane(
          Autodesk.Revit.DB.Curve curve,
          Autodesk.Revit.DB.Element element,
          double gamma)
        {
            // Starting from Identity means any curve that does not tessellate to exactly two
            // points, such as an arc, gets the global axes back unchanged.
            Autodesk.Revit.DB.Transform localPlane = Autodesk.Revit.DB.Transform.Identity;
            // A straight Revit Line tessellates to its two end points, which is what the two-point
            // test below relies on.
            IList<XYZ> tessellation = curve.Tessellate();
            if(tessellation.Count == 2)
            {
                // For a FamilyInstance placed by a LocationPoint and typed as a structural column,
                // the caller's gamma is ignored and the point's Rotation about global Z is used
                // instead.
                if(element is FamilyInstance)
                {
                    FamilyInstance instance = element as Autodesk.Revit.DB.FamilyInstance;
                    Autodesk.Revit.DB.Location location = instance.Location;
                    if(location is Autodesk.Revit.DB.LocationPoint)
                    {
                        if(instance.StructuralType == Autodesk.Revit.DB.Structure.StructuralType.Column)
                        {
                            gamma = (location as Autodesk.Revit.DB.LocationPoint).Rotation;
                        }
                    }
                }
                // The local X axis points from the first tessellated point to the second, so
                // reversing the curve flips X and, through the cross products, Y or Z as well.
                Autodesk.Revit.DB.XYZ direction = tessellation[1] - tessellation[0];
                direction = direction.Normalize();
                // A near-vertical direction (both horizontal components under 1e-5) would make
                // globalZ × direction almost zero, so Y is instead taken in the horizontal plane
                // at angle gamma from global X. Example: direction (0,0,1), gamma 0 gives Y
                // (1,0,0) and Z = X × Y = (0,1,0).
                if(Math.Abs(direction.X) < 1E-05 && Math.Abs(direction.Y) < 1E-05)
                {
                    localPlane.BasisX = direction;
                    localPlane.BasisY = new Autodesk.Revit.DB.XYZ(Math.Cos(gamma), Math.Sin(gamma), 0.0);
                    localPlane.BasisZ = localPlane.BasisX.CrossProduct(localPlane.BasisY);
                }
                else
                {
                    localPlane.BasisX = direction;
                    // For a non-vertical element, Y is horizontal and perpendicular to the
                    // element, and Z = X × Y then has a non-negative global Z component. Example:
                    // direction (1,0,0) gives Y (0,1,0) and Z (0,0,1).
                    Autodesk.Revit.DB.XYZ basisY = Autodesk.Revit.DB.XYZ.BasisZ.CrossProduct(direction);
                    basisY = basisY.Normalize();
                    localPlane.BasisY = basisY;
                    Autodesk.Revit.DB.XYZ basisZ = localPlane.BasisX.CrossProduct(localPlane.BasisY);
                    basisZ = basisZ.Normalize();
                    localPlane.BasisZ = basisZ.Normalize();
                    // Each column of this matrix holds one basis vector (X, Y, Z) in global
                    // components, so multiplying on the right by a rotation mixes the axes within
                    // the local frame.
                    Matrix3D axes = Matrix3D.Identity;
                    axes.M11 = direction.X;
                    axes.M12 = basisY.X;
                    axes.M13 = basisZ.X;
                    axes.M21 = direction.Y;
                    axes.M22 = basisY.Y;
                    axes.M23 = basisZ.Y;
                    axes.M31 = direction.Z;
                    axes.M32 = basisY.Z;
                    axes.M33 = basisZ.Z;
                    Matrix3D rotation = Matrix3D.Identity;
                    // A rotation of -gamma about local X; after the product, X is unchanged, new Y
                    // = cos(gamma)·Y − sin(gamma)·Z and new Z = sin(gamma)·Y + cos(gamma)·Z.
                    // Example: along global X with gamma = π/2, Y becomes (0,0,-1) and Z becomes
                    // (0,1,0).
                    double angle = -gamma;
                    rotation.M11 = 1.0;
                    rotation.M12 = 0.0;
                    rotation.M13 = 0.0;
                    rotation.M21 = 0.0;
                    rotation.M22 = Math.Cos(angle);
                    rotation.M23 = -Math.Sin(angle);
                    rotation.M31 = 0.0;
                    rotation.M32 = Math.Sin(angle);
                    rotation.M33 = Math.Cos(angle);
                    Matrix3D rotatedAxes = Matrix3D.Multiply(axes, rotation);
                    // The rotated columns are copied back as the final basis and replace the
                    // unrotated Y and Z assigned above.
                    localPlane.BasisX = new Autodesk.Revit.DB.XYZ(rotatedAxes.M11, rotatedAxes.M21, rotatedAxes.M31);
                    localPlane.BasisY = new Autodesk.Revit.DB.XYZ(rotatedAxes.M12, rotatedAxes.M22, rotatedAxes.M32);
                    localPlane.BasisZ = new Autodesk.Revit.DB.XYZ(rotatedAxes.M13, rotatedAxes.M23, rotatedAxes.M33);
                }
            }
            // Origin is never set, so it stays at (0,0,0) from Identity; only the basis vectors
            // carry the element's orientation.
            return localPlane;
        }
    }
}

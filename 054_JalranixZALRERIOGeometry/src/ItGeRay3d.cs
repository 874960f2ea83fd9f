using Autodesk.Revit.DB;
using Autodesk.Revit.ApplicationServices;

namespace Jalranix.ZALRERIO.Geometry
{
    // This is the class from the C++ API ItGe (ACGE in fact) wrapped for the C# API

    /// <summary>
    /// This class manages open-ended lines in 3d space.
    /// </summary>

    public class ItGeRay3d : ItGeLinearEnt3d
    {
#region AcGe Interop Wrappers
        /// <summary>
        /// Same ownership scheme as the 2D ray: This holds the native handle and is replaced by
        /// every native call that returns one.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("AcGeWrapper.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        static extern System.IntPtr acgeray3d_create();
        [System.Runtime.InteropServices.DllImport("AcGeWrapper.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        static extern System.IntPtr acgeray3d_copy(System.IntPtr ray);
        [System.Runtime.InteropServices.DllImport("AcGeWrapper.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        static extern System.IntPtr acgeray3d_createPoints(System.IntPtr pnt1, System.IntPtr pnt3);
        [System.Runtime.InteropServices.DllImport("AcGeWrapper.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        static extern System.IntPtr acgeray3d_createPointVector(System.IntPtr pnt, System.IntPtr vec);
        [System.Runtime.InteropServices.DllImport("AcGeWrapper.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        static extern void acgeray3d_free(System.IntPtr _this);
        [System.Runtime.InteropServices.DllImport("AcGeWrapper.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        static extern System.IntPtr acgeray3d_setPoints(System.IntPtr ray, System.IntPtr pnt1, System.IntPtr pnt3);
        [System.Runtime.InteropServices.DllImport("AcGeWrapper.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        static extern System.IntPtr acgeray3d_setPointVector(System.IntPtr ray, System.IntPtr pnt, System.IntPtr vec);
        [System.Runtime.InteropServices.DllImport("AcGeWrapper.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        static extern System.IntPtr acgeray3d_assign(System.IntPtr rayThis, System.IntPtr rayOther);
#endregion

        /// <summary>
        /// Default constructor.
        /// </summary>

        public ItGeRay3d()
        {
            This = acgeray3d_create();
        }

        /// <summary>
        /// Takes ownership of an existing native handle, which Dispose later frees.
        /// </summary>
        internal ItGeRay3d(System.IntPtr _this)
        {
            This = _this;
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>

        public ItGeRay3d(ItGeRay3d ray)
        {
            // A null source throws NullReferenceException here, before the Ok check.
            if (!ray.Ok) {
                throw (new System.ArgumentNullException("ray", "Source Line is not initialized"));
            }
            This = acgeray3d_copy(ray);
        }

        /// <summary>
        /// Constructs a new ray from the specified point and direction vector.
        /// </summary>
        /// <param name="pnt">Defined 3D point.</param>
        /// <param name="vec">Normalized 3D vector.</param>
        /// <returns>This ray.</returns>

        public ItGeRay3d(ItGePoint3d pnt, ItGeVector3d vec)
        {
            if (pnt == null) {
                throw (new System.ArgumentNullException("pnt", "Source Point is not initialized"));
            }
            if (vec == null) {
                throw (new System.ArgumentNullException("vec", "Source Vector is not initialized"));
            }
            This = acgeray3d_createPointVector(new ItGePoint3dAlt(pnt), new ItGeVector3dAlt(vec));
        }

        /// <summary>
        /// Constructs a new ray from the two specified points.
        /// </summary>
        /// <param name="pnt1">Defined 3D point.</param>
        /// <param name="pnt2">Defined 3D point.</param>
        /// <returns>This ray.</returns>
        /// <remarks>
        /// <list type="bullet">
        /// <item>Point designated by pnt1 is the point assigned to the line via the base class's point member.</item>
        /// <item>The line's direction vector will be: pnt2 - pnt1, normalized.</item>
        /// </list>
        /// </remarks>

        public ItGeRay3d(ItGePoint3d pnt1, ItGePoint3d pnt2)
        {
            if ((pnt1 == null) || (pnt2 == null)) {
                throw (new System.ArgumentNullException("pnt1 or pnt2", "Source Point is not initialized"));
            }
            This = acgeray3d_createPoints(new ItGePoint3dAlt(pnt1), new ItGePoint3dAlt(pnt2));
        }

        /// <summary>
        /// The finalizer frees the native ray if Dispose was not called; Dispose does not suppress
        /// finalization, but the Ok check makes a second call return early.
        /// </summary>
        ~ItGeRay3d()
        {
            this.Dispose();
        }

        public override void Dispose()
        {
            if (!this.Ok) {
                return;
            }
            acgeray3d_free(This);
            // Zeroing the handle makes Ok false, so a repeated Dispose does not free it twice.
            This = System.IntPtr.Zero;
        }

        /// <summary>
        /// Defines the ray to start at the specified point moving in the direction and sense of the specified vector.
        /// </summary>
        /// <param name="pnt">Defined 3d point.</param>
        /// <param name="vec">Normalized 3d vector.</param>
        /// <returns>This 3d ray.</returns>

        public ItGeRay3d set(ItGePoint3d pnt, ItGeVector3d vec)
        {
            if (pnt == null) {
                throw (new System.ArgumentNullException("pnt", "Source Point is not initialized"));
            }
            if (vec == null) {
                throw (new System.ArgumentNullException("vec", "Source Vector is not initialized"));
            }
            // The native call returns the handle stored back into This, so the result must be
            // assigned.
            This = acgeray3d_setPointVector(this, new ItGePoint3dAlt(pnt), new ItGeVector3dAlt(vec));
            return this;
        }

        /// <summary>
        /// Defines the ray to start at the point pnt1 and extend through pnt2.
        /// </summary>
        /// <param name="pnt1">Defined 3d point.</param>
        /// <param name="pnt2">Defined 3d point.</param>
        /// <returns>This 3d ray.</returns>

        public ItGeRay3d set(ItGePoint3d pnt1, ItGePoint3d pnt2)
        {
            if ((pnt1 == null) || (pnt2 == null)) {
                throw (new System.ArgumentNullException("pnt1 or pnt2", "Source Point is not initialized"));
            }
            This = acgeray3d_setPoints(this, new ItGePoint3dAlt(pnt1), new ItGePoint3dAlt(pnt2));
            return this;
        }

        public override bool copyFrom(ItGeEntity3d ent)
        {
            if (!ent.Ok || !(ent is ItGeRay3d)) {
                return false;
            }
            // Returns false for an uninitialized or non-ray source instead of throwing.
            This = acgeray3d_assign(this, ent);
            return true;
        }

        /// <summary>
        /// Projects onto XY by dropping z. The 2D direction is not normalized, and a ray along Z
        /// gives a zero vector.
        /// </summary>
        public override ItGeEntity2d copy2d()
        {
            ItGePoint3d pt;
            if (!hasStartPoint(out pt)) {
                return null;
            }
            ItGePoint2d pt2d = new ItGePoint2d(pt.x, pt.y);
            ItGeVector2d vec = new ItGeVector2d(direction().x, direction().y);
            ItGeRay2d ln2d = new ItGeRay2d(pt2d, vec);
            ln2d.refEdge = this.refEdge;
            return ln2d;
        }

        /// <summary>
        /// Always throws, so callers must not convert rays to host curves.
        /// </summary>
        public override Curve asRevitCurve(Application app)
        {
            throw (new System.NotImplementedException("There is no correspondence for rays in Revit"));
        }
    }
}

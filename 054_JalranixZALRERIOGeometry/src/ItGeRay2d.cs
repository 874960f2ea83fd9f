using System.Runtime.Serialization;

namespace Jalranix.ZALRERIO.Geometry
{
    // This is the class from the C++ API ItGe (ACGE in fact) wrapped for the C# API

    /// <summary>
    /// This class manages open-ended lines in 2d space.
    /// </summary>

    [DataContract(IsReference = true)]
    public class ItGeRay2d : ItGeLinearEnt2d
    {
#region AcGe Interop Wrappers
        /// <summary>
        /// Each instance owns a native ray handle in This; every create, copy and set call returns
        /// a handle that replaces it.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("AcGeWrapper.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        static extern System.IntPtr acgeray2d_create();
        [System.Runtime.InteropServices.DllImport("AcGeWrapper.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        static extern System.IntPtr acgeray2d_copy(System.IntPtr ray);
        [System.Runtime.InteropServices.DllImport("AcGeWrapper.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        static extern System.IntPtr acgeray2d_createPoints(System.IntPtr pnt1, System.IntPtr pnt2);
        [System.Runtime.InteropServices.DllImport("AcGeWrapper.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        static extern System.IntPtr acgeray2d_createPointVector(System.IntPtr pnt, System.IntPtr vec);
        [System.Runtime.InteropServices.DllImport("AcGeWrapper.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        static extern void acgeray2d_free(System.IntPtr _this);
        [System.Runtime.InteropServices.DllImport("AcGeWrapper.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        static extern System.IntPtr acgeray2d_setPoints(System.IntPtr ray, System.IntPtr pnt1, System.IntPtr pnt2);
        [System.Runtime.InteropServices.DllImport("AcGeWrapper.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        static extern System.IntPtr acgeray2d_setPointVector(System.IntPtr ray, System.IntPtr pnt, System.IntPtr vec);
        [System.Runtime.InteropServices.DllImport("AcGeWrapper.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        static extern System.IntPtr acgeray2d_assign(System.IntPtr rayThis, System.IntPtr rayOther);
#endregion
        
        /// <summary>
        /// Default constructor.
        /// </summary>

        public ItGeRay2d()
        {
            this.This = acgeray2d_create();
        }

        /// <summary>
        /// Takes ownership of an existing native handle, which Dispose later frees.
        /// </summary>
        internal ItGeRay2d(System.IntPtr _this)
        {
            this.This = _this;
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>

        public ItGeRay2d(ItGeRay2d line)
        {
            // A null source throws NullReferenceException here, before the Ok check.
            if (!line.Ok) {
                throw (new System.ArgumentNullException("line", "Source Line is not initialized"));
            }
            this.This = acgeray2d_copy(line);
        }


        /// <summary>
        /// Constructs a new ray from the specified point and direction vector.
        /// </summary>
        /// <param name="pnt">Defined 2D point.</param>
        /// <param name="vec">Normalized 2D vector.</param>
        /// <returns>This ray.</returns>

        public ItGeRay2d(ItGePoint2d pnt, ItGeVector2d vec)
        {
            if (pnt == null) {
                throw (new System.ArgumentNullException("pnt", "Source Point is not initialized"));
            }
            if (vec == null) {
                throw (new System.ArgumentNullException("vec", "Source Vector is not initialized"));
            }
            ItGePoint2dAlt pntAlt = new ItGePoint2dAlt(pnt);
            ItGeVector2dAlt vecAlt = new ItGeVector2dAlt(vec);
            This = acgeray2d_createPointVector(pntAlt, vecAlt);
        }

        /// <summary>
        /// Constructs a new ray from the two specified points.
        /// </summary>
        /// <param name="pnt1">Defined 2D point.</param>
        /// <param name="pnt2">Defined 2D point.</param>
        /// <returns>This ray.</returns>
        /// <remarks>
        /// <list type="bullet">
        /// <item>Point designated by pnt1 is the point assigned to the line via the base class's point member.</item>
        /// <item>The line's direction vector will be: pnt2 - pnt1, normalized.</item>
        /// </list>
        /// </remarks>

        public ItGeRay2d(ItGePoint2d pnt1, ItGePoint2d pnt2)
        {
            if ((pnt1 == null) || (pnt2 == null)) {
                throw (new System.ArgumentNullException("pnt1 or pnt2", "Source Point is not initialized"));
            }
            ItGePoint2dAlt pnt1Alt = new ItGePoint2dAlt(pnt1);
            ItGePoint2dAlt pnt3Alt = new ItGePoint2dAlt(pnt2);
            This = acgeray2d_createPoints(pnt1Alt, pnt3Alt);
        }

        // Destructor.

        ~ItGeRay2d()
        {
            // The finalizer frees the native ray if Dispose was not called; Dispose does not
            // suppress finalization, but the Ok check makes a second call return early.
            this.Dispose();
        }

        public override void Dispose()
        {
            if (!this.Ok) {
                return;
            }
            acgeray2d_free(This);
            // Zeroing the handle makes Ok false, so a repeated Dispose does not free it twice.
            This = System.IntPtr.Zero;
        }

        /// <summary>
        /// Defines the ray to start at the specified point moving in the direction and sense of the specified vector.
        /// </summary>
        /// <param name="pnt">Defined 2d point.</param>
        /// <param name="vec">Normalized 2d vector.</param>
        /// <returns>This 2d ray.</returns>

        public ItGeRay2d set(ItGePoint2d pnt, ItGeVector2d vec)
        {
            if (pnt == null) {
                throw (new System.ArgumentNullException("pnt", "Source Point is not initialized"));
            }
            if (vec == null) {
                throw (new System.ArgumentNullException("vec", "Source Vector is not initialized"));
            }
            ItGePoint2dAlt pntAlt = new ItGePoint2dAlt(pnt);
            ItGeVector2dAlt vecAlt = new ItGeVector2dAlt(vec);
            // The native call returns the handle stored back into This, so the result must be
            // assigned.
            This = acgeray2d_setPointVector(this, pntAlt, vecAlt);
            return this;
        }

        /// <summary>
        /// Defines the ray to start at the point pnt1 and extend through pnt2.
        /// </summary>
        /// <param name="pnt1">Defined 2d point.</param>
        /// <param name="pnt2">Defined 2d point.</param>
        /// <returns>This 2d ray.</returns>

        public ItGeRay2d set(ItGePoint2d pnt1, ItGePoint2d pnt2)
        {
            if ((pnt1 == null) || (pnt2 == null)) {
                throw (new System.ArgumentNullException("pnt1 or pnt2", "Source Point is not initialized"));
            }
            ItGePoint2dAlt pnt1Alt = new ItGePoint2dAlt(pnt1);
            ItGePoint2dAlt pnt3Alt = new ItGePoint2dAlt(pnt2);
            This = acgeray2d_setPoints(this, pnt1Alt, pnt3Alt);
            return this;
        }

        public override bool copyFrom(ItGeEntity2d ent)
        {
            if (!ent.Ok || !(ent is ItGeRay2d)) {
                return false;
            }
            // Returns false for an uninitialized or non-ray source instead of throwing.
            this.This = acgeray2d_assign(this, ent);
            return true;
        }

        /// <summary>
        /// Determine whether the ray is equal to the specified curve.
        /// </summary>
        public override bool isEqualTo(ItGeCurve2d curve)
        {
            ItGeRay2d ray = curve as ItGeRay2d;
            if (ray == null) {
                return false;
            }
            else {
                // Base points are compared with ==, so rays that differ only within tolerance are
                // not equal.
                if (this.pointOnLine() == ray.pointOnLine() && this.direction.isCodirectionalTo(ray.direction)) {
                    return true;
                }
                else {
                    return false;
                }
            }
        }

        /// <summary>
        /// Serialized through point and direc; each setter rebuilds the native ray from the stored
        /// value and the other component.
        /// </summary>
        [DataMember]
        private ItGePoint2d point {
            get {
                return pointOnLine();
            }
            set {
                this.set(value, this.direction);
            }
        }

        [DataMember]
        private ItGeVector2d direc {
            get {
                return this.direction;
            }
            set {
                this.set(this.pointOnLine(), value);
            }
        }

        /// <summary>
        /// Deserialization skips constructors, so a native ray must exist before the DataMember
        /// setters call set.
        /// </summary>
        [OnDeserializing]
        private void onDeserializing(StreamingContext context)
        {
            this.This = acgeray2d_create();
        }
    }
}

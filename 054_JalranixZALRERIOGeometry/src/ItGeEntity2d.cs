using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Jalranix.ZALRERIO.Geometry
{
    /// <summary>
    /// Base of the 2d entities. A wrapper over a native object is Ok while it holds its handle;
    /// managed entities override Ok.
    /// </summary>
    [DataContract(IsReference = true)]
    public abstract class ItGeEntity2d : ItGeBase
    {
        public override bool Ok
        {
            get { return This != IntPtr.Zero; }
        }

        public virtual bool copyFrom(ItGeEntity2d ent)
        {
            return false;
        }

        /// <summary>
        /// A new entity of the same class holding the same geometry.
        /// </summary>
        public virtual ItGeEntity2d copy()
        {
            ItGeEntity2d ent = (ItGeEntity2d)Activator.CreateInstance(GetType(), true);
            ent.copyFrom(this);
            return ent;
        }

        public virtual EntityId type()
        {
            return EntityId.kEntity2d;
        }

        public virtual bool isKindOf(EntityId entType)
        {
            return ItGeBase.isKind(this, entType);
        }

        public virtual ItGeEntity2d transformBy(ItGeMatrix2d mat)
        {
            throw new NotSupportedException(GetType().Name + " cannot be transformed");
        }

        public ItGeEntity2d translateBy(ItGeVector2d vec)
        {
            return transformBy(ItGeMatrix2d.translation(vec));
        }

        public ItGeEntity2d rotateBy(double angle, ItGePoint2d wrtPoint = null)
        {
            return transformBy(ItGeMatrix2d.rotation(angle, wrtPoint));
        }

        public ItGeEntity2d mirror(ItGeLine2d line)
        {
            return transformBy(ItGeMatrix2d.mirroring(line));
        }

        public virtual ItGeEntity3d copy3d()
        {
            return null;
        }
    }

    /// <summary>
    /// Base of the 3d entities. A wrapper over a native object is Ok while it holds its handle;
    /// managed entities override Ok.
    /// </summary>
    [DataContract(IsReference = true)]
    public abstract class ItGeEntity3d : ItGeBase
    {
        public override bool Ok
        {
            get { return This != IntPtr.Zero; }
        }

        public virtual bool copyFrom(ItGeEntity3d ent)
        {
            return false;
        }

        public virtual ItGeEntity3d copy()
        {
            ItGeEntity3d ent = (ItGeEntity3d)Activator.CreateInstance(GetType(), true);
            ent.copyFrom(this);
            return ent;
        }

        public virtual EntityId type()
        {
            return EntityId.kEntity3d;
        }

        public virtual bool isKindOf(EntityId entType)
        {
            return ItGeBase.isKind(this, entType);
        }

        public virtual ItGeEntity3d transformBy(ItGeMatrix3d xfm)
        {
            // A bound block hands back its own type, so it hides this method; reached through
            // the base it still transforms.
            if (this is ItGeBoundBlock3d block)
                return block.transformBy(xfm);
            throw new NotSupportedException(GetType().Name + " cannot be transformed");
        }

        public ItGeEntity3d translateBy(ItGeVector3d vec)
        {
            return transformBy(ItGeMatrix3d.translation(vec));
        }

        public ItGeEntity3d rotateBy(double angle, ItGeVector3d axis, ItGePoint3d wrtPoint = null)
        {
            return transformBy(ItGeMatrix3d.rotation(angle, axis, wrtPoint ?? ItGePoint3d.kOrigin));
        }

        public virtual ItGeEntity2d copy2d()
        {
            return null;
        }

        public virtual ItGeBoundBlock3d boundBlock()
        {
            throw new NotSupportedException(GetType().Name + " has no bound block");
        }
    }
}

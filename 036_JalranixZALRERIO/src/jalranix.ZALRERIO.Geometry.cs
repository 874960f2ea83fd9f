/*
 * Serializable snapshots of Revit curves. A base class keeps the two end points, and subclasses
 * for lines, arcs, NURBS, helices, ellipses and Hermite splines add the shape data each kind
 * needs. Each subclass constructor runs the base first, then its own initClass and initGeom.
 * Classes holding lists create them in initClass, which also runs before deserialization. Equality
 * treats end points as unordered and compares numeric shape data within a tolerance. Each class
 * returns a constant hash code, so objects that compare equal share one.
 */
using System;
using System.Collections.Generic;

using Autodesk.Revit.DB;
using System.Linq;
using System.Runtime.Serialization;
using Jalranix.ZALRERIO.Geometry;

namespace Jalranix.ZALRERIO {
    [DataContract]
    class ItGeomStorageBase : IExtensibleDataObject,IEquatable<ItGeomStorageBase> {
        /// <summary>
        /// Calls this class's own private initClass and initGeom. The same-named methods in
        /// subclasses are separate private methods, run from the subclass constructors after this
        /// one finishes.
        /// </summary>
        protected ItGeomStorageBase( Autodesk.Revit.DB.Curve geom ) {
            initClass();
            initGeom( geom );
        }
        /// <summary>
        /// Records the curve's end points at indices 0 and 1, converted to the library's point
        /// type.
        /// </summary>
        void initGeom( Autodesk.Revit.DB.Curve geom ) {
            startPoint = geom.GetEndPoint( 0 ).asPoint();
            endPoint = geom.GetEndPoint( 1 ).asPoint();
        }
        void initClass() {
        }

        [DataMember]
        public ItGePoint3d startPoint { get; private set; }
        [DataMember]
        public ItGePoint3d endPoint { get; private set; }

        /// <summary>
        /// Keeps members from stored data that this contract does not declare, so they survive a
        /// load and save round trip.
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }

        /// <summary>
        /// End points match in either order, so a curve from A to B equals one from B to A. Points
        /// compare with their own Equals.
        /// </summary>
        public bool Equals( ItGeomStorageBase other ) {
            if( other == null ) return false;
            if( ReferenceEquals( this,other ) ) return true;
            return
                Object.Equals( startPoint,other.startPoint ) && Object.Equals( endPoint,other.endPoint ) ||
                Object.Equals( startPoint,other.endPoint ) && Object.Equals( endPoint,other.startPoint );
        }

        /// <summary>
        /// The runtime types must be identical, so a line never equals an arc that has the same end
        /// points.
        /// </summary>
        public override bool Equals( object obj ) {
            if( null == obj ) return false;
            if( ReferenceEquals( this,obj ) ) return true;
            if( obj.GetType() != this.GetType() ) return false;
            return Equals( (ItGeomStorageBase)obj );
        }

        /// <summary>
        /// A constant hash stays consistent with the order-free, tolerance-based Equals; all
        /// instances of this class share one bucket.
        /// </summary>
        public override int GetHashCode() {
            return 0;
        }
    }

    /// <summary>
    /// Lines need only the end points kept by the base, so this class adds no data of its own.
    /// </summary>
    [DataContract]
    class ItLineStorage : ItGeomStorageBase {
        public ItLineStorage( Autodesk.Revit.DB.Line geom ) : base( geom ) {
            initClass();
            initGeom( geom );
        }
        void initClass() {
        }
        void initGeom( Autodesk.Revit.DB.Line geom ) {
            geom.unused();
        }
    }

    [DataContract]
    class ItArcStorage : ItGeomStorageBase,IEquatable<ItArcStorage> {
        public ItArcStorage( Autodesk.Revit.DB.Arc geom ) : base( geom ) {
            initClass();
            initGeom( geom );
        }

        /// <summary>
        /// Beyond the base's end points, an arc keeps its center, plane normal, radius and both
        /// axis directions.
        /// </summary>
        void initGeom( Autodesk.Revit.DB.Arc geom ) {
            center = geom.Center.asPoint();
            normal = geom.Normal.asVector();
            radius = geom.Radius;
            xDir = geom.XDirection.asVector();
            yDir = geom.YDirection.asVector();
        }
        void initClass() {
        }
        /// <summary>
        /// Runs before the serializer sets members, mirroring the constructor; initClass is empty
        /// for arcs.
        /// </summary>
        [OnDeserializing]
        void OnDeserializing( StreamingContext context ) {
            initClass();
        }

        [DataMember]
        public ItGePoint3d center { get; private set; }
        [DataMember]
        public ItGeVector3d normal { get; private set; }
        [DataMember]
        public double radius { get; private set; }
        [DataMember]
        public ItGeVector3d xDir { get; private set; }
        [DataMember]
        public ItGeVector3d yDir { get; private set; }


        /// <summary>
        /// A null argument fails the base check before any field is read. The radius is compared
        /// within ItConstants.Epsilon. The center and vectors compare with their types' Equals.
        /// </summary>
        public bool Equals( ItArcStorage other ) {
            bool result = base.Equals( other );
            result = result && radius.Eq( other.radius,ItConstants.Epsilon );
            result = result && Object.Equals( center,other.center );
            result = result && Object.Equals( normal,other.normal );
            result = result && Object.Equals( xDir,other.xDir );
            result = result && Object.Equals( yDir,other.yDir );
            return result;
        }

        public override bool Equals( object obj ) {
            if( null == obj ) return false;
            if( ReferenceEquals( this,obj ) ) return true;
            // Requires the exact runtime type before the typed comparison.
            if( obj.GetType() != this.GetType() ) return false;
            return Equals( (ItArcStorage)obj );
        }

        /// <summary>
        /// Constant hash, consistent with the tolerant Equals.
        /// </summary>
        public override int GetHashCode() {
            return 2;
        }
    }

    [DataContract]
    class ItNurbStorage : ItGeomStorageBase, IEquatable<ItNurbStorage> {
        public ItNurbStorage( Autodesk.Revit.DB.NurbSpline geom ) : base( geom ) {
            initClass();
            initGeom( geom );
        }
        /// <summary>
        /// Control points are converted to library points, and weights and knots are taken as
        /// doubles. initClass has already created the lists, so AddRange has a target.
        /// </summary>
        void initGeom( Autodesk.Revit.DB.NurbSpline geom ) {
            controlPoints.AddRange( geom.CtrlPoints.Select( ( p ) => {
                return p.asPoint();
            } ) );
            weights.AddRange( geom.Weights.OfType<double>() );
            knots.AddRange( geom.Knots.OfType<double>() );
        }
        /// <summary>
        /// Creates empty lists. It runs in the constructor before initGeom and again before
        /// deserialization, so the list properties are never null when filled or compared.
        /// </summary>
        void initClass() {
            controlPoints = new List<ItGePoint3d>();
            weights = new List<double>();
            knots = new List<double>();
        }
        [OnDeserializing]
        void OnDeserializing( StreamingContext context ) {
            initClass();
        }

        [DataMember]
        public List<ItGePoint3d> controlPoints { get; private set; }
        [DataMember]
        public List<double> weights { get; private set; }
        [DataMember]
        public List<double> knots { get; private set; }

        /// <summary>
        /// Each list needs the same count, and no element of this list may be missing from the
        /// other. Weights and knots use the double comparer; points use their own Equals. This is a
        /// count plus set membership test, so order is ignored; for example, weights {1,1,2} and
        /// {1,2,2} pass it.
        /// </summary>
        public bool Equals( ItNurbStorage other ) {
            bool bRes = base.Equals( other );
            bRes = bRes && weights.Count == other.weights.Count && weights.Except( other.weights,ItComparerFactory.doubleEqualityComparer ).none();
            bRes = bRes && knots.Count == other.knots.Count && knots.Except( other.knots,ItComparerFactory.doubleEqualityComparer ).none();
            bRes = bRes && controlPoints.Count == other.controlPoints.Count && controlPoints.Except( other.controlPoints ).none();
            return bRes;
        }

        public override bool Equals( object obj ) {
            if( null == obj ) return false;
            if( ReferenceEquals( this,obj ) ) return true;
            if( obj.GetType() != GetType() ) return false;
            return Equals( (ItNurbStorage)obj );
        }

        /// <summary>
        /// Constant hash, consistent with the order-free list comparison.
        /// </summary>
        public override int GetHashCode() {
            return 3;
        }
    }

    [DataContract]
    class ItHelixStorage : ItGeomStorageBase, IEquatable<ItHelixStorage> {
        public ItHelixStorage( Autodesk.Revit.DB.CylindricalHelix geom ) : base( geom ) {
            initClass();
            initGeom( geom );
        }
        /// <summary>
        /// Keeps the helix base point, height, handedness, pitch, radius and its three axis vectors
        /// alongside the base's end points.
        /// </summary>
        void initGeom( Autodesk.Revit.DB.CylindricalHelix geom ) {
            basepoint = geom.BasePoint.asPoint();
            height = geom.Height;
            isRightHanded = geom.IsRightHanded;
            pitch = geom.Pitch;
            radius = geom.Radius;
            xVec = geom.XVector.asVector();
            yVec = geom.YVector.asVector();
            zVec = geom.ZVector.asVector();
        }
        void initClass() {
        }
        /// <summary>
        /// Runs before the serializer sets members; initClass is empty for helices.
        /// </summary>
        [OnDeserializing]
        void OnDeserializing( StreamingContext context ) {
            initClass();
        }

        [DataMember]
        public ItGePoint3d basepoint { get; private set; }
        [DataMember]
        public double height { get; private set; }
        [DataMember]
        public bool isRightHanded { get; private set; }
        [DataMember]
        public double pitch { get; private set; }
        [DataMember]
        public double radius { get; private set; }
        [DataMember]
        public ItGeVector3d xVec { get; private set; }
        [DataMember]
        public ItGeVector3d yVec { get; private set; }
        [DataMember]
        public ItGeVector3d zVec { get; private set; }

        public bool Equals( ItHelixStorage other ) {
            // Pitch, radius and height compare within ItConstants.Epsilon, and handedness must
            // match exactly. The base point and the three vectors use their types' Equals. Base
            // equality runs first, so a null argument returns false.
            return base.Equals( other ) && pitch.Eq( other.pitch,ItConstants.Epsilon ) && radius.Eq( other.radius,ItConstants.Epsilon ) && height.Eq( other.height,ItConstants.Epsilon ) && isRightHanded == other.isRightHanded && Object.Equals( basepoint,other.basepoint ) && Object.Equals( xVec,other.xVec ) && Object.Equals( yVec,other.yVec ) && Object.Equals( zVec,other.zVec );
        }

        public override bool Equals( object obj ) {
            if( null == obj ) return false;
            if( ReferenceEquals( this,obj ) ) return true;
            if( obj.GetType() != GetType() ) return false;
            return Equals( (ItHelixStorage)obj );
        }

        public override int GetHashCode() {
            // Constant hash, consistent with the tolerant Equals.
            return 4;
        }
    }

    [DataContract]
    class ItEllipseStorage : ItGeomStorageBase, IEquatable<ItEllipseStorage> {
        public ItEllipseStorage( Autodesk.Revit.DB.Ellipse geom ) : base( geom ) {
            initClass();
            initGeom( geom );
        }

        /// <summary>
        /// Keeps the center, normal, both axis directions and both radii alongside the base's end
        /// points.
        /// </summary>
        void initGeom( Autodesk.Revit.DB.Ellipse geom ) {
            center = geom.Center.asPoint();
            normal = geom.Normal.asVector();
            xDir = geom.XDirection.asVector();
            yDir = geom.YDirection.asVector();
            radiusX = geom.RadiusX;
            radiusY = geom.RadiusY;
        }
        void initClass() {
        }
        [OnDeserializing]
        void OnDeserializing( StreamingContext context ) {
            initClass();
        }

        [DataMember]
        public ItGePoint3d center { get; private set; }
        [DataMember]
        public double radiusX { get; private set; }
        [DataMember]
        public double radiusY { get; private set; }
        [DataMember]
        public ItGeVector3d normal { get; private set; }
        [DataMember]
        public ItGeVector3d xDir { get; private set; }
        [DataMember]
        public ItGeVector3d yDir { get; private set; }

        public bool Equals( ItEllipseStorage other ) {
            // The center is compared with isEqualTo, passing a null tolerance, unlike the arc,
            // which uses Object.Equals. Both radii compare within ItConstants.Epsilon.
            return base.Equals( other ) && center.isEqualTo( other.center,(ItGeTol)null ) && radiusX.Eq( other.radiusX,ItConstants.Epsilon ) && radiusY.Eq( other.radiusY,ItConstants.Epsilon ) && Object.Equals( normal,other.normal ) && Object.Equals( xDir,other.xDir ) && Object.Equals( yDir,other.yDir );
        }

        public override bool Equals( object obj ) {
            if( null == obj ) return false;
            if( ReferenceEquals( this,obj ) ) return true;
            if( obj.GetType() != GetType() ) return false;
            return Equals( (ItEllipseStorage)obj );
        }

        public override int GetHashCode() {
            // Constant hash, consistent with the tolerant Equals.
            return 5;
        }
    }

    [DataContract]
    class ItHermiteStorage : ItGeomStorageBase, IEquatable<ItHermiteStorage> {
        public ItHermiteStorage( Autodesk.Revit.DB.HermiteSpline geom ) : base( geom ) {
            initClass();
            initGeom( geom );
        }

        /// <summary>
        /// Keeps control points, parameters and tangents as converted lists, plus the periodic
        /// flag. The lists exist because initClass runs first.
        /// </summary>
        void initGeom( Autodesk.Revit.DB.HermiteSpline geom ) {
            controlPoints.AddRange( geom.ControlPoints.Select( ( p ) => {
                return p.asPoint();
            } ) );
            parameters.AddRange( geom.Parameters.OfType<double>() );
            tangents.AddRange( geom.Tangents.Select( ( p ) => {
                return p.asVector();
            } ) );
            isPeriodic = geom.IsPeriodic;
        }
        /// <summary>
        /// Creates empty lists before initGeom and before deserialization, so none of them is null
        /// when filled.
        /// </summary>
        void initClass() {
            controlPoints = new List<ItGePoint3d>();
            parameters = new List<double>();
            tangents = new List<ItGeVector3d>();
        }
        [OnDeserializing]
        void OnDeserializing( StreamingContext context ) {
            initClass();
        }

        [DataMember]
        public List<ItGePoint3d> controlPoints { get; private set; }
        [DataMember]
        public List<double> parameters { get; private set; }
        [DataMember]
        public List<ItGeVector3d> tangents { get; private set; }
        [DataMember]
        public bool isPeriodic { get; private set; }

        /// <summary>
        /// Periodicity must match. Parameters use the double comparer, while points and tangents
        /// use their types' Equals. Each list is checked by count plus set membership, as in the
        /// NURBS class, so order is ignored.
        /// </summary>
        public bool Equals( ItHermiteStorage other ) {
            bool bRes = base.Equals( other );
            bRes = bRes && isPeriodic == other.isPeriodic;
            bRes = bRes && parameters.Count == other.parameters.Count && parameters.Except( other.parameters,ItComparerFactory.doubleEqualityComparer ).none();
            bRes = bRes && controlPoints.Count == other.controlPoints.Count && controlPoints.Except( other.controlPoints ).none();
            bRes = bRes && tangents.Count == other.tangents.Count && tangents.Except( other.tangents ).none();
            return bRes;
        }

        public override bool Equals( object obj ) {
            if( null == obj ) return false;
            if( ReferenceEquals( this,obj ) ) return true;
            if( obj.GetType() != GetType() ) return false;
            return Equals( (ItHermiteStorage)obj );
        }

        public override int GetHashCode() {
            // Constant hash, consistent with the order-free comparison.
            return 6;
        }
    }
} // namespace Jalranix.ZALRERIO

// Stand-in for the steel engine's automation COM library (AstSTEELAUTOMATIONLib): the interfaces
// of its geometry, model objects and joints, with the members the joint-design code calls. The
// geometry ones are implemented with real math by the DSCGEOMCOMLib stand-in, the model ones by
// Beam and StressModuleJoint here.
using System.Collections;

namespace AstSTEELAUTOMATIONLib
{
    public interface IPoint3d
    {
        double x { get; set; }
        double y { get; set; }
        double z { get; set; }
        void Create(double x, double y, double z);
        void setFrom(IPoint3d other);
        IPoint3d Add(IVector3d v);
        IVector3d Subtract(IPoint3d other);
        double DistanceTo(IPoint3d other);
        void Project(IPlane plane, IVector3d direction);
        void orthoProject(IPlane plane);
        void TransformBy(IMatrix3d matrix);
        bool IsEqualTo(IPoint3d other, double tolerance);
    }

    public interface IVector3d
    {
        double x { get; set; }
        double y { get; set; }
        double z { get; set; }
        double Length { get; }
        void Create(double x, double y, double z);
        void setFrom(IVector3d other);
        IVector3d Add(IVector3d other);
        IVector3d Multiply(double factor);
        IVector3d Normalize();
        IVector3d CrossProduct(IVector3d other);
        double DotProduct(IVector3d other);
        double GetAngle(IVector3d other);
        bool IsParallelTo(IVector3d other, double tolerance);
        bool IsCodirectionalWithTol(IVector3d other, double tolerance);
        bool IsCodirectionalWith(IVector3d other);
        IVector3d ProjectByDir(IPlane plane, IVector3d direction);
        bool IsParallelWith(IVector3d other);
        bool IsPerpendicularTo(IVector3d other);
        void Project(IPlane plane);
        void TransformBy(IMatrix3d matrix);
    }

    public interface IMatrix3d
    {
        IMatrix3d Inverse { get; }
    }

    public interface IPlane
    {
        IVector3d Normal { get; }
        IPoint3d PointOnPlane { get; }
        void CreateFromPointAndNormal(IPoint3d point, IVector3d normal);
        double get_DistanceTo(IPoint3d point);
        bool intersectWithArc(IArc3d arc, out int nNoSolution, out IPoint3d sol1, out IPoint3d sol2);
        void CreateFromPoints(IPoint3d p1, IPoint3d p2, IPoint3d p3);
        void Translate(double distance);
        bool intersectWithLine(ILine3d line, out IPoint3d point);
        bool intersectWithPlanes(IPlane plane1, IPlane plane2, ref IPoint3d point);
    }

    public interface ICS3d
    {
        IPoint3d Origin { get; set; }
        IVector3d XAxis { get; set; }
        IVector3d YAxis { get; set; }
        IVector3d ZAxis { get; set; }
        void setFrom(ICS3d other);
        void RotateCSAroundZ(double angle);
        void RotateCSAroundY(double angle);
        IMatrix3d SetToAlignCS(ICS3d target);
        /// <summary>The matrix from this system to the world.</summary>
        IMatrix3d Matrix3d { get; }
    }

    public interface ICurve3d { }

    public interface ILine3d : ICurve3d
    {
        IPoint3d Origin { get; }
        IVector3d Direction { get; }
        void CreateFromVectorAndPoint(IPoint3d point, IVector3d direction);
    }

    public interface IArc3d : ICurve3d
    {
        IPoint3d Center { get; }
        IVector3d Normal { get; }
        double Radius { get; }
        void CreateFromPointAndNormal(IPoint3d center, IVector3d normal, double radius);
    }

    public interface IPoint3dArray : IEnumerable
    {
        int Count { get; }
        /// <summary>The point at the index (a COM variant: any integral value).</summary>
        IPoint3d this[object index] { get; }
        void Add(IPoint3d point);
        void Clear();
    }

    public interface IAugPolygon3d
    {
        IPoint3dArray Vertices { get; }
        double Area { get; }
        DSCGEOMCOMLib.ePolyValidity Validity { get; }
        void AppendNewVertex(IPoint3d point, object bulge, bool closed);
        void Reinitialize(bool keepNormal);
        void setFrom(IAugPolygon3d other);
        IVector3d Normal();
        void TransformBy(IMatrix3d matrix);
        void GetMomentsOfInertia(out double moment1, out double moment2, out double moment3, out DSCGEOMCOMLib.Point3d centroid);
        bool IsPointInside(IPoint3d point, bool onBoundaryIsInside, double tolerance);
        IPoint3dArray IntersectWithCurve(ICurve3d curve);
        void AppendVertex(IPoint3d point);
        double Perimeter { get; }
        void orthoProject(IPlane plane);
        void Project(IPlane plane, IVector3d direction);
    }

    public interface IAugPolygonsArray
    {
        int Count { get; }
        IAugPolygon3d this[object index] { get; }
    }

    public interface IUnit
    {
        void getKeys(out int type, out int typeId1, out int typeId2);
    }

    public interface IUnits
    {
        void getUnitOfDistance(IUnit unit);
    }

    public interface IAstObject
    {
        object Id { get; }
        bool IsKindOf(eClassType classType);
        /// <summary>The role the object plays in its joint (null when it has none).</summary>
        IRole RoleObject { get; }
    }

    public interface IRole
    {
        object Name { get; }
    }

    /// <summary>A feature of a beam (shortening, cope...).</summary>
    public interface IFeature
    {
        eFeatureType Type { get; }
    }

    public interface IBeamShortening : IFeature
    {
        eBeamEnd BeamEnd { get; }
        /// <summary>The cut's system (origin on the cut plane) and the cut plane's normal (out of the beam).</summary>
        ICS3d cs { get; }
        IVector3d Normal { get; }
    }

    public interface ILineSeg3d
    {
        IPoint3d Origin { get; }
        IVector3d Direction { get; }
        double Length { get; }
        IPoint3d StartPoint { get; }
        IPoint3d EndPoint { get; }
    }

    public interface ILineSeg3dArray
    {
        int Count { get; }
        ILineSeg3d this[int index] { get; }
    }

    /// <summary>A plate's body: crossed by lines and cut by planes.</summary>
    public interface IPlateModeler : IAstModeler
    {
        ILineSeg3dArray intersectWithPlane(IPlane plane);
    }

    public interface IPlate : IAstObject
    {
        double Thickness { get; }
        IPlateModeler getAstModeler(eBodyContext context);
        ICS3d getDefinitionPlaneCS();
        void getUpperAndLowerPlane(out IPlane upper, out IPlane lower);
    }

    public interface IWeld : IAstObject
    {
        /// <summary>-1 for a plain weld, otherwise the combined weld's kind.</summary>
        int IsCombiWelding();
    }

    public interface IFeatures
    {
        int Count { get; }
        IFeature this[int index] { get; }
    }

    public interface IAstObjectsArr : IEnumerable
    {
        int Count { get; }
        IAstObject this[object index] { get; }
        void Add(IAstObject obj);
    }

    public interface IProfTypeDSTVValues
    {
        double W1 { get; }
        double W2 { get; }
        double W3 { get; }
    }

    public interface IProfCalcVal
    {
        double Iy { get; }
    }

    public interface IProfType
    {
        string getSectionName();
        /// <summary>The section's shape letters (W, C, L, HSS...).</summary>
        void getSectionShape(out string shape);
        /// <summary>Points on the section's draft (gauge) lines, in the section's plane.</summary>
        IPoint3dArray getDraftLines();
        void getSectionClass(out string sectionClass, out string sectionGroup, out string internalName);
        IProfTypeDSTVValues getDSTVValues();
        IProfCalcVal getStructuralDataInfo();
        double getGeometricalData(eProfCommonData data);
        double getGeometricalDataAtPoint(eProfCommonData data, IPoint3d point);
        int getNumberOfStiffeners(eProfStiffenerType type);
        IAugPolygon3d getOuterAugPolygon(bool withRadius, double tolerance, bool mirror, bool reverse);
    }

    /// <summary>A model object made of one material (concrete parts among them).</summary>
    public interface IEqualPartObject : IAstObject
    {
        object Material { get; }
    }

    public interface IAstModeler
    {
        IPoint3dArray intersectWithLine(ILine3d line);
    }

    public interface IBeam : IAstObject
    {
        IFeatures getFeatures();
        /// <summary>
        /// The mitre cut with the other beam: this beam's system at its end, the cut plane's system
        /// (origin where the axes meet, Z along the bisector), and which end of each beam is cut.
        /// </summary>
        void getCutMiterCS(int index, IBeam other, ref ICS3d cs, ref ICS3d cutCS, ref eBeamEnd end, ref eBeamEnd otherEnd);
        /// <summary>A point of the reference axis at the beam's start and the axis direction, in world coordinates.</summary>
        void getRefAxisWCS(eProfRefAxis axis, out IPoint3d point, out IVector3d direction);
        IPoint3d StartPoint { get; }
        IPoint3d EndPoint { get; }
        ICS3d PhysicalCSStart { get; }
        ICS3d PhysicalCSMid { get; }
        ICS3d PhysicalCSEnd { get; }
        ICS3d get_PhysicalCSAt(eBeamEnd end);
        ICS3d getSysCSAt(eBeamEnd end);
        ICS3d getSysCSMid();
        ICS3d getCSAtPoint(IPoint3d point);
        IPoint3d getClosestPointToSystemline(IPoint3d point, bool extend);
        void getCutOuterCS(bool inner, IBeam other, int index, out ICS3d cs, out eBeamEnd end, bool physical);
        IMatrix3d getMatSysAsXY2Sys();
        IMatrix3d GetMatProf2WCS();
        IVector3d GetCurrentSys2Phys3dOffset();
        IAugPolygonsArray getOuterAugPolygonsAtPlane(eBodyContext context, IPlane plane, IPoint3d pointOnPlane, double tolerance);
        IProfType getProfType();
        IAstModeler getAstModeler(eBodyContext context);
    }

    public interface IBentBeam : IBeam
    {
        IArc3d get_SystemlineArc3d(bool physical);
    }

    public interface IBolt : IAstObject
    {
        IAstObjectsArr GetConnectedObjects();
    }

    public interface IDesignEfforts
    {
        double get_MElastic(eDesignEffortsStandard standard);
        double get_MElasticStartPercentage(eDesignEffortsStandard standard);
        double get_MElasticEndPercentage(eDesignEffortsStandard standard);
        double get_MPlastic(eDesignEffortsStandard standard);
        double get_MPlasticStartPercentage(eDesignEffortsStandard standard);
        double get_MPlasticEndPercentage(eDesignEffortsStandard standard);
        double get_PYielding(eDesignEffortsStandard standard);
        double get_PYieldingStartPercentage(eDesignEffortsStandard standard);
        double get_PYieldingEndPercentage(eDesignEffortsStandard standard);
        double get_TRElastic(eDesignEffortsStandard standard);
        double get_TRElasticStartPercentage(eDesignEffortsStandard standard);
        double get_TRElasticEndPercentage(eDesignEffortsStandard standard);
        double get_TRPlastic(eDesignEffortsStandard standard);
        double get_TRPlasticStartPercentage(eDesignEffortsStandard standard);
        double get_TRPlasticEndPercentage(eDesignEffortsStandard standard);
        double get_VR(eDesignEffortsStandard standard);
        double get_VRStartPercentage(eDesignEffortsStandard standard);
        double get_VREndPercentage(eDesignEffortsStandard standard);
    }

    public interface IJointEffort
    {
        object Value { get; set; }
    }

    public interface IJointEfforts
    {
        int Count { get; }
        IJointEffort this[int index] { get; }
        void Add(IJointEffort effort);
    }

    public interface IJointLoadingCase
    {
        string Name { get; set; }
        IJointEfforts JointEfforts { get; set; }
    }

    public interface IJointLoadingCases
    {
        int Count { get; }
        IJointLoadingCase this[int index] { get; }
        void Add(IJointLoadingCase loadingCase);
    }

    /// <summary>One row of the node's effort sets: a loading case with its forces and moments.</summary>
    public interface INodeEffortSet
    {
        string LoadingCase { get; }
        double Fx { get; }
        double Fy { get; }
        double Fz { get; }
        double Mx { get; }
        double My { get; }
        double Mz { get; }
    }

    public interface IJointCreator
    {
        ICS3d GetUCS();
        object GetAstID(object id);
    }

    public interface IStressModuleJoint
    {
        IUnits Units { get; }
        IAstObjectsArr InputObjects { get; }
        IAstObjectsArr CreatedObjects { get; }
        bool UseDetailedTorsors { get; }
        IJointCreator GetCreator();
        IJointEffort CreateJointEffort();
        IJointEfforts CreateJointEfforts();
        object CreateJointLoadingCase();
        IJointLoadingCases GetJointNSAModuleLoadingCases(INodeStressAppModule module);
        void SetJointNSAModuleLoadingCases(INodeStressAppModule module, IJointLoadingCases cases);
        int GetNodeInputObjectIds(object inputObject, ref string rowsKey, ref string creatorKey);
        int GetNodeEffortSetsLengthAtId(string rowsKey);
        INodeEffortSet GetNodeEffortSetAtId(string rowsKey, int index);
    }

    public interface INodeStressAppModule
    {
        StressModuleJoint Joint { get; }
    }
}

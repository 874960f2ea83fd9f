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
    }

    public interface ICS3d
    {
        IPoint3d Origin { get; set; }
        IVector3d XAxis { get; set; }
        IVector3d YAxis { get; set; }
        IVector3d ZAxis { get; set; }
        void setFrom(ICS3d other);
        void RotateCSAroundZ(double angle);
        IMatrix3d SetToAlignCS(ICS3d target);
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
        IPoint3d this[int index] { get; }
        void Add(IPoint3d point);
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
    }

    public interface IAugPolygonsArray
    {
        int Count { get; }
        IAugPolygon3d this[int index] { get; }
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
    }

    public interface IAstObjectsArr : IEnumerable
    {
        int Count { get; }
        IAstObject this[int index] { get; }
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

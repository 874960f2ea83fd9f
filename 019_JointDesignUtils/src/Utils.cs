using Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess;
using JointDesignUtils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;

namespace JointDesignUtils
{
    /// <summary>
    /// Holds only constants and static methods, so callers need no instance and nothing carries
    /// over from one call to the next.
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// Millimetres per inch, so 2 in × 25.4 gives 50.8 mm.
        /// </summary>
        public const double INCH = 25.4;
        /// <summary>
        /// Used below to fold angles into 0 to PI/2 and to turn radians into degrees.
        /// </summary>
        public const double PI = 3.141592653589793;
        /// <summary>
        /// Absolute tolerance shared by Equals, the rounding guards, point equality and contour
        /// queries.
        /// </summary>
        public const double Epsilon = 1e-06;
        /// <summary>
        /// Besides its own meaning, this 0.3 is also what getFrictionCoefficient returns for
        /// friction class 2.
        /// </summary>
        public const double PoissonCoeff = 0.3;

        public static void SortPoints(ref AstSTEELAUTOMATIONLib.IPoint3dArray points, AstSTEELAUTOMATIONLib.IVector3d vector)
        {
            // IntPtr.Size is 4 only in a 32-bit process, so the x86 helper is used there and every
            // other pointer size goes to the x64 helper; every wrapper down to
            // getAxisDirWithRefPoint repeats this split. The array is passed by ref, so the helper
            // may hand back a different, reordered array.
            if (IntPtr.Size == 4)
                Utilsx86.SortPoints(ref points, vector);
            else
                Utilsx64.SortPoints(ref points, vector);
        }

        public static void GetGaugeLinesDist(AstSTEELAUTOMATIONLib.IBeam beam, out Double gaugeDist, bool bLargestDist = false)
        {
            if (IntPtr.Size == 4)
                Utilsx86.GetGaugeLinesDist(beam, out gaugeDist, bLargestDist);
            else
                Utilsx64.GetGaugeLinesDist(beam, out gaugeDist, bLargestDist);
        }

        /// <summary>
        /// dDistPlFromUpperFl is passed by ref, so whatever the caller set beforehand is what the
        /// helper starts from.
        /// </summary>
        public static void getDistPlFromUpperFl_SSEndPLate(AstSTEELAUTOMATIONLib.IStressModuleJoint pCurSMJoint, AstSTEELAUTOMATIONLib.IBeam mainBeam, AstSTEELAUTOMATIONLib.IBeam secBeam, ref double dDistPlFromUpperFl)
        {
            if (IntPtr.Size == 4)
                Utilsx86.getDistPlFromUpperFl_SSEndPLate(pCurSMJoint, mainBeam, secBeam, ref dDistPlFromUpperFl);
            else
                Utilsx64.getDistPlFromUpperFl_SSEndPLate(pCurSMJoint, mainBeam, secBeam, ref dDistPlFromUpperFl);
        }

        /// <summary>
        /// isTop and isBottom are ref ints rather than bools, matching the helper signatures;
        /// nConnType is forwarded untouched.
        /// </summary>
        public static void checkIfAutocopeIsEnabled(ref int isTop, ref int isBottom, int nConnType, AstSTEELAUTOMATIONLib.IBeam mainBeam, AstSTEELAUTOMATIONLib.IBeam secBeam)
        {
            if (IntPtr.Size == 4)
                Utilsx86.checkIfAutocopeIsEnabled(ref isTop, ref isBottom, nConnType, mainBeam, secBeam);
            else
                Utilsx64.checkIfAutocopeIsEnabled(ref isTop, ref isBottom, nConnType, mainBeam, secBeam);
        }

        public static void getIntersectionPoint(AstSTEELAUTOMATIONLib.IAstObjectsArr inputObjects, out AstSTEELAUTOMATIONLib.IPoint3d intersectionPoint, AstSTEELAUTOMATIONLib.IPoint3d ucsOrigin = null)
        {
            // ucsOrigin is optional and stays null unless a caller such as getJointLocalization
            // supplies one.
            if (IntPtr.Size == 4)
                Utilsx86.getIntersectionPoint(inputObjects, out intersectionPoint, ucsOrigin);
            else
                Utilsx64.getIntersectionPoint(inputObjects, out intersectionPoint, ucsOrigin);
        }

        public static void getBeamFacePlane(AstSTEELAUTOMATIONLib.IBeam mainBeam, AstSTEELAUTOMATIONLib.IBeam secBeam, out AstSTEELAUTOMATIONLib.IPlane plFace)
        {
            if (IntPtr.Size == 4)
                Utilsx86.getBeamFacePlane(mainBeam, secBeam, out plFace);
            else
                Utilsx64.getBeamFacePlane(mainBeam, secBeam, out plFace);
        }

        public static void getAxisDirWithRefPoint(AstSTEELAUTOMATIONLib.IPoint3d spPoint, AstSTEELAUTOMATIONLib.IBeam spBeam, out AstSTEELAUTOMATIONLib.IVector3d vXAxis)
        {
            if (IntPtr.Size == 4)
                Utilsx86.getAxisDirWithRefPoint(spPoint, spBeam, out vXAxis);
            else
                Utilsx64.getAxisDirWithRefPoint(spPoint, spBeam, out vXAxis);
        }

        public static void getJointLocalization(AstSTEELAUTOMATIONLib.StressModuleJoint pJoint, out AstSTEELAUTOMATIONLib.IPoint3d ptInt)
        {
            // Only input objects that are neither beams nor concrete elements (see
            // isConcreteElement) are kept; a joint made only of beams, or of beams and a wall,
            // leaves the list empty.
            var localObjs = pJoint.CreateObjectsArray();
            for (int i = 0; i < pJoint.InputObjects.Count; i++)
                if (!pJoint.InputObjects[i].IsKindOf(AstSTEELAUTOMATIONLib.eClassType.kBeamClass))
                    if (!isConcreteElement(pJoint.InputObjects[i]))
                        localObjs.Add(pJoint.InputObjects[i]);

            // With exactly one remaining object the creator's UCS origin is passed as a reference
            // point for the intersection; with none or several the helper gets null instead.
            if (localObjs.Count == 1)
                getIntersectionPoint(localObjs, out ptInt, pJoint.GetCreator().GetUCS().Origin);
            else getIntersectionPoint(localObjs, out ptInt, null);
        }


        public static bool isConcreteElement(AstSTEELAUTOMATIONLib.IAstObject pObj)
        {
            // Any of six class types counts as concrete: straight walls, plates, ledger beams, bow
            // walls, holed objects and foundations; every other class, including plain beams,
            // returns false.
            return pObj.IsKindOf(AstSTEELAUTOMATIONLib.eClassType.kStraightWallClass)
                || pObj.IsKindOf(AstSTEELAUTOMATIONLib.eClassType.kPlateClass)
                || pObj.IsKindOf(AstSTEELAUTOMATIONLib.eClassType.kLedgerBeamClass)
                || pObj.IsKindOf(AstSTEELAUTOMATIONLib.eClassType.kBowWallClass)
                || pObj.IsKindOf(AstSTEELAUTOMATIONLib.eClassType.kHoledClass)
                || pObj.IsKindOf(AstSTEELAUTOMATIONLib.eClassType.kFoundationClass);
        }

        public static bool Equals(double dVal1, double dVal2)
        {
            // Absolute tolerance comparison: 1.0000005 and 1.0 are equal, 1.000002 and 1.0 are
            // not, and because of the strict < a difference of exactly 1e-6 is not equal. As a
            // static Equals(double, double), calls with two doubles inside this class bind here
            // rather than to object.Equals.
            return Math.Abs(dVal1 - dVal2) < Epsilon;
        }

        public static double roundValueDown(double dfVal, double dfRoundFactor)
        {
            // A factor within Epsilon of zero returns the value unchanged, which also keeps the
            // division below from running with a zero divisor.
            if (Math.Abs(dfRoundFactor) < Epsilon)
                return dfVal;

            // Floors to the multiple of the factor at or below the value: 17 with factor 5 gives
            // floor(3.4) = 3, so 15; -17 gives floor(-3.4) = -4, so -20.
            return (int)(Math.Floor(dfVal / dfRoundFactor)) * dfRoundFactor;
        }

        public static double roundValueUp(double dfVal, double dfRoundFactor)
        {
            if (Math.Abs(dfRoundFactor) < Epsilon)
                return dfVal;

            // temp is one past the multiple at or below dfVal: for 17 with factor 5, floor(22/5) =
            // 4.
            var temp = (int)(Math.Floor((dfVal + dfRoundFactor) / dfRoundFactor));

            // When (temp - 1) · factor matches dfVal within Epsilon the value is already a
            // multiple: 15 with factor 5 gives temp 4 and 3 · 5 = 15, so 15 comes back rather than
            // 20.
            if (Math.Abs((temp - 1) * dfRoundFactor - dfVal) < Epsilon)
                return dfVal;

            // Otherwise the next multiple is returned: 17 with factor 5 gives 4 · 5 = 20.
            return temp * dfRoundFactor;
        }

        public static double roundValueUp(AstSTEELAUTOMATIONLib.IStressModuleJoint joint, double dfVal, double dfRoundFactorMetric
                                                                                     , double dfRoundFactorImperial)
        {
            // The factor is picked by the joint's distance unit, then the same rounding as the
            // two-argument overload runs; with factors 5 and 25.4, an imperial joint rounds 60 up
            // to 3 · 25.4 = 76.2.
            double dfRoundFactor = getUnitDependentValue(joint, dfRoundFactorMetric, dfRoundFactorImperial);
            if (Math.Abs(dfRoundFactor) < Epsilon)
                return dfVal;

            var temp = (int)(Math.Floor((dfVal + dfRoundFactor) / dfRoundFactor));

            if (Math.Abs((temp - 1) * dfRoundFactor - dfVal) < Epsilon)
                return dfVal;

            return temp * dfRoundFactor;
        }


        public static double getUnitDependentValue(AstSTEELAUTOMATIONLib.IStressModuleJoint joint, double dfMetricVal, double dfImperialVal)
        {
            // Metric is preset so that, if getDesignSystem cannot read the units and leaves the
            // value alone, the metric value is returned.
            DesignSystem rDesignSystem = DesignSystem.Metric;
            getDesignSystem(joint, ref rDesignSystem);
            // Only the enum's numeric 0 selects the metric value; any other design system yields
            // the imperial one.
            if ((int)rDesignSystem == 0)
                return dfMetricVal;

            return dfImperialVal;
        }

        public static void getDesignSystem(AstSTEELAUTOMATIONLib.IStressModuleJoint pCurJoint, ref DesignSystem system)
        {
            // If anything in this block throws, the exception is swallowed and system keeps the
            // value the caller passed in.
            try
            {
                // The joint's distance unit is copied into a fresh unit object, and the decision
                // below rests on its first type key.
                var units = pCurJoint.Units;
                AstSTEELAUTOMATIONLib.IUnit unitLength = (AstSTEELAUTOMATIONLib.IUnit)new DSCROOTSCOMLib.Unit();
                units.getUnitOfDistance(unitLength);
                int iType, iTypeId1, iTypeId2;
                unitLength.getKeys(out iType, out iTypeId1, out iTypeId2);
                // Type codes 20, 7 to 9 and 1 to 2 are treated as imperial; every other code is
                // metric.
                if ((iType == 20)
                    || ((iType >= 7 && iType <= 9)
                        || (iType >= 1 && iType <= 2)))
                {
                    system = DesignSystem.Imperial;
                }
                else
                {
                    system = DesignSystem.Metric;
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>How formulas are shown in the reports unless the module's data says otherwise.</summary>
        public static AstDocReport.eDisplayOptions DefaultDisplayOptions => AstDocReport.eDisplayOptions.dispPicturesForEquations;

        /// <summary>The joint parameter converted to the type of its default value.</summary>
        public static T getJointParameter<T>(AstSTEELAUTOMATIONLib.StressModuleJoint pCurJoint, string sKey, T defaultValue)
        {
            // Boxes the default, delegates to the object overload, then converts with the
            // invariant culture, so a stored string "2.5" becomes 2.5 for T double whatever the
            // machine's decimal separator.
            return (T)Convert.ChangeType(getJointParameter(pCurJoint, sKey, (object)defaultValue), typeof(T), System.Globalization.CultureInfo.InvariantCulture);
        }

        public static object getJointParameter(AstSTEELAUTOMATIONLib.StressModuleJoint pCurJoint, string sKey, object defaultValue)
        {
            object parToReturn = defaultValue;
            bool keyExists = false;

            try
            {
                // The default is returned only when this read throws; a successful read returns
                // whatever the joint holds, even when keyExists comes back false.
                parToReturn = pCurJoint.GetJointParam(sKey, ref keyExists);
            }
            catch (Exception)
            {
                try
                {
                    // After a failed read the default is written into the joint under the key so
                    // the next read finds it; a failure while writing is swallowed too.
                    pCurJoint.SetJointParam(defaultValue, sKey);
                }
                catch (Exception)
                {

                }
            }
            return parToReturn;
        }

        public static object GetOrInitJointNSAModuleSpecificData(AstSTEELAUTOMATIONLib.StressModuleJoint pCurJoint,
            AstSTEELAUTOMATIONLib.INodeStressAppModule NSAModule, string sKey, object defaultValue)
        {
            // Same read-or-seed pattern as getJointParameter, but against the data one module
            // stores on the joint.
            object parToReturn = defaultValue;

            try
            {
                parToReturn = pCurJoint.GetJointNSAModuleSpecificData(NSAModule, sKey);
            }
            catch (Exception)
            {
                try
                {
                    // Seeds the module data with the default when the read throws; the value
                    // returned is still that default.
                    pCurJoint.SetJointNSAModuleSpecificData(NSAModule, defaultValue, sKey);
                }
                catch (Exception)
                {

                }
            }

            // A null result, whether read back or the default itself, becomes a boxed int 0, so
            // callers get an int even when the default was a string.
            if (parToReturn == null)
                parToReturn = 0;

            return parToReturn;
        }

        public static void getConfigurationData(out string sDefaultFexx, out int nDefaultNAStandard,
            out int nDefaultUniformLoad, out int nUFLType, out int nMomentType, out int nBoltCheckMethod)
        {
            // The leading 1 and the six out values are passed straight through to and from the
            // calculation singleton.
            AstorJointsCalculation.Instance.getConfigurationData(1,
                out sDefaultFexx, out nDefaultNAStandard, out nDefaultUniformLoad, out nUFLType, out nMomentType, out nBoltCheckMethod);
        }

        public static double getFEXXValue(string sFexx)
        {
            // The looked-up value is scaled by 0.001, so a stored 490000 comes back as 490.
            return AstorJointsCalculation.Instance.getFEXXValue(sFexx) * 0.001;//electrode MPa
        }

        public static bool getOvrdJointParameter(AstSTEELAUTOMATIONLib.INodeStressAppModule pCurSMRule, string atStr, ref object param)
        {
            bool returnValue = true;

            try
            {
                // The result is false only when this read throws, and then param keeps the value
                // it had on entry.
                param = pCurSMRule.Joint.GetOvrdJointParam(atStr);
            }
            catch (Exception)
            {
                returnValue = false;
            }

            return returnValue;
        }

        public static bool getOvrdJointAttribute(AstSTEELAUTOMATIONLib.INodeStressAppModule pCurSMRule, string atStr)
        {
            bool returnValue = false;

            try
            {
                // An attribute of exactly 1 means true; any other value, or a call that throws,
                // yields false.
                returnValue = pCurSMRule.Joint.GetOvrdJointParamAttr(atStr) == 1 ? true : false;
            }
            catch (Exception)
            {
            }

            return returnValue;
        }

        /// <summary>
        /// Reads a beam index encoded as the character at position 5 of a loading-case name.
        /// </summary>
        public static int getSecBeamIndex(string strLoadingName)
        {
            int returnValue = 0;



            // Names of five characters or fewer give 1; longer names give the digit at index 5, so
            // "Case_2" gives 2, while a non-digit there leaves TryParse's result at 0.
            if (strLoadingName.Length > 5)
            {
                try
                {
                    int.TryParse(strLoadingName[5].ToString(), out returnValue);
                }
                catch (Exception)
                {
                }
            }
            else
                return 1;

            return returnValue;
        }


        /// <summary>
        /// Compares the secondary's axis with the main beam's Y and Z axes at their connection
        /// point to set the out flag.
        /// </summary>
        public static void isMainBeamRotated(AstSTEELAUTOMATIONLib.IBeam mainBeam
                                            , AstSTEELAUTOMATIONLib.IBeam secBeam
                                            , out bool bSecBeamFacesMainsWeb
                                            , bool bOnMinAngleSide = false)
        {


            AstSTEELAUTOMATIONLib.ICS3d cs3dCSOuter;
            AstSTEELAUTOMATIONLib.eBeamEnd endCut;
            // The secondary's cut coordinate system against the main beam supplies the connection
            // point; both beams' coordinate systems are then taken at that point.
            secBeam.getCutOuterCS(false, mainBeam, -1, out cs3dCSOuter, out endCut, true);
            AstSTEELAUTOMATIONLib.IPoint3d ptIntersection = cs3dCSOuter.Origin;

            AstSTEELAUTOMATIONLib.ICS3d mainCoordInt = mainBeam.getCSAtPoint(ptIntersection);
            AstSTEELAUTOMATIONLib.ICS3d secCoordInt = secBeam.getCSAtPoint(ptIntersection);

            AstSTEELAUTOMATIONLib.IVector3d yDirMain = mainCoordInt.YAxis;
            AstSTEELAUTOMATIONLib.IVector3d zDirMain = mainCoordInt.ZAxis;

            AstSTEELAUTOMATIONLib.IVector3d xDirSec = secCoordInt.XAxis;

            // Angles from main Y and main Z to the secondary's X axis; the folding below maps both
            // into 0 to PI/2, so a reversed axis counts the same as the original.
            double angleY = yDirMain.GetAngle(xDirSec);
            double angleZ = zDirMain.GetAngle(xDirSec);

            if (angleY > PI / 2.0)
                angleY = PI - angleY;

            if (angleZ > PI / 2.0)
                angleZ = PI - angleZ;

            // Example: secondary X along main Y gives angleY 0 and angleZ PI/2; with
            // bOnMinAngleSide true the flag is true, with the default false it is false. Equal
            // angles give true in both modes.
            if (bOnMinAngleSide)
                if (angleY > angleZ)
                    bSecBeamFacesMainsWeb = false; // secBeam is rotated !!!
                else
                    bSecBeamFacesMainsWeb = true;
            else
                if (angleY < angleZ)
                bSecBeamFacesMainsWeb = false; // secBeam is rotated !!!
            else
                bSecBeamFacesMainsWeb = true;
        }

        public static void getMiddlePoint(AstSTEELAUTOMATIONLib.IPoint3d ptStart, AstSTEELAUTOMATIONLib.IPoint3d ptEnd, out AstSTEELAUTOMATIONLib.IPoint3d ptMiddle)
        {
            ptMiddle = new DSCGEOMCOMLib.Point3d();
            // The difference runs from ptEnd to ptStart; its unit vector scaled by minus half its
            // length and added to a copy of ptStart lands halfway. Start (0,0,0), end (10,0,0):
            // (-10,0,0) becomes (-1,0,0), then (5,0,0), giving (5,0,0).
            AstSTEELAUTOMATIONLib.IVector3d vecDif = ptStart.Subtract(ptEnd);
            double dDist = vecDif.Length;

            ptMiddle.setFrom(ptStart);
            vecDif.Normalize();
            vecDif.Multiply(-dDist / 2);
            ptMiddle.Add(vecDif);
        }

        /// <summary>
        /// Signed offset between the two beams' physical mid-points after both are flattened into
        /// the connection, positive when the main beam's mid-point lies on the vTopDir side.
        /// </summary>
        public static double getVerticalMiddleOffset(AstSTEELAUTOMATIONLib.IBeam mainBeam, AstSTEELAUTOMATIONLib.IBeam secBeam, AstSTEELAUTOMATIONLib.IVector3d vTopDir)
        {
            double dOffsetBetweenMiddles = 0.0;

            AstSTEELAUTOMATIONLib.ICS3d cs3dCSOuter;
            AstSTEELAUTOMATIONLib.eBeamEnd endCut;
            // The secondary's cut system against the main beam defines the connection plane (its
            // origin and Z normal) for the first projection.
            secBeam.getCutOuterCS(false, mainBeam, -1, out cs3dCSOuter, out endCut, true);
            AstSTEELAUTOMATIONLib.IPoint3d ptOffsetSec = secBeam.PhysicalCSMid.Origin;
            AstSTEELAUTOMATIONLib.IPoint3d ptOffsetMain = mainBeam.PhysicalCSMid.Origin;

            AstSTEELAUTOMATIONLib.IPlane ascPlane = new DSCGEOMCOMLib.plane();
            ascPlane.CreateFromPointAndNormal(cs3dCSOuter.Origin, cs3dCSOuter.ZAxis);

            // The secondary's mid-point slides along its own axis onto the connection plane, while
            // the main's mid-point is dropped perpendicularly onto it.
            ptOffsetSec.Project(ascPlane, secBeam.PhysicalCSMid.XAxis);

            ptOffsetMain.orthoProject(ascPlane);

            //Ortho project to plane
            ascPlane = new DSCGEOMCOMLib.plane();
            // Both points are then flattened onto the plane through the main mid-point normal to
            // the main axis, and after that onto the plane through the same point with the
            // connection normal, so only their offset across the main beam remains.
            ascPlane.CreateFromPointAndNormal(mainBeam.PhysicalCSMid.Origin, mainBeam.PhysicalCSMid.XAxis);
            ptOffsetSec.orthoProject(ascPlane);
            ptOffsetMain.orthoProject(ascPlane);

            ascPlane.CreateFromPointAndNormal(mainBeam.PhysicalCSMid.Origin, cs3dCSOuter.ZAxis);
            ptOffsetSec.orthoProject(ascPlane);
            ptOffsetMain.orthoProject(ascPlane);

            // The sign follows vTopDir: codirectional within 0.1, or an angle strictly between 0
            // and PI/2, gives a positive distance; perpendicular or opposite gives a negative one.
            AstSTEELAUTOMATIONLib.IVector3d vOffValue = ptOffsetMain.Subtract(ptOffsetSec);
            double angleBetweenVectors = vTopDir.GetAngle(vOffValue);
            if (vOffValue.IsCodirectionalWithTol(vTopDir, 0.1) || (angleBetweenVectors > 0 && angleBetweenVectors < PI / 2.0))
                dOffsetBetweenMiddles = ptOffsetSec.DistanceTo(ptOffsetMain);
            else
                dOffsetBetweenMiddles = -ptOffsetSec.DistanceTo(ptOffsetMain);
            return dOffsetBetweenMiddles;
        }

        public static string getBeamInternalName(AstSTEELAUTOMATIONLib.IBeam beam)
        {
            AstSTEELAUTOMATIONLib.IProfType profType = beam.getProfType();
            String stSecClass, stSecGroup, stSecInternalName;
            profType.getSectionClass(out stSecClass, out stSecGroup, out stSecInternalName);
            // Joins the section's internal name and its section name with the fixed five-character
            // delimiter that splitBeamsInternalName searches for.
            return stSecInternalName + "#@§@#" + profType.getSectionName();
        }

        /// <summary>Splits BEAM_INTERNAL_NAME into 2 parts (Class and Section). Saves the splitted 2 parts in {classInternal,sectionInternal} variables 
        /// </summary>
        /// <param name="fullInternal">Full internal name of the profile(BEAM_INTERNAL_NAME)</param> [in]
        /// <param name="classInternal">Class part of internal name(Profile Class)</param> [out]
        /// <param name="sectionInternal">Section part of internal name(Profile Section)</param> [out]
        public static void splitBeamsInternalName(String fullInternal, out String classInternal, out String sectionInternal)
        {
            //splitting internal name in two parts(class,profile) using static string delimiter

            classInternal = "";
            sectionInternal = "";

            int index = -1;
            // Only a delimiter found after the first character splits the name; a missing
            // delimiter, or one at index 0, leaves both parts empty.
            index = fullInternal.IndexOf("#@§@#", 0);
            if (index > 0)
            {
                classInternal = fullInternal.Substring(0, index);
                // Skips the five delimiter characters, so "A#@§@#B" yields class "A" and section
                // "B".
                sectionInternal = fullInternal.Substring(index + 5);

            }


        }

        public static string GetAstID(AstSTEELAUTOMATIONLib.IStressModuleJoint joint, AstSTEELAUTOMATIONLib.IAstObject obj)
        {
            // The creator maps the object's Id to its identifier, returned as text through
            // ToString.
            return joint.GetCreator().GetAstID(obj.Id).ToString();
        }

        public static int getNumberOfGaugeLines(AstSTEELAUTOMATIONLib.IBeam beam)
        {
            int nRowsCount = 0;

            AstSTEELAUTOMATIONLib.IProfTypeDSTVValues psNew = beam.getProfType().getDSTVValues();

            // Each of W1, W2 and W3 counts once when it is positive and not within Epsilon of
            // zero, so the result runs from 0 to 3; W1 = 55, W2 = 0, W3 = 90 gives 2.
            if (psNew.W1 > 0 && !Utils.Equals(psNew.W1, 0))
                nRowsCount++;

            if (psNew.W2 > 0 && !Utils.Equals(psNew.W2, 0))
                nRowsCount++;

            if (psNew.W3 > 0 && !Utils.Equals(psNew.W3, 0))
                nRowsCount++;


            return nRowsCount;
        }


        public static void getHighestPt(AstSTEELAUTOMATIONLib.IPoint3d pt1, AstSTEELAUTOMATIONLib.IPoint3d pt2
                                      , AstSTEELAUTOMATIONLib.IVector3d vector, out AstSTEELAUTOMATIONLib.IPoint3d ptHighest)
        {
            ptHighest = new DSCGEOMCOMLib.Point3d();

            var vDir = new DSCGEOMCOMLib.Vector3d();
            // The direction is copied into a concrete DSCGEOMCOMLib vector first, so the argument
            // must be that class or the cast throws.
            vDir.setFrom((DSCGEOMCOMLib.Vector3d)vector);

            // pt2 is chosen only when it lies strictly further along the direction than pt1; ties
            // and purely sideways offsets return a copy of pt1.
            if (pt2.Subtract(pt1).DotProduct(vDir) > 0)
                ptHighest.setFrom(pt2);
            else
                ptHighest.setFrom(pt1);
        }

        /// <summary>
        /// Signed distance between the top of the main beam and the top of the secondary at its
        /// cut-back position, measured along the connection's top direction.
        /// </summary>
        public static double getOffsetDistBtwSecBeamTopAndMainBeamTop(AstSTEELAUTOMATIONLib.IBeam mainBeam, AstSTEELAUTOMATIONLib.IBeam secBeam, double dfSecBeamCutBack)
        {
            double dDistBtwTopBeams = 0;
            AstSTEELAUTOMATIONLib.IVector3d vAngleTopDir, vAngleNorm, vAngleSideDir;
            getAngleDirections(mainBeam, secBeam, out vAngleTopDir, out vAngleNorm, out vAngleSideDir);

            // A top direction parallel to the main axis gives no height difference to measure, so
            // 0 is returned early.
            if (vAngleTopDir.IsParallelWith(mainBeam.PhysicalCSMid.XAxis))
                return dDistBtwTopBeams;

            try
            {
                AstSTEELAUTOMATIONLib.IAstModeler bodyCSMainFinal;
                AstSTEELAUTOMATIONLib.IAstModeler bodyCSMain;
                AstSTEELAUTOMATIONLib.IAstModeler bodyCSSec;
                AstSTEELAUTOMATIONLib.ILine3d lineCrossingMainBeam;
                AstSTEELAUTOMATIONLib.IPoint3dArray interPoints;
                double distanceBetween = 0;
                AstSTEELAUTOMATIONLib.IPoint3d ptTopInt;
                AstSTEELAUTOMATIONLib.IPoint3d ptInt;
                AstSTEELAUTOMATIONLib.ICS3d cs3dCSOuter;
                AstSTEELAUTOMATIONLib.eBeamEnd endCut;
                AstSTEELAUTOMATIONLib.IPoint3d ptSecSelectedMain;
                AstSTEELAUTOMATIONLib.IVector3d vTransformDir;
                AstSTEELAUTOMATIONLib.IPoint3d ptIntHighest;
                AstSTEELAUTOMATIONLib.IPlane plane;

                // Three body states are used: the final main body for its top, the intermediate
                // main body for where the secondary meets it, and the secondary with cuts removed
                // for its top.
                bodyCSMainFinal = mainBeam.getAstModeler(AstSTEELAUTOMATIONLib.eBodyContext.kFinal);
                bodyCSMain = mainBeam.getAstModeler(AstSTEELAUTOMATIONLib.eBodyContext.kIntermediate);
                bodyCSSec = secBeam.getAstModeler(AstSTEELAUTOMATIONLib.eBodyContext.kRemoveCuts);

                lineCrossingMainBeam = new DSCGEOMCOMLib.Line3d();
                // A line through the main mid-point along the top direction crosses the final
                // body; the first point after sorting along that direction is taken as the main
                // top.
                lineCrossingMainBeam.CreateFromVectorAndPoint(mainBeam.PhysicalCSMid.Origin, vAngleTopDir);
                interPoints = bodyCSMainFinal.intersectWithLine(lineCrossingMainBeam);
                distanceBetween = 0;
                if (interPoints.Count > 0)
                {
                    Utils.SortPoints(ref interPoints, vAngleTopDir);
                    ptTopInt = interPoints[0];

                    ptInt = new DSCGEOMCOMLib.Point3d();
                    // The reference end of the secondary follows the cut flag: a cut at kEnd uses
                    // the start origin, otherwise the end origin.
                    secBeam.getCutOuterCS(true, mainBeam, -1, out cs3dCSOuter, out endCut, true);
                    if (endCut == AstSTEELAUTOMATIONLib.eBeamEnd.kEnd)
                        ptInt = secBeam.PhysicalCSStart.Origin;
                    else
                        ptInt = secBeam.PhysicalCSEnd.Origin;

                    lineCrossingMainBeam = new DSCGEOMCOMLib.Line3d();
                    lineCrossingMainBeam.CreateFromVectorAndPoint(ptInt, secBeam.PhysicalCSMid.XAxis);
                    // A line along the secondary's axis hits the main intermediate body; the first
                    // hit, sorted along the connection normal, is the face it meets.
                    interPoints = bodyCSMain.intersectWithLine(lineCrossingMainBeam);
                    Utils.SortPoints(ref interPoints, vAngleNorm);
                    ptInt = interPoints[0];


                    // The face point is pushed along the connection normal by the cut-back
                    // distance, so a cut-back of 10 moves it 10 units.
                    vTransformDir = new DSCGEOMCOMLib.Vector3d();
                    vTransformDir.setFrom(vAngleNorm);
                    vTransformDir.Normalize();
                    vTransformDir.Multiply(dfSecBeamCutBack);
                    ptInt.Add(vTransformDir);

                    // From that point a line along the top direction hits the uncut secondary
                    // body; its first sorted point is the secondary top.
                    lineCrossingMainBeam.CreateFromVectorAndPoint(ptInt, vAngleTopDir);
                    interPoints = bodyCSSec.intersectWithLine(lineCrossingMainBeam);
                    if (interPoints.Count > 0)
                    {
                        Utils.SortPoints(ref interPoints, vAngleTopDir);
                        ptSecSelectedMain = interPoints[0];

                        // Projecting along the side direction and then along the normal onto
                        // planes through the main top leaves the two tops differing only along the
                        // top direction.
                        plane = new DSCGEOMCOMLib.plane();
                        plane.CreateFromPointAndNormal(ptTopInt, vAngleSideDir);
                        ptSecSelectedMain.Project(plane, vAngleSideDir);

                        plane.CreateFromPointAndNormal(ptTopInt, vAngleNorm);
                        ptSecSelectedMain.Project(plane, vAngleNorm);

                        distanceBetween = ptTopInt.DistanceTo(ptSecSelectedMain);
                        getHighestPt(ptTopInt, ptSecSelectedMain, vAngleTopDir, out ptIntHighest);

                        // When getHighestPt picks the secondary top (equal within Epsilon in x, y
                        // and z) the distance turns negative, so a positive result means the main
                        // top is higher.
                        if (Utils.Equals(ptIntHighest.x, ptSecSelectedMain.x) && Utils.Equals(ptIntHighest.y, ptSecSelectedMain.y) && Utils.Equals(ptIntHighest.z, ptSecSelectedMain.z))
                            distanceBetween *= -1;
                    }

                }

                dDistBtwTopBeams = distanceBetween;
            }
            catch (Exception)
            {
                // Any exception in the body-based path falls back to profile outlines: each beam's
                // outer polygon is moved into world coordinates and its first vertex after sorting
                // along the top direction serves as its top.
                AstSTEELAUTOMATIONLib.IAugPolygon3d ascPolyOuter = secBeam.getProfType().getOuterAugPolygon(false, 0.0001, false, false);
                AstSTEELAUTOMATIONLib.IMatrix3d matrix = secBeam.getMatSysAsXY2Sys();
                ascPolyOuter.TransformBy(matrix);
                AstSTEELAUTOMATIONLib.IPoint3dArray ptArr = ascPolyOuter.Vertices;
                Utils.SortPoints(ref ptArr, vAngleTopDir);
                // An outline without vertices gives no top, so 0 is returned.
                if (ptArr.Count == 0)
                    return 0;
                AstSTEELAUTOMATIONLib.IPoint3d ptSec_Top = ptArr[0];

                AstSTEELAUTOMATIONLib.IAugPolygon3d ascPolyMain = mainBeam.getProfType().getOuterAugPolygon(false, 0.0001, false, false);
                matrix = mainBeam.getMatSysAsXY2Sys();
                ascPolyMain.TransformBy(matrix);
                ptArr = ascPolyMain.Vertices;
                Utils.SortPoints(ref ptArr, vAngleTopDir);
                if (ptArr.Count == 0)
                    return 0;
                AstSTEELAUTOMATIONLib.IPoint3d ptMain_Top = ptArr[0];

                AstSTEELAUTOMATIONLib.ICS3d cs3dCSOuter;
                AstSTEELAUTOMATIONLib.eBeamEnd endCut;
                // In the fallback the cut origin, shifted by the cut-back along the cut Z axis,
                // fixes the plane the main top is dropped onto.
                secBeam.getCutOuterCS(true, mainBeam, -1, out cs3dCSOuter, out endCut, true);
                AstSTEELAUTOMATIONLib.IPoint3d ptInt = cs3dCSOuter.Origin;

                AstSTEELAUTOMATIONLib.IVector3d vTransformDir = new DSCGEOMCOMLib.Vector3d();
                vTransformDir.setFrom(cs3dCSOuter.ZAxis);
                vTransformDir.Normalize();
                vTransformDir.Multiply(dfSecBeamCutBack);
                ptInt.Add(vTransformDir);
                AstSTEELAUTOMATIONLib.IPlane plane = new DSCGEOMCOMLib.plane();
                plane.CreateFromPointAndNormal(ptInt, cs3dCSOuter.ZAxis);
                ptMain_Top.orthoProject(plane);

                // The secondary top is flattened onto planes through the main top before
                // measuring, and the same sign rule as in the body-based path applies.
                plane = new DSCGEOMCOMLib.plane();
                plane.CreateFromPointAndNormal(ptMain_Top, vAngleSideDir);
                ptSec_Top.Project(plane, vAngleSideDir);
                plane.CreateFromPointAndNormal(ptMain_Top, vAngleNorm);
                ptSec_Top.Project(plane, secBeam.PhysicalCSMid.XAxis);

                dDistBtwTopBeams = ptMain_Top.DistanceTo(ptSec_Top);

                AstSTEELAUTOMATIONLib.IPoint3d ptIntHighest;
                getHighestPt(ptMain_Top, ptSec_Top, vAngleTopDir, out ptIntHighest);

                if (Utils.Equals(ptIntHighest.x, ptSec_Top.x) && Utils.Equals(ptIntHighest.y, ptSec_Top.y) && Utils.Equals(ptIntHighest.z, ptSec_Top.z))
                    dDistBtwTopBeams *= -1;
            }


            return dDistBtwTopBeams;
        }

        /// <summary>
        /// Builds the connection's local axes at the secondary's cut origin: top direction (X),
        /// side direction (Y) and the normal pointing into the main beam (Z).
        /// </summary>
        public static void getAngleDirections(AstSTEELAUTOMATIONLib.IBeam mainBeam, AstSTEELAUTOMATIONLib.IBeam secBeam,
            out AstSTEELAUTOMATIONLib.IVector3d vAngleTopDir, out AstSTEELAUTOMATIONLib.IVector3d vAngleNorm, out AstSTEELAUTOMATIONLib.IVector3d vAngleSideDir)
        {
            vAngleTopDir = new DSCGEOMCOMLib.Vector3d();
            vAngleNorm = new DSCGEOMCOMLib.Vector3d();
            vAngleSideDir = new DSCGEOMCOMLib.Vector3d();

            // Global Z is the reference vector; below it is flipped to find the lower end and
            // flipped back so it is +Z again afterwards.
            DSCGEOMCOMLib.Vector3d vecGlobalZ = new DSCGEOMCOMLib.Vector3d();
            vecGlobalZ.Create(0, 0, 1);

            AstSTEELAUTOMATIONLib.ICS3d coordS = new DSCGEOMCOMLib.CS3d() as AstSTEELAUTOMATIONLib.ICS3d;
            AstSTEELAUTOMATIONLib.IVector3d XAxis;
            AstSTEELAUTOMATIONLib.IVector3d ZAxis = new DSCGEOMCOMLib.Vector3d();
            AstSTEELAUTOMATIONLib.IVector3d YAxis = new DSCGEOMCOMLib.Vector3d();

            AstSTEELAUTOMATIONLib.IPoint3d pt1 = mainBeam.StartPoint;
            AstSTEELAUTOMATIONLib.IPoint3d pt2 = mainBeam.EndPoint;
            AstSTEELAUTOMATIONLib.ICS3d orientationCS;
            AstSTEELAUTOMATIONLib.eBeamEnd endCut;
            // A main beam whose ends differ in height counts as sloped, and X then runs from its
            // lower end to its higher end.
            if (!Utils.Equals(pt1.z, pt2.z))
            {
                AstSTEELAUTOMATIONLib.IPoint3d ptTop, ptBot;
                getHighestPt(pt1, pt2, vecGlobalZ, out ptTop);
                vecGlobalZ.Multiply(-1);

                getHighestPt(pt1, pt2, vecGlobalZ, out ptBot);
                vecGlobalZ.Multiply(-1);

                XAxis = ptTop.Subtract(ptBot);

                // Use negative normal to make the normal point inwards the beam
                secBeam.getCutOuterCS(true, mainBeam, -1, out orientationCS, out endCut, true);
                ZAxis = orientationCS.ZAxis;
                ZAxis.Multiply(-1);
            }
            else
            {
                // For a level main beam X starts along the beam, becomes global Z crossed with the
                // connection normal whenever the two are not parallel, and is finally reversed.
                XAxis = pt2.Subtract(pt1);

                bool bBeamIsRotated;
                isMainBeamRotated(mainBeam, secBeam, out bBeamIsRotated, true);


                if (bBeamIsRotated)
                    ZAxis = mainBeam.PhysicalCSStart.YAxis;
                else
                    ZAxis = mainBeam.PhysicalCSStart.ZAxis;

                secBeam.getCutOuterCS(true, mainBeam, -1, out orientationCS, out endCut, true);
                ZAxis = orientationCS.ZAxis;
                ZAxis.Multiply(-1);

                // If the connection normal is vertical the cross product would vanish, so X keeps
                // the beam direction in that case.
                if (!vecGlobalZ.IsParallelWith(ZAxis))
                    XAxis = vecGlobalZ.CrossProduct(ZAxis);

                XAxis.Multiply(-1);
            }

            // Y completes the frame as Z cross X.
            YAxis = ZAxis.CrossProduct(XAxis);//Y:CZ   if geom problem -->Z:-CX

            coordS.Origin = orientationCS.Origin;
            coordS.XAxis = XAxis;
            coordS.YAxis = YAxis;
            coordS.ZAxis = ZAxis;

            bool bBeamIsRotated2;
            // When isMainBeamRotated, called with the two beams swapped and on the minimum-angle
            // side, returns true, the frame is turned by -PI/2 about Z before the axes are copied
            // out.
            isMainBeamRotated(secBeam, mainBeam, out bBeamIsRotated2, true);

            if (bBeamIsRotated2)
                coordS.RotateCSAroundZ(-PI / 2);


            // The outputs are fresh vectors set from the frame: top = X, normal = Z, side = Y.
            vAngleTopDir.setFrom(coordS.XAxis);
            vAngleNorm.setFrom(coordS.ZAxis);
            vAngleSideDir.setFrom(coordS.YAxis);
        }

        /// <summary>
        /// Gets number of stiffeners from beam-to-beam stiffener
        /// </summary>
        /// <param name="mainBeam"></param>
        /// <param name="noStiffeners"></param>
        public static void GetNumberOfStiffeners(AstSTEELAUTOMATIONLib.IBeam mainBeam, out int noStiffeners)
        {
            // A concrete column reports 2 stiffeners without consulting a profile; every other
            // beam counts its profile's web stiffeners.
            if (!mainBeam.IsKindOf(AstSTEELAUTOMATIONLib.eClassType.kConcreteColumnClass))
                noStiffeners = mainBeam.getProfType().getNumberOfStiffeners(AstSTEELAUTOMATIONLib.eProfStiffenerType.kWeb);
            else
                noStiffeners = 2;
        }


        /// <summary>
        /// Computes the specific stiffener width, using a rounding function.
        /// </summary>
        /// <param name="dPlateWidth"></param>
        public static void RecalculateStiffenerWidth(ref double dPlateWidth)
        {
            // The increment comes from the defaults store under id 0; widths larger than it are
            // floored to a multiple, so 137 with increment 10 becomes 130, while widths at or
            // below it stay as they are.
            double dIncrement = Utils.getDefaultDouble(0, "StiffenerFlangeIncrI");//rounding on an increment value 

            if (dPlateWidth > dIncrement)
            {
                // The int cast truncates toward zero, which for positive widths is the same as a
                // floor.
                int icnt = (int)(dPlateWidth / dIncrement);
                dPlateWidth = icnt * dIncrement;
            }
        }


        /// <summary>
        /// Builds a frame at the secondary's cut end whose Z has a non-negative leading global
        /// component and whose X follows the secondary axis, reversed for a cut at kEnd.
        /// </summary>
        public static void getCoordSystemForTopOfSecondary(AstSTEELAUTOMATIONLib.IBeam mainBeam, AstSTEELAUTOMATIONLib.IBeam secBeam, out DSCGEOMCOMLib.CS3d cs)
        {
            cs = new DSCGEOMCOMLib.CS3d();

            DSCGEOMCOMLib.Vector3d YAxis, ZAxis, XAxis = new DSCGEOMCOMLib.Vector3d();
            DSCGEOMCOMLib.Vector3d XAxisX, XAxisY, XAxisZ;

            XAxisX = new DSCGEOMCOMLib.Vector3d();
            XAxisY = new DSCGEOMCOMLib.Vector3d();
            XAxisZ = new DSCGEOMCOMLib.Vector3d();
            YAxis = new DSCGEOMCOMLib.Vector3d();
            ZAxis = new DSCGEOMCOMLib.Vector3d();

            XAxisX.Create(1, 0, 0);
            XAxisY.Create(0, 1, 0);
            XAxisZ.Create(0, 0, 1);

            AstSTEELAUTOMATIONLib.ICS3d cs3dCSOuter;
            AstSTEELAUTOMATIONLib.eBeamEnd endCut;

            secBeam.getCutOuterCS(true, mainBeam, -1, out cs3dCSOuter, out endCut, true);

            // The physical system at the cut end supplies the origin and the raw axes.
            AstSTEELAUTOMATIONLib.ICS3d phyCSIntersectMid = secBeam.get_PhysicalCSAt(endCut);

            AstSTEELAUTOMATIONLib.IVector3d xDirMain;
            AstSTEELAUTOMATIONLib.IVector3d xDirMain1 = phyCSIntersectMid.ZAxis;
            double dirX = 0, dirY = 0, dirZ = 0, dirToConsider = 0;

            dirX = xDirMain1.x;
            dirY = xDirMain1.y;
            dirZ = xDirMain1.z;


            // The sign test uses the z component of the axis when it is non-zero, else y, else x;
            // for example (0,-1,0) is flipped to (0,1,0).
            if (!XAxisZ.IsPerpendicularTo(xDirMain1))
                dirToConsider = dirZ;
            else if (!XAxisY.IsPerpendicularTo(xDirMain1))
                dirToConsider = dirY;
            else
                dirToConsider = dirX;

            if (dirToConsider < -1e-08)
                xDirMain1.Multiply(-1);

            xDirMain1.Normalize();
            ZAxis.setFrom(xDirMain1);

            xDirMain = phyCSIntersectMid.XAxis;

            // For a cut at kEnd the secondary's X axis is reversed.
            if (endCut == AstSTEELAUTOMATIONLib.eBeamEnd.kEnd)
                xDirMain.Multiply(-1);

            xDirMain.Normalize();
            XAxis.setFrom(xDirMain);

            // Y is Z cross X, normalized.
            YAxis = ZAxis.CrossProduct(XAxis);//Y:CZ   if geom problem -->Z:-CX
            YAxis.Normalize();

            // The origin comes from copying the physical system; the three axes are then replaced.
            cs.setFrom(phyCSIntersectMid);
            cs.XAxis = XAxis;
            cs.YAxis = YAxis;
            cs.ZAxis = ZAxis;
        }


        /// <summary>
        /// Returns the beam's coordinate system at the point of its system line nearest spPoint,
        /// with the origin moved by the system-to-physical offset.
        /// </summary>
        public static void getBeamCSAtPoint(AstSTEELAUTOMATIONLib.IBeam spBeam, AstSTEELAUTOMATIONLib.IPoint3d spPoint,
                                                          ref AstSTEELAUTOMATIONLib.ICS3d spCS)
        {
            // A null beam returns at once, and spCS keeps whatever the caller passed.
            if (null == spBeam) return;

            AstSTEELAUTOMATIONLib.ICS3d sysCS = spBeam.getSysCSAt(AstSTEELAUTOMATIONLib.eBeamEnd.kEnd);

            AstSTEELAUTOMATIONLib.IPoint3d spClosestPt;
            // Without a point, the system origin at kEnd is the reference.
            if (null == spPoint)
                spClosestPt = spBeam.getClosestPointToSystemline(sysCS.Origin, false);
            else
                spClosestPt = spBeam.getClosestPointToSystemline(spPoint, false);

            spCS = spBeam.getCSAtPoint(spClosestPt);

            // The matrix aligning the end system with the local one turns the stored offset into
            // the local orientation before it is added to the origin.
            AstSTEELAUTOMATIONLib.IMatrix3d mat = sysCS.SetToAlignCS(spCS);

            spClosestPt = spCS.Origin;

            AstSTEELAUTOMATIONLib.IVector3d offsetDiff = spBeam.GetCurrentSys2Phys3dOffset();
            offsetDiff.TransformBy(mat);
            spClosestPt.Add(offsetDiff);

            spCS.Origin = spClosestPt;
        }

        /// <summary>
        /// Takes the system-line mid-point, slides it along the beam onto the plane, and returns
        /// the beam's coordinate system there through getBeamCSAtPoint.
        /// </summary>
        public static void getBeamCSAtPlane(AstSTEELAUTOMATIONLib.IBeam spBeam, AstSTEELAUTOMATIONLib.IPlane spPlane
                                                          , out AstSTEELAUTOMATIONLib.ICS3d spCS)
        {
            AstSTEELAUTOMATIONLib.IPoint3d spSysCSMid = spBeam.getSysCSMid().Origin;
            AstSTEELAUTOMATIONLib.IPoint3d spPlnPtOnPlane = spPlane.PointOnPlane;

            spCS = new DSCGEOMCOMLib.CS3d();

            // The plane's own point is the reference that chooses between two arc solutions for
            // bent beams.
            projectAlongBeam(spBeam, spPlane, spPlnPtOnPlane, ref spSysCSMid);

            Utils.getBeamCSAtPoint(spBeam, spSysCSMid, ref spCS);

            spSysCSMid = spCS.Origin;

            projectAlongBeam(spBeam, spPlane, spPlnPtOnPlane, ref spSysCSMid);

            spSysCSMid = spCS.Origin;
        }

        /// <summary>
        /// Moves spToProject onto the plane along the beam: along its system arc for bent beams,
        /// along its axis for straight ones; when no move is possible the point is left unchanged.
        /// </summary>
        public static void projectAlongBeam(AstSTEELAUTOMATIONLib.IBeam spBeam
            , AstSTEELAUTOMATIONLib.IPlane spPlane, AstSTEELAUTOMATIONLib.IPoint3d spReference
            , ref AstSTEELAUTOMATIONLib.IPoint3d spToProject)
        {
            AstSTEELAUTOMATIONLib.IVector3d normal = spPlane.Normal;
            normal.Normalize();

            if (spBeam.IsKindOf(AstSTEELAUTOMATIONLib.eClassType.kBentBeamClass))
            {
                AstSTEELAUTOMATIONLib.IArc3d beamCrv = (spBeam as AstSTEELAUTOMATIONLib.IBentBeam).get_SystemlineArc3d(true);

                AstSTEELAUTOMATIONLib.IVector3d beamNormal = beamCrv.Normal;
                beamNormal.Normalize();

                // A bent beam whose arc normal is parallel to the plane normal has an arc plane
                // parallel to the target plane, so nothing is moved.
                if (!(beamNormal.IsParallelWith(normal)))
                {
                    AstSTEELAUTOMATIONLib.IPlane pln = new DSCGEOMCOMLib.plane();

                    // The arc centre is dropped into the plane of the arc through the point,
                    // giving a circle through the point that shares the beam arc's centre.
                    pln.CreateFromPointAndNormal(spToProject, beamNormal);

                    AstSTEELAUTOMATIONLib.IPoint3d spCenter = beamCrv.Center;

                    spCenter.orthoProject(pln);

                    double dRadius = 10;
                    dRadius = spToProject.DistanceTo(spCenter);

                    AstSTEELAUTOMATIONLib.IArc3d arc = new DSCGEOMCOMLib.Arc3d();
                    
                    // A full circle with the point's distance to that centre as radius is built
                    // and intersected with the plane.
                    arc.CreateFromPointAndNormal(spCenter, beamNormal, dRadius);

                    int nNoSolution = 0;
                    AstSTEELAUTOMATIONLib.IPoint3d sol1;
                    AstSTEELAUTOMATIONLib.IPoint3d sol2;

                    if (spPlane.intersectWithArc(arc, out nNoSolution, out sol1, out sol2))
                    {
                        // With two crossings the one nearer spReference wins, ties going to sol2;
                        // with one crossing it is used directly; a failed intersection leaves the
                        // point unchanged.
                        if (nNoSolution > 1)
                        {
                            double dist1 = 0, dist2 = 0;

                            dist1 = sol1.DistanceTo(spReference);
                            dist2 = sol2.DistanceTo(spReference);

                            if (dist1 < dist2)
                                spToProject.setFrom(sol1);
                            else
                                spToProject.setFrom(sol2);
                        }
                        else
                            spToProject.setFrom(sol1);
                    }
                }
            }
            else
            {
                AstSTEELAUTOMATIONLib.IVector3d xDir = spBeam.PhysicalCSMid.XAxis;
                xDir.Normalize();

                // A straight beam lying parallel to the plane (axis perpendicular to its normal)
                // cannot reach it, so the point stays put; otherwise it is projected along the
                // axis.
                if (!(xDir.IsPerpendicularTo(normal)))
                    spToProject.Project(spPlane, xDir);
            }
        }

        public static double getMomentOfInertia(AstSTEELAUTOMATIONLib.IProfType beamProfType)
        {
            AstSTEELAUTOMATIONLib.IProfCalcVal calcDataRefP = beamProfType.getStructuralDataInfo();
            // Iy from the profile's structural data, or 0 when the profile has none.
            if (null != calcDataRefP)
                return calcDataRefP.Iy;

            return 0;
        }

        public static string getConcreteClass(int nClassID)
        {
            var conc = Material.getMatrialNameList(2);
            string materialKeyToReturn = "";

            // The class id is a position in the key enumeration of material list 2; ids past the
            // end give an empty string, so with keys A, B, C, id 1 gives B and id 3 gives "".
            if (conc.Count > nClassID)
                materialKeyToReturn = conc.Keys.ElementAt(nClassID);


            return materialKeyToReturn;
        }

        public static int getConcreteClass(string materialKey)
        {
            var concreteDict = Material.getMatrialNameList(2);
            int index = -1;
            bool bFound = false;
            // Returns the position of the matching key in the same enumeration order as the int
            // overload, so the two round-trip; an unknown key gives 0, the same as the first key.
            foreach (string cles in concreteDict.Keys)
            {
                index++;
                if (cles == materialKey)
                {
                    bFound = true;
                    break;
                }
            }

            if (!bFound)
                return 0;

            return index;
        }

        public static int getDefaultConcreteClass()
        {
            var concreteDict = Material.getMatrialNameList(2);
            int index = -1;
            bool bFound = false;
            foreach (string cles in concreteDict.Keys)
            {
                index++;
                // Position of "C12/15" in the concrete list, or 0 when it is not there.
                if (cles == "C12/15")
                {
                    bFound = true;
                    break;
                }
            }

            if (!bFound)
                return 0;

            return index;
        }

        public static void getDefaultProfile(Int32 nID, string sSection, out string sectionClass, out string sectionSize)
        {
            string strVal = ASDefaultsProvider.Instance.GetDefaultString(nID, sSection);
            // The stored default is split by the delimiter from getBeamInternalName; a value
            // without it yields two empty strings.
            splitBeamsInternalName(strVal, out sectionClass, out sectionSize);
        }

        public static double getDefaultDouble(Int32 nID, string str)
        {
            return ASDefaultsProvider.Instance.GetDefaultDouble(nID, str);
        }

        public static int getDefaultInt(Int32 nID, string str)
        {
            return ASDefaultsProvider.Instance.GetDefaultInt(nID, str);
        }

        public static string getDefaultString(Int32 nID, string str)
        {
            return ASDefaultsProvider.Instance.GetDefaultString(nID, str);
        }

        public static void getBoltProperties(Int32 nID, out double dDiameter, out string sStandard
                                                , out string sMaterial, out string sSet)
        {
            // Four bolt defaults are read for the same id under fixed keys.
            dDiameter = ASDefaultsProvider.Instance.GetDefaultDouble(nID, "Diameter");
            sStandard = ASDefaultsProvider.Instance.GetDefaultString(nID, "Norm");
            sMaterial = ASDefaultsProvider.Instance.GetDefaultString(nID, "Material");
            sSet = ASDefaultsProvider.Instance.GetDefaultString(nID, "Garnitur");
        }

        public static double getDefaultPlateThickness()
        {
            return ASDefaultsProvider.Instance.GetDefaultDouble(300, "Thickness");
        }

        /// <summary>
        /// Height of the secondary where it is cut against the main beam: from the profile at that
        /// point, then from the full body when that works, else the profile height stretched by the
        /// cut angle.
        /// </summary>
        public static double getSecBeamHeightAtShortening(AstSTEELAUTOMATIONLib.IBeam mainBeam, AstSTEELAUTOMATIONLib.IBeam secBeam)
        {
            AstSTEELAUTOMATIONLib.ICS3d cs3d;
            AstSTEELAUTOMATIONLib.eBeamEnd end;
            secBeam.getCutOuterCS(false, mainBeam, -1, out cs3d, out end, true);

            AstSTEELAUTOMATIONLib.IPoint3d ptIntersection = new DSCGEOMCOMLib.Point3d();
            ptIntersection.setFrom(cs3d.Origin);
            // The cut origin is taken into profile coordinates so getGeometricalDataAtPoint can
            // read the section there.
            ptIntersection.TransformBy(secBeam.GetMatProf2WCS().Inverse);
            double dHeight = secBeam.getProfType().getGeometricalDataAtPoint(AstSTEELAUTOMATIONLib.eProfCommonData.kUsedHeight, ptIntersection);
            double dThickness = secBeam.getProfType().getGeometricalDataAtPoint(AstSTEELAUTOMATIONLib.eProfCommonData.kThickness, ptIntersection);

            try
            {
                AstSTEELAUTOMATIONLib.IAstModeler bodyCSSec;
                bodyCSSec = secBeam.getAstModeler(AstSTEELAUTOMATIONLib.eBodyContext.kFull);
                AstSTEELAUTOMATIONLib.IPlane plane = new DSCGEOMCOMLib.plane();
                plane.CreateFromPointAndNormal(cs3d.Origin, cs3d.ZAxis);

                AstSTEELAUTOMATIONLib.ILine3d lineCrossingMainBeam = new DSCGEOMCOMLib.Line3d();
                // A line through the secondary mid-point along its Z axis crosses the full body;
                // the outermost hits after sorting bound its depth.
                lineCrossingMainBeam.CreateFromVectorAndPoint(secBeam.PhysicalCSMid.Origin, secBeam.PhysicalCSMid.ZAxis);
                AstSTEELAUTOMATIONLib.IPoint3dArray interPoints = bodyCSSec.intersectWithLine(lineCrossingMainBeam);

                if (interPoints.Count > 1)
                {
                    SortPoints(ref interPoints, secBeam.PhysicalCSMid.ZAxis);

                    AstSTEELAUTOMATIONLib.IPoint3d ptTopInt = new DSCGEOMCOMLib.Point3d();
                    AstSTEELAUTOMATIONLib.IPoint3d ptBotInt = new DSCGEOMCOMLib.Point3d();
                    ptTopInt.setFrom(interPoints[0]);
                    ptBotInt.setFrom(interPoints[interPoints.Count - 1]);

                    // Both outer hits are carried along the secondary axis onto the cut plane, so
                    // the depth is measured in that plane rather than square to the axis.
                    ptTopInt.Project(plane, secBeam.PhysicalCSMid.XAxis);
                    ptBotInt.Project(plane, secBeam.PhysicalCSMid.XAxis);

                    dHeight = ptTopInt.DistanceTo(ptBotInt);
                    if (interPoints.Count > 2)
                    {
                        AstSTEELAUTOMATIONLib.IPoint3d ptTopOfStiffInt = new DSCGEOMCOMLib.Point3d();
                        AstSTEELAUTOMATIONLib.IPoint3d ptCentreOfStiff = new DSCGEOMCOMLib.Point3d();

                        double dSecondShortest = double.MaxValue;
                        ptTopOfStiffInt.setFrom(interPoints[1]);
                        ptTopOfStiffInt.Project(plane, secBeam.PhysicalCSMid.XAxis);
                        double dShortest = ptTopInt.DistanceTo(ptTopOfStiffInt);

                        if (interPoints.Count > 3)
                        {
                            ptCentreOfStiff.setFrom(interPoints[2]);
                            ptCentreOfStiff.Project(plane, secBeam.PhysicalCSMid.XAxis);
                            dSecondShortest = ptCentreOfStiff.DistanceTo(ptBotInt);
                        }
                        dThickness = Math.Min(dShortest, dSecondShortest);

                    }
                }

            }
            catch (Exception)
            {
                // In the fallback the profile height is divided by the sine of the angle between
                // the secondary axis and its projection on the cut plane, so 300 at 30 degrees
                // becomes 600; a sine within Epsilon of zero leaves it unchanged.
                AstSTEELAUTOMATIONLib.IPlane plane = new DSCGEOMCOMLib.plane();
                plane.CreateFromPointAndNormal(cs3d.Origin, cs3d.ZAxis);
                AstSTEELAUTOMATIONLib.IVector3d secXAxisInGusset = secBeam.PhysicalCSMid.XAxis;
                secXAxisInGusset.Project(plane);
                double dAngle = Math.Sin(secXAxisInGusset.GetAngle(secBeam.PhysicalCSMid.XAxis));

                if (dAngle > Epsilon)
                {
                    dHeight /= dAngle;
                    dThickness /= dAngle;
                }
            }

            return dHeight;
        }



        public static void getRelaPoint(AstSTEELAUTOMATIONLib.IPoint3d p1, AstSTEELAUTOMATIONLib.IPoint3d p2,
                                                      double fraction, out AstSTEELAUTOMATIONLib.IPoint3d retPt)
        {
            // Returns p2 + fraction · (p1 − p2): fraction 0 gives p2, 1 gives p1, and 0.25 a
            // quarter of the way from p2 toward p1.
            AstSTEELAUTOMATIONLib.IVector3d newVector = p1.Subtract(p2);
            newVector.Multiply(fraction);

            retPt = new DSCGEOMCOMLib.Point3d();
            retPt.setFrom(p2);
            retPt.Add(newVector);
        }

        /// <summary>
        /// Converts an Integer value into string and adds some extra 0 if needed.
        /// </summary> 
        /// <param name="format">Example: 0#. Finally, the result will look like 02</param> 
        /// <param name="n">Integer value that must be converted to string</param> 
        /// <returns>
        /// Returns the string corresponding to Integer value and with format applied  
		/// </returns> 
        public static string Format(string format, int n)
        {
            // The caller's pattern gets a trailing 0 placeholder inside {0:...}, so at least one
            // digit is always printed, and the current culture formats the number.
            return String.Format(@"{0:" + format + "0}", n);
        }

        /// <summary>Verifies if double value is between 2 double values
        /// </summary>
        /// <param name="val">value that must be tested</param> [in]
        /// <param name="val1">left margin for double value </param> [in]
        /// <param name="val2">right maring for double value </param> [in]
        /// <returns>true if (val1<= val <=val2) or false in other cases
		/// </returns>
        public static bool dblValueBetween(Double val, Double val1, Double val2)
        {
            // Both bounds are inclusive and must come low then high; with val1 greater than val2
            // the result is always false.
            if (val1 <= val && val <= val2)
                return true;
            return false;
        }

        // Conversion of a double value to a string, preserving the decimal separator '.'
        public static string doubleToString(double d)
        {
            // ToString uses the current culture, so a comma decimal separator is turned into a
            // dot: 2.5 printed as "2,5" returns "2.5".
            return d.ToString().Replace(",", ".");
        }

        /// <summary>
        /// Finds one real root of x^4 + a3·x^3 + a2·x^2 + a1·x + a0 = 0 by Ferrari's method: a real
        /// root of the resolvent cubic splits the quartic into two quadratics, and the larger root
        /// of the second one is returned. For x^4 − 1 (a0 = −1, the rest 0) the result is 1.
        /// </summary>
        public static void solve4thDegrePolinom(double a3, double a2, double a1, double a0, out double solution)
        {
            double P, Q, R, K, L, M, N, S, X1, X2, U, V, W, W1, U1, U2, V1, V2, U3;


            // Coefficients of the resolvent cubic y^3 + P·y^2 + Q·y + R = 0.
            P = -a2;
            Q = a3 * a1 - 4 * a0;
            R = a0 * (4 * a2 - a3 * a3) - a1 * a1;

            // Substituting y = t − P/3 gives the depressed cubic t^3 + K·t + L = 0.
            K = Q - P * P / 3.0;
            L = 2.0 * P * P * P / 27.0 - Q * P / 3.0 + R;

            // Cardano's terms; a negative discriminant L^2/4 + K^3/27 makes Math.Sqrt return NaN,
            // which then carries through to the solution.
            M = (-L / 2.0) + Math.Sqrt((L * L / 4.0) + (K * K * K / 27.0));
            N = (-L / 2.0) - Math.Sqrt((L * L / 4.0) + (K * K * K / 27.0));

            // Cube roots are taken of the magnitudes and the signs restored afterwards, because
            // Math.Pow of a negative base with exponent 1/3 returns NaN.
            X1 = Math.Pow(Math.Abs(M), 1.0 / 3.0);
            X2 = Math.Pow(Math.Abs(N), 1.0 / 3.0);

            if (M < 0.0)
                X1 = X1 * -1.0;
            if (N < 0.0)
                X2 = X2 * -1.0;

            // S is the real root of the cubic; for x^4 − 1, K = 4 and L = 0, so X1 = −X2 and S =
            // 0.
            S = X1 + X2 - P / 3.0;

            // With U = a3/2 and V = S/2 the quartic factors as (x^2 + (U + W1)·x + V + W)(x^2 + (U
            // − W1)·x + V − W).
            U = 0.5 * a3;
            V = 0.5 * S;
            W = Math.Sqrt((V * V) - a0);
            W1 = Math.Sqrt((U * U) - a2 + S);
            // W1 is tied to W by W1·W = U·V − a1/2; when W is zero that relation cannot be divided
            // out, so the square-root form is kept.
            if (!Equals(W, 0.0))
                W1 = (U * V - a1 * 0.5) / W;

            U1 = U + W1;
            U2 = U - W1;
            V1 = V + W;
            V2 = V - W;

            // Larger root of x^2 + U2·x + V2; for x^4 − 1, U2 = 0 and V2 = −1 give 0.5 · √4 = 1.
            U3 = 0.5 * (-U2 + Math.Sqrt((U2 * U2) - 4.0 * V2));

            solution = U3;
        }


        /// <summary>
        /// Returns a new point at pt plus dist along the normalized direction; pt itself is not
        /// changed and a negative dist moves the other way, so −30 along +Z from (0,0,100) gives
        /// (0,0,70).
        /// </summary>
        public static void movePoint(AstSTEELAUTOMATIONLib.IPoint3d pt, AstSTEELAUTOMATIONLib.IVector3d vect, double dist, out AstSTEELAUTOMATIONLib.IPoint3d ptRet)
        {
            AstSTEELAUTOMATIONLib.IVector3d vecMove = new DSCGEOMCOMLib.Vector3d();
            vecMove.setFrom(vect);
            vecMove.Normalize();
            vecMove.Multiply(dist);

            double x1 = pt.x;
            double y1 = pt.y;
            double z1 = pt.z;
            double x2 = vecMove.x;
            double y2 = vecMove.y;
            double z2 = vecMove.z;

            ptRet = new DSCGEOMCOMLib.Point3d();
            ptRet.Create(x1 + x2, y1 + y2, z1 + z2);
        }

        public static bool pointsAreEqual(AstSTEELAUTOMATIONLib.IPoint3d p1, AstSTEELAUTOMATIONLib.IPoint3d p2, double dTolerance)
        {
            // A Euclidean distance strictly below the tolerance counts as equal; a distance
            // exactly equal to it does not.
            if (Math.Sqrt(((p2.x - p1.x) * (p2.x - p1.x)) + ((p2.y - p1.y) * (p2.y - p1.y)) + ((p2.z - p1.z) * (p2.z - p1.z))) < dTolerance)
                return true;

            return false;
        }

        public static bool Contains(AstSTEELAUTOMATIONLib.IPoint3dArray ptsArray, AstSTEELAUTOMATIONLib.IPoint3d pt)
        {
            bool bFound = false;
            // Linear scan with Epsilon tolerance that stops at the first near match.
            for (int i = 0; i < ptsArray.Count; i++)
                if (pointsAreEqual(ptsArray[i], pt, Epsilon))
                {
                    bFound = true;
                    break;
                }

            return bFound;
        }


        /// <summary>
        /// Returns false for an unknown cope option, or when the candidate cope point lies along
        /// vTopDir beyond the secondary top by more than the main beam's thickness there; otherwise
        /// true.
        /// </summary>
        public static bool autoCopeDoSomething(AstSTEELAUTOMATIONLib.IBeam mainBeam, AstSTEELAUTOMATIONLib.IBeam secBeam
                                                           , AstSTEELAUTOMATIONLib.IVector3d vTopDir, int nCopeOption, int nDepthOption, double dCopeDepth)
        {
            bool bReturnValue = true;

            AstSTEELAUTOMATIONLib.ICS3d cs3dCSOuter;
            AstSTEELAUTOMATIONLib.eBeamEnd endCut;
            secBeam.getCutOuterCS(false, mainBeam, -1, out cs3dCSOuter, out endCut, true);
            AstSTEELAUTOMATIONLib.IPoint3d ptIntersection = new DSCGEOMCOMLib.Point3d();
            ptIntersection.setFrom(cs3dCSOuter.Origin);
            // The connection point in main-profile coordinates is used only to read the main
            // beam's thickness at that section.
            ptIntersection.TransformBy(mainBeam.GetMatProf2WCS().Inverse);

            AstSTEELAUTOMATIONLib.IPlane planeMainBeamTmp = new DSCGEOMCOMLib.plane();
            AstSTEELAUTOMATIONLib.IPlane planeMainBeamTmp2 = new DSCGEOMCOMLib.plane();
            // The connection plane from the cut system and the plane normal to the main axis
            // through its mid-point; both tops are flattened onto them below.
            planeMainBeamTmp.CreateFromPointAndNormal(cs3dCSOuter.Origin, cs3dCSOuter.ZAxis);
            planeMainBeamTmp2.CreateFromPointAndNormal(mainBeam.PhysicalCSMid.Origin, mainBeam.PhysicalCSMid.XAxis);

            bool beamIsRotated;
            // Each beam's rotation flag decides whether getBeamTop, in its fallback, offsets by
            // half the height or half the width.
            isMainBeamRotated(mainBeam, secBeam, out beamIsRotated, true);

            bool secbeamIsRotated;
            isMainBeamRotated(secBeam, mainBeam, out secbeamIsRotated, true);

            AstSTEELAUTOMATIONLib.IPoint3d ptTop;
            getBeamTop(mainBeam, vTopDir, beamIsRotated, out ptTop);

            AstSTEELAUTOMATIONLib.IPoint3d ptSecTop;
            getBeamTop(secBeam, vTopDir, secbeamIsRotated, out ptSecTop);


            // Points go first onto the main cross-section plane and then onto the connection
            // plane, for both tops alike.
            ptTop.orthoProject(planeMainBeamTmp2);
            ptTop.orthoProject(planeMainBeamTmp);
            ptSecTop.orthoProject(planeMainBeamTmp2);
            ptSecTop.orthoProject(planeMainBeamTmp);

            // Left as constructed when the side-aligned option meets a depth option not handled
            // below.
            AstSTEELAUTOMATIONLib.IPoint3d ptPossibleCope = new DSCGEOMCOMLib.Point3d();

            switch (nCopeOption)
            {
                // A beam-centred cope starts at the main top itself.
                case (int)Enums.COPE_OPTION.BEAM_CENTERED:
                    {
                        ptPossibleCope.setFrom(ptTop);

                    } break;
                case (int)Enums.COPE_OPTION.SIDE_ALIGNED:
                    {
                        switch (nDepthOption)
                        {
                            case (int)Enums.COPE_DEPTH_OPTION.SPECIFIED_FROM_EDGE:
                                // From the edge: the depth is measured down from the main top, so
                                // 40 moves 40 units against vTopDir.
                                movePoint(ptTop, vTopDir, -dCopeDepth, out ptPossibleCope);
                                break;
                            case (int)Enums.COPE_DEPTH_OPTION.SPECIFIED_FROM_TOP:
                                {
                                    // From the top: the main thickness at the connection is added
                                    // to the depth, so depth 40 with thickness 15 moves 55 units
                                    // down.
                                    double dCopeFromTop = mainBeam.getProfType().getGeometricalDataAtPoint(AstSTEELAUTOMATIONLib.eProfCommonData.kThickness, ptIntersection);
                                    movePoint(ptTop, vTopDir, -dCopeDepth - dCopeFromTop, out ptPossibleCope);
                                }
                                break;
                            // Both secondary-based options measure down from the secondary top;
                            // the flange option uses the FitDistFlangeSide default under id 203 in
                            // place of dCopeDepth.
                            case (int)Enums.COPE_DEPTH_OPTION.FROM_SEC_TOP:
                                movePoint(ptSecTop, vTopDir, -dCopeDepth, out ptPossibleCope);
                                break;
                            case (int)Enums.COPE_DEPTH_OPTION.FROM_SEC_TOP_FLANGE:
                                double dExtraDist = ASDefaultsProvider.Instance.GetDefaultDouble(203, "FitDistFlangeSide");
                                movePoint(ptSecTop, vTopDir, -dExtraDist, out ptPossibleCope);
                                break;
                        }

                    } break;
                default:
                    return false;
            }

            // The result turns false when the offset from the secondary top to the candidate
            // points along vTopDir within Epsilon, is non-zero, and is longer than the main
            // thickness.
            AstSTEELAUTOMATIONLib.IVector3d vTopSecPossibleCopeTop = ptPossibleCope.Subtract(ptSecTop);
            if (vTopSecPossibleCopeTop.IsCodirectionalWithTol(vTopDir, Utils.Epsilon)
              && !Equals(vTopSecPossibleCopeTop.Length, 0)
              && mainBeam.getProfType().getGeometricalDataAtPoint(AstSTEELAUTOMATIONLib.eProfCommonData.kThickness, ptIntersection) < vTopSecPossibleCopeTop.Length)
                bReturnValue = false;

            return bReturnValue;
        }

        /// <summary>
        /// Top point of a beam in the direction vTopDir at its mid-section.
        /// </summary>
        public static void getBeamTop(AstSTEELAUTOMATIONLib.IBeam mainBeam, AstSTEELAUTOMATIONLib.IVector3d vTopDir, bool beamIsRotated, out AstSTEELAUTOMATIONLib.IPoint3d ptTop)
        {
            AstSTEELAUTOMATIONLib.IPoint3dArray ptArr;
            try
            {
                // First attempt: a line through the physical mid-point along vTopDir is
                // intersected with the full body.
                AstSTEELAUTOMATIONLib.IAstModeler bodyCSMain = mainBeam.getAstModeler(AstSTEELAUTOMATIONLib.eBodyContext.kFull);
                AstSTEELAUTOMATIONLib.ILine3d lineCrossingMainBeam = new DSCGEOMCOMLib.Line3d();
                lineCrossingMainBeam.CreateFromVectorAndPoint(mainBeam.PhysicalCSMid.Origin, vTopDir);
                ptArr = bodyCSMain.intersectWithLine(lineCrossingMainBeam);
            }
            catch (Exception)
            {
                // If the body query throws, the profile outline is used instead: vTopDir is
                // flattened into the outline's plane and a line through its first vertex is
                // intersected with the outline.
                AstSTEELAUTOMATIONLib.IAugPolygon3d ascPolyMain = mainBeam.getProfType().getOuterAugPolygon(true, Epsilon, false, false);
                AstSTEELAUTOMATIONLib.IPlane plane = new DSCGEOMCOMLib.plane();
                plane.CreateFromPointAndNormal(ascPolyMain.Vertices[0], ascPolyMain.Normal());
                AstSTEELAUTOMATIONLib.IVector3d vTopMain = new DSCGEOMCOMLib.Vector3d();
                vTopMain.setFrom(vTopDir);
                vTopMain.Project(plane);
                AstSTEELAUTOMATIONLib.ILine3d line = new DSCGEOMCOMLib.Line3d();
                line.CreateFromVectorAndPoint(ascPolyMain.Vertices[0], vTopMain);
                ptArr = ascPolyMain.IntersectWithCurve((AstSTEELAUTOMATIONLib.ICurve3d)line);
            }


            ptTop = new DSCGEOMCOMLib.Point3d();
            // Two or more hits give the first one after sorting along vTopDir; fewer fall back to
            // the mid-point offset by half a dimension.
            if (ptArr.Count >= 2)
            {
                SortPoints(ref ptArr, vTopDir);
                ptTop.setFrom(ptArr[0]);
            }
            else
            {
                double dHeight = mainBeam.getProfType().getGeometricalData(AstSTEELAUTOMATIONLib.eProfCommonData.kUsedHeight);
                double dWidth = mainBeam.getProfType().getGeometricalData(AstSTEELAUTOMATIONLib.eProfCommonData.kWidth);

                // A rotated beam offsets by half its used height, otherwise by half its width; a
                // height of 300 gives 150.
                if (beamIsRotated)
                    movePoint(mainBeam.PhysicalCSMid.Origin, vTopDir, dHeight / 2, out ptTop);
                else
                    movePoint(mainBeam.PhysicalCSMid.Origin, vTopDir, dWidth / 2, out ptTop);
            }


        }

        /// <summary>
        /// Returns the contour of a beam corresponding to a point on it
        /// </summary>
        /// <param name="beam">The beam</param>
        /// <param name="point">The location where the contour is required</param>
        /// <returns></returns>
        public static AstSTEELAUTOMATIONLib.IAugPolygon3d getBeamContourAtPoint(AstSTEELAUTOMATIONLib.IBeam beam, AstSTEELAUTOMATIONLib.IPoint3d point)
        {
            AstSTEELAUTOMATIONLib.ICS3d cs;
            // A null point means the mid-section; otherwise the coordinate system at that point.
            cs = point == null ? beam.PhysicalCSMid : beam.getCSAtPoint(point);


            AstSTEELAUTOMATIONLib.IPlane plane = new DSCGEOMCOMLib.plane();

            // The section plane is normal to the beam axis; the first outer polygon of the
            // intermediate body is copied, and an empty polygon comes back when none is found.
            plane.CreateFromPointAndNormal(cs.Origin, cs.XAxis);
            AstSTEELAUTOMATIONLib.IAugPolygonsArray contours = beam.getOuterAugPolygonsAtPlane(AstSTEELAUTOMATIONLib.eBodyContext.kIntermediate, plane,
                plane.PointOnPlane, Utils.Epsilon);

            AstSTEELAUTOMATIONLib.IAugPolygon3d contourToReturn = new DSCGEOMCOMLib.AugPolygon3d();
            if (contours.Count > 0)
                contourToReturn.setFrom(contours[0]);

            return contourToReturn;
        }
        public static void ComputeContourForBeam(AstSTEELAUTOMATIONLib.IBeam mainBeam, int nLocation, out AstSTEELAUTOMATIONLib.IAugPolygon3d outerContour)
        {
            AstSTEELAUTOMATIONLib.ICS3d csPhys = mainBeam.PhysicalCSMid;
            // Location 1 selects the start, 2 the end, and any other value the middle.
            if (1 == nLocation)
                csPhys = mainBeam.PhysicalCSStart;
            else if (2 == nLocation)
                csPhys = mainBeam.PhysicalCSEnd;

            AstSTEELAUTOMATIONLib.IPlane plane = new DSCGEOMCOMLib.plane();

            plane.CreateFromPointAndNormal(csPhys.Origin, csPhys.XAxis);
            AstSTEELAUTOMATIONLib.IAugPolygonsArray contours = mainBeam.getOuterAugPolygonsAtPlane(AstSTEELAUTOMATIONLib.eBodyContext.kIntermediate, plane,
                plane.PointOnPlane, Utils.Epsilon);

            outerContour = new DSCGEOMCOMLib.AugPolygon3d();
            if (contours.Count > 0)
                outerContour.setFrom(contours[0]);
        }

        public static void getClosestPointToPlane(AstSTEELAUTOMATIONLib.IPlane spPlane, AstSTEELAUTOMATIONLib.IPoint3d p1, AstSTEELAUTOMATIONLib.IPoint3d p2
                                             , out AstSTEELAUTOMATIONLib.IPoint3d ptRet)
        {
            double dDist = 0;
            double d1 = spPlane.get_DistanceTo(p1);
            dDist = spPlane.get_DistanceTo(p2);

            ptRet = new DSCGEOMCOMLib.Point3d();
            // The point with the smaller plane distance wins; ties return p2.
            if (d1 < dDist)
                ptRet.setFrom(p1);
            else
                ptRet.setFrom(p2);
        }

        public static void getClosestPointTo(AstSTEELAUTOMATIONLib.IPoint3d ptInput, AstSTEELAUTOMATIONLib.IPoint3d p1, AstSTEELAUTOMATIONLib.IPoint3d p2
                                             , out AstSTEELAUTOMATIONLib.IPoint3d ptRet)
        {
            double dDistance = 0.0;
            double d1 = ptInput.DistanceTo(p1);
            dDistance = ptInput.DistanceTo(p2);

            ptRet = new DSCGEOMCOMLib.Point3d();
            // The nearer point wins; at equal distance p2 is returned.
            if (d1 < dDistance)
                ptRet.setFrom(p1);
            else
                ptRet.setFrom(p2);
        }

        public static void getClosestPointTo(AstSTEELAUTOMATIONLib.IPoint3dArray ptsArr, AstSTEELAUTOMATIONLib.IPoint3d pt, out AstSTEELAUTOMATIONLib.IPoint3d ptRet)
        {
            ptRet = new DSCGEOMCOMLib.Point3d();
            double dDistance = double.PositiveInfinity;
            for (int i = 0; i < ptsArr.Count; i++)
            {
                double dTempDist = ptsArr[i].DistanceTo(pt);
                // The first point seeds the result and later points replace it only when strictly
                // nearer, so the earliest of equally near points is kept; an empty array returns a
                // new, unset point.
                if (i == 0 || dTempDist < dDistance)
                {
                    dDistance = dTempDist;
                    ptRet.setFrom(ptsArr[i]);
                }
            }

        }

        /// <summary>
        /// Returns false when v1 and v2 point into the same half-space (positive dot product) and
        /// true otherwise; the 100 is only a step length.
        /// </summary>
        public static bool vectHaveSameDirection(AstSTEELAUTOMATIONLib.IVector3d v1, AstSTEELAUTOMATIONLib.IVector3d v2)
        {
            AstSTEELAUTOMATIONLib.IPoint3d ptStart = new DSCGEOMCOMLib.Point3d();
            AstSTEELAUTOMATIONLib.IPoint3d ptEnd = new DSCGEOMCOMLib.Point3d();
            movePoint(ptStart, v1, 100, out ptEnd);

            AstSTEELAUTOMATIONLib.IPoint3d tmpPt;
            getHighestPt(ptStart, ptEnd, v2, out tmpPt);

            // getHighestPt picks the moved end only when it lies further along v2, so a zero
            // distance to it means a positive dot product: v1 = v2 = +X gives false, while
            // perpendicular vectors give true.
            if (Utils.Equals(tmpPt.DistanceTo(ptEnd), 0))
                return false;
            else
                return true;

        }

        public static double getFrictionCoefficient(int nFrictionClass)
        {
            double dfValue = 0.0;
            // Classes 0 to 3 map to 0.5, 0.4, 0.3 and 0.2; any other class gives 0.
            switch (nFrictionClass)
            {
                case 0:
                    dfValue = 0.5;
                    break;
                case 1:
                    dfValue = 0.4;
                    break;
                case 2:
                    dfValue = PoissonCoeff;
                    break;
                case 3:
                    dfValue = 0.20;
                    break;
            }
            return dfValue;
        }

        /// <summary>
        /// Radius of gyration sqrt(I/A) of a gusset strip of thickness dThicknessGusset and height
        /// dBucklingHeight with optional stiffeners centred on its mid-height; dBucklingArea
        /// receives the section area.
        /// </summary>
        public static double getGyrationRadiusAndBucklingArea(double dBucklingHeight, double dThicknessGusset
                                                             , double dStiff1Width, double dStiff2Width
                                                             , double dStiffThickness, out double dBucklingArea)
        {
            // The rectangle area is set first so it is what the caller gets if the polygon turns
            // out invalid.
            dBucklingArea = dThicknessGusset * dBucklingHeight;
            // Without stiffeners the rectangle's radius t/√12 is returned directly, so 12 gives
            // about 3.46.
            if (dStiff1Width < Utils.Epsilon && dStiff2Width < Utils.Epsilon)
                return dThicknessGusset / Math.Sqrt(12);


            double inertiaAngle = 0.0;
            DSCGEOMCOMLib.Point3d ascGussetLP4 = new DSCGEOMCOMLib.Point3d();
            DSCGEOMCOMLib.Point3d ascGussetLP3 = new DSCGEOMCOMLib.Point3d();
            DSCGEOMCOMLib.Point3d ascGussetLP2 = new DSCGEOMCOMLib.Point3d();
            DSCGEOMCOMLib.Point3d ascGussetLP1 = new DSCGEOMCOMLib.Point3d();
            DSCGEOMCOMLib.Point3d ascGussetLP6 = new DSCGEOMCOMLib.Point3d();
            DSCGEOMCOMLib.Point3d ascGussetLP7 = new DSCGEOMCOMLib.Point3d();
            DSCGEOMCOMLib.Point3d ascGussetLP8 = new DSCGEOMCOMLib.Point3d();
            DSCGEOMCOMLib.Point3d ascGussetLP9 = new DSCGEOMCOMLib.Point3d();
            DSCGEOMCOMLib.Point3d ascGussetLP10 = new DSCGEOMCOMLib.Point3d();
            DSCGEOMCOMLib.Point3d ascGussetLP11 = new DSCGEOMCOMLib.Point3d();
            DSCGEOMCOMLib.Point3d ascGussetLP12 = new DSCGEOMCOMLib.Point3d();
            DSCGEOMCOMLib.Point3d ascGussetLP5 = new DSCGEOMCOMLib.Point3d();
            DSCGEOMCOMLib.AugPolygon3d ascGussetPoly = new DSCGEOMCOMLib.AugPolygon3d();

            // Layout: the strip spans x 0 to t and y 0 to h; stiffener 1 sticks out on +x by
            // dStiff1Width, stiffener 2 on −x by dStiff2Width, both dStiffThickness thick and
            // centred at h/2.
            ascGussetLP4.Create(0, 0, 0);
            ascGussetLP3.Create(dThicknessGusset, 0, 0);
            ascGussetLP2.Create(dThicknessGusset, (dBucklingHeight - dStiffThickness) / 2, 0);
            ascGussetLP1.Create(dThicknessGusset + dStiff1Width, (dBucklingHeight - dStiffThickness) / 2, 0);
            ascGussetLP6.Create(dThicknessGusset + dStiff1Width, (dBucklingHeight + dStiffThickness) / 2, 0);
            ascGussetLP7.Create(dThicknessGusset, (dBucklingHeight + dStiffThickness) / 2, 0);
            ascGussetLP8.Create(dThicknessGusset, dBucklingHeight, 0);
            ascGussetLP9.Create(0, dBucklingHeight, 0);
            ascGussetLP10.Create(0, (dBucklingHeight + dStiffThickness) / 2, 0);
            ascGussetLP11.Create(-dStiff2Width, (dBucklingHeight + dStiffThickness) / 2, 0);
            ascGussetLP12.Create(-dStiff2Width, (dBucklingHeight - dStiffThickness) / 2, 0);
            ascGussetLP5.Create(0, (dBucklingHeight - dStiffThickness) / 2, 0);

            // Both stiffeners give a 12-vertex cross, only stiffener 1 gives an 8-vertex outline
            // on the +x side, and otherwise stiffener 2 alone sits on the −x side.
            if (dStiff1Width > Utils.Epsilon && dStiff2Width > Utils.Epsilon)
            {
                ascGussetPoly.AppendNewVertex(ascGussetLP4, null, false);
                ascGussetPoly.AppendNewVertex(ascGussetLP3, null, false);
                ascGussetPoly.AppendNewVertex(ascGussetLP2, null, false);
                ascGussetPoly.AppendNewVertex(ascGussetLP1, null, false);
                ascGussetPoly.AppendNewVertex(ascGussetLP6, null, false);
                ascGussetPoly.AppendNewVertex(ascGussetLP7, null, false);
                ascGussetPoly.AppendNewVertex(ascGussetLP8, null, false);
                ascGussetPoly.AppendNewVertex(ascGussetLP9, null, false);
                ascGussetPoly.AppendNewVertex(ascGussetLP10, null, false);
                ascGussetPoly.AppendNewVertex(ascGussetLP11, null, false);
                ascGussetPoly.AppendNewVertex(ascGussetLP12, null, false);
                ascGussetPoly.AppendNewVertex(ascGussetLP5, null, false);

            }
            else if (dStiff1Width > Utils.Epsilon)
            {
                ascGussetPoly.AppendNewVertex(ascGussetLP4, null, false);
                ascGussetPoly.AppendNewVertex(ascGussetLP3, null, false);
                ascGussetPoly.AppendNewVertex(ascGussetLP2, null, false);
                ascGussetPoly.AppendNewVertex(ascGussetLP1, null, false);
                ascGussetPoly.AppendNewVertex(ascGussetLP6, null, false);
                ascGussetPoly.AppendNewVertex(ascGussetLP7, null, false);
                ascGussetPoly.AppendNewVertex(ascGussetLP8, null, false);
                ascGussetPoly.AppendNewVertex(ascGussetLP9, null, false);

            }
            else
            {
                ascGussetPoly.AppendNewVertex(ascGussetLP4, null, false);
                ascGussetPoly.AppendNewVertex(ascGussetLP3, null, false);
                ascGussetPoly.AppendNewVertex(ascGussetLP8, null, false);
                ascGussetPoly.AppendNewVertex(ascGussetLP9, null, false);
                ascGussetPoly.AppendNewVertex(ascGussetLP10, null, false);
                ascGussetPoly.AppendNewVertex(ascGussetLP11, null, false);
                ascGussetPoly.AppendNewVertex(ascGussetLP12, null, false);
                ascGussetPoly.AppendNewVertex(ascGussetLP5, null, false);
            }

            // Only a polygon reported kVOk is measured; otherwise the inertia stays 0 and so does
            // the returned radius.
            ascGussetPoly.Reinitialize(true);
            DSCGEOMCOMLib.ePolyValidity valid = ascGussetPoly.Validity;
            if (valid == DSCGEOMCOMLib.ePolyValidity.kVOk)
            {
                DSCGEOMCOMLib.Point3d outref;
                double dMoment1, dMoment2;
                // The second out value of GetMomentsOfInertia is the inertia used, and the polygon
                // area replaces the rectangle area.
                ascGussetPoly.GetMomentsOfInertia(out dMoment1, out inertiaAngle, out dMoment2, out outref);
                dBucklingArea = ascGussetPoly.Area;
            }

            return Math.Sqrt(inertiaAngle / dBucklingArea);
        }

        /// <summary>
        /// Second moment of an end-plate rectangle widened by web plates, with zero, one or two
        /// stiffener strips at mid-height, from the same polygon routine.
        /// </summary>
        public static double getInertialMoment4Buckling(double dColumnHeight, double dColumnWeb
                                 , double dBeamFlange, double dWebPlThick, int nNoWebPl
                                 , double dStiffWidth, double dStiffThickness, int nNoStiff, double dFy_stiffener)
        {
            double inertialMoment = 0.0;
            //compute and check the inertial moment
            DSCGEOMCOMLib.AugPolygon3d ascGussetPoly = new DSCGEOMCOMLib.AugPolygon3d();

            if (nNoStiff == 0)
            {

                // Width is the column web plus every web plate, so web 10 with two 8 plates gives
                // 26; height is column height plus beam flange.
                double dEndPlateWidth = dColumnWeb + nNoWebPl * dWebPlThick;
                double dEndPlateHeight = dBeamFlange + dColumnHeight;
                DSCGEOMCOMLib.Point3d ascGussetLP4 = new DSCGEOMCOMLib.Point3d();
                DSCGEOMCOMLib.Point3d ascGussetLP3 = new DSCGEOMCOMLib.Point3d();
                DSCGEOMCOMLib.Point3d ascGussetLP2 = new DSCGEOMCOMLib.Point3d();
                DSCGEOMCOMLib.Point3d ascGussetLP1 = new DSCGEOMCOMLib.Point3d();

                ascGussetLP4.Create(0, 0, 0);
                ascGussetLP3.Create(dEndPlateWidth, 0, 0);
                ascGussetLP2.Create(dEndPlateWidth, dEndPlateHeight, 0);
                ascGussetLP1.Create(0, dEndPlateHeight, 0);

                ascGussetPoly.AppendNewVertex(ascGussetLP4, null, false);
                ascGussetPoly.AppendNewVertex(ascGussetLP3, null, false);
                ascGussetPoly.AppendNewVertex(ascGussetLP2, null, false);
                ascGussetPoly.AppendNewVertex(ascGussetLP1, null, false);
            }
            else
            {
                double dEndPlateWidth = dColumnWeb + nNoWebPl * dWebPlThick;
                double dEndPlateHeight = dColumnHeight + dBeamFlange;
                double dStiffenerHeight = dStiffWidth;
                double dStiffenerThickness = dStiffThickness;

                DSCGEOMCOMLib.Point3d ascGussetLP4 = new DSCGEOMCOMLib.Point3d();
                DSCGEOMCOMLib.Point3d ascGussetLP3 = new DSCGEOMCOMLib.Point3d();
                DSCGEOMCOMLib.Point3d ascGussetLP2 = new DSCGEOMCOMLib.Point3d();
                DSCGEOMCOMLib.Point3d ascGussetLP1 = new DSCGEOMCOMLib.Point3d();
                DSCGEOMCOMLib.Point3d ascGussetLP5 = new DSCGEOMCOMLib.Point3d();
                DSCGEOMCOMLib.Point3d ascGussetLP6 = new DSCGEOMCOMLib.Point3d();
                DSCGEOMCOMLib.Point3d ascGussetLP7 = new DSCGEOMCOMLib.Point3d();
                DSCGEOMCOMLib.Point3d ascGussetLP8 = new DSCGEOMCOMLib.Point3d();
                DSCGEOMCOMLib.Point3d ascGussetLP9 = new DSCGEOMCOMLib.Point3d();
                DSCGEOMCOMLib.Point3d ascGussetLP10 = new DSCGEOMCOMLib.Point3d();
                DSCGEOMCOMLib.Point3d ascGussetLP11 = new DSCGEOMCOMLib.Point3d();
                DSCGEOMCOMLib.Point3d ascGussetLP12 = new DSCGEOMCOMLib.Point3d();

                ascGussetLP4.Create(0, 0, 0);
                ascGussetLP3.Create(dEndPlateWidth, 0, 0);
                ascGussetLP2.Create(dEndPlateWidth, (dEndPlateHeight - dStiffenerThickness) / 2, 0);
                ascGussetLP1.Create(dEndPlateWidth + dStiffenerHeight, (dEndPlateHeight - dStiffenerThickness) / 2, 0);
                ascGussetLP5.Create(dEndPlateWidth + dStiffenerHeight, (dEndPlateHeight - dStiffenerThickness) / 2 + dStiffenerThickness, 0);
                ascGussetLP6.Create(dEndPlateWidth, (dEndPlateHeight - dStiffenerThickness) / 2 + dStiffenerThickness, 0);
                ascGussetLP7.Create(dEndPlateWidth, dEndPlateHeight, 0);
                ascGussetLP8.Create(0, dEndPlateHeight, 0);
                ascGussetLP9.Create(0, (dEndPlateHeight - dStiffenerThickness) / 2 + dStiffenerThickness, 0);
                ascGussetLP10.Create(-dStiffenerHeight, (dEndPlateHeight - dStiffenerThickness) / 2 + dStiffenerThickness, 0);
                ascGussetLP11.Create(-dStiffenerHeight, (dEndPlateHeight - dStiffenerThickness) / 2, 0);
                ascGussetLP12.Create(0, (dEndPlateHeight - dStiffenerThickness) / 2, 0);


                // Two stiffeners give the full cross; any other non-zero count keeps only the
                // stiffener on the −x side.
                if (nNoStiff == 2)
                {
                    ascGussetPoly.AppendNewVertex(ascGussetLP4, null, false);
                    ascGussetPoly.AppendNewVertex(ascGussetLP3, null, false);
                    ascGussetPoly.AppendNewVertex(ascGussetLP2, null, false);
                    ascGussetPoly.AppendNewVertex(ascGussetLP1, null, false);
                    ascGussetPoly.AppendNewVertex(ascGussetLP5, null, false);
                    ascGussetPoly.AppendNewVertex(ascGussetLP6, null, false);
                    ascGussetPoly.AppendNewVertex(ascGussetLP7, null, false);
                    ascGussetPoly.AppendNewVertex(ascGussetLP8, null, false);
                    ascGussetPoly.AppendNewVertex(ascGussetLP9, null, false);
                    ascGussetPoly.AppendNewVertex(ascGussetLP10, null, false);
                    ascGussetPoly.AppendNewVertex(ascGussetLP11, null, false);
                    ascGussetPoly.AppendNewVertex(ascGussetLP12, null, false);
                }
                else
                {
                    ascGussetPoly.AppendNewVertex(ascGussetLP4, null, false);
                    ascGussetPoly.AppendNewVertex(ascGussetLP3, null, false);
                    ascGussetPoly.AppendNewVertex(ascGussetLP7, null, false);
                    ascGussetPoly.AppendNewVertex(ascGussetLP8, null, false);
                    ascGussetPoly.AppendNewVertex(ascGussetLP9, null, false);
                    ascGussetPoly.AppendNewVertex(ascGussetLP10, null, false);
                    ascGussetPoly.AppendNewVertex(ascGussetLP11, null, false);
                    ascGussetPoly.AppendNewVertex(ascGussetLP12, null, false);
                }


            }

            ascGussetPoly.Reinitialize(true);
            DSCGEOMCOMLib.ePolyValidity valid = ascGussetPoly.Validity;
            if (valid == DSCGEOMCOMLib.ePolyValidity.kVOk)
            {
                DSCGEOMCOMLib.Point3d outref;
                double dMoment1, dMoment2;
                // An invalid polygon leaves the result at 0.
                ascGussetPoly.GetMomentsOfInertia(out dMoment1, out inertialMoment, out dMoment2, out outref);
            }

            return inertialMoment;
        }

        public static void getBoltNominalUltimateTensileStrength(string sBoltType, string sBoltGrade, out double boltNominalUltimateTensileStrength)
        {
            // The first lookup passes false; only a zero result triggers a second lookup with
            // true.
            boltNominalUltimateTensileStrength = AstorJointsCalculation.Instance.getBoltNominalUltimateTensileStrength(sBoltType, sBoltGrade, false);
            if (Equals(boltNominalUltimateTensileStrength, 0.0))
                boltNominalUltimateTensileStrength = AstorJointsCalculation.Instance.getBoltNominalUltimateTensileStrength(sBoltType, sBoltGrade, true);

            // Scaling by 0.001 turns a looked-up 800000 into 800.
            boltNominalUltimateTensileStrength = boltNominalUltimateTensileStrength * 0.001;//bolt Tensile Stress kg
        }

        public static void getBoltTensileStressArea(string sBoltType, double dBoltDiameter, out double boltTensileStressArea)
        {
            // Same two-step lookup: the call with true runs only when the first returns zero
            // within Epsilon, and no scaling follows.
            boltTensileStressArea = AstorJointsCalculation.Instance.getBoltTensileStressArea(sBoltType, dBoltDiameter, false);
            if (Equals(boltTensileStressArea, 0.0))
                boltTensileStressArea = AstorJointsCalculation.Instance.getBoltTensileStressArea(sBoltType, dBoltDiameter, true);
        }

        public static void getBoltTensileStress(string sBoltStandard, string sMaterial, double dDiameter, out double boltTensileStress)
        {
            // The value is scaled by 0.001 and there is no retry.
            boltTensileStress = AstorJointsCalculation.Instance.getBoltTensileStress(sBoltStandard, sMaterial, dDiameter) * 0.001;
        }

        public static void useSituationParameter(AstSTEELAUTOMATIONLib.StressModuleJoint pCurJoint, string atKey)
        {
            try
            {
                // Copies an overridden value into the joint parameter only when the override
                // attribute is exactly 1; any exception from reading or writing is swallowed.
                if (pCurJoint.GetOvrdJointParamAttr(atKey) == 1)
                {
                    pCurJoint.SetJointParam(pCurJoint.GetOvrdJointParam(atKey), atKey);
                }
            }
            catch (Exception)
            {
            }
        }

        public static double getMappedNominalDepth(AstSTEELAUTOMATIONLib.IBeam beam, DesignSystem currDesignSystem)
        {
            // The joined internal name is the lookup key for nominal depths.
            string internalRef = getBeamInternalName(beam);

            double dDepthI = beam.getProfType().getGeometricalData(AstSTEELAUTOMATIONLib.eProfCommonData.kUsedHeight);
            double dDepthM = dDepthI;
            // Both depths start as the profile's used height, so they keep it when the lookup
            // leaves them unchanged; the imperial one is returned for Imperial, the metric one
            // otherwise.
            AstorJointsCalculation.Instance.getMappedNominalDepth(internalRef, ref dDepthI, ref dDepthM);

            double dNominalDepth;
            if (currDesignSystem == DesignSystem.Imperial)
                dNominalDepth = dDepthI;
            else
                dNominalDepth = dDepthM;

            return dNominalDepth;
        }

        /// <summary>
        /// Fills M, N and T for one beam of the joint from up to three sources in turn; each later
        /// source that matches overwrites the earlier values, and values with no match keep what
        /// the caller passed in.
        /// </summary>
        public static void computeTheEfforts(AstSTEELAUTOMATIONLib.StressModuleJoint pCurJoint,
            AstSTEELAUTOMATIONLib.IJointLoadingCases spJointLoadingCases,
            bool bUseDetailedTorsors, ref double dfEffM, ref double dfEffN, ref double dfEffT, int nBeamIndex)

        {
            string rowsKey = "";
            string creatorKey = "";

            // Each source sits in its own try block, so a failure in one keeps the values from the
            // earlier sources and the next source still runs.
            try
            {
                // Node effort sets of the input object at nBeamIndex come first; with several sets
                // the last one wins, with Fx as N, Fz as T and My as M.
                if (pCurJoint.GetNodeInputObjectIds(pCurJoint.InputObjects[nBeamIndex], ref rowsKey, ref creatorKey) >= 1)
                {
                    int esLength = pCurJoint.GetNodeEffortSetsLengthAtId(rowsKey);

                    for (int i = 0; i < esLength; i++)
                    {
                        var es = pCurJoint.GetNodeEffortSetAtId(rowsKey, i);

                        dfEffN = es.Fx;
                        dfEffT = es.Fz;
                        dfEffM = es.My;
                    }
                }
            }
            catch (Exception)
            {

            }

            try
            {
                if (null != spJointLoadingCases && spJointLoadingCases.Count > 0)
                    for (int i = 0; i < spJointLoadingCases.Count; i++)
                    {
                        var loadingCase = spJointLoadingCases[i];
                        AstSTEELAUTOMATIONLib.IJointEfforts efforts = loadingCase.JointEfforts;

                        string strLoadingCaseName = loadingCase.Name;
                        string strLoadingCaseNameExpected = "SimpleMaxTorsor";

                        // Beam index 2 and 3 read SimpleMaxTorsor2 and SimpleMaxTorsor3, any other
                        // index reads SimpleMaxTorsor; only a case with exactly three efforts, in
                        // M, N, T order, is used.
                        if (nBeamIndex == 2)
                            strLoadingCaseNameExpected = "SimpleMaxTorsor2";
                        if (nBeamIndex == 3)
                            strLoadingCaseNameExpected = "SimpleMaxTorsor3";

                        if (null != efforts && strLoadingCaseName == strLoadingCaseNameExpected && efforts.Count == 3)
                        {
                            dfEffM = (double)efforts[0].Value; // TORSOR M
                            dfEffN = (double)efforts[1].Value; // TORSOR N
                            dfEffT = (double)efforts[2].Value; // TORSOR V

                        }
                    }
            }
            catch (Exception)
            {
            }


            try
            {
                // With detailed torsors, each other case whose getSecBeamIndex equals nBeamIndex
                // overwrites again, so the last such case in the list decides.
                if (bUseDetailedTorsors && null != spJointLoadingCases && spJointLoadingCases.Count > 0)
                    for (int i = 0; i < spJointLoadingCases.Count; i++)
                    {
                        var loadingCase = spJointLoadingCases[i];
                        AstSTEELAUTOMATIONLib.IJointEfforts efforts = loadingCase.JointEfforts;

                        string strLoadingCaseName = loadingCase.Name;
                        string strLoadingCaseName1 = "SimpleMaxTorsor";
                        string strLoadingCaseName2 = "SimpleMaxTorsor2";
                        string strLoadingCaseName3 = "SimpleMaxTorsor3";
                        string strLoadingCaseName4 = "RowEfforts";


                        int nSecBeamIndex = getSecBeamIndex(strLoadingCaseName);

                        if (null != efforts && nSecBeamIndex == nBeamIndex
                            && strLoadingCaseName != strLoadingCaseName1
                            && strLoadingCaseName != strLoadingCaseName2
                            && strLoadingCaseName != strLoadingCaseName3
                            && strLoadingCaseName != strLoadingCaseName4
                            && efforts.Count == 3)
                        {
                            dfEffM = (double)efforts[0].Value; // TORSOR M
                            dfEffN = (double)efforts[1].Value; // TORSOR N
                            dfEffT = (double)efforts[2].Value; // TORSOR V
                        }
                    }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Collects every matching effort set into parallel arrays of M, N, T and case name instead
        /// of keeping only the last one.
        /// </summary>
        public static void computeTheEfforts(AstSTEELAUTOMATIONLib.StressModuleJoint pCurJoint,
            AstSTEELAUTOMATIONLib.IJointLoadingCases spJointLoadingCases,
            bool bUseDetailedTorsors, out double[] dfEffM, out double[] dfEffN, out double[] dfEffT, out string[] sCaseName, int nBeamIndex = 1)

        {
            string rowsKey = "";
            string creatorKey = "";
            // The four ArrayLists are filled in step, one entry per match in each, so they always
            // share one count.
            ArrayList dfEffM_temp = new ArrayList();
            ArrayList dfEffN_temp = new ArrayList();
            ArrayList dfEffT_temp = new ArrayList();
            ArrayList sCaseName_temp = new ArrayList();

            try
            {
                // Node effort sets are read only when detailed torsors are used, each with its
                // loading-case name.
                if (bUseDetailedTorsors && pCurJoint.GetNodeInputObjectIds(pCurJoint.InputObjects[nBeamIndex], ref rowsKey, ref creatorKey) >= 1)
                {
                    int esLength = pCurJoint.GetNodeEffortSetsLengthAtId(rowsKey);

                    for (int i = 0; i < esLength; i++)
                    {
                        var es = pCurJoint.GetNodeEffortSetAtId(rowsKey, i);
                        sCaseName_temp.Add(es.LoadingCase);
                        dfEffN_temp.Add(es.Fx);
                        dfEffT_temp.Add(es.Fz);
                        dfEffM_temp.Add(es.My);

                    }
                }
            }
            catch (Exception)
            {

            }

            try
            {
                // Without detailed torsors only the SimpleMaxTorsor case for this beam is taken.
                if (null != spJointLoadingCases && !bUseDetailedTorsors && spJointLoadingCases.Count > 0)
                    for (int i = 0; i < spJointLoadingCases.Count; i++)
                    {
                        var loadingCase = spJointLoadingCases[i];
                        AstSTEELAUTOMATIONLib.IJointEfforts efforts = loadingCase.JointEfforts;

                        string strLoadingCaseName = loadingCase.Name;
                        string strLoadingCaseNameExpected = "SimpleMaxTorsor";
                        // Bracing joints (name starting with "bracing", any case) keep
                        // SimpleMaxTorsor for beam index 2.
                        if (2 == nBeamIndex && !pCurJoint.JointName.ToLower().StartsWith("bracing"))
                            strLoadingCaseNameExpected = "SimpleMaxTorsor2";
                        if (3 == nBeamIndex)
                            strLoadingCaseNameExpected = "SimpleMaxTorsor3";

                        if (null != efforts && strLoadingCaseName == strLoadingCaseNameExpected && efforts.Count == 3)
                        {
                            sCaseName_temp.Add(loadingCase.Name);
                            dfEffM_temp.Add((double)efforts[0].Value); // TORSOR M
                            dfEffN_temp.Add((double)efforts[1].Value); // TORSOR N
                            dfEffT_temp.Add((double)efforts[2].Value); // TORSOR V

                        }
                    }
            }
            catch (Exception)
            {
            }


            try
            {
                char[] pattern = new char[] { '#', '@' };
                // Whether the second input object is concrete changes how case indices are matched
                // below; with a single input object it is false.
                var bSecObject = pCurJoint.InputObjects.Count > 1 ? isConcreteElement(pCurJoint.InputObjects[1]) : false;


                if (bUseDetailedTorsors && null != spJointLoadingCases && spJointLoadingCases.Count > 0)
                    for (int i = 0; i < spJointLoadingCases.Count; i++)
                    {
                        var loadingCase = spJointLoadingCases[i];
                        AstSTEELAUTOMATIONLib.IJointEfforts efforts = loadingCase.JointEfforts;

                        string strLoadingCaseName = loadingCase.Name;
                        string strLoadingCaseName1 = "SimpleMaxTorsor";
                        string strLoadingCaseName2 = "SimpleMaxTorsor2";
                        string strLoadingCaseName3 = "SimpleMaxTorsor3";
                        string strLoadingCaseName4 = "RowEfforts";
                        int nSecBeamIndex = getSecBeamIndex(strLoadingCaseName);

                        // A lone input object or a concrete second object shifts the case index
                        // down by one, so a case indexed 2 matches beam 1; otherwise a bracing
                        // joint maps every case to index 2.
                        if (pCurJoint.InputObjects.Count == 1 || bSecObject)
                            nSecBeamIndex--;
                        else if (pCurJoint.JointName.ToLower().StartsWith("bracing"))// blocking on concrete
                            nSecBeamIndex = 2;

                        if (null != efforts && nSecBeamIndex == nBeamIndex
                            && strLoadingCaseName != strLoadingCaseName1
                            && strLoadingCaseName != strLoadingCaseName2
                            && strLoadingCaseName != strLoadingCaseName3
                            && strLoadingCaseName != strLoadingCaseName4
                            && efforts.Count == 3)
                        {
                            // Only the text after the last '#' or '@' is kept as the case name, so
                            // "x#@Wind" gives "Wind".
                            string[] vals = loadingCase.Name.Split(pattern);
                            sCaseName_temp.Add(vals[vals.Length - 1]);
                            dfEffM_temp.Add((double)efforts[0].Value); // TORSOR M
                            dfEffN_temp.Add((double)efforts[1].Value); // TORSOR N
                            dfEffT_temp.Add((double)efforts[2].Value); // TORSOR V
                        }
                    }
            }
            catch (Exception)
            {
            }

            // Without detailed torsors the output has at least one entry, an empty name with
            // zeros; with detailed torsors it can be empty.
            if (dfEffM_temp.Count == 0 && !bUseDetailedTorsors)
            {
                sCaseName_temp.Add("");
                dfEffM_temp.Add(0);
                dfEffN_temp.Add(0);
                dfEffT_temp.Add(0);
            }

            // All four arrays take the count of the M list.
            dfEffM = new double[dfEffM_temp.Count];
            dfEffN = new double[dfEffM_temp.Count];
            dfEffT = new double[dfEffM_temp.Count];
            sCaseName = new string[dfEffM_temp.Count];
            try
            {
                // Values round-trip through ToString and Double.Parse in the current culture; a
                // failure stops the copy at that entry and leaves the remaining slots at 0 and
                // null.
                for (int i = 0; i < dfEffM_temp.Count; i++)
                {
                    sCaseName[i] = sCaseName_temp[i].ToString();
                    dfEffM[i] = Double.Parse(dfEffM_temp[i].ToString());
                    dfEffN[i] = Double.Parse(dfEffN_temp[i].ToString());
                    dfEffT[i] = Double.Parse(dfEffT_temp[i].ToString());
                }
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Resolves the shear (dVu) and axial (dNu) forces of one or two secondaries into two
        /// directions of the first secondary's cut system, returning each secondary's components
        /// and their combined magnitudes.
        /// </summary>
        public static void getCombinedForcesDataAtMain(AstSTEELAUTOMATIONLib.IBeam mainBeam,
                                                      AstSTEELAUTOMATIONLib.IBeam secBeam1,
                                                      AstSTEELAUTOMATIONLib.IBeam secBeam2,
                                                      double dNu1,
                                                      double dVu1,
                                                      double dNu2,
                                                      double dVu2,
                                                      out double dNuProj1,
                                                      out double dVuProj1,
                                                      out double dNuProj2,
                                                      out double dVuProj2,
                                                      out double dNuCombined,
                                                      out double dVuCombined)

        {
            dVuCombined = 0.0;
            dVuProj1 = 0.0;
            dVuProj2 = 0.0;

            dNuCombined = 0.0;
            dNuProj1 = 0.0;
            dNuProj2 = 0.0;

            AstSTEELAUTOMATIONLib.ICS3d cs3dCSOuter;
            AstSTEELAUTOMATIONLib.eBeamEnd endCut;

            // The first secondary's cut system fixes the three planes, normal to its Z, X and Y
            // axes.
            secBeam1.getCutOuterCS(false, mainBeam, -1, out cs3dCSOuter, out endCut, true);

            DSCGEOMCOMLib.plane planeGussetProj1 = new DSCGEOMCOMLib.plane();
            DSCGEOMCOMLib.plane planeGussetProj2 = new DSCGEOMCOMLib.plane();
            DSCGEOMCOMLib.plane planeGussetRotated = new DSCGEOMCOMLib.plane();

            planeGussetProj1.CreateFromPointAndNormal(cs3dCSOuter.Origin, cs3dCSOuter.ZAxis);
            planeGussetProj2.CreateFromPointAndNormal(cs3dCSOuter.Origin, cs3dCSOuter.XAxis);
            planeGussetRotated.CreateFromPointAndNormal(cs3dCSOuter.Origin, cs3dCSOuter.YAxis);

            // Shear acts along the secondary's Z axis, first turned to have a non-positive global
            // z and then scaled by −dVu.
            AstSTEELAUTOMATIONLib.IVector3d XVecSec1 = secBeam1.PhysicalCSMid.ZAxis;

            AstSTEELAUTOMATIONLib.IVector3d XVecSec1Rotated = secBeam1.PhysicalCSMid.ZAxis;

            XVecSec1.Normalize();
            if (XVecSec1.z > 0)
                XVecSec1.Multiply(-1);

            XVecSec1.Multiply(-dVu1);

            // Each force vector is kept twice: one copy loses its components along cut Z and cut
            // X, leaving the part along cut Y for the Vu result; the other loses cut Y and cut X,
            // leaving the part along cut Z for the Nu result.
            XVecSec1Rotated.setFrom(XVecSec1);

            XVecSec1.Project(planeGussetProj1);
            XVecSec1.Project(planeGussetProj2);

            XVecSec1Rotated.Project(planeGussetRotated);
            XVecSec1Rotated.Project(planeGussetProj2);

            // Axial force acts along the secondary axis, reversed when the cut is at kEnd, and is
            // scaled by dNu1.
            AstSTEELAUTOMATIONLib.IVector3d ZVecSec1 = secBeam1.PhysicalCSMid.XAxis;
            AstSTEELAUTOMATIONLib.IVector3d ZVecSec1Rotated = secBeam1.PhysicalCSMid.XAxis;

            AstSTEELAUTOMATIONLib.IVector3d ZVecSec1Negativ = secBeam1.PhysicalCSMid.XAxis;


            ZVecSec1.Normalize();
            if (endCut == AstSTEELAUTOMATIONLib.eBeamEnd.kEnd)
            {
                ZVecSec1.Multiply(-1);
                ZVecSec1Negativ.Multiply(-1);
            }

            ZVecSec1.Multiply(dNu1);

            ZVecSec1Rotated.setFrom(ZVecSec1);

            ZVecSec1.Project(planeGussetProj1);
            ZVecSec1.Project(planeGussetProj2);

            ZVecSec1Rotated.Project(planeGussetRotated);
            ZVecSec1Rotated.Project(planeGussetProj2);

            // ZVecSec1Negativ is the bare secondary direction reduced the same way as the Nu
            // copies; it is the reference for the sign of the Nu results.
            ZVecSec1Negativ.Project(planeGussetRotated);
            ZVecSec1Negativ.Project(planeGussetProj2);


            if (secBeam2 != null)//exista a doua grinda
            {
                // The second secondary's cut system only supplies its end flag; its vectors are
                // reduced in the planes built for the first secondary, so both sets of components
                // share one frame.
                secBeam2.getCutOuterCS(false, mainBeam, -1, out cs3dCSOuter, out endCut, true);

                AstSTEELAUTOMATIONLib.IVector3d XVecSec2 = secBeam2.PhysicalCSMid.ZAxis;
                AstSTEELAUTOMATIONLib.IVector3d XVecSec2Rotated = secBeam2.PhysicalCSMid.ZAxis;

                XVecSec2.Normalize();
                if (XVecSec2.z > 0)
                    XVecSec2.Multiply(-1);

                XVecSec2.Multiply(-dVu2);

                XVecSec2Rotated.setFrom(XVecSec2);

                XVecSec2.Project(planeGussetProj1);
                XVecSec2.Project(planeGussetProj2);

                XVecSec2Rotated.Project(planeGussetRotated);
                XVecSec2Rotated.Project(planeGussetProj2);

                AstSTEELAUTOMATIONLib.IVector3d ZVecSec2 = secBeam2.PhysicalCSMid.XAxis;
                AstSTEELAUTOMATIONLib.IVector3d ZVecSec2Rotated = secBeam2.PhysicalCSMid.XAxis;

                ZVecSec2.Normalize();
                if (endCut == AstSTEELAUTOMATIONLib.eBeamEnd.kEnd)
                    ZVecSec2.Multiply(-1);

                ZVecSec2.Multiply(dNu2);

                ZVecSec2Rotated.setFrom(ZVecSec2);

                ZVecSec2.Project(planeGussetProj1);
                ZVecSec2.Project(planeGussetProj2);

                ZVecSec2Rotated.Project(planeGussetRotated);
                ZVecSec2Rotated.Project(planeGussetProj2);

                // Each magnitude is the length of a summed vector, so the Vu and Nu projections
                // are non-negative before the sign rules below.
                AstSTEELAUTOMATIONLib.IVector3d sollution1 = XVecSec1.Add(ZVecSec1);
                AstSTEELAUTOMATIONLib.IVector3d sollution1Rotated = XVecSec1Rotated.Add(ZVecSec1Rotated);

                dVuProj1 = sollution1.Length;
                dNuProj1 = sollution1Rotated.Length;

                AstSTEELAUTOMATIONLib.IVector3d sollution2 = XVecSec2.Add(ZVecSec2);
                AstSTEELAUTOMATIONLib.IVector3d sollution2Rotated = XVecSec2Rotated.Add(ZVecSec2Rotated);

                dVuProj2 = sollution2.Length;
                dNuProj2 = sollution2Rotated.Length;

                AstSTEELAUTOMATIONLib.IVector3d sollution = sollution1.Add(sollution2);
                AstSTEELAUTOMATIONLib.IVector3d sollutionRotated = sollution1Rotated.Add(sollution2Rotated);

                // Combined values are the lengths of the sum over both secondaries, so opposite
                // contributions of 30 and 20 combine to 10.
                dVuCombined = sollution.Length;
                dNuCombined = sollutionRotated.Length;

                // Nu of the first secondary turns negative when it does not point along the
                // reference within 0.1; Nu of the second turns negative when it does.
                if (!ZVecSec1Negativ.IsCodirectionalWithTol(sollution1Rotated, 0.1)) // directiile nu coincid
                    dNuProj1 *= -1;

                if (ZVecSec1Negativ.IsCodirectionalWithTol(sollution2Rotated, 0.1))
                    dNuProj2 *= -1;
            }
            else
            {
                AstSTEELAUTOMATIONLib.IVector3d sollution = XVecSec1.Add(ZVecSec1);
                AstSTEELAUTOMATIONLib.IVector3d sollutionRotated = XVecSec1Rotated.Add(ZVecSec1Rotated);
                dVuProj1 = sollution.Length;
                dNuProj1 = sollutionRotated.Length;

                // With one secondary, a Vu projection equal in size to dVu1 takes back dVu1's own
                // sign.
                if (Utils.Equals(Math.Abs(dVuProj1), Math.Abs(dVu1)))
                    dVuProj1 = dVu1;

                if (!ZVecSec1Negativ.IsCodirectionalWithTol(sollutionRotated, 0.1)) // directiile nu coincid
                    dNuProj1 *= -1;
            }
        }




        /// <summary>
        /// Same resolution as getCombinedForcesDataAtMain, except that the planes come from
        /// caller-supplied axes instead of the cut system.
        /// </summary>
        public static void getCombinedForcesDataAtMainWithRef(AstSTEELAUTOMATIONLib.IBeam mainBeam,
                                                      AstSTEELAUTOMATIONLib.IBeam secBeam1,
                                                      AstSTEELAUTOMATIONLib.IBeam secBeam2,
                                                      double dNu1,
                                                      double dVu1,
                                                      double dNu2,
                                                      double dVu2,
                                                      AstSTEELAUTOMATIONLib.IVector3d vYAxis,
                                                      AstSTEELAUTOMATIONLib.IVector3d vZAxis,
                                                      out double dNuProj1,
                                                      out double dVuProj1,
                                                      out double dNuProj2,
                                                      out double dVuProj2,
                                                      out double dNuCombined,
                                                      out double dVuCombined)

        {
            dVuCombined = 0.0;
            dVuProj1 = 0.0;
            dVuProj2 = 0.0;

            dNuCombined = 0.0;
            dNuProj1 = 0.0;
            dNuProj2 = 0.0;

            AstSTEELAUTOMATIONLib.ICS3d cs3dCSOuter;
            AstSTEELAUTOMATIONLib.eBeamEnd endCut;

            secBeam1.getCutOuterCS(false, mainBeam, -1, out cs3dCSOuter, out endCut, true);

            DSCGEOMCOMLib.plane planeGussetVu = new DSCGEOMCOMLib.plane();
            DSCGEOMCOMLib.plane planeGussetNu = new DSCGEOMCOMLib.plane();
            DSCGEOMCOMLib.plane planeGussetRotated = new DSCGEOMCOMLib.plane();

            AstSTEELAUTOMATIONLib.IVector3d vZAxis1;
            // The third plane normal is vYAxis × vZAxis; with perpendicular inputs, Vu keeps the
            // part along vYAxis and Nu the part along vZAxis.
            vZAxis1 = vYAxis.CrossProduct(vZAxis);


            planeGussetVu.CreateFromPointAndNormal(cs3dCSOuter.Origin, vZAxis);
            planeGussetNu.CreateFromPointAndNormal(cs3dCSOuter.Origin, vZAxis1);
            planeGussetRotated.CreateFromPointAndNormal(cs3dCSOuter.Origin, vYAxis);

            AstSTEELAUTOMATIONLib.IVector3d XVecSec1 = secBeam1.PhysicalCSMid.ZAxis;

            AstSTEELAUTOMATIONLib.IVector3d XVecSec1Rotated = secBeam1.PhysicalCSMid.ZAxis;

            XVecSec1.Normalize();
            if (XVecSec1.z > 0)
                XVecSec1.Multiply(-1);

            XVecSec1.Multiply(-dVu1);

            XVecSec1Rotated.setFrom(XVecSec1);

            XVecSec1.Project(planeGussetVu);
            XVecSec1.Project(planeGussetNu);

            XVecSec1Rotated.Project(planeGussetRotated);
            XVecSec1Rotated.Project(planeGussetNu);

            AstSTEELAUTOMATIONLib.IVector3d ZVecSec1 = secBeam1.PhysicalCSMid.XAxis;
            AstSTEELAUTOMATIONLib.IVector3d ZVecSec1Rotated = secBeam1.PhysicalCSMid.XAxis;

            AstSTEELAUTOMATIONLib.IVector3d ZVecSec1Negativ = secBeam1.PhysicalCSMid.XAxis;


            ZVecSec1.Normalize();
            if (endCut == AstSTEELAUTOMATIONLib.eBeamEnd.kEnd)
            {
                ZVecSec1.Multiply(-1);
                ZVecSec1Negativ.Multiply(-1);
            }

            ZVecSec1.Multiply(dNu1);

            ZVecSec1Rotated.setFrom(ZVecSec1);

            ZVecSec1.Project(planeGussetVu);
            ZVecSec1.Project(planeGussetNu);

            ZVecSec1Rotated.Project(planeGussetRotated);
            ZVecSec1Rotated.Project(planeGussetNu);

            ZVecSec1Negativ.Project(planeGussetRotated);
            ZVecSec1Negativ.Project(planeGussetNu);


            if (secBeam2 != null)//exista a doua grinda
            {
                secBeam2.getCutOuterCS(false, mainBeam, -1, out cs3dCSOuter, out endCut, true);

                AstSTEELAUTOMATIONLib.IVector3d XVecSec2 = secBeam2.PhysicalCSMid.ZAxis;
                AstSTEELAUTOMATIONLib.IVector3d XVecSec2Rotated = secBeam2.PhysicalCSMid.ZAxis;

                XVecSec2.Normalize();
                if (XVecSec2.z > 0)
                    XVecSec2.Multiply(-1);

                XVecSec2.Multiply(-dVu2);

                XVecSec2Rotated.setFrom(XVecSec2);

                XVecSec2.Project(planeGussetVu);
                XVecSec2.Project(planeGussetNu);

                XVecSec2Rotated.Project(planeGussetRotated);
                XVecSec2Rotated.Project(planeGussetNu);

                AstSTEELAUTOMATIONLib.IVector3d ZVecSec2 = secBeam2.PhysicalCSMid.XAxis;
                AstSTEELAUTOMATIONLib.IVector3d ZVecSec2Rotated = secBeam2.PhysicalCSMid.XAxis;

                ZVecSec2.Normalize();
                if (endCut == AstSTEELAUTOMATIONLib.eBeamEnd.kEnd)
                    ZVecSec2.Multiply(-1);

                ZVecSec2.Multiply(dNu2);

                ZVecSec2Rotated.setFrom(ZVecSec2);

                ZVecSec2.Project(planeGussetVu);
                ZVecSec2.Project(planeGussetNu);

                ZVecSec2Rotated.Project(planeGussetRotated);
                ZVecSec2Rotated.Project(planeGussetNu);

                AstSTEELAUTOMATIONLib.IVector3d sollution1 = XVecSec1.Add(ZVecSec1);
                AstSTEELAUTOMATIONLib.IVector3d sollution1Rotated = XVecSec1Rotated.Add(ZVecSec1Rotated);

                dVuProj1 = sollution1.Length;
                dNuProj1 = sollution1Rotated.Length;

                AstSTEELAUTOMATIONLib.IVector3d sollution2 = XVecSec2.Add(ZVecSec2);
                AstSTEELAUTOMATIONLib.IVector3d sollution2Rotated = XVecSec2Rotated.Add(ZVecSec2Rotated);

                dVuProj2 = sollution2.Length;
                dNuProj2 = sollution2Rotated.Length;

                AstSTEELAUTOMATIONLib.IVector3d sollution = sollution1.Add(sollution2);
                AstSTEELAUTOMATIONLib.IVector3d sollutionRotated = sollution1Rotated.Add(sollution2Rotated);

                dVuCombined = sollution.Length;
                dNuCombined = sollutionRotated.Length;

                if (!ZVecSec1Negativ.IsCodirectionalWithTol(sollution1Rotated, 0.1)) // directiile nu coincid
                    dNuProj1 *= -1;

                if (ZVecSec1Negativ.IsCodirectionalWithTol(sollution2Rotated, 0.1))
                    dNuProj2 *= -1;
            }
            else
            {
                AstSTEELAUTOMATIONLib.IVector3d sollution = XVecSec1.Add(ZVecSec1);
                AstSTEELAUTOMATIONLib.IVector3d sollutionRotated = XVecSec1Rotated.Add(ZVecSec1Rotated);
                dVuProj1 = sollution.Length;
                dNuProj1 = sollutionRotated.Length;

                if (Utils.Equals(Math.Abs(dVuProj1), Math.Abs(dVu1)))
                    dVuProj1 = dVu1;

                if (!ZVecSec1Negativ.IsCodirectionalWithTol(sollutionRotated, 0.1)) // directiile nu coincid
                    dNuProj1 *= -1;
            }
        }

        /// <summary>
        /// Second moment of a gusset strip of thickness dThicknessGusset over the Whitmore length,
        /// with optional stiffeners dStiffThickness thick starting at dWhitmoreOffset.
        /// </summary>
        public static double getInertialMoment4Bracing(double dWhitmoreLength, double dWhitmoreOffset, double dStiff1Length, double dStiff2Length, double dThicknessGusset, double dStiffThickness)
        {
            double inertialMoment = 0.0;
            //compute and check the inertial moment
            DSCGEOMCOMLib.AugPolygon3d ascGussetPoly = new DSCGEOMCOMLib.AugPolygon3d();

            DSCGEOMCOMLib.Point3d ascGussetLP4 = new DSCGEOMCOMLib.Point3d();
            DSCGEOMCOMLib.Point3d ascGussetLP3 = new DSCGEOMCOMLib.Point3d();
            DSCGEOMCOMLib.Point3d ascGussetLP1 = new DSCGEOMCOMLib.Point3d();
            DSCGEOMCOMLib.Point3d ascGussetLP2 = new DSCGEOMCOMLib.Point3d();
            DSCGEOMCOMLib.Point3d ascGussetLP5 = new DSCGEOMCOMLib.Point3d();
            DSCGEOMCOMLib.Point3d ascGussetLP6 = new DSCGEOMCOMLib.Point3d();
            DSCGEOMCOMLib.Point3d ascGussetLP7 = new DSCGEOMCOMLib.Point3d();
            DSCGEOMCOMLib.Point3d ascGussetLP8 = new DSCGEOMCOMLib.Point3d();
            DSCGEOMCOMLib.Point3d ascGussetLP9 = new DSCGEOMCOMLib.Point3d();
            DSCGEOMCOMLib.Point3d ascGussetLP10 = new DSCGEOMCOMLib.Point3d();
            DSCGEOMCOMLib.Point3d ascGussetLP11 = new DSCGEOMCOMLib.Point3d();
            DSCGEOMCOMLib.Point3d ascGussetLP12 = new DSCGEOMCOMLib.Point3d();

            // Layout: the strip runs from x 0 to t and y 0 to the Whitmore length; stiffener 1
            // extends on +x by dStiff1Length, stiffener 2 on −x by dStiff2Length, both spanning y
            // from the offset to offset plus thickness.
            ascGussetLP4.Create(dThicknessGusset, 0, 0);
            ascGussetLP3.Create(0, 0, 0);
            ascGussetLP1.Create(0, dWhitmoreLength, 0);
            ascGussetLP2.Create(dThicknessGusset, dWhitmoreLength, 0);
            ascGussetLP5.Create(dThicknessGusset, dWhitmoreOffset, 0);
            ascGussetLP6.Create(dThicknessGusset, dWhitmoreOffset + dStiffThickness, 0);
            ascGussetLP7.Create(dThicknessGusset + dStiff1Length, dWhitmoreOffset, 0);
            ascGussetLP8.Create(dThicknessGusset + dStiff1Length, dWhitmoreOffset + dStiffThickness, 0);
            ascGussetLP9.Create(0, dWhitmoreOffset, 0);
            ascGussetLP10.Create(0, dWhitmoreOffset + dStiffThickness, 0);
            ascGussetLP11.Create(-dStiff2Length, dWhitmoreOffset, 0);
            ascGussetLP12.Create(-dStiff2Length, dWhitmoreOffset + dStiffThickness, 0);

            // Lengths below Epsilon count as absent: neither gives the bare rectangle, exactly one
            // gives an 8-vertex outline on its side, and both give the 12-vertex cross.
            if (dStiff1Length < Utils.Epsilon && dStiff2Length < Utils.Epsilon)
            {
                ascGussetPoly.AppendNewVertex(ascGussetLP4, null, false);
                ascGussetPoly.AppendNewVertex(ascGussetLP3, null, false);
                ascGussetPoly.AppendNewVertex(ascGussetLP1, null, false);
                ascGussetPoly.AppendNewVertex(ascGussetLP2, null, false);
            }
            else if (dStiff2Length < Utils.Epsilon)
            {
                ascGussetPoly.AppendNewVertex(ascGussetLP4, null, false);
                ascGussetPoly.AppendNewVertex(ascGussetLP3, null, false);
                ascGussetPoly.AppendNewVertex(ascGussetLP1, null, false);
                ascGussetPoly.AppendNewVertex(ascGussetLP2, null, false);
                ascGussetPoly.AppendNewVertex(ascGussetLP6, null, false);
                ascGussetPoly.AppendNewVertex(ascGussetLP8, null, false);
                ascGussetPoly.AppendNewVertex(ascGussetLP7, null, false);
                ascGussetPoly.AppendNewVertex(ascGussetLP5, null, false);
            }
            else if (dStiff1Length < Utils.Epsilon)
            {
                ascGussetPoly.AppendNewVertex(ascGussetLP3, null, false);
                ascGussetPoly.AppendNewVertex(ascGussetLP4, null, false);
                ascGussetPoly.AppendNewVertex(ascGussetLP2, null, false);
                ascGussetPoly.AppendNewVertex(ascGussetLP1, null, false);
                ascGussetPoly.AppendNewVertex(ascGussetLP10, null, false);
                ascGussetPoly.AppendNewVertex(ascGussetLP12, null, false);
                ascGussetPoly.AppendNewVertex(ascGussetLP11, null, false);
                ascGussetPoly.AppendNewVertex(ascGussetLP9, null, false);
            }
            else
            {
                ascGussetPoly.AppendNewVertex(ascGussetLP4, null, false);
                ascGussetPoly.AppendNewVertex(ascGussetLP3, null, false);
                ascGussetPoly.AppendNewVertex(ascGussetLP9, null, false);
                ascGussetPoly.AppendNewVertex(ascGussetLP11, null, false);
                ascGussetPoly.AppendNewVertex(ascGussetLP12, null, false);
                ascGussetPoly.AppendNewVertex(ascGussetLP10, null, false);
                ascGussetPoly.AppendNewVertex(ascGussetLP1, null, false);
                ascGussetPoly.AppendNewVertex(ascGussetLP2, null, false);
                ascGussetPoly.AppendNewVertex(ascGussetLP6, null, false);
                ascGussetPoly.AppendNewVertex(ascGussetLP8, null, false);
                ascGussetPoly.AppendNewVertex(ascGussetLP7, null, false);
                ascGussetPoly.AppendNewVertex(ascGussetLP5, null, false);
            }

            ascGussetPoly.Reinitialize(true);


            DSCGEOMCOMLib.ePolyValidity valid = ascGussetPoly.Validity;
            if (valid == DSCGEOMCOMLib.ePolyValidity.kVOk)
            {
                DSCGEOMCOMLib.Point3d outref;
                double dMoment1, dMoment2;
                // The second out value of GetMomentsOfInertia is returned; an invalid polygon
                // gives 0.
                ascGussetPoly.GetMomentsOfInertia(out dMoment1, out inertialMoment, out dMoment2, out outref);
            }

            return inertialMoment;
        }

        /// <summary>
        /// Angle in degrees between the resultant of shear and axial force on the secondary and the
        /// shear direction, or that direction's projection on the cut plane when the bolts do not
        /// follow the secondary's Z.
        /// </summary>
        public static void getCombinedForcesAngleAtSecondary(AstSTEELAUTOMATIONLib.IBeam mainBeam,
                                                             AstSTEELAUTOMATIONLib.IBeam secBeam,
                                                             bool bBoltsDirSameAsSecBeamZ,
                                                             double dPu,
                                                             double dVu,
                                                             out double dAlpha)
        {
            dAlpha = 0.0;
            AstSTEELAUTOMATIONLib.ICS3d cs3dCSOuter;
            AstSTEELAUTOMATIONLib.eBeamEnd endCut;

            secBeam.getCutOuterCS(false, mainBeam, -1, out cs3dCSOuter, out endCut, true);

            AstSTEELAUTOMATIONLib.IVector3d XVecSec = secBeam.PhysicalCSMid.ZAxis;
            XVecSec.Normalize();
            // The shear axis is turned to have a non-positive global z before scaling by dVu, so a
            // negative dVu makes it point upward.
            if (XVecSec.z > 0)
                XVecSec.Multiply(-1);

            XVecSec.Multiply(dVu);

            AstSTEELAUTOMATIONLib.IVector3d ZVecSec = secBeam.PhysicalCSMid.XAxis;
            ZVecSec.Normalize();

            if (endCut == AstSTEELAUTOMATIONLib.eBeamEnd.kEnd)
                ZVecSec.Multiply(-1);

            ZVecSec.Multiply(dPu);

            AstSTEELAUTOMATIONLib.IVector3d sollution = new DSCGEOMCOMLib.Vector3d();
            // A zero axial force leaves the resultant equal to the shear vector, which gives 0
            // degrees when compared with the shear direction itself.
            if (!Equals(dPu, 0))
                sollution = XVecSec.Add(ZVecSec);
            else
                sollution.setFrom(XVecSec);

            // Equal dVu and dPu on perpendicular unit axes give a resultant at 45 degrees to the
            // shear.
            if (bBoltsDirSameAsSecBeamZ)
            {
                dAlpha = sollution.GetAngle(XVecSec);
                dAlpha = dAlpha * (180 / PI);
            }
            else
            {
                DSCGEOMCOMLib.plane plane = new DSCGEOMCOMLib.plane();
                plane.CreateFromPointAndNormal(cs3dCSOuter.Origin, cs3dCSOuter.ZAxis);
                DSCGEOMCOMLib.Vector3d xVecSecProjectedOnGusset = new DSCGEOMCOMLib.Vector3d();
                xVecSecProjectedOnGusset.setFrom(XVecSec);
                xVecSecProjectedOnGusset.Project(plane);

                dAlpha = sollution.GetAngle(xVecSecProjectedOnGusset);
                dAlpha = dAlpha * (180 / PI);
            }
        }

        /// <summary>
        /// Resolves shear and axial force of the secondary into the front plate's X direction
        /// (dVuProj) and Z direction (dPuProj).
        /// </summary>
        public static void getCombinedForcesDataForFrontPlSplice(AstSTEELAUTOMATIONLib.IBeam mainBeam, AstSTEELAUTOMATIONLib.IBeam secBeam,
            AstSTEELAUTOMATIONLib.ICS3d csPlate, bool bJointIsFrontPlSplice, double dVu, double dPu, out double dVuProj, out double dPuProj)
        {
            AstSTEELAUTOMATIONLib.IPlane planeFP = new DSCGEOMCOMLib.plane();
            AstSTEELAUTOMATIONLib.IPlane planeFPVpPu = new DSCGEOMCOMLib.plane();

            AstSTEELAUTOMATIONLib.IPlane planeFPVuPu = new DSCGEOMCOMLib.plane();

            planeFP.CreateFromPointAndNormal(csPlate.Origin, csPlate.ZAxis);
            planeFPVpPu.CreateFromPointAndNormal(csPlate.Origin, csPlate.YAxis);

            planeFPVuPu.CreateFromPointAndNormal(csPlate.Origin, csPlate.XAxis);

            AstSTEELAUTOMATIONLib.IVector3d XVecFP = new DSCGEOMCOMLib.Vector3d();

            AstSTEELAUTOMATIONLib.IVector3d XVec;

            // The shear axis is the secondary's Y, except for a front-plate splice where
            // isMainBeamRotated reports true, which uses its Z.
            if (bJointIsFrontPlSplice)
            {
                bool beamIsRotated;
                isMainBeamRotated(mainBeam, secBeam, out beamIsRotated, true);

                if (!beamIsRotated)
                    XVec = secBeam.PhysicalCSMid.YAxis;
                else
                    XVec = secBeam.PhysicalCSMid.ZAxis;
            }
            else
                XVec = secBeam.PhysicalCSMid.YAxis;

            XVecFP.setFrom(XVec);

            XVec.Normalize();

            // Turned to have a non-positive global z, then scaled by dVu.
            if (XVec.z > 0)
                XVec.Multiply(-1);

            XVec.Multiply(dVu);

            XVecFP.setFrom(XVec);

            // One copy drops plate Z and Y, leaving the part along plate X; the FP copy drops
            // plate X and Y, leaving the part along plate Z.
            XVec.Project(planeFP);
            XVec.Project(planeFPVpPu);

            XVecFP.Project(planeFPVuPu);
            XVecFP.Project(planeFPVpPu);




            AstSTEELAUTOMATIONLib.IVector3d ZVec = secBeam.PhysicalCSMid.XAxis;
            AstSTEELAUTOMATIONLib.IVector3d ZVecFP = secBeam.PhysicalCSMid.XAxis;
            AstSTEELAUTOMATIONLib.IVector3d XPhysCSPlate = secBeam.PhysicalCSMid.XAxis;

            ZVec.Normalize();

            AstSTEELAUTOMATIONLib.ICS3d cs3dCSOuter;
            AstSTEELAUTOMATIONLib.eBeamEnd endCut;

            secBeam.getCutOuterCS(false, mainBeam, -1, out cs3dCSOuter, out endCut, true);

            // For a cut at kEnd both the axial vector and the sign reference are reversed.
            if (endCut == AstSTEELAUTOMATIONLib.eBeamEnd.kEnd)
            {
                ZVec.Multiply(-1);
                XPhysCSPlate.Multiply(-1);
            }
            ZVec.Multiply(dPu);

            ZVecFP.setFrom(ZVec);

            ZVec.Project(planeFP);
            ZVec.Project(planeFPVpPu);

            ZVecFP.Project(planeFPVuPu);
            ZVecFP.Project(planeFPVpPu);

            XPhysCSPlate.Project(planeFPVuPu);
            XPhysCSPlate.Project(planeFPVpPu);

            AstSTEELAUTOMATIONLib.IVector3d sollution = XVec.Add(ZVec);
            AstSTEELAUTOMATIONLib.IVector3d sollutionFP = XVecFP.Add(ZVecFP);

            dVuProj = sollution.Length;
            dPuProj = sollutionFP.Length;



            // dPuProj turns negative unless the resultant points along the reduced secondary axis
            // within 0.1; dVuProj stays a non-negative length.
            if (!XPhysCSPlate.IsCodirectionalWithTol(sollutionFP, 0.1)) // directiile nu coincid
                dPuProj *= -1;
        }

        /// <summary>
        /// Splits shear and axial force of a gable-wall beam into components seen at the rafter
        /// connection and recombines them into signed values.
        /// </summary>
        public static void getCombinedForcesForGableWallEP(AstSTEELAUTOMATIONLib.IBeam beam, AstSTEELAUTOMATIONLib.IBeam rafter,
            double dVu, double dPu, out double dVu_proj, out double dPu_proj)
        {
            dVu_proj = 0.0;
            dPu_proj = 0.0;

            AstSTEELAUTOMATIONLib.IVector3d XVecEP = beam.PhysicalCSMid.XAxis;
            AstSTEELAUTOMATIONLib.IVector3d XVec;

            //If the beam is rotated, the secondaries will flange at macro level on the primary, otherwise they will web-flange

            bool beamIsRotated;
            isMainBeamRotated(beam, rafter, out beamIsRotated, true);

            // Shear runs along the beam's Y when isMainBeamRotated reports true for beam against
            // rafter, otherwise along its Z.
            if (beamIsRotated)
                XVec = beam.PhysicalCSMid.YAxis;
            else
                XVec = beam.PhysicalCSMid.ZAxis;

            XVec.Normalize();
            XVec.Multiply(dVu);

            XVecEP.Normalize();
            XVecEP.Multiply(dPu);

            AstSTEELAUTOMATIONLib.ICS3d cs3dCSOuter;
            AstSTEELAUTOMATIONLib.eBeamEnd endCut;
            // The beam's cut system against the rafter gives one plane (normal to the cut Z); the
            // other plane is normal to the rafter axis.
            beam.getCutOuterCS(false, rafter, -1, out cs3dCSOuter, out endCut, true);

            DSCGEOMCOMLib.plane planeBRotated = new DSCGEOMCOMLib.plane();
            planeBRotated.CreateFromPointAndNormal(cs3dCSOuter.Origin, cs3dCSOuter.ZAxis);

            DSCGEOMCOMLib.plane planeBPos = new DSCGEOMCOMLib.plane();
            planeBPos.CreateFromPointAndNormal(cs3dCSOuter.Origin, rafter.PhysicalCSMid.XAxis);

            DSCGEOMCOMLib.Vector3d XVecProj = new DSCGEOMCOMLib.Vector3d();
            DSCGEOMCOMLib.Vector3d XVecEPProj = new DSCGEOMCOMLib.Vector3d();

            DSCGEOMCOMLib.Vector3d XVecProj_second = new DSCGEOMCOMLib.Vector3d();
            DSCGEOMCOMLib.Vector3d XVecEPProj_second = new DSCGEOMCOMLib.Vector3d();

            XVecProj.setFrom(XVec);
            XVecEPProj.setFrom(XVecEP);

            XVecProj_second.setFrom(XVec);
            XVecEPProj_second.setFrom(XVecEP);

            XVecProj.Project(planeBPos);
            XVecEPProj.Project(planeBPos);

            XVecProj_second.Project(planeBRotated);
            XVecEPProj_second.Project(planeBRotated);

            // Projection lengths are non-negative; the signs of dVu and dPu are applied right
            // after.
            double dLengthVu = (double)XVecProj.Length;
            double dLengthNu = (double)XVecEPProj.Length;

            double dLengthVu_Second = (double)XVecProj_second.Length;
            double dLengthNu_Second = (double)XVecEPProj_second.Length;

            if (dVu < 0)
            {
                dLengthVu = dLengthVu * -1.0;
                dLengthVu_Second = dLengthVu_Second * -1.0;
            }

            if (dPu < 0)
            {
                dLengthNu = dLengthNu * -1.0;
                dLengthNu_Second = dLengthNu_Second * -1.0;
            }

            // The shear result adds the two cut-plane components, and the axial result subtracts
            // the rafter-plane shear from the rafter-plane axial: lengths 8 and 3 with positive
            // inputs give dPu_proj 5.
            dVu_proj = dLengthVu_Second + dLengthNu_Second;
            dPu_proj = dLengthNu - dLengthVu;
        }

        /// <summary>
        /// Reads the secondary's design resistances at its connection for the chosen design
        /// standard.
        /// </summary>
        public static void getBeamUniformLoadEffort(AstSTEELAUTOMATIONLib.IBeam mainBeam, AstSTEELAUTOMATIONLib.IBeam secBeam,
            NAStandard designStandard, out double TRPlastic, out double TRElastic, out double VR, out double MPlastic, out double MElastic, out double PYielding)
        {
            AstSTEELAUTOMATIONLib.ICS3d csChartLoc = new DSCGEOMCOMLib.CS3d() as AstSTEELAUTOMATIONLib.ICS3d;
            AstSTEELAUTOMATIONLib.eBeamEnd end = AstSTEELAUTOMATIONLib.eBeamEnd.kEnd;
            // Main and secondary being the same beam selects its mid-section; otherwise the
            // secondary's cut system against the main beam supplies the location and the end flag.
            if (mainBeam.Id == secBeam.Id)
                csChartLoc.setFrom(mainBeam.PhysicalCSMid);
            else
                secBeam.getCutOuterCS(true, mainBeam, -1, out csChartLoc, out end, true);

            AstSTEELAUTOMATIONLib.eDesignEffortsStandard standard;
            // ASD maps to kASD; every other standard maps to kLRD.
            if (designStandard == NAStandard.ASD)
                standard = AstSTEELAUTOMATIONLib.eDesignEffortsStandard.kASD;
            else
                standard = AstSTEELAUTOMATIONLib.eDesignEffortsStandard.kLRD;
            if (secBeam.IsKindOf(AstSTEELAUTOMATIONLib.eClassType.kConcreteColumnClass))
            {
                // Concrete columns read each value at the location through BeamExtension and halve
                // it.
                MPlastic = BeamExtension.GetMPlastic(secBeam, standard, csChartLoc.Origin) * 0.5;
                MElastic = BeamExtension.GetMElastic(secBeam, standard, csChartLoc.Origin) * 0.5;

                TRPlastic = BeamExtension.GetTRPlastic(secBeam, standard, csChartLoc.Origin) * 0.5;
                TRElastic = BeamExtension.GetTRElastic(secBeam, standard, csChartLoc.Origin) * 0.5;

                VR = BeamExtension.GetVR(secBeam, standard, csChartLoc.Origin) * 0.5;

                PYielding = BeamExtension.GetPYielding(secBeam, standard, csChartLoc.Origin) * 0.5;

            }
            else
            {
                MPlastic = (secBeam as AstSTEELAUTOMATIONLib.IDesignEfforts).get_MPlastic(standard);
                MElastic = (secBeam as AstSTEELAUTOMATIONLib.IDesignEfforts).get_MElastic(standard);

                TRPlastic = (secBeam as AstSTEELAUTOMATIONLib.IDesignEfforts).get_TRPlastic(standard);
                TRElastic = (secBeam as AstSTEELAUTOMATIONLib.IDesignEfforts).get_TRElastic(standard);

                VR = (secBeam as AstSTEELAUTOMATIONLib.IDesignEfforts).get_VR(standard);

                PYielding = (secBeam as AstSTEELAUTOMATIONLib.IDesignEfforts).get_PYielding(standard);

                // Steel beams scale each value by a percentage: a cut at kEnd, which is also the
                // preset when main and secondary are the same beam, uses the start percentages,
                // otherwise the end ones; 200 at 50 percent gives 100.
                if (end == AstSTEELAUTOMATIONLib.eBeamEnd.kEnd)
                {
                    MPlastic = MPlastic * ((secBeam as AstSTEELAUTOMATIONLib.IDesignEfforts).get_MPlasticStartPercentage(standard) / 100.0);
                    MElastic = MElastic * ((secBeam as AstSTEELAUTOMATIONLib.IDesignEfforts).get_MElasticStartPercentage(standard) / 100.0);
                    TRPlastic = TRPlastic * ((secBeam as AstSTEELAUTOMATIONLib.IDesignEfforts).get_TRPlasticStartPercentage(standard) / 100.0);
                    TRElastic = TRElastic * ((secBeam as AstSTEELAUTOMATIONLib.IDesignEfforts).get_TRElasticStartPercentage(standard) / 100.0);
                    VR = VR * ((secBeam as AstSTEELAUTOMATIONLib.IDesignEfforts).get_VRStartPercentage(standard) / 100.0);
                    PYielding = PYielding * ((secBeam as AstSTEELAUTOMATIONLib.IDesignEfforts).get_PYieldingStartPercentage(standard) / 100.0);
                }
                else
                {
                    MPlastic = MPlastic * ((secBeam as AstSTEELAUTOMATIONLib.IDesignEfforts).get_MPlasticEndPercentage(standard) / 100.0);
                    MElastic = MElastic * ((secBeam as AstSTEELAUTOMATIONLib.IDesignEfforts).get_MElasticEndPercentage(standard) / 100.0);
                    TRPlastic = TRPlastic * ((secBeam as AstSTEELAUTOMATIONLib.IDesignEfforts).get_TRPlasticEndPercentage(standard) / 100.0);
                    TRElastic = TRElastic * ((secBeam as AstSTEELAUTOMATIONLib.IDesignEfforts).get_TRElasticEndPercentage(standard) / 100.0);
                    VR = VR * ((secBeam as AstSTEELAUTOMATIONLib.IDesignEfforts).get_VREndPercentage(standard) / 100.0);
                    PYielding = PYielding * ((secBeam as AstSTEELAUTOMATIONLib.IDesignEfforts).get_PYieldingEndPercentage(standard) / 100.0);
                }


            }

        }

        /// <summary>Gets the nominal shear strength value for specific bolt Standard and Threading Condition
        /// </summary>
        /// <param name="Standard">Bolt Standard</param> [in]
        /// <param name="ThreadCondition">Thread in or Out of Shear Plane</param> [in]
        /// <param name="DesignStress">Nominal Shear Strength</param> [out]
        public static bool GetNominalShearStressFor(String Standard, eBoltThreadCondition ThreadCondition, out double DesignStress)
        {
            // Thread condition 0 maps to "N", any other value to "X".
            string sNB = (int)ThreadCondition == 0 ? "N" : "X";
            // The lookup's success flag is what the method returns; the stress is scaled by 0.001
            // whatever that flag is.
            var result = AstorJointsCalculation.Instance.GetNominalShearStressFor(Standard, sNB, out DesignStress);

            // designstress should be in kg/mm2
            DesignStress = DesignStress * 0.001;

            return result;
        }

        /// <summary>Generates subsets of bolt origins along a direction obtaining points and distances lists
        /// </summary>
        /// <param name="boltOrigins">List of bolt origins</param> [in]
        /// <param name="direction">direction vector</param> [in]
        /// <param name="points">List of points to return</param> [out]
        /// <param name="distances">List of distances to return</param> [out]
        public static void GetPointsAndDistances(List<AstSTEELAUTOMATIONLib.IPoint3d> boltOrigins, AstSTEELAUTOMATIONLib.IVector3d direction, out List<List<AstSTEELAUTOMATIONLib.IPoint3d>> points, out List<List<double>> distances)
        {
            // Origins (0,0), (0,50) and (100,0) with direction Y give the line [(0,0), (0,50)]
            // with gaps [50] and the line [(100,0)] with no gaps.
            points = new List<List<AstSTEELAUTOMATIONLib.IPoint3d>>();
            distances = new List<List<double>>();

            // Works on a copy, so the caller's list is not shortened.
            var leftPoints = new List<AstSTEELAUTOMATIONLib.IPoint3d>(boltOrigins);

            // linearise all points in a set and sort them along direction
            while (leftPoints.Count() > 0)
            {
                AstSTEELAUTOMATIONLib.IPoint3dArray segments = new DSCGEOMCOMLib.Point3dArray() as AstSTEELAUTOMATIONLib.IPoint3dArray;
                // pick up first point
                segments.Add(leftPoints[0]);

                // A point joins the current line when its offset from the line's first point is
                // parallel to the direction, or when the two coincide, which covers a zero offset.
                for (int i = 1; i < leftPoints.Count; i++)
                {
                    // check if they have the same direction or are the same
                    if (leftPoints[0].Subtract(leftPoints[i]).IsParallelTo(direction, Epsilon) || pointsAreEqual(leftPoints[0], leftPoints[i], Epsilon))
                    {
                        // add them on the line
                        var pt = new DSCGEOMCOMLib.Point3d();
                        pt.setFrom(leftPoints[i]);
                        segments.Add(pt);
                    }
                }

                // Sorting along the direction makes the gaps run between neighbours, so n points
                // give n − 1 gaps.
                SortPoints(ref segments, direction);

                // compute segments (distances between each line's points)
                var tmpDist = new List<double>();
                for (int i = 0; i < segments.Count - 1; i++)
                {
                    tmpDist.Add(segments[i].DistanceTo(segments[i + 1]));
                }

                distances.Add(tmpDist);

                points.Add(segments.OfType<AstSTEELAUTOMATIONLib.IPoint3d>().ToList());
                // Every point within Epsilon of a collected point is dropped; the first remaining
                // point is always in its own line, so each pass shrinks the list and the loop
                // ends.
                leftPoints = leftPoints.Where(x => ! Contains(segments, x)).ToList();
            }
        }

        /// <summary>Computes the distances between bolt origins on a particular direction from a contour. 
        /// </summary>
        /// <param name="boltOrigins">List of bolt origins</param> [in]
        /// <param name="contour">the contour used for distances' computation</param> [in]
        /// <param name="direction">direction where points are set</param> [in]
        /// <param name="distances">List of distances to return</param> [out]
        public static void GetDistancesByDir(List<AstSTEELAUTOMATIONLib.IPoint3d> boltOrigins, AstSTEELAUTOMATIONLib.IAugPolygon3d contour, AstSTEELAUTOMATIONLib.IVector3d direction, out List<double> distances)
        {
            // Each line contributes its edge distances to the contour at both ends plus its inner
            // gaps, and every position takes the smallest value over all lines.
            distances = new List<double>();

            // put bolt origins in lines
            List<List<double>> tmpDistances;
            List<List<AstSTEELAUTOMATIONLib.IPoint3d>> listOfLines;
            GetPointsAndDistances(boltOrigins, direction, out listOfLines, out tmpDistances);

            // make all points coplanar with contour's plane
            AstSTEELAUTOMATIONLib.IPlane pln = new DSCGEOMCOMLib.plane();
            // With no contour vertices the plane stays as constructed.
            if (contour.Vertices.Count > 0)
                pln.CreateFromPointAndNormal(contour.Vertices[0], contour.Normal());

            for (int i = 0; i < listOfLines.Count; i++)
            {
                // The end points of each line are flattened onto the contour's plane before the
                // intersection.
                var firstPt = listOfLines[i].First();
                var lastPt = listOfLines[i].Last();

                firstPt.orthoProject(pln);
                lastPt.orthoProject(pln);

                AstSTEELAUTOMATIONLib.ILine3d line = new DSCGEOMCOMLib.Line3d();
                line.CreateFromVectorAndPoint(firstPt, direction);

                // compute intersections with the contour
                AstSTEELAUTOMATIONLib.IPoint3dArray intersections = contour.IntersectWithCurve((AstSTEELAUTOMATIONLib.ICurve3d)line);

                if (intersections.Count != 0)
                {
                    Utils.SortPoints(ref intersections, direction);

                    // An edge distance is positive when the bolt lies inside the contour
                    // (tolerance Epsilon) and negative when outside.
                    var sgn = contour.IsPointInside(firstPt, true, Epsilon) ? 1 : -1;
                    // add first distance (from the first point of the line to the contour)
                    listOfLines[i].Insert(0, intersections[0]);
                    // Contour crossings go at both ends of the point list and the edge distances
                    // at both ends of the gap list, so bolts at 40, 110 and 180 inside a contour
                    // spanning 0 to 220 give 40, 70, 70, 40.
                    tmpDistances[i].Insert(0, sgn * firstPt.DistanceTo(intersections[0]));

                    sgn = contour.IsPointInside(lastPt, true, Epsilon) ? 1 : -1;
                    // add last distance (from the last point of the line to the contour)
                    listOfLines[i].Insert(listOfLines[i].Count, intersections[intersections.Count - 1]);
                    tmpDistances[i].Insert(tmpDistances[i].Count, sgn * lastPt.DistanceTo(intersections[intersections.Count - 1]));
                }

            }

            // Lines without a contour crossing keep fewer entries; if the counts differ, no
            // per-position minimum is formed and the result stays empty.
            var countP = tmpDistances.FirstOrDefault().Count;
            if (tmpDistances.All(x => x.Count == countP))
            {
                // iterate thorough points from lines' list
                for (int i = 0; i < countP; i++)
                {
                    double dd = double.MaxValue;

                    for (int j = 0; j < tmpDistances.Count; j++)
                    {
                        // Position i takes the smallest value found at that position over all
                        // lines.
                        if (dd > tmpDistances[j][i])
                        {
                            dd = tmpDistances[j][i];
                        }
                    }

                    distances.Add(dd);
                }
            }

            // The list is reversed before returning, so the last position along the direction
            // comes first.
            distances.Reverse();
        }

        /// <summary>Searches in a Steel Automation Module Joint for an object of specified predicate
        /// </summary>
        /// <param name="joint">Steel Module Add-in Joint</param> [in]
        /// <param name="selector">function object(predicate) to search for an acad object</param> [in]
        public static TSource GetObject<TSource>(AstSTEELAUTOMATIONLib.StressModuleJoint joint, Func<TSource, Boolean> selector)
        {
            // get entites from joint
            // filter it by selector
            // get only the first element
            return joint.CreatedObjects.OfType<TSource>().Where(selector).FirstOrDefault();
        }

        /// <summary>Searches for a list of Bolts on a Steel Automation Module Joint
        /// </summary>
        /// <param name="joint">Steel Module Add-in Joint</param> [in]
        /// <param name="selector">function object(predicate) to search for a Bolt by its involving type</param> [in]
        public static List<AstSTEELAUTOMATIONLib.IBolt> GetBolts<TSource>(AstSTEELAUTOMATIONLib.StressModuleJoint joint, Func<TSource, Boolean> selector)
        {
            // get entites from joint
            // filter it as bolts
            // check if they have connected objects of the speciffied type
            return joint.CreatedObjects.OfType<AstSTEELAUTOMATIONLib.IBolt>().Where(b => b.GetConnectedObjects().OfType<TSource>().Where(selector).Count() > 0).ToList();
        }


        /// <summary>Converts a string object into a enum of specified Type. 
        /// </summary>
        /// <param name="text">string that contains the enum's text value</param> [in]
        /// <param name="retVal">the converted enum to return</param> [out]
        public static Boolean GetEnumFromString<T>(String text, out T retVal)
        {
            // Null or empty text returns false with the type's default value.
            retVal = default(T);
            if (string.IsNullOrEmpty(text))
                return false;

            var result = true;
            try
            {
                // Enum names are compared after removing leading 'k' characters, so "End" matches
                // kEnd; the match is exact and case-sensitive, and a T that is not an enum throws
                // ArgumentException, reported as false.
                var variation = Enum.GetNames(typeof(T)).Where(x => x.TrimStart('k').Equals(text)).FirstOrDefault();
                if (string.IsNullOrEmpty(variation))
                    result = false;
                else
                    retVal = (T)Enum.Parse(typeof(T), variation);

            }
            catch (ArgumentException)
            {
                result = false;
            }

            return result;
        }

        #region NA_HELP
        /// <summary>
        /// Seeds the NA design data of a module on the joint; each key is written only when reading
        /// it throws, so existing values are kept.
        /// </summary>
        public static void InitializeNAJointDesignData(AstSTEELAUTOMATIONLib.StressModuleJoint pCurSMJoint, AstSTEELAUTOMATIONLib.INodeStressAppModule NSAModule)
        {
            // All three AutomaticValues keys default to 1 without detailed torsors and to 0 with
            // them.
            GetOrInitJointNSAModuleSpecificData(pCurSMJoint, NSAModule, "AutomaticValues", !pCurSMJoint.UseDetailedTorsors ? 1 : 0);
            GetOrInitJointNSAModuleSpecificData(pCurSMJoint, NSAModule, "AutomaticValues2", !pCurSMJoint.UseDetailedTorsors ? 1 : 0);
            GetOrInitJointNSAModuleSpecificData(pCurSMJoint, NSAModule, "AutomaticValues3", !pCurSMJoint.UseDetailedTorsors ? 1 : 0);


            string sWeldElectrode;
            int nNAStandard, nUniformLoad, nTypeOfUFL, nTypeOfMoment, nBoltCheckingMethod;
            // Configuration defaults from the calculation singleton become the seeds for the
            // standard, uniform load, electrode, moment and bolt-check keys.
            AstorJointsCalculation.Instance.getConfigurationData(1,
                out sWeldElectrode, out nNAStandard, out nUniformLoad, out nTypeOfUFL, out nTypeOfMoment, out nBoltCheckingMethod);

            GetOrInitJointNSAModuleSpecificData(pCurSMJoint, NSAModule, "DefaultNAStandard", nNAStandard);
            GetOrInitJointNSAModuleSpecificData(pCurSMJoint, NSAModule, "DefaultUniformLoad", nUniformLoad);
            GetOrInitJointNSAModuleSpecificData(pCurSMJoint, NSAModule, "UFLType", nTypeOfUFL);

            GetOrInitJointNSAModuleSpecificData(pCurSMJoint, NSAModule, "WeldElectrode", sWeldElectrode);
            GetOrInitJointNSAModuleSpecificData(pCurSMJoint, NSAModule, "BoltThreadCondition", 0);
            GetOrInitJointNSAModuleSpecificData(pCurSMJoint, NSAModule, "MomentType", nTypeOfMoment);
            GetOrInitJointNSAModuleSpecificData(pCurSMJoint, NSAModule, "BoltCheckMethod", nBoltCheckingMethod);

            // Report and display formats come from the defaults provider under id 0.
            GetOrInitJointNSAModuleSpecificData(pCurSMJoint, NSAModule, "ReportFormat", ASDefaultsProvider.Instance.GetDefaultInt(0, "JointDesignReportFormat"));
            GetOrInitJointNSAModuleSpecificData(pCurSMJoint, NSAModule, "ConclusionReportFormat", ASDefaultsProvider.Instance.GetDefaultInt(0, "JointDesignConclusionReportFormat"));
            GetOrInitJointNSAModuleSpecificData(pCurSMJoint, NSAModule, "DisplayOptions", ASDefaultsProvider.Instance.GetDefaultInt(0, "JointDesignDisplayOptions"));
            GetOrInitJointNSAModuleSpecificData(pCurSMJoint, NSAModule, "SupportArea", "0");

            // the data used by the functions below should be the versions not the upgraded ones
            bool typeOfConcObjectIsValid = false;

            // When the SecondaryConcreteObject parameter is non-zero, the last input object's
            // material name picks the concrete class; getConcreteClass returns 0 or a found
            // position, so the check below passes whenever this branch runs.
            if ((int)getJointParameter(pCurSMJoint, "SecondaryConcreteObject", 0) != 0)
            {
                int nClass = getConcreteClass((pCurSMJoint.InputObjects[pCurSMJoint.InputObjects.Count - 1] as AstSTEELAUTOMATIONLib.IEqualPartObject)
                                              .Material.ToString());
                if (nClass > -1)
                {
                    GetOrInitJointNSAModuleSpecificData(pCurSMJoint, NSAModule, "ConcreteClass", nClass);
                    typeOfConcObjectIsValid = true;
                }
            }

            // Otherwise the position of the default concrete class is seeded.
            if (!typeOfConcObjectIsValid)
                GetOrInitJointNSAModuleSpecificData(pCurSMJoint, NSAModule, "ConcreteClass", getDefaultConcreteClass());

            //used to create loading cases if missing
            var cases = pCurSMJoint.GetJointNSAModuleLoadingCases(NSAModule);
        }
        #endregion
        #region EC3_HELP

        /// <summary>
        /// EC3 counterpart of InitializeNAJointDesignData with its own keys; here only the plain
        /// AutomaticValues key is seeded.
        /// </summary>
        public static void InitializeEC3JointDesignData(AstSTEELAUTOMATIONLib.StressModuleJoint pCurSMJoint, AstSTEELAUTOMATIONLib.INodeStressAppModule NSAModule)
        {
            GetOrInitJointNSAModuleSpecificData(pCurSMJoint, NSAModule, "AutomaticValues", !pCurSMJoint.UseDetailedTorsors ? 1 : 0);
            GetOrInitJointNSAModuleSpecificData(pCurSMJoint, NSAModule, "BoltThreadCondition", 0); //0 - NX Shear plane contains thread 1 - XN Shear plane

            GetOrInitJointNSAModuleSpecificData(pCurSMJoint, NSAModule, "ConclusionReportFormat", ASDefaultsProvider.Instance.GetDefaultInt(0, "JointDesignConclusionReportFormat"));
            GetOrInitJointNSAModuleSpecificData(pCurSMJoint, NSAModule, "ReportFormat", ASDefaultsProvider.Instance.GetDefaultInt(0, "JointDesignReportFormat"));

            GetOrInitJointNSAModuleSpecificData(pCurSMJoint, NSAModule, "StandardEN", 0);
            GetOrInitJointNSAModuleSpecificData(pCurSMJoint, NSAModule, "Exposed", 0);
            GetOrInitJointNSAModuleSpecificData(pCurSMJoint, NSAModule, "DisplayOptions", ASDefaultsProvider.Instance.GetDefaultInt(0, "JointDesignDisplayOptions"));
            GetOrInitJointNSAModuleSpecificData(pCurSMJoint, NSAModule, "GroutLayerType", 0);
            GetOrInitJointNSAModuleSpecificData(pCurSMJoint, NSAModule, "LoadDirection", 0);
            GetOrInitJointNSAModuleSpecificData(pCurSMJoint, NSAModule, "BoltsOption", 0);

            GetOrInitJointNSAModuleSpecificData(pCurSMJoint, NSAModule, "SlipResistant", 0);
            GetOrInitJointNSAModuleSpecificData(pCurSMJoint, NSAModule, "FrictionClass", 0);

            GetOrInitJointNSAModuleSpecificData(pCurSMJoint, NSAModule, "ConvertedOldLoadingCases", 0);

            // the data used by the functions below should be the versions not the upgraded ones
            bool typeOfConcObjectIsValid = false;

            // The concrete class is chosen by the same rule as in the NA initializer.
            if ((int)getJointParameter(pCurSMJoint, "SecondaryConcreteObject", 0) != 0)
            {
                int nClass = getConcreteClass((pCurSMJoint.InputObjects[pCurSMJoint.InputObjects.Count - 1] as AstSTEELAUTOMATIONLib.IEqualPartObject).Material.ToString());
                if (nClass > -1)
                {
                    GetOrInitJointNSAModuleSpecificData(pCurSMJoint, NSAModule, "ConcreteClass", nClass);
                    typeOfConcObjectIsValid = true;
                }

            }

            if (!typeOfConcObjectIsValid)
                GetOrInitJointNSAModuleSpecificData(pCurSMJoint, NSAModule, "ConcreteClass", getDefaultConcreteClass());

            //used to create loading cases if missing
            var cases = pCurSMJoint.GetJointNSAModuleLoadingCases(NSAModule);
        }
        #endregion


        /// <summary>
        /// Finds, per component, the value with the largest magnitude for one secondary, keeping
        /// its sign, over the row effort sets and the module's loading cases.
        /// </summary>
        public static void ComputeSimpleMaxTorsorsValues(AstSTEELAUTOMATIONLib.INodeStressAppModule NSAModule, AstSTEELAUTOMATIONLib.IBeam secBeam, int nRowIndex,
                                                        ref double dMaxM, ref double dMaxN, ref double dMaxT)
        {
            AstSTEELAUTOMATIONLib.IStressModuleJoint pCurJoint = NSAModule.Joint;
            bool isTorsorSet = false;
            // All three are reset, so the caller's inputs are ignored and 0 remains when no source
            // matches.
            dMaxM = 0.0;
            dMaxN = 0.0;
            dMaxT = 0.0;

            // compute maximum on row efforts
            if (secBeam != null)
            {
                string rowsKey = "";
                string creatorKey = "";
                try
                {
                    // Row effort sets are read only for a non-null secondary, and any failure
                    // there is swallowed.
                    if (pCurJoint.GetNodeInputObjectIds(secBeam, ref rowsKey, ref creatorKey) >= 1)
                    {
                        long esLength = 0;
                        esLength = pCurJoint.GetNodeEffortSetsLengthAtId(rowsKey);

                        // iterate through row effort sets
                        for (int i = 0; i < esLength; i++)
                        {
                            var es = pCurJoint.GetNodeEffortSetAtId(rowsKey, i);

                            var tmpFx = es.Fx;
                            var tmpFz = es.Fz;
                            var tmpMy = es.My;

                            // The first set seeds all three values; later sets replace a component
                            // only when strictly larger in magnitude, so My values 5, −12, 8 give
                            // −12.
                            if (i == 0)
                            {
                                isTorsorSet = true;

                                dMaxM = tmpMy;
                                dMaxN = tmpFx;
                                dMaxT = tmpFz;
                            }
                            else
                            {
                                if (Math.Abs(tmpMy) > Math.Abs(dMaxM))
                                {
                                    dMaxM = tmpMy;
                                }
                                if (Math.Abs(tmpFx) > Math.Abs(dMaxN))
                                {
                                    dMaxN = tmpFx;
                                }
                                if (Math.Abs(tmpFz) > Math.Abs(dMaxT))
                                {
                                    dMaxT = tmpFz;
                                }
                            }
                        }
                    }
                }
                catch (Exception)
                {

                }
            }

            var pCases = pCurJoint.GetJointNSAModuleLoadingCases(NSAModule);
            if (pCases != null && pCases.Count > 0)
                for (int i = 0; i < pCases.Count; i++)
                {
                    var lcase = pCases[i];
                    AstSTEELAUTOMATIONLib.IJointEfforts efforts = lcase.JointEfforts;

                    // A case qualifies when its name index equals nRowIndex, its name is not in
                    // the fixed list, and it holds exactly three efforts in M, N, T order.
                    int nSecIndex = getSecBeamIndex(lcase.Name);

                    List<string> statics = new List<string>{"RowEfforts",
                    "SimpleMaxTorsors","SimpleMaxTorsors2", "SimpleMaxTorsors3" };

                    if (nRowIndex == nSecIndex && null != efforts && !statics.Contains(lcase.Name) && efforts.Count == 3)
                    {
                        var torsorM = efforts[0];
                        var torsorN = efforts[1];
                        var torsorM3 = efforts[2];

                        var val1 = (Double)torsorM.Value;
                        var val2 = (Double)torsorN.Value;
                        var val3 = (Double)torsorM3.Value;

                        // A qualifying case seeds the values only if no row effort set did;
                        // otherwise the same magnitude rule applies.
                        if (!isTorsorSet)
                        {
                            isTorsorSet = true;

                            dMaxM = val1;
                            dMaxN = val2;
                            dMaxT = val3;
                        }
                        else
                        {
                            if (Math.Abs(val1) > Math.Abs(dMaxM))
                            {
                                dMaxM = val1;
                            }
                            if (Math.Abs(val2) > Math.Abs(dMaxN))
                            {
                                dMaxN = val2;
                            }
                            if (Math.Abs(val3) > Math.Abs(dMaxT))
                            {
                                dMaxT = val3;
                            }
                        }
                    }
                }
        }

        /// <summary>
        /// Writes M, N and T into the module's loading case with the given name, creating that case
        /// when none matched.
        /// </summary>
        public static void writeJointSimpleMaxTorsorValues(AstSTEELAUTOMATIONLib.INodeStressAppModule pCurSMRule, double dMaxM, double dMaxN, double dMaxT, string sLoadingCaseName)
        {
            AstSTEELAUTOMATIONLib.IStressModuleJoint pCurJoint = pCurSMRule.Joint;
            bool isTorsorSet = false;

            var pCases = pCurJoint.GetJointNSAModuleLoadingCases(pCurSMRule);
            if (pCases != null)
            {
                for (int i = 0; i < pCases.Count; i++)
                {
                    AstSTEELAUTOMATIONLib.IJointLoadingCase lcase = pCases[i];
                    AstSTEELAUTOMATIONLib.IJointEfforts efforts = lcase.JointEfforts;

                    // Every case with that name and three efforts is overwritten, not only the
                    // first one.
                    if (null != efforts && lcase.Name == sLoadingCaseName && efforts.Count == 3)
                    {
                        var torsorM = efforts[0];
                        var torsorN = efforts[1];
                        var torsorM3 = efforts[2];

                        torsorM.Value = dMaxM;
                        torsorN.Value = dMaxN;
                        torsorM3.Value = dMaxT;

                        isTorsorSet = true;
                    }
                }

                // The modified list is written back to the joint.
                pCurJoint.SetJointNSAModuleLoadingCases(pCurSMRule, pCases);
            }

            if (!isTorsorSet)
            {
                // A new case gets three efforts in M, N, T order, the order the readers above
                // index by.
                AstSTEELAUTOMATIONLib.IJointLoadingCase sjLoadingCase = pCurJoint.CreateJointLoadingCase() as AstSTEELAUTOMATIONLib.IJointLoadingCase;
                AstSTEELAUTOMATIONLib.IJointEfforts sjJointEfforts = pCurJoint.CreateJointEfforts(); // Create a new JointEfforts
                AstSTEELAUTOMATIONLib.IJointEffort sjJointEffort1 = pCurJoint.CreateJointEffort(); // Create a new JointEffort for M
                AstSTEELAUTOMATIONLib.IJointEffort sjJointEffort2 = pCurJoint.CreateJointEffort(); // Create a new JointEffort for N
                AstSTEELAUTOMATIONLib.IJointEffort sjJointEffort3 = pCurJoint.CreateJointEffort(); // Create a new JointEffort for T

                //Attribute the values for each effort
                sjJointEffort1.Value = dMaxM;
                sjJointEffort2.Value = dMaxN;
                sjJointEffort3.Value = dMaxT;

                //Attribute the values for the nodal efforts
                sjJointEfforts.Add(sjJointEffort1);
                sjJointEfforts.Add(sjJointEffort2);
                sjJointEfforts.Add(sjJointEffort3);

                sjLoadingCase.JointEfforts = sjJointEfforts;
                sjLoadingCase.Name = sLoadingCaseName;

                // The new case is stored only when the joint returned a case list.
                if (pCases != null)
                {
                    pCases.Add(sjLoadingCase);
                    pCurJoint.SetJointNSAModuleLoadingCases(pCurSMRule, pCases);
                }
            }
        }
    }
}

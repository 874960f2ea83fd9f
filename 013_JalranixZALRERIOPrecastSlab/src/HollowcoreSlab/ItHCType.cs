/*
 * Reads a hollowcore slab type into plain values: height, width, allowed element widths, CNC tag
 * and hole data. CreateInstance takes the family and type names from the slab's ItSlabHC data and
 * stores the result in the static Instance. CreateAndInitInstance places a temporary instance at
 * the origin inside a transaction and measures it. Holes are the sub-components whose solid has
 * negative volume. Their positions are made relative to the instance bounding box minimum. The
 * transaction is rolled back, so the document is left unchanged while the returned object keeps
 * the extracted values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Jalranix.ZALRERIO.Exceptions;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Jalranix.ZALRERIO.Geometry;
using Jalranix.ZALRERIO.FileIO;  // RevitFamilies
using System.Collections;
using SysExcept = System.Exception;

namespace Jalranix.ZALRERIO.PrecastSlab.HollowcoreSlab
{
    /// <summary>
    /// intended to be saved on the revit element to transfer the type.
    /// </summary>
    [DataContract]
    public class ItHCType : ItBase, IEnumerable<ItHCHoleData>
    {
        /// <summary>
        /// Identifies the symbol parameter whose text lists the allowed element widths, read by
        /// getValidWidths.
        /// </summary>
        public static readonly Guid VALIDWIDTHSPARAM = new Guid("b0210727-8321-4e0f-8c3f-94af174679f6");

        [DataMember]
        public double height { get; set; }

        [DataMember]
        public string filename { get; set; }

        [DataMember]
        public double width { get; set; }

        private static readonly string _HCSlab = RalraNia.Localisation.Localise("cfgHollowCoreSlabFamilyName_Loc_MM");
        private static readonly string _lclStrDefaultTypeName = RalraNia.Localisation.Localise("cfgHollowCoreSlabFamilyType_Loc_MM");

        [DataMember]
        public string CNCPatternTag { get; set; }

        // sortiert nach 2D insert point (x-Wert)
        [DataMember]
        public SortedSet<ItHCHoleData> holes { get; private set; } = new SortedSet<ItHCHoleData>();
        /// <summary>
        /// Set by CreateInstance. The split and update steps read it, so it must be created for the
        /// right slab first.
        /// </summary>
        public static ItHCType Instance { get; private set; }

        /// <summary>
        /// The Element-Widths (mm!) are stored in the table as upper 
        /// and lower boundaries. To reduce the code in ItHCTytTable the 
        /// upper and lower boundaries are already converted to
        /// foot.
        /// </summary>
        [DataMember]
        public List<ItGeInterval> validElementWidths { get; set; } = new List<ItGeInterval>();

        /// <summary>
        /// Private, so instances come only from CreateAndInitInstance.
        /// </summary>
        private ItHCType() { }

        /// <summary>
        /// Yields holes in ascending insert-point x order, as kept by the SortedSet.
        /// </summary>
        public IEnumerator<ItHCHoleData> GetEnumerator()
        {
            return holes.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        /// <summary>
        /// Useful for tests
        /// </summary>
        /// <param name="slab"></param>
        /// <returns></returns>
        public static ItHCType CreateInstance(RevitElement<Element> slab)
        {
            if (slab == null)
            {
                return null;
            }
            ItSlabHC slabExt = slab.load<ItSlabHC>(ItBase.guid);
            if (slabExt == null)
            {
                return null;
            }

            // The slab type name is used as the family name. The family type comes from the
            // strands type's hcTypeName, or falls back to the same slab type name when there is no
            // strands type.
            string sFamName = slabExt.slabTypeName;
            string sFamType = slabExt.strandsTypeName.isNull() ? sFamName : slabExt.strandsTypeName.hcTypeName;


            string path = getHCFilePath(slab.Document);

            // Instance is overwritten even when creation returns null.
            ItHCType.Instance = CreateAndInitInstance(slab.Document, sFamName, sFamType, path);


            return ItHCType.Instance;
        }

        private const string _strTransactionName = "ZALRERIO load hollow core type";
        private static ItHCType CreateAndInitInstance(Autodesk.Revit.DB.Document doc, string famName,
            string famType, string path)
        {
            if (doc.isNull())
            {
                return null;
            }
            // All three strings must contain non-whitespace text, otherwise the method returns
            // null before any transaction starts.
            if ((string.IsNullOrWhiteSpace(famName)) || (string.IsNullOrWhiteSpace(path)) ||
                (string.IsNullOrWhiteSpace(famType)))
            {
                return null;
            }

            ItHCType hcType;
            using (var trans = ItTransactionManager.Instance.start(doc, _strTransactionName))
            {
                hcType = new ItHCType();

                // The symbol is looked up by product type, family group, family name and type
                // name. If it is missing, the method returns null.
                FamilySymbol famSym = doc.getSymbol(ProductType.PRECAST_SLAB_TYPE,
                    FamilyGroup.ELEMENT, famName, famType);
                if (famSym == null)
                {
                    return null;
                }
                var famInst = doc.createNewFamilyInstance(new XYZ(0.0, 0.0, 0.0), famSym, StructuralType.NonStructural);
                // Regeneration makes the bounding box and sub-components of the new instance
                // available before they are measured.
                doc.Regenerate();

                var tag = famInst.getParameter(ItGlobals.HCSlabCNCTag, false, true);

                hcType.filename = path;
                // With width false, getSize returns the bounding block height; the default returns
                // its length.
                hcType.height = hcType.getSize(famInst, false);
                hcType.width = hcType.getSize(famInst);
                hcType.validElementWidths = getValidWidths(famInst);
                // A missing CNC tag parameter is stored as an empty string rather than null.
                hcType.CNCPatternTag = tag.isNull() ? string.Empty : tag.GetValue();

                

                // The minimum corner of this box is the origin for all hole coordinates.
                BoundingBoxXYZ instanceBox = famInst.get_BoundingBox(null);

                var idSubs = famInst.GetSubComponentIds();
                foreach (var id in idSubs)
                {
                    var curElem = doc.GetElement(id);
                    var curMem = curElem as FamilyInstance;

                    if (isHoleDefinition(curMem))
                    {
                        var holeData = getHoleData(curMem, instanceBox);
                        // The SortedSet treats CompareTo 0 as equal, so a hole whose insert x
                        // matches one already stored is not added.
                        hcType.holes.Add(holeData);
                    }
                }
                // Removes the temporary instance. hcType keeps only copied values.
                trans.rollback("intentional rollback");
            }
            return hcType;
        }

        private double getSize(FamilyInstance instance, bool width = true)
        {
            BoundingBoxXYZ box = instance.get_BoundingBox(null); 
            ItGeBoundBlock3d boundBlock = new ItGeBoundBlock3d(box.Min.asPoint(), box.Max.asPoint());

            return width ? boundBlock.length : boundBlock.height;
        }

        /// <summary>
        /// The loop stops at the first solid that has faces. If none has faces, curSolid ends as
        /// the last geometry object cast to Solid, which may be null. A negative volume marks a
        /// void, that is, a hole.
        /// </summary>
        private static bool isHoleDefinition(FamilyInstance fi)
        {
            var geom = fi.get_Geometry(new Options());
            Solid curSolid = null;
            foreach (var geomCurElem in geom)
            {
                curSolid = geomCurElem as Solid;
                if (curSolid != null)
                {
                    if (curSolid.Faces.Size > 0)
                        break;
                }
            }

            return (curSolid != null) && (curSolid.Volume < 0);
        }

        /// <summary>
        /// Requires a point-based location, otherwise it throws. The error names the enclosing
        /// family when the hole is nested. The insert point uses X and Z relative to
        /// boxInstance.Min. For example, a point at (5.2, 0, 0.4) with Min (-0.1, 0, 0) gives (5.3,
        /// 0.4). The hole's box is shifted by the same vector.
        /// </summary>
        public static ItHCHoleData getHoleData(FamilyInstance fi, BoundingBoxXYZ boxInstance)
        {
            LocationPoint pos = fi.Location as LocationPoint;
            if (pos == null)
            {
                var superParent = fi.SuperComponent as FamilyInstance;
                var familySymbol = superParent != null ? superParent.Symbol : fi.Symbol;

                // holes have to be located with a point. if not => error
                throw new ItUnknownFamilyTypeException(
                    RalraNia.Localisation.Localise("errorMessageHCSHoleNeedPosition"),
                    familySymbol.Family.Name, fi.Symbol.Name);
            }

            XYZ loccurve = pos.Point;

            ItHCHoleData retHoleData = new ItHCHoleData();
            retHoleData.symbolName = fi.Symbol.Name;
            retHoleData.familyName = fi.Symbol.Family.Name;
            retHoleData.insertPoint = new ItGePoint2d(loccurve.X - boxInstance.Min.X, loccurve.Z - boxInstance.Min.Z);

            BoundingBoxXYZ box = fi.get_BoundingBox(null);
            var scaledBox = new ItGeBoundBlock3d(box.Min.asPoint() - boxInstance.Min.asVector(),
                box.Max.asPoint() - boxInstance.Min.asVector());
            retHoleData.box = scaledBox;
            return retHoleData;
        }

        /// <summary>
        /// Parses text such as "[1180-1200][2380-2400]" into intervals. Returns an empty list if
        /// the parameter is missing or empty.
        /// </summary>
        public static List<ItGeInterval> getValidWidths(FamilyInstance instance)
        {
            var validWidths = new List<ItGeInterval>();
            
            Parameter validWidthValue = instance.Symbol.getParameter(ItHCType.VALIDWIDTHSPARAM, true, true);
            if (validWidthValue != null)
            {
                var validWidthString = validWidthValue.AsString();
                if ((validWidthString == null) || (validWidthString.Length <= 0))
                {
                    return validWidths;
                }
                // Each pass reads one bracketed pair and continues after its ']'. A missing ']'
                // ends parsing.
                int curPosIndex = 0;
                while (true)
                {
                    var startIntervalIndex = validWidthString.IndexOf("[", curPosIndex);
                    if (startIntervalIndex < 0)
                        break;
                    var endIntervalIndex = validWidthString.IndexOf("]", startIntervalIndex);
                    if ((endIntervalIndex < 0) || (endIntervalIndex <= startIntervalIndex))
                        break;
                    curPosIndex = endIntervalIndex + 1;
                    var intervalString = validWidthString.Substring(startIntervalIndex + 1,
                        endIntervalIndex - startIntervalIndex - 1);
                    if (intervalString.Length > 0)
                    {
                        var splitPosIndex = intervalString.IndexOf("-", 0);
                        // A '-' must come after at least one character, so a leading minus sign,
                        // or no minus at all, skips the entry.
                        if (splitPosIndex > 0)
                        {
                            var lowerString = intervalString.Substring(0, splitPosIndex);
                            var upperString = intervalString.Substring(splitPosIndex + 1,
                                intervalString.Length - splitPosIndex - 1);
                            try
                            {
                                var lowerBound = double.Parse(lowerString, System.Globalization.NumberStyles.Any, System.Globalization.NumberFormatInfo.InvariantInfo);
                                var upperBound = double.Parse(upperString, System.Globalization.NumberStyles.Any, System.Globalization.NumberFormatInfo.InvariantInfo);
                                var interval = new ItGeInterval();
                                // In metric documents the numbers are read as millimetres. For
                                // example, 1180 becomes 1180 × 3.28084 / 1000 ≈ 3.871 ft.
                                // Otherwise they are read as inches divided by 12, so 48 becomes
                                // 4.0 ft.
                                if (instance.Document.getLengthUnitType() == UnitLengthType.METER)
                                {
                                    interval.set(lowerBound.MeterToFeet() / 1000.0, upperBound.MeterToFeet() / 1000.0);
                                }
                                else
                                {
                                    interval.set(lowerBound / 12, upperBound / 12);
                                }
                                // Entries that fail to parse are dropped by the empty catch, and
                                // later entries are still read.
                                validWidths.Add(interval);
                            }
                            catch (SysExcept)
                            {
                                // this one is not important
                            }
                        }
                    }
                }
            }

            return validWidths;
        }

        public static string getHCFilePath(Document doc)
        {
            UnitLengthType unitType = doc.getLengthUnitType();
            return getHCFilePath(unitType);
        }

        public static string getHCFilePath(UnitLengthType unitType)
        {
            // Returns the families path for the ELEMENT group; unitType does not affect the
            // result.
            return FamiliesProvider.GetFamiliesPath(FamilyGroup.ELEMENT);
        }

    }
}

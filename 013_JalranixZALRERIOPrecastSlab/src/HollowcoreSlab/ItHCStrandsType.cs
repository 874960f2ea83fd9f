/*
 * Builds the list of strand positions for a slab's strands family. CreateInstance reads the
 * ItSlabHC data stored on the slab and takes the family and type names from its strandsTypeName.
 * CreateAndInitInstance places a temporary instance of that type inside a transaction, reads the
 * strands from its geometry through getStrands, and then rolls the transaction back. getStrands
 * keeps small square faces that point along +Y and records their centres relative to the
 * instance's bounding box, sorted by x and then y. The result is also kept in the static Instance.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;


using System.Runtime.Serialization;
using Jalranix.ZALRERIO.Exceptions;
using Jalranix.ZALRERIO.FileIO;  // RevitFamilies
using Jalranix.ZALRERIO.Geometry; // ItSolid
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

namespace Jalranix.ZALRERIO.PrecastSlab.HollowcoreSlab
{
    /// <summary>
    /// intended to be saved on the revit element to transfer the strands.
    /// </summary>
    [DataContract]
    public class ItHCStrandsType : ItBase
    {
        /// <summary>
        /// Kept in ItHCStrand.CompareTo order: ascending x, then y for equal x. Positions are in
        /// feet, measured from the instance bounding box minimum in X and Z.
        /// </summary>
        [DataMember]
        public List<ItHCStrand> strands { get; set; }
        /// <summary>
        /// Holds the family name passed to CreateAndInitInstance, not a file path.
        /// </summary>
        [DataMember]
        public string filename { get; set; }

        /// <summary>
        /// Reassigned by every CreateInstance call that gets past its checks, including to null
        /// when loading fails.
        /// </summary>
        public static ItHCStrandsType Instance { get; private set; }
        /// <summary>
        /// Starts with an empty list, so strands is not null on a freshly built object.
        /// </summary>
        private ItHCStrandsType() { strands = new List<ItHCStrand>(); }
        private const string _strTransactionName = "ZALRERIO load strands type";
        /// <summary>
        /// Useful for tests
        /// </summary>
        /// <param name="slab"></param>
        /// <returns></returns>
        public static ItHCStrandsType CreateInstance(RevitElement<Element> slab)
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
            string strFamName;
            // Without a strands type the method returns before assigning Instance, so the previous
            // Instance stays in place.
            if (slabExt.strandsTypeName.isNotNull())
                strFamName = slabExt.strandsTypeName.name;
            else
                return null;
            string strFamType = slabExt.strandsTypeName.hcTypeName;
            Instance = CreateAndInitInstance(slab.Document, strFamName, strFamType);
            return Instance;
        }

        private static ItHCStrandsType CreateAndInitInstance(Autodesk.Revit.DB.Document doc, string famName,
            string famSymbol)
        {
            if (doc.isNull())
            {
                return null;
            }
            // The family name must contain more than whitespace. The symbol name only has to be
            // non-empty, and a mismatching name fails later in loadFamilySymbol.
            if (string.IsNullOrWhiteSpace(famName) || string.IsNullOrEmpty(famSymbol))
            {
                return null;
            }

            ItHCStrandsType hcStrandsType;

            // The transaction exists only so the temporary instance can be created and measured.
            // It is rolled back at the end.
            using (var trans = ItTransactionManager.Instance.start(doc, _strTransactionName))
            {
                hcStrandsType = new ItHCStrandsType();

                FamilySymbol famSym = loadFamilySymbol(doc, famName, famSymbol);
                if (famSym == null)
                {
                    return null;
                }
                // The instance is placed at the origin and then regenerated, so its geometry and
                // bounding box are current before they are read.
                var famInst = doc.createNewFamilyInstance(new XYZ(0.0, 0.0, 0.0), famSym, StructuralType.NonStructural);
                doc.Regenerate();
                hcStrandsType.filename = famName;
                hcStrandsType.strands = getStrands(famInst);
                // The rollback removes the temporary instance. hcStrandsType holds only plain
                // values, so it stays usable afterwards.
                trans.rollback("intended rollback");
            }

            return hcStrandsType;
        }

        private static List<ItHCStrand> getStrands(FamilyInstance familyInstance)
        {
            // Solids are taken in the instance's own coordinate system, from familyInstance.ecs().
            var componentBlockSolids = ItSolid.getSolidListFromFamilyInstance(familyInstance,
                familyInstance.ecs());

            // component Box isn't useful if the block is transformed.
            BoundingBoxXYZ instanceBox = familyInstance.get_BoundingBox(null);

            List<ItHCStrand> strands = new List<ItHCStrand>();

            foreach (var componentBlockSolid in componentBlockSolids)
            {
                // Solids with zero or negative volume are skipped. A null Solid is not skipped by
                // this test.
                if (componentBlockSolid.Solid.isNotNull() &&
                    componentBlockSolid.Solid.Volume.Le(0))
                {
                    continue;
                }

                var polyVec = componentBlockSolid.asPolyList(familyInstance.Document);

                foreach (var itPoly in polyVec)
                {
                    // Only faces whose normal points in +Y are considered. These are
                    // cross-sections lying in the X–Z plane.
                    if (itPoly.normal.isCodirectionalTo(ItGeVector3d.kYAxis))
                    {
                        var polyBox = itPoly.getBoundBlock();
                        var x = polyBox.maxPoint.x - polyBox.minPoint.x;
                        var z = polyBox.maxPoint.z - polyBox.minPoint.z;
                        // A face counts as a strand when its X and Z extents are equal and each is
                        // at most 0.05 m, which is about 0.164 ft. A 0.04 ft square passes; a 0.1
                        // m square fails.
                        if (z.Eq(x) && z.Le(ItBaseExtensions.MeterToFeet(0.05)) && x.Le(ItBaseExtensions.MeterToFeet(0.05)))
                        {
                            ItHCStrand strand = new ItHCStrand();
                            // The centre is the box minimum plus half the extent, shifted by the
                            // instance minimum. For example, min x 2.00 with x 0.04 and instance
                            // Min.X 0.50 gives 1.52.
                            strand.position = new ItGePoint2d(polyBox.minPoint.x + x / 2 - instanceBox.Min.X,
                                polyBox.minPoint.z + z / 2 - instanceBox.Min.Z);
                            strands.Add(strand);
                        }                        
                    }
                }
            }
            // Sorting uses ItHCStrand.CompareTo.
            strands.Sort();
            
            return strands;
        }

        /// <summary>
        /// Nach einem uebergebenen Symbolnamen wird in einer Familie das zugehoerige FamilySymbol geladen.
        /// </summary>
        /// <param name="symbol">Der anzuzeigende Symbolname.</param>
        private static FamilySymbol loadFamilySymbol(Document document, string familyName, string symbol)
        {
            // The family must already be loaded. Otherwise the lookup stops and returns null.
            Family fam = RevitFamilies.FamilyLoaded(familyName);
            if (fam.isNull())
            {
                return null;
            }

            RevitFamily itFam = RevitFamily.Create(fam as Autodesk.Revit.DB.Family);
            if ((itFam.isNull()) || (!itFam.Valid))
            {
                return null;
            }

            // The type is matched by exact, case-sensitive name, and the first match wins.
            foreach (RevitSymbol itSymbol in itFam.ElementTypes)
            {
                if (itSymbol.Name == symbol)
                {
                    return document.GetElement(itSymbol.EntityId) as FamilySymbol;
                }
            }

            return null;
        }
    }
}

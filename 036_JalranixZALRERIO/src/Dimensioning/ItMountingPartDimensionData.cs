/*
 * Keeps dimensioning data per Revit view for each mounting-part family instance: a location,
 * sorted lists of horizontal and vertical positions with their references, 2D solid-face outlines,
 * and flags telling whether an associated dimension line was already created in each direction.
 * Setters and addPoint create a view's entry on first use, while getters return empty or default
 * values for an unknown view without storing anything. Extension methods on a list of these
 * objects test a 3D segment against every part's face outlines and clear the created flags across
 * all parts. ItPointToDimension holds one position with its references, and
 * ItPointToDimensionComparer orders such points with a tolerance.
 */
using Jalranix.ZALRERIO.Geometry;
using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Linq;

namespace Jalranix.ZALRERIO.Dimensioning
{
    /// <summary>
    /// Data of one part in one view; solidFaces stays null until setSolidFaces is called.
    /// </summary>
    public class ItMountingPartDimensionDataView
    {
        public Geometry.ItGePoint3d                  location { get; set; }
        public List<ItPointToDimension>              dimensionPointsHorizontal { get; set; }
        public List<ItPointToDimension>              dimensionPointsVertical { get; set; }
        public List<Geometry.ItGePolyline2d>         solidFaces { get; set; }

        /// <summary>
        /// Set by markAssociatedDimLineCreated and cleared by resetAssociatedDimLineCreated; both
        /// start false.
        /// </summary>
        public bool                                  dimLineVerticalCreated { get; set; }
        public bool                                  dimLineHorizontalCreated { get; set; }

        public ItMountingPartDimensionDataView()
        {
            location = new Geometry.ItGePoint3d();
            dimensionPointsHorizontal = new List<ItPointToDimension>();
            dimensionPointsVertical = new List<ItPointToDimension>();
            dimLineVerticalCreated = false;
            dimLineHorizontalCreated = false;
        }
    }
    public class ItMountingPartDimensionData
    {
        public string                                                familySymbolName { get; set; }
        public string                                                familyName { get; set; }
        public string                                                categoryName { get; set; }
        public Autodesk.Revit.DB.FamilyInstance                      famInst { get; set; }
        public bool                                                  dimensionLinesFromFamily { get; set; }
        public bool                                                  dimensionLinesFromContour { get; set; }
        /// <summary>
        /// Keyed by the View object, with one entry per view, added lazily.
        /// </summary>
        public Dictionary<Autodesk.Revit.DB.View,                    ItMountingPartDimensionDataView> 
                                                                     dimensionsData { get; set; }
    
        /// <summary>
        /// Reads Name, Symbol.FamilyName and Category.Name right away, so famInst and its symbol
        /// and category must be non-null.
        /// </summary>
        public ItMountingPartDimensionData( Autodesk.Revit.DB.FamilyInstance famInst )
        {
            this.famInst = famInst;
            familySymbolName = famInst.Name;
            familyName = famInst.Symbol.FamilyName;
            categoryName = famInst.Category.Name;
            dimensionLinesFromFamily = false;
            dimensionLinesFromContour = false;
            dimensionsData = new Dictionary<Autodesk.Revit.DB.View, ItMountingPartDimensionDataView>();
        }
    
        /// <summary>
        /// Unlike ItLineToDimension.addPoint, the point is not transformed: its x goes to the
        /// horizontal list and its y to the vertical list exactly as given. Always returns true.
        /// </summary>
        public bool addPoint( ItGePoint3d      point, 
                              Reference        pointReference,
                              Reference        edgeReference,
                              Autodesk.Revit.DB.View view,
                              bool             bHorizontal )
        {
            // search for the ItMountingPartDimensionDataView
            ItMountingPartDimensionDataView mountingPartDimView;
            if( !dimensionsData.TryGetValue(view, out mountingPartDimView) )
            {
                mountingPartDimView = new ItMountingPartDimensionDataView();
                dimensionsData.Add(view, mountingPartDimView);
            }
            var pointsToDimension = mountingPartDimView.dimensionPointsHorizontal;
            double                                          dPos = point.x;
            if( !bHorizontal )
            {
                pointsToDimension = mountingPartDimView.dimensionPointsVertical;
                dPos = point.y;
            }
    
            // First pass: a position that matches an existing entry within tolerance only appends
            // the references to that entry.
            int iInsertAt = -1;
            for( int iPoint = 0; iPoint < pointsToDimension.Count; iPoint++ )
            {
                if( pointsToDimension[iPoint].pos.Eq(dPos) )
                {
                    iInsertAt = iPoint;
                    break;
                }
            }
            if( iInsertAt >= 0 )
            {
                pointsToDimension[iInsertAt].pointReferences.Add(pointReference);
                pointsToDimension[iInsertAt].edgeReferences.Add(edgeReference);
                return true;
            }
    
            // search, where to insert this point
            iInsertAt = -1;
            // Second pass finds the first entry with a larger position so the list stays
            // ascending. Example: positions [1, 4] and dPos 2 give 2 < 1 false and 2 < 4 true, so
            // the point is inserted at index 1, giving [1, 2, 4]; dPos 5 finds no larger entry and
            // is appended.
            for (int iPoint = 0; iPoint < pointsToDimension.Count; iPoint++)
            {
                if (dPos.Lt(pointsToDimension[iPoint].pos))
                {
                    iInsertAt = iPoint;
                    break;
                }
            }
    
            // The references are added even when null, so each entry's point and edge lists grow
            // in step.
            ItPointToDimension point2Dimension = new ItPointToDimension();
            point2Dimension.pos = dPos;
            point2Dimension.pointReferences.Add(pointReference);
            point2Dimension.edgeReferences.Add(edgeReference);
            if (iInsertAt < 0)
                pointsToDimension.Add(point2Dimension);
            else
                pointsToDimension.Insert(iInsertAt, point2Dimension);
            return true;
        }
    
        /// <summary>
        /// For a known view this returns the stored list itself, so changes made by the caller
        /// change this data; an unknown view gets a new empty list that is not stored.
        /// </summary>
        public List<ItPointToDimension>  getPointsToDimension(Autodesk.Revit.DB.View view, bool bHoriz)
        {
            ItMountingPartDimensionDataView mountingPartDimView;
            if (!dimensionsData.TryGetValue(view, out mountingPartDimView))
                return new List<ItPointToDimension>();

            if (bHoriz == true )
                return mountingPartDimView.dimensionPointsHorizontal;
            return mountingPartDimView.dimensionPointsVertical;
        }
        
        /// <summary>
        /// An unknown view yields a new default point that is not stored.
        /// </summary>
        public ItGePoint3d getLocation(Autodesk.Revit.DB.View view )
        {
            ItMountingPartDimensionDataView mountingPartDimView;
            if (!dimensionsData.TryGetValue(view, out mountingPartDimView))
                return new ItGePoint3d();

            return mountingPartDimView.location;
        }

        /// <summary>
        /// Stores loc as given, replacing the previous location.
        /// </summary>
        public void setLocation(ItGePoint3d loc, Autodesk.Revit.DB.View view)
        {
            ItMountingPartDimensionDataView mountingPartDimView;
            if (!dimensionsData.TryGetValue(view, out mountingPartDimView))
            {
                mountingPartDimView = new ItMountingPartDimensionDataView();
                dimensionsData.Add(view, mountingPartDimView);
            }
            mountingPartDimView.location = loc;
        }
        /// <summary>
        /// Returns null when the view is known but setSolidFaces was never called for it, and a new
        /// empty list when the view is unknown.
        /// </summary>
        public List<Geometry.ItGePolyline2d> getSolidFaces(Autodesk.Revit.DB.View view)
        {
            ItMountingPartDimensionDataView mountingPartDimView;
            if (!dimensionsData.TryGetValue(view, out mountingPartDimView))
                return new List<Geometry.ItGePolyline2d>();

            return mountingPartDimView.solidFaces;
        }

        public void setSolidFaces( List<Geometry.ItGePolyline2d> faces, Autodesk.Revit.DB.View view)
        {
            ItMountingPartDimensionDataView mountingPartDimView;
            if (!dimensionsData.TryGetValue(view, out mountingPartDimView))
            {
                mountingPartDimView = new ItMountingPartDimensionDataView();
                dimensionsData.Add(view, mountingPartDimView);
            }
            // The old list is replaced, not extended; faces are written into a new list with
            // copyFrom, so the stored list is a different list object from faces.
            mountingPartDimView.solidFaces = new List<Geometry.ItGePolyline2d>();
            mountingPartDimView.solidFaces.copyFrom(faces);
        }

        public bool isAssociatedDimLineCreated(Autodesk.Revit.DB.View view, bool bHorizontal)
        {
            ItMountingPartDimensionDataView mountingPartDimView;
            if (!dimensionsData.TryGetValue(view, out mountingPartDimView))
                return false;

            if (!bHorizontal)
                return mountingPartDimView.dimLineVerticalCreated;

            return mountingPartDimView.dimLineHorizontalCreated;
        }

        /// <summary>
        /// Creates the view entry if needed, then sets only the flag of the given direction and
        /// leaves the other unchanged.
        /// </summary>
        public void markAssociatedDimLineCreated( Autodesk.Revit.DB.View view, bool bHorizontal)
        {
            ItMountingPartDimensionDataView mountingPartDimView;
            if (!dimensionsData.TryGetValue(view, out mountingPartDimView))
            {
                mountingPartDimView = new ItMountingPartDimensionDataView();
                dimensionsData.Add(view, mountingPartDimView);
            }
            if (bHorizontal)
                mountingPartDimView.dimLineHorizontalCreated = true;
            else
                mountingPartDimView.dimLineVerticalCreated = true;
        }
        /// <summary>
        /// Clears both flags in every view; all other view data stays.
        /// </summary>
        public void resetAssociatedDimLineCreated()
        {
            foreach (var kvp in dimensionsData)
            {
                if (!kvp.Value.isNull())
                {
                    kvp.Value.dimLineVerticalCreated = false;
                    kvp.Value.dimLineHorizontalCreated = false;
                }
            }
        }
    }
    public static class ItListMountingPartDimensionData
    {
        /// <summary>
        /// True as soon as any line-segment curve of any solid face of any part in this view
        /// overlaps lineSeg; false for an empty list or when nothing overlaps.
        /// </summary>
        public static bool containsLineSeg(this List<ItMountingPartDimensionData> listMountingPartData, Geometry.ItGeLineSeg3d lineSeg,
                                           Autodesk.Revit.DB.View view)
        {
            foreach (ItMountingPartDimensionData mountingPartData in listMountingPartData )
            {
                var solidFaces = mountingPartData.getSolidFaces(view);
                // Null only for a view entry whose faces were never set.
                if (solidFaces == null)
                    continue;
                foreach ( var face in solidFaces )
                {
                    foreach( var curve in face.curves )
                    {
                        // Curves that are not line segments give null from the as cast and are
                        // skipped.
                        Geometry.ItGeLineSeg3d lineSegFace = curve.copy3d() as Geometry.ItGeLineSeg3d;
                        if( lineSegFace != null )
                        {
                            // copy3d gives a separate 3D curve, so transforming it by face.ecs
                            // before the overlap test leaves the stored face unchanged.
                            lineSegFace.transformBy(face.ecs);
                            Geometry.ItGeLinearEnt3d lineOverlap;
                            bool bRes = lineSegFace.overlap( lineSeg, out lineOverlap, null );
                            if( bRes == true )
                                return true;
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Null items in the list are skipped by the ?. call.
        /// </summary>
        public static void resetAssociatedDimLineCreated(this List<ItMountingPartDimensionData> listMountingPartData)
        {
            if (listMountingPartData.none())
                return;

            foreach (var itMountingPartData in listMountingPartData)
            {
                itMountingPartData?.resetAssociatedDimLineCreated();
            }
        }
    }
    /// <summary>
    /// One position along a dimension line with the Revit references gathered there;
    /// pointReferences and edgeReferences may contain null entries.
    /// </summary>
    public class ItPointToDimension : ItBase
    {
        public double        pos { get; set; }      // Position des Punktes im Raum
        public List<Autodesk.Revit.DB.Reference>                 
                             pointReferences { get; set; }
        public List<Autodesk.Revit.DB.Reference>         
                             edgeReferences { get; set; }
        public        ItPointToDimension()   
        {
            pointReferences = new List<Autodesk.Revit.DB.Reference>();
            edgeReferences = new List<Autodesk.Revit.DB.Reference>();
            pos = 0;
        }

        /// <summary>
        /// Appends to pointReferences only the references not already in it by ==, so a duplicate
        /// in newReferences is added once; edgeReferences is left unchanged.
        /// </summary>
        public void        addReferences( List<Autodesk.Revit.DB.Reference> newReferences )
        {
            foreach( var pnt in newReferences )
            {
                bool bExists = false;
                foreach (var pntRef in pointReferences )
                {
                    if( pntRef == pnt )
                    {
                        bExists = true;
                        break;
                    }
                }
                if( bExists == false )
                    pointReferences.Add(pnt);
            }
        }
        
        /// <summary>
        /// With bAll false, bWorking turns false after the first non-null reference, so only that
        /// one is appended; with bAll true every non-null reference is appended. Null references
        /// are always skipped, and a null arrayRef is replaced by a new array.
        /// </summary>
        public void        getPointReferences(ref ReferenceArray arrayRef, bool bAll )
        {
            if (arrayRef == null)
                arrayRef = new Autodesk.Revit.DB.ReferenceArray();

            bool bWorking = true;
            foreach (var pStructuralRef in pointReferences )
            {
                if( bWorking == true && pStructuralRef != null )
                {
                    if( bAll == false )
                        bWorking = false;
                    arrayRef.Append(pStructuralRef);
                }
            }
        }
        /// <summary>
        /// Same rules as getPointReferences, applied to edgeReferences.
        /// </summary>
        public void        getEdgeReferences(ref ReferenceArray arrayRef, bool bAll)
        {
            if (arrayRef == null)
                arrayRef = new ReferenceArray();

            bool bWorking = true;
            foreach (var pEdgeRef in edgeReferences )
            {
                if( bWorking == true && pEdgeRef != null )
                {
                    if (bAll == false)
                        bWorking = false;
                    arrayRef.Append(pEdgeRef);
                }
            }
        }
        
        /// <summary>
        /// True if at least one edge reference is non-null; false for an empty list or one holding
        /// only nulls.
        /// </summary>
        public bool        edgeReferenceExists()
        {
            foreach( var pEdgeRef in edgeReferences )
            {
                if( pEdgeRef != null )
                    return true;
            }
            return false;
        }
    }
    
    public class ItPointToDimensionComparer : IComparer<ItPointToDimension>
    {
        public              ItPointToDimensionComparer()    {   }

        /// <summary>
        /// Eq is tested first, so Le only decides between distinct positions and acts as less-than.
        /// Positions within the Eq tolerance return 0, which makes a SortedSet keep only one of
        /// them. Example: 1.0 and 2.0 give -1, and 2.0 and 1.0 give 1.
        /// </summary>
        public int          Compare(ItPointToDimension point1, ItPointToDimension point2)
        {
            if (point1.pos.Eq(point2.pos))
                return 0;
            if (point1.pos.Le(point2.pos))
                return -1;
            return 1;
        }
    }

}

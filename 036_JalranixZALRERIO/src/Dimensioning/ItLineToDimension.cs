/*
 * Collects the positions along one dimension line, each with the Revit point and edge references
 * found there, and turns them into a ReferenceArray. A world point passed to addPoint is mapped
 * into the element system by the inverse of the matrix given to the constructor. It is then
 * reduced to its x coordinate for a line above or below, and to its y coordinate for a line left
 * or right. Points are kept ordered and unique by a tolerance comparison, so positions that
 * compare equal share one entry. contains compares two lines by orientation and by their set of
 * positions.
 */
using Jalranix.ZALRERIO.Geometry;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Jalranix.ZALRERIO.Dimensioning
{
    public class ItLineToDimension : ItBase
    {
        /// <summary>
        /// above and below make a horizontal line measured along x; left and right make a vertical
        /// line measured along y.
        /// </summary>
        public enum Position { left, right, below, above };

        /// <summary>
        /// Ordered by ItPointToDimensionComparer, so two entries whose positions pass Eq count as
        /// the same element of the set.
        /// </summary>
        public SortedSet<ItPointToDimension>                   pointsToDimension { get; set; }
        public ItLineToDimension.Position                      position { get; set; }
        public Geometry.ItGeMatrix3d                           matWcsToEcs { get; set; }
        public ItDimension.Type                                dimensionType { get; set; }
        public bool                                            isSlantedLinie { get; set; }
        public string description { get; set; }

        public bool                                            horizontal
                                                               {
                                                                    get => position == ItLineToDimension.Position.above ||
                                                                           position == ItLineToDimension.Position.below;
                                                               }
        public bool                                            vertical
                                                               {
                                                                    get => position == ItLineToDimension.Position.left ||
                                                                           position == ItLineToDimension.Position.right;
                                                               }
        /// <summary>
        /// Defaults are an empty set, a left (vertical) part-outline line and an identity matrix;
        /// the public constructor runs this first and then overwrites most of them.
        /// </summary>
        private ItLineToDimension()
        {
            pointsToDimension = new SortedSet<ItPointToDimension>( new ItPointToDimensionComparer() );
            position = ItLineToDimension.Position.left;
            dimensionType = ItDimension.Type.PartOutline;
            matWcsToEcs = Geometry.ItGeMatrix3d.kIdentity;
            isSlantedLinie = false;
        }
        public        ItLineToDimension(Geometry.ItGeMatrix3d matrixEcsToWcs, 
                                        ItLineToDimension.Position pos, 
                                        ItDimension.Type typ,
                                        string desc = "")
                      :this()
        {
            // The caller passes the element-to-world matrix; its inverse is stored because
            // addPoint has to move world points into the element system.
            matWcsToEcs = matrixEcsToWcs.inverse();
            position = pos;
            dimensionType = typ;
            isSlantedLinie = false;
            description = desc;
        }

        public bool    addPoint(ItGePoint3d point, Reference pointReference, Reference edgeReference, bool bAddRefIfEqual = true)
        {
            Geometry.ItGePoint3d pnt = new Geometry.ItGePoint3d(point);
            pnt.transformBy(matWcsToEcs);
            // Example: with an identity matrix, the point (3,5,0) gives 3 for a line below and 5
            // for a line left.
            double dPos = pnt.x;
            if( vertical )
                dPos = pnt.y;

            // search, if point for the given location already exists
            ItPointToDimension pointToDimension = pointsToDimension.none() ?
                                                    null :
                                                    pointsToDimension.FirstOrDefault(pt => pt.pos.Eq(dPos));
            // A point at an existing position only adds its references, or adds nothing when
            // bAddRefIfEqual is false; either way the result is true, as it is on every path.
            if ( pointToDimension.isNotNull() )
            {
                if( bAddRefIfEqual )
                {
                    pointToDimension.pointReferences.Add(pointReference);
                    pointToDimension.edgeReferences.Add(edgeReference);
                }

                return true;
            }
            
            ItPointToDimension point2Dimension = new ItPointToDimension();
            point2Dimension.pos = dPos;
            point2Dimension.pointReferences.Add(pointReference);
            point2Dimension.edgeReferences.Add(edgeReference);
            pointsToDimension.Add(point2Dimension);
            return true;
        }

        /// <summary>
        /// The incoming arrayRef is discarded and replaced by a new array.
        /// </summary>
        public void    getReferences(ref Autodesk.Revit.DB.ReferenceArray arrayRef)
        {
            arrayRef = new Autodesk.Revit.DB.ReferenceArray();
            // Edge references are used only if every point has at least one non-null one; a single
            // point without them switches the whole line to the first non-null point reference of
            // each point, so the array never mixes the two kinds.
            bool bFirstEdgeReference = true;
            foreach( ItPointToDimension pnt in pointsToDimension )
            {
                if (!pnt.edgeReferenceExists())
                {
                    bFirstEdgeReference = false;
                    break;
                }
            }

            foreach( ItPointToDimension pnt in pointsToDimension )
            {
                if( bFirstEdgeReference )
                {
                    pnt.getEdgeReferences(ref arrayRef, false);
                    continue;
                }
                pnt.getPointReferences(ref arrayRef, false);
            }
        }

        /// <summary>
        /// Also false when the other line is null or empty, when one is horizontal and the other
        /// not (left and right both count as vertical), or when the counts differ. SetEquals uses
        /// this set's comparer, so only positions are compared, within tolerance; references are
        /// ignored.
        /// </summary>
        public bool    contains(ItLineToDimension dimensionLinie)  
        {
            if( dimensionLinie == null || 
                dimensionLinie.pointsToDimension.Count == 0 )
                return false;
                
            // Orientierung testen
            if ( horizontal             != dimensionLinie.horizontal || 
                 pointsToDimension.Count != dimensionLinie.pointsToDimension.Count )
                return false;

            // Prüfen, ob die Menge der Punkte der Bemaßungslinien gleich ist
            return pointsToDimension.SetEquals(dimensionLinie.pointsToDimension);
        }
    }
}

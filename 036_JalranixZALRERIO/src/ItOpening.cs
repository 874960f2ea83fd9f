/*
 * Window-opening version of the opening data. It measures a Revit Opening's width from its local
 * extents. It uses the host wall's product type to pick window-opening and lintel reinforcement
 * types from the project data. It then stores itself on the element. The base class's
 * addExtensionData resolves the host wall and the project data, then calls saveData here.
 */
using Autodesk.Revit.DB;
using Jalranix.ZALRERIO.ProjectData;
using Jalranix.ZALRERIO.Reinforcement;

namespace Jalranix.ZALRERIO {
    public class ItOpening : ItOpeningBase {
        public ItOpening()
            : base() {
        }

        public ItOpening( ProductType productType )
            : base( productType ) {
        }

        public ItOpening( ItOpening orig )
            : base( orig ) {
        }

        /// <summary>
        /// Width is the X span of the local extents; for example minX 1.0 and maxX 3.5 give 2.5.
        /// Any element that is not an Opening gives -1.0.
        /// </summary>
        public override double getWidth( Autodesk.Revit.DB.Element elem ) {
            double fWidth = -1.0;

            Autodesk.Revit.DB.Opening opening = elem as Autodesk.Revit.DB.Opening;
            if( opening != null ) {
                double minX = 0.0;
                double maxX = 0.0;
                double minY = 0.0;
                double maxY = 0.0;
                double minZ = 0.0;
                double maxZ = 0.0;
                opening.getLocalExtents( ref minX,ref maxX,ref minY,ref maxY,ref minZ,ref maxZ );
                fWidth = maxX - minX;
            }
            return fWidth;
        }

        public override void saveData( Autodesk.Revit.DB.Wall wall,ItProjectData projectData,Autodesk.Revit.DB.Element elem ) {
            double fWidth = getWidth( elem );
            ItReinfTypeWindowOpening opReinfType = null;
            ProductType productType = wall.getProductType();
            // The three wall product types are handled alike: the wall width selects the opening
            // reinforcement type, and the opening width is passed with this object to the lintel
            // lookup. Any other product type, or project data of another class, leaves opReinfType
            // null.
            switch( productType ) {
                case ProductType.WallSD: {
                        ItProjDataWallSD wallSD = projectData.getProjData( ProductType.WallSD ) as ItProjDataWallSD;
                        if( wallSD != null ) {
                            wallSD.getWindowOpeningReinfType( wall.Width,out opReinfType );
                            wallSD.getLintelReinfType( fWidth,this );
                        }
                        break;
                    }
                case ProductType.WallSW: {
                        ItProjDataWallSW wallSW = projectData.getProjData( ProductType.WallSW ) as ItProjDataWallSW;
                        if( wallSW != null ) {
                            wallSW.getWindowOpeningReinfType( wall.Width,out opReinfType );
                            wallSW.getLintelReinfType( fWidth,this );
                        }
                        break;
                    }
                case ProductType.WallDB: {
                        ItProjDataWallDB wallDB = projectData.getProjData( ProductType.WallDB ) as ItProjDataWallDB;
                        if( wallDB != null ) {
                            wallDB.getWindowOpeningReinfType( wall.Width,out opReinfType );
                            wallDB.getLintelReinfType( fWidth,this );
                        }
                        break;
                    }
            }

            // The found type is copied into a new object rather than referenced. When none was
            // found, reinfTypeOpening keeps its previous value.
            if( opReinfType != null ) {
                reinfTypeOpening = new ItReinfTypeWindowOpening();
                reinfTypeOpening.copyFrom( opReinfType );
            }

            // The object is saved on the element under ItBase.guid even when no opening
            // reinforcement type was found.
            elem.save( this,ItBase.guid );
        }

        /// <summary>
        /// Supplies the window-opening reinforcement type to callers working through the base
        /// class, whose version asserts.
        /// </summary>
        public override Jalranix.ZALRERIO.Reinforcement.ItReinfTypeWallOpening getReinfTypeInstance() {
            return new Jalranix.ZALRERIO.Reinforcement.ItReinfTypeWindowOpening();
        }
    }
} // namespace Jalranix.ZALRERIO

/*
 * Base for opening data attached to an element hosted in a wall, holding lintel, lintel-girder and
 * opening reinforcement types. addExtensionData finds the host wall and loads the project data
 * from the document's project information, creating it if absent. It then hands both to the
 * virtual saveData, which subclasses fill in together with getWidth and getReinfTypeInstance.
 * getAssociatedGirders separately collects family instances whose bounding boxes meet the host
 * wall's and whose stored reinforcement names this element as owner.
 */
using System.Collections.Generic;
using System.Linq;


using Autodesk.Revit.DB;
using Jalranix.ZALRERIO.Reinforcement;
using Jalranix.ZALRERIO.ProjectData;

namespace Jalranix.ZALRERIO {
    public class ItOpeningBase : ItBase {
        public ItReinfTypeLintel reinfTypeLintel { get; set; }
        public ItReinfTypeLintelGirder reinfTypeLintelGirder { get; set; }
        public ItReinfTypeWallOpening reinfTypeOpening { get; set; }

        public ItOpeningBase()
            : base() {
        }

        public ItOpeningBase( ProductType productType )
            : base( productType ) {
        }

        /// <summary>
        /// The lintel and lintel-girder types are copied into new objects. The opening type is
        /// recreated as the same concrete class before copying. If the source's opening type is
        /// neither a door nor a window-opening type, which includes null, the constructor asserts
        /// and returns with reinfTypeOpening unset.
        /// </summary>
        public ItOpeningBase( ItOpeningBase orig )
            : base( orig ) {
            reinfTypeLintel = new ItReinfTypeLintel();
            reinfTypeLintel.copyFrom( orig.reinfTypeLintel );

            reinfTypeLintelGirder = new ItReinfTypeLintelGirder();
            reinfTypeLintelGirder.copyFrom( orig.reinfTypeLintelGirder );

            if( orig.reinfTypeOpening is ItReinfTypeDoor )
                reinfTypeOpening = new ItReinfTypeDoor();
            else if( orig.reinfTypeOpening is ItReinfTypeWindowOpening )
                reinfTypeOpening = new ItReinfTypeWindowOpening();
            else {
                ItDebug.assert( false,"Unknown opening reinforcement type in " );
                return;
            }
            reinfTypeOpening.copyFrom( orig.reinfTypeOpening );
        }

        /// <summary>
        /// Does nothing when the element is null or its host is not a wall.
        /// </summary>
        public virtual void addExtensionData( Autodesk.Revit.DB.Element opening ) {
            if( opening == null )
                return;

            Autodesk.Revit.DB.Wall wall = getHost( opening );
            if( wall == null )
                return;

            Autodesk.Revit.DB.Document doc = opening.Document;
            ItProjectData projectData = doc.ProjectInformation.load<ItProjectData>( ItProjectData.guid );
            // When no project data is stored yet, a new instance is created and saved to the
            // project information first, so later calls load that same data.
            if( projectData == null ) {
                projectData = ItProjectData.Instance( doc );
                doc.ProjectInformation.save( projectData,ItProjectData.guid );
            }
            // The document is assigned on both paths, so saveData gets project data bound to the
            // element's document.
            projectData.doc = doc;

            saveData( wall,projectData,opening );
        }

        public Autodesk.Revit.DB.Wall getHost( Autodesk.Revit.DB.Element elem ) {
            Autodesk.Revit.DB.Wall wall = elem.getHost() as Autodesk.Revit.DB.Wall;
            return wall;
        }

        /// <summary>
        /// -1.0 stands for an unknown width; subclasses that can measure the element override this.
        /// </summary>
        public virtual double getWidth( Autodesk.Revit.DB.Element elem ) {
            return -1.0;
        }

        /// <summary>
        /// Empty by default; subclasses choose reinforcement types here and save the object on the
        /// element.
        /// </summary>
        public virtual void saveData( Autodesk.Revit.DB.Wall wall,ItProjectData projectData,Autodesk.Revit.DB.Element elem ) {
        }

        /// <summary>
        /// Returns an empty list when the element's host is not a wall.
        /// </summary>
        public static List<Autodesk.Revit.DB.ElementId> getAssociatedGirders( Autodesk.Revit.DB.Element elem ) {
            List<ElementId> girderIds = new List<ElementId>();
            Wall wall = elem.getHost() as Wall;
            if( wall.isNotNull() ) {
                ElementFilter filter = null;
                // The wall's bounding box narrows the search to family instances whose boxes
                // intersect it.
                BoundingBoxXYZ bbox = wall.get_BoundingBox( null );
                if( bbox.isNotNull() ) {
                    Outline outline = new Outline( bbox.Min,bbox.Max );
                    ElementFilter bbFilter = new BoundingBoxIntersectsFilter( outline );
                    ElementFilter isInstanceFilter = new ElementClassFilter( typeof( FamilyInstance ) );
                    filter = new LogicalAndFilter( isInstanceFilter,bbFilter );
                }

                FilteredElementCollector collector = new FilteredElementCollector( wall.Document );
                // Only instances, not element types, are examined. Each one's stored reinforcement
                // data is loaded, and its owner is matched against the element's id value.
                collector.WhereElementIsNotElementType();
                IList<Element> instList = collector.WherePasses( filter ).ToElements();
                foreach( Element inst in instList ) {
                    ItReinforcement reinforcement = inst.load<ItReinforcement>( ItReinforcement.guid );
                    if( reinforcement.isNotNull() && reinforcement.owner == elem.Id.Value ) {
                        girderIds.Add( inst.Id );
                    }
                }
            }
            return girderIds;
        }

        /// <summary>
        /// The base version asserts and returns null; only subclasses supply a real type.
        /// </summary>
        public virtual Jalranix.ZALRERIO.Reinforcement.ItReinfTypeWallOpening getReinfTypeInstance() {
            ItDebug.assert( false,"not supported at this hierarchy level, only in derived classes" );
            return null;
        }
    }
} // namespace Jalranix.ZALRERIO

/*
 * Supplies the display names used to group and label Revit views. It starts from English text and,
 * when the inherited CultureIsSupported check passes, replaces each name with a string looked up
 * by resource ID through GetStringFromRevitResource. ViewGroup maps a view's type to one of these
 * names, and ViewName and ViewFullName build labels from it, with sheets always labeled by number
 * and name instead. The other methods only read the fields as the constructor left them, so
 * whether labels come out localized or in English is settled once per instance. PHStarterEntry
 * creates one instance per run and exposes it through ViewResString.
 */
using System;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Revit.PrintHarness.PHUtility;

namespace Revit.PrintHarness
{
    class PHView:LocalizationUtilities
    {
        #region IDSMembers
        /// <summary>
        /// Resource IDs handed to GetStringFromRevitResource in the constructor; each is used once
        /// and pairs with one readonly name field below.
        /// </summary>
        const int IDS_PRJBROWSER_FLOORPLANS = 10692;
        const int IDS_PRJBROWSER_CEILINGPLANS = 10693;
        const int IDS_PRJBROWSER_3DVIEWS = 10694;
        const int IDS_PRJBROWSER_ELEVATIONS = 10695;
        const int IDS_PRJBROWSER_SCHEDULES = 10696;
        const int IDS_PRJBROWSER_VIEWS = 10697;
        const int IDS_PRJBROWSER_SECTIONS = 10698;
        const int IDS_PRJBROWSER_SHEETS = 10699;
        const int IDS_VIEW_SHEET_SETS_WSNAME = 9625;
        const int IDS_PRJBROWSER_REPORTS = 10994;
        const int IDS_PRJBROWSER_SCHEDULES_QUANTITIES = 6261;
        const int IDS_PRJBROWSER_WALKTHROUGH = 12045;
        const int IDS_PRJBROWSER_DETAILVIEWS = 8464;
        const int IDS_PRJBROWSER_AREAPLANS = 8646;
        const int IDS_PRJBROWSER_PRESSURE_LOSS = 8748;
        const int IDS_PRJBROWSER_ENERGY_ANALYSIS = 8749;
        const int IDS_PRJBROWSER_PANEL_SCHEDULE = 8750;
        const int IDS_PRJBROWSER_GRAPH_SCHED_COLUMNS = 8767;
        const int IDS_PRJBROWSER_LEGENDS = 47133;
        const int IDS_DRAFTINGVIEWS = 268;
        const int IDS_DBVIEW_FAM_COSTREPORT = 42506;
        const int IDS_DRAWING_SHEETS = 7298;
        const int IDS_RENDERING_VIEW_TYPE_NAME = 6453;
        const int IDS_PrjbrowserEngineeringPlans = 6037;
        #endregion

        #region Members
        /// <summary>
        /// Readonly, so only the constructor can set them; it passes each one by ref to the
        /// resource lookup after giving it an English value.
        /// </summary>
        public readonly string FloorPlans;
        public readonly string CeilingPlans;
        public readonly string ThreeDViews;
        public readonly string Elevations;
        public readonly string EngineeringPlans;
        public readonly string Schedules;
        
        public readonly string Views;
        
        public readonly string Sections;
        public readonly string Sheets;
        public readonly string Sets;
        public readonly string Reports;
        public readonly string ScheduleQuantitles;
        public readonly string WalkThrough;
        public readonly string DetailViews;
        public readonly string AreaPlans;
        public readonly string PressureLoss;
        public readonly string EnergyAnalysis;
        public readonly string PanelSchedule;
        public readonly string SchedColumns;
        public readonly string legends;
        public readonly string DraftingViews;
        public readonly string CostReport;
        public readonly string DrawingSheets;
        public readonly string RenderingView;

        /// <summary>
        /// Indicates whether all the localization needed resources are found.
        /// </summary>
        private readonly bool m_allResAreFound;

        /// <summary>
        /// Get the m_allResAreFound flag.
        /// </summary>
        public bool AllResAreFound
        {
            // Stays false when the culture is unsupported, because the constructor returns before
            // setting it; otherwise it is true only if every lookup in the constructor reported
            // success.
            get { return m_allResAreFound; }
        }
        #endregion

        #region Construction

        /// <summary>
        /// Object initialization
        /// </summary>
       public PHView()
        {
            //set English value
            FloorPlans = "Floor Plans";
            // English values are assigned before the culture check so every field holds usable
            // text even when the constructor returns early.
            CeilingPlans = "Ceiling Plans";
            ThreeDViews = "3D Views";
            Elevations = "Elevations";
            EngineeringPlans = "Structural Plans";
            Schedules = "Schedules";
            Views = "Views";
            Sections = "Sections";
            Sheets = "Sheets";
            Sets = "View/Sheet Sets";
            Reports = "Reports";
            ScheduleQuantitles = "Schedules/Quantities";
            WalkThrough = "Walkthroughs";
            DetailViews = "Detail Views";
            AreaPlans = "Area Plans";
            PressureLoss = "Pressure Loss";
            EnergyAnalysis = "Load Reports";
            PanelSchedule = "Panel Schedule";
            SchedColumns = "Graphical Column Schedules";
            legends = "Legends";
            DraftingViews = "Drafting Views";
            CostReport = "Cost Report";
            DrawingSheets = "Drawing Sheets";
            RenderingView = "Rendering View";

            //Return if test environment doesn't support CurrentCulture
            if (!CultureIsSupported)
            {
                //Keep English display mode
                return;
            }

            // Starts true so the chain of &= below ends true only if all 24 lookups succeed; &= on
            // bool does not short-circuit, so later lookups still run after one fails.
            m_allResAreFound = true;

            //get the string resources
            m_allResAreFound &= GetStringFromRevitResource((RevitModule)0,
                IDS_PRJBROWSER_FLOORPLANS, ref FloorPlans);
            m_allResAreFound &= GetStringFromRevitResource((RevitModule)0,
                IDS_PRJBROWSER_CEILINGPLANS, ref CeilingPlans);
            m_allResAreFound &= GetStringFromRevitResource((RevitModule)0,
                IDS_PRJBROWSER_3DVIEWS, ref ThreeDViews);
            m_allResAreFound &= GetStringFromRevitResource((RevitModule)0,
                IDS_PRJBROWSER_ELEVATIONS, ref Elevations);
            m_allResAreFound &= GetStringFromRevitResource((RevitModule)0,
                IDS_PRJBROWSER_SCHEDULES, ref Schedules);
            m_allResAreFound &= GetStringFromRevitResource((RevitModule)0,
                IDS_PRJBROWSER_VIEWS, ref Views);
            m_allResAreFound &= GetStringFromRevitResource((RevitModule)0,
                IDS_PRJBROWSER_SECTIONS, ref Sections);
            m_allResAreFound &= GetStringFromRevitResource((RevitModule)0,
                IDS_PRJBROWSER_SHEETS, ref Sheets);
            // The module value cast to RevitModule varies between lookups (0, 1 or 2); keep each
            // ID with the module value it is passed with here when editing the list.
            m_allResAreFound &= GetStringFromRevitResource((RevitModule)1,
                IDS_VIEW_SHEET_SETS_WSNAME, ref Sets);
            m_allResAreFound &= GetStringFromRevitResource((RevitModule)0,
                IDS_PRJBROWSER_REPORTS, ref Reports);
            m_allResAreFound &= GetStringFromRevitResource((RevitModule)2,
                IDS_PRJBROWSER_SCHEDULES_QUANTITIES, ref ScheduleQuantitles);
            m_allResAreFound &= GetStringFromRevitResource((RevitModule)0,
                IDS_PRJBROWSER_WALKTHROUGH, ref WalkThrough);
            m_allResAreFound &= GetStringFromRevitResource((RevitModule)1, 
                IDS_PRJBROWSER_DETAILVIEWS, ref DetailViews);
            m_allResAreFound &= GetStringFromRevitResource((RevitModule)1, 
                IDS_PRJBROWSER_AREAPLANS, ref AreaPlans);
            m_allResAreFound &= GetStringFromRevitResource((RevitModule)1, 
                IDS_PRJBROWSER_PRESSURE_LOSS, ref PressureLoss);
            m_allResAreFound &= GetStringFromRevitResource((RevitModule)1, 
                IDS_PRJBROWSER_ENERGY_ANALYSIS, ref EnergyAnalysis);
            m_allResAreFound &= GetStringFromRevitResource((RevitModule)1, 
                IDS_PRJBROWSER_PANEL_SCHEDULE, ref PanelSchedule);
            m_allResAreFound &= GetStringFromRevitResource((RevitModule)1, 
                IDS_PRJBROWSER_GRAPH_SCHED_COLUMNS, ref SchedColumns);
            m_allResAreFound &= GetStringFromRevitResource((RevitModule)0, 
                IDS_PRJBROWSER_LEGENDS, ref legends);
            m_allResAreFound &= GetStringFromRevitResource((RevitModule)0, 
                IDS_DRAFTINGVIEWS, ref DraftingViews);
            m_allResAreFound &= GetStringFromRevitResource((RevitModule)0, 
                IDS_DBVIEW_FAM_COSTREPORT, ref CostReport);
            m_allResAreFound &= GetStringFromRevitResource((RevitModule)1,
                IDS_DRAWING_SHEETS, ref DrawingSheets);
            m_allResAreFound &= GetStringFromRevitResource((RevitModule)2,
                IDS_RENDERING_VIEW_TYPE_NAME, ref RenderingView);
            // EngineeringPlans is looked up last, out of field order; the order has no effect on
            // the result because each call writes only its own field and the flag is combined with
            // &=.
            m_allResAreFound &= GetStringFromRevitResource((RevitModule)1,
                IDS_PrjbrowserEngineeringPlans, ref EngineeringPlans);
        }
        #endregion

        #region Actions

        /// <summary>
        /// return the group which a view belongs to
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public string ViewGroup(Autodesk.Revit.DB.View view)
        {
            // Sheets are checked first and all share the Sheets group name.
            if (view is ViewSheet)
            {
                // Because this check runs before the switch, any ViewSheet gets the Sheets name
                // whatever its ViewType, and the DrawingSheet case below only catches views of
                // that type that are not ViewSheet objects.
                return Sheets;
            }

            // Each listed ViewType returns the matching field, so the result is localized or
            // English depending on what the constructor managed to load.
            switch (view.ViewType)
            {
                case ViewType.AreaPlan: return AreaPlans;
                case ViewType.CeilingPlan:  return CeilingPlans;
                case ViewType.ColumnSchedule: return SchedColumns;
                case ViewType.CostReport: return CostReport;
                case ViewType.Detail: return DetailViews;
                case ViewType.DraftingView: return DraftingViews;
                case ViewType.DrawingSheet: return DrawingSheets;
                case ViewType.Elevation: return Elevations;
                case ViewType.EngineeringPlan: return EngineeringPlans;
                case ViewType.FloorPlan: return FloorPlans;
                // Browser and internal view types share one group name taken from PHUIResources,
                // not from the Revit resource lookups.
                case ViewType.ProjectBrowser: case ViewType.SystemBrowser: case ViewType.Internal: return PHUIResources.ViewGroupInternal;
                case ViewType.Legend: return legends;
                case ViewType.LoadsReport: return EnergyAnalysis;
                case ViewType.PanelSchedule: return PanelSchedule;
                case ViewType.PressureLossReport: return PressureLoss;
                case ViewType.Rendering: return RenderingView;
                case ViewType.Report: return Reports;
                case ViewType.Schedule: return Schedules;
                case ViewType.Section: return Sections;
                case ViewType.ThreeD: return ThreeDViews;
                // Undefined gets its own PHUIResources name, kept apart from the catch-all below.
                case ViewType.Undefined: return PHUIResources.ViewGroupUndefined;
                case ViewType.Walkthrough: return WalkThrough;
                // Any ViewType not listed above falls into this group, so a new view type shows up
                // here rather than throwing.
                default: return PHUIResources.ViewGroupOther;
            }
        }

        /// <summary>
        /// return the full name of a sheet.
        /// </summary>
        /// <param name="sheet"></param>
        /// <returns></returns>
        public string SheetFullName(ViewSheet sheet)
        {
            // A null sheet yields an empty string instead of an exception, which ViewName and
            // ViewFullName rely on when passing the result of an as-cast.
            if (sheet == null)
            { return string.Empty; }
            // For example, sheet number "A101" named "Plan" gives "A101 - Plan".
            return sheet.SheetNumber + " - " + sheet.Name;
        }

        /// <summary>
        /// return sheetname (number + name) or view name.
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public string ViewName(View view)
        {
            // Null input returns an empty string, matching SheetFullName and ViewFullName.
            if (view == null)
            { return string.Empty; }

            if (view is ViewSheet)
            {
                // Sheets are labeled by number and name with no group prefix, so ViewName and
                // ViewFullName give the same text for a sheet.
                return SheetFullName(view as ViewSheet);
            }

            // Non-sheet views return their bare name without the group, unlike ViewFullName.
            return view.Name;
        }

        /// <summary>
        /// return the full name of a view.
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public string ViewFullName(Autodesk.Revit.DB.View view)
        {
            if (view == null)
            { return string.Empty; }

            if (view is ViewSheet)
            {
                return SheetFullName(view as ViewSheet);
            }

            // For example, a floor plan named "Level 1" with English names in effect gives "Floor
            // Plans - Level 1"; with a localized culture the group part comes from the loaded
            // resource string.
            return ViewGroup(view) + " - " + view.Name;
        }
        #endregion
    }
}

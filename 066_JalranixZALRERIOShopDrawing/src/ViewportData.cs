/*
 * Reads a template family instance placed on a sheet template and turns it into a description of a
 * view or schedule to create. Create picks a path by comparing the family name with the localised
 * viewport and schedule names. The viewport path reads width, height, viewing direction and the
 * section, 3D and main-view flags, and parses a scale list. The schedule path resolves a template
 * name. Both results then receive every instance and symbol parameter in Parameters.
 * IsViewportTemplateInstance tests the same two family names, so it matches exactly the instances
 * for which Create can return data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalranix.ZALRERIO.Geometry;
using Autodesk.Revit.DB;
using RalraNia;

namespace Jalranix.ZALRERIO.ShopDrawing
{
   /// <exclude />
   /// <summary>
   /// This class is responsible for gathering the viewport information.
   /// </summary>
   internal class ViewportData
   {
      #region Fields
      /// <summary>
      /// Localised names are resolved once, when the type is first used. A family, instance or
      /// parameter is only recognised if its name equals one of these strings exactly.
      /// </summary>
      private static readonly string _lclViewTemplate = Localisation.Localise("ParamNameViewTemplate");
      private static readonly string _lclNothing = Localisation.Localise("idNothing");
      private static readonly string _lclParameterWidth = Localisation.Localise("widthParameterName");
      private static readonly string _lclParameterHeight = Localisation.Localise("paramHeight");
      internal static readonly string _lclViewport = Localisation.Localise("idStrViewport_Loc_MM");
      private static readonly string _lclViewDirection = Localisation.Localise("idViewingDirection_Loc_MM");
      /// <summary>
      /// Direction codes are compared with the upper-cased direction parameter. Only X and Y are
      /// visible to the rest of the assembly.
      /// </summary>
      internal const string _XDirection = "X";
      private const string _negativeXDirection = "-X";
      internal const string _YDirection = "Y";
      private const string _negativeYDirection = "-Y";
      private const string _ZDirection = "Z";
      private const string _negativeZDirection = "-Z";
      private static readonly string _lclSection = Localisation.Localise("idSection_Loc_MM");
      private static readonly string _lclIs3d = Localisation.Localise("idIs3D_Loc_MM");
      private static readonly string _lclMainView = Localisation.Localise("idMainView_Loc_MM");
      private static readonly string _lclScaleList = Localisation.Localise("idScaleList");
      internal static readonly string _lclSchedule = Localisation.Localise("idSchedule_Loc_MM");
      private static readonly string _lclTemplateSchedule = Localisation.Localise("idTemplateSchedule_Loc_MM");
      private static readonly string _lclMaterialTakeoff = Localisation.Localise("idMaterialTakeoff_Loc_MM");
      private static readonly string _lclMaterialTakeoffTemplate = Localisation.Localise("idMaterialTakeoffTemplate_Loc_MM");
      private static readonly string _lclRebarList = Localisation.Localise("idRebarList_Loc_MM");
      private static readonly string _lclRebarListTemplate = Localisation.Localise("idRebarListTemplate_Loc_MM");
      private static readonly string _lclPartList = Localisation.Localise("idPartList_Loc_MM");
      private static readonly string _lclPartListTemplate = Localisation.Localise("idPartListTemplate_Loc_MM");

      #endregion

      #region Props

      // the viewport object created by the template
      public Viewport mViewport { get; set; }

      // the schedule view instance created by the template
      public ScheduleSheetInstance mSheetInstance { get; set; }

      // the view(schedule) created by the template
      public View mView { get; set; }

      /// <summary>
      /// True only for data built by the schedule path.
      /// </summary>
      public bool mIsSchedule { get; private set; }

      /// <summary>
      /// Comes from the main-view parameter. It also sets mCreateRebarAnnotation and turns on scale
      /// list parsing.
      /// </summary>
      public bool mIsMainView { get; private set; }

      /// <summary>
      /// When true, no orientation is derived, so mViewOrientation stays null.
      /// </summary>
      public bool mIs3DView { get; private set; }

      /// <summary>
      /// The size of the viewport.
      /// </summary>
      public BoundingBoxXYZ mViewportExtents { get; set; }

      public BoundingBoxXYZ mViewportExtentsAnnotated { get; set; }

      public ItGeMatrix3d mMatWcsToEcsView { get; set; }
      /// <summary>
      /// The lower left of the viewport, relative to the baseviewport
      /// </summary>
      public UV mMinPos { get; private set; }

      /// <summary>
      /// the upper right of the viewport, relative to the baseviewport
      /// </summary>
      public UV mMaxPos { get; private set; }

      /// <summary>
      /// create rebar annotations in this view, only set for the main view
      /// </summary>
      public bool mCreateRebarAnnotation { get; internal set; }

      /// <summary>
      /// create generic annotations in this view
      /// </summary>
      public bool mCreateDimensions { get; internal set; }

      /// <summary>
      /// The schedule template
      /// </summary>
      public ViewSchedule mScheduleTemplate { get; set; }

      /// <summary>
      /// The location to place the viewport.
      /// </summary>
      public XYZ mLocation { get; set; }

      /// <summary>
      /// Derived from the viewing direction, section and 3D parameters of the viewport
      /// </summary>
      public AssemblyDetailViewOrientation? mViewOrientation { get; set; }

      /// <summary>
      /// The name of the view template
      /// </summary>
      public string mTemplate { get; set; }

      /// <summary>
      /// The scales in which ItShopdrawingController is allowed to scale the view
      /// </summary>
      public System.Collections.ObjectModel.Collection<int> mScales { get; private set; }

      /// <summary>
      /// Filled by Create, with the instance's parameters first and then its symbol's, and only
      /// when data was built.
      /// </summary>
      public Dictionary<string, List<string>> Parameters { get; internal set; } = new Dictionary<string, List<string>>();

      /// <summary>
      /// Id of the element the viewport data was gathered from
      /// </summary>
      public ElementId TemplateViewportId { get; private set; }

      public string Name { get; internal set; }
      #endregion

      #region Methods

      /// <summary>
      /// Returns null for a null instance, for a family matching neither localised name, or for a
      /// viewport whose direction is missing. If both localised names were the same string, the
      /// schedule branch would run second and its result would replace the viewport result.
      /// </summary>
      internal static ViewportData Create(FamilyInstance fi, XYZ loc, UV posMinTemplate)
      {
         ItDebug.assert(fi != null, "fi can not be null");

         if (fi == null)
            return null;

         ViewportData d = null;

         if (fi.Symbol.Family.Name == _lclViewport)
         {
            d = CreateViewportDataForViewport(fi, loc, posMinTemplate);
         }

         if (fi.Symbol.Family.Name == _lclSchedule)
         {
            d = CreateViewPortMapDataForSchedule(fi, loc);
         }

         // Parameters are copied only after a path has produced data, so rejected instances cost
         // no parameter reads.
         if (d != null)
         {
            ItParameter.FillParameterMap(d.Parameters, fi);
            ItParameter.FillParameterMap(d.Parameters, fi.Symbol);
         }

         return d;
      }

      /// <summary>
      /// Builds viewport data from the instance's size, direction and flag parameters. Returns null
      /// when the viewing direction is absent.
      /// </summary>
      private static ViewportData CreateViewportDataForViewport(FamilyInstance fi, XYZ loc, UV posMinTemplate)
      {
         #region PortionOfCode
         AssemblyDetailViewOrientation? viewOrientation = null;
         System.Collections.ObjectModel.Collection<int> scales = null;


         // If the width or height parameter is missing, zero is used, which gives a box with no
         // area.
         Parameter p1 = fi.LookupParameter(_lclParameterWidth);
         Parameter p2 = fi.LookupParameter(_lclParameterHeight);

         double lEndX = p1.isNotNull() ? p1.AsDouble() : 0;
         double lEndY = p2.isNotNull() ? p2.AsDouble() : 0;


         // The box hangs down and to the right from loc, so loc is its upper-left corner. For
         // example, loc (2,5) with width 3 and height 1 gives min (2,4) and max (5,5). With
         // posMinTemplate (1,1), minPos becomes (1,3) and maxPos (4,4).
         var model = new BoundingBoxUV(loc.X, loc.Y - lEndY, loc.X + lEndX, loc.Y);
         UV minPos = model.Min - posMinTemplate;
         UV maxPos = model.Max - posMinTemplate;

         // The text is upper-cased so that "x" or "-z" match the constants. When the parameter is
         // missing, the result is the upper-cased fallback text, which is checked further down.
         string viewDirection = ItParameter.getParamString(fi, _lclViewDirection, _lclNothing).ToUpperInvariant();
         // Integer parameters act as flags: any non-zero value counts as true through asBool, and
         // a missing parameter defaults to 0, which is false.
         bool isSection = ItParameter.getParamInt(fi, _lclSection, 0).asBool();
         bool is3d = ItParameter.getParamInt(fi, _lclIs3d, 0).asBool();
         bool isMainView = ItParameter.getParamInt(fi, _lclMainView, 0).asBool();
         string template = ItParameter.getParamString(fi, _lclViewTemplate, string.Empty);

         // Maps direction and section to an orientation for non-3D views. X gives LeftSide and -X
         // gives RightSide; either one with section gives Front. Y gives Back and -Y gives Facing;
         // either one with section gives Cross. Z gives TopPlan and -Z gives BotttomPlan. Z or -Z
         // with section, or any other text, leaves the orientation null. The conditions exclude
         // each other, so at most one of them sets a value.
         if (!is3d)
         {
            if (viewDirection == _XDirection && !isSection)
            {
               viewOrientation = AssemblyDetailViewOrientation.PrecastDetailViewOrientationLeftSide;
            }
            if (viewDirection == _negativeXDirection && !isSection)
            {
               viewOrientation = AssemblyDetailViewOrientation.PrecastDetailViewOrientationRightSide;
            }
            if ((viewDirection == _XDirection || viewDirection == _negativeXDirection) && isSection)
            {
               viewOrientation = AssemblyDetailViewOrientation.PrecastDetailViewOrientationFront;
            }
            if (viewDirection == _YDirection && !isSection)
            {
               viewOrientation = AssemblyDetailViewOrientation.PrecastDetailViewOrientationBack;
            }
            if (viewDirection == _negativeYDirection && !isSection)
            {
               viewOrientation = AssemblyDetailViewOrientation.PrecastDetailViewOrientationFacing;
            }
            if ((viewDirection == _YDirection || viewDirection == _negativeYDirection) && isSection)
            {
               viewOrientation = AssemblyDetailViewOrientation.PrecastDetailViewOrientationCross;
            }
            if (viewDirection == _ZDirection && !isSection)
            {
               viewOrientation = AssemblyDetailViewOrientation.PrecastDetailViewOrientationTopPlan;
            }
            if (viewDirection == _negativeZDirection && !isSection)
            {
               viewOrientation = AssemblyDetailViewOrientation.PrecastDetailViewOrientationBotttomPlan;
            }
         }
         // Only main and 3D views get a scale list. For all other views mScales stays null.
         if (isMainView || is3d)
         {
            string scaleList = ItParameter.getParamString(fi, _lclScaleList, string.Empty);
            // Each listed separator becomes ';'. For example, "10, 20/50" becomes "10;;20;50", and
            // the split below drops the empty entry, giving 10, 20 and 50.
            scaleList = scaleList.Replace(" ", ";");
            scaleList = scaleList.Replace("-", ";");
            scaleList = scaleList.Replace("_", ";");
            scaleList = scaleList.Replace(",", ";");
            scaleList = scaleList.Replace("/", ";");
            scaleList = scaleList.Replace("\\", ";");
            scaleList = scaleList.Replace("|", ";");

            string[] strScales = scaleList.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string scale in strScales)
            {
               // The collection is created on the first token. An empty scale list therefore
               // leaves mScales null, while a list of tokens that are not numbers yields an empty
               // collection.
               scales = scales ?? new System.Collections.ObjectModel.Collection<int>();
               int intValue;
               // NumberStyles.None accepts digits only. Signs, spaces, decimal points and values
               // that overflow an int are skipped silently. A minus sign cannot reach this point,
               // because '-' was already turned into a separator.
               if (int.TryParse(scale, System.Globalization.NumberStyles.None, System.Globalization.CultureInfo.InvariantCulture, out intValue))
                  scales.Add(intValue);
            }
         }
         #endregion

         // The fallback text is upper-cased as well, so it matches the upper-cased direction.
         if (viewDirection == _lclNothing.ToUpperInvariant())
         {
            // Reached when the direction parameter is absent or holds the fallback text. The work
            // done above is discarded, and Create then returns null for this instance.
            ItDebug.assert(false, "Unknown ViewPort Family");
            return null;
         }

         // Rebar annotation follows the main-view flag, and dimensions are always on for
         // viewports. The extents, location and matrix properties are left unset here.
         var d = new ViewportData()
         {
            TemplateViewportId = fi.Id,
            mMinPos = minPos,
            mMaxPos = maxPos,
            mViewOrientation = viewOrientation,
            mIsMainView = isMainView,
            mIs3DView = is3d,
            mTemplate = template,
            mIsSchedule = false,
            mCreateDimensions = true,
            mScales = scales,
            mCreateRebarAnnotation = isMainView
         };

         return d;
      }

      /// <summary>
      /// Unlike the viewport path, minPos is the raw location and is not offset by the template's
      /// lower-left corner, and no maximum is set.
      /// </summary>
      private static ViewportData CreateViewPortMapDataForSchedule(FamilyInstance fi, XYZ loc)
      {         
         UV minPos = new UV(loc.X, loc.Y);

         // Get the template name
         string template = ItParameter.getParamString(fi, _lclTemplateSchedule, string.Empty);


         // If the template is not defined, determine the template based upon schedule name
         if (string.IsNullOrWhiteSpace(template))
         {
            // The fallback compares the instance name with the localised schedule names. If none
            // of them matches, the template keeps the empty or whitespace value that was read.
            if (fi.Name == _lclMaterialTakeoff)
            {
               template = _lclMaterialTakeoffTemplate;
            }
            else if (fi.Name == _lclRebarList)
            {
               template = _lclRebarListTemplate;
            }
            else if (fi.Name == _lclPartList)
            {
               template = _lclPartListTemplate;
            }
         }

         // Schedules carry no orientation, no scales and no rebar annotation, but dimensions are
         // still flagged on.
         var d = new ViewportData()
         {
            TemplateViewportId = fi.Id,
            mMinPos = minPos,
            mMaxPos = null,
            mViewOrientation = null,
            mIsMainView = false,
            mIs3DView = false,
            mTemplate = template,
            mIsSchedule = true,
            mCreateDimensions = true,
            mScales = null,
            mCreateRebarAnnotation = false
         };

         return d;
      }

      #endregion

      /// <summary>
      /// True for a non-null instance whose family name matches the localised viewport or schedule
      /// name. These are the same names Create dispatches on.
      /// </summary>
      internal static bool IsViewportTemplateInstance(FamilyInstance instance)
      {
         return instance.isNotNull() && (instance.Symbol.Family.Name == _lclViewport || instance.Symbol.Family.Name == _lclSchedule);
      }
   }
}

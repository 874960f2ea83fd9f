namespace Jalranix.ZALRERIO {
  using Autodesk.Revit.DB;
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using static System.Math;
  using Geometry;
  using Exceptions;
  using Autodesk.Revit.DB.Structure;
  using Reinforcement;

  public static class AssemblyExtensions {
    private const string strAssembly = "Assembly";

    /// <summary>
    /// Finds a part of an assembly, exploiting the fact that it has been stored in the data member mainElementUid
    /// Preferred to the global getMainElement() function, which involves searching the entire projec
    /// </summary>
    /// <param name="assembly">An Autodesk.Revit.DB.AssemblyInstance</param>
    /// <param name="data">Optional ItAssembly object to use</param>
    /// <returns>An instance of the RevitElement class, wrapping an Autodesk.Revit.DB.Part or null</returns>
    public static RevitElement<Autodesk.Revit.DB.Part> getPart(this Autodesk.Revit.DB.AssemblyInstance assembly,
                                                      ItAssembly data = null) {
      if (assembly.isNull()) return null;
      data ??= assembly.load<ItAssembly>();
      ICollection<Autodesk.Revit.DB.ElementId> members;
      if (data != null && assembly.Document.GetElement(data.mainElementUid ?? string.Empty) is Autodesk.Revit.DB.Part part) {
        return part;
      }
      members = assembly.GetMemberIds();
      foreach (var id in members) {
        if (assembly.Document.GetElement(id) is not Autodesk.Revit.DB.Part p2) continue;
        return p2;
      }
      return null;
    }

    /// <summary>
    /// Gets the Part of an assembly, if present
    /// </summary>
    /// <param name="assembly"></param>
    /// <returns></returns>
    public static List<RevitElement<Autodesk.Revit.DB.Part>> getParts(this Autodesk.Revit.DB.AssemblyInstance assembly) {
      if (assembly.isNull()) return null;
      List<RevitElement<Autodesk.Revit.DB.Part>> parts = new();
      var members = assembly.GetMemberIds();
      foreach (var id in members) {
        if (assembly.Document.GetElement(id) is not Autodesk.Revit.DB.Part part) continue;
        parts.Add(part);
      }
      return parts;
    }

    public static Autodesk.Revit.DB.View getCountInstancesSchedule(this Autodesk.Revit.DB.AssemblyInstance instance,
                                                                 Autodesk.Revit.DB.ElementId category,
                                                                 string name) {
      var doc = instance.Document;
      var sch = Autodesk.Revit.DB.AssemblyViewUtils.CreatePartList(doc, instance.Id, Autodesk.Revit.DB.ElementId.InvalidElementId, true);
      var def = sch.Definition;
      def.ClearSortGroupFields();
      def.ClearFilters();
      def.ClearFields();
      var template = new SchedulableField(Autodesk.Revit.DB.ScheduleFieldType.Count);
      var categorySchedulable = new SchedulableField(Autodesk.Revit.DB.ScheduleFieldType.Instance, instance.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.ELEM_CATEGORY_PARAM).Id);
      var template_sf = def.AddField(template);
      var categoryField = def.AddField(categorySchedulable);
      template_sf.DisplayType = Autodesk.Revit.DB.ScheduleFieldDisplayType.Totals;
      // Count totals are grouped by assembly type, so the schedule reports one total per type.
      template_sf.TotalByAssemblyType = true;
      categoryField.IsHidden = true;
      var filterType = Autodesk.Revit.DB.ScheduleFilterType.GreaterThan;
      // The hidden category field is filtered as greater than the given category id, which limits
      // the counted rows to what passes that comparison.
      Autodesk.Revit.DB.ScheduleFilter filter = new Autodesk.Revit.DB.ScheduleFilter(categoryField.FieldId, filterType, category);
      def.AddFilter(filter);
      var namestring = name;
      var count = 0;
      // Each failed rename tries the base name with the attempt count appended, giving name1,
      // name2 and so on. The loop stops after 50 attempts, so the schedule may keep a different
      // name.
      while (sch.Name != namestring && count < 50) {
        try {
          ++count;
          sch.Name = namestring;
        } catch {
          namestring = $"{name}{count}";
        }
      }

      return sch;
    }

    /// <summary>
    /// Gets the ids of the family instances among the members of an assembly
    /// </summary>
    /// <param name="assembly"></param>
    /// <returns></returns>
    public static List<Autodesk.Revit.DB.ElementId> getMountingParts(this Autodesk.Revit.DB.AssemblyInstance assembly) {
      if (assembly == null) return null;
      // The cast through "as" assumes GetMemberIds returns a List. Any other collection type gives
      // null, and ids.Count then throws.
      var ids = assembly.GetMemberIds() as List<Autodesk.Revit.DB.ElementId>;
      var doc = assembly.Document;
      // Walking backwards lets RemoveAt drop ids without shifting the indices still to be visited.
      for (var i = ids.Count - 1; i >= 0; i--) {
        var element = doc.GetElement(ids[i]);
        if (element == null || element is not Autodesk.Revit.DB.FamilyInstance)
          ids.RemoveAt(i);
      }
      return ids;
    }

    public static Autodesk.Revit.DB.IndependentTag getViewSideSymbol(this Autodesk.Revit.DB.AssemblyInstance assembly, ItAssembly data = null) {
      if (data == null) {
        data = assembly.load<ItAssembly>();
      }
      string symbolUid = data?.viewingSideSymbolUid;
      if (string.IsNullOrWhiteSpace(symbolUid)) return null;
      return assembly.Document.GetElement(symbolUid) as Autodesk.Revit.DB.IndependentTag;
    }

    public static Position getViewsidePosition(this Autodesk.Revit.DB.AssemblyInstance assembly) {
      var data = assembly.load<ItAssembly>();
      var marker = Position.Undefined;
      if (data == null) return marker;
      // is this assembly a wall?
      if (data.productType.isWall()) {
        // mounting parts are wall elements, but sometimes openings (windows/doors) are also extrusions
        // so we pick the main element
        // dumb: there is only one element in the assembly if it is composed of a wall
        var markerTag = getViewSideSymbol(assembly, data);
        var part = getPart(assembly);
        if (part.isNull())
          return marker;
        var wall = part.isNotNull() ? part.getMainElement() as Autodesk.Revit.DB.Wall : null;
        if (wall.isNotNull()) {
          using var inverseBTP = part.ecsInverse();
          if (markerTag.isNotNull()) {
            using ItGePoint3d tagHeadPoint = markerTag.TagHeadPosition.asPoint();
            tagHeadPoint.transformBy(inverseBTP);
            // as transformation into PC, (y > 0) means interior.
            bool holdsSymbol = tagHeadPoint.y.Ge(0.0);
            marker = holdsSymbol ? Position.Interior : Position.Exterior;
          }
          // The wall's own exterior side is used only when no viewing-side tag decided the side.
          if (marker == Position.Undefined) {
            marker = wall.exteriorSide();
          }
        }
      }
      return marker;
    }

    /// <summary>
    /// Figures out the normal to the solid that is oriented toward the exterior
    /// If none found, returns null
    /// </summary>
    /// <param name="instance"></param>
    /// <returns></returns>
    public static ItGeVector3d getViewsideNormal(this Autodesk.Revit.DB.AssemblyInstance assembly) {
      var data = assembly.load<ItAssembly>();
      ItGeVector3d normal = null;
      if (data == null) return normal;
      if (data.productType.isWall()) {
        // mounting parts are wall elements, but sometimes openings (windows/doors) are also extrusions
        // so we pick the main element
        var tag = assembly.getViewSideSymbol(data);
        if (tag.isNotNull()) {
          var inverseECS = assembly.ecsInverse();
          var viewpoint = inverseECS * tag.TagHeadPosition.asPoint();
          var cog = inverseECS * assembly.GetCenter().asPoint();
          // Only the local y component is kept, so the normal runs across the wall thickness, from
          // the centre towards the tag. For example, an offset of (3, -2, 5) becomes (0, -2, 0)
          // before it is mapped back to world coordinates.
          var shortDir = viewpoint - cog;
          shortDir.x = 0.0;
          shortDir.z = 0.0;
          normal = (inverseECS.inverse() * shortDir).normal();
        }
        else {
          var wall = assembly.getMainElement() as Autodesk.Revit.DB.Wall;
          if (wall.isNull()) return null;
          var faces = Autodesk.Revit.DB.HostObjectUtils.GetSideFaces(wall, Autodesk.Revit.DB.ShellLayerType.Exterior);
          // Only the first exterior side face is used. If that face is not planar, the result
          // stays null.
          var faceid = faces.FirstOrDefault();
          if (wall.GetGeometryObjectFromReference(faceid) is Autodesk.Revit.DB.PlanarFace face)
          {
            normal = face.FaceNormal.asVector();
          }
        }
      }
      return normal;
    }

    /// <summary>
    /// Gets the coordinates where solids are gathered in Ifc
    /// Assumes part ECS = main element ECS
    /// </summary>
    /// <param name="assembly"></param>
    /// <returns></returns>
    public static ItGeBoundBlock3d getLocalExtents(this Autodesk.Revit.DB.AssemblyInstance assembly) {
      ItGeBoundBlock3d extents = null;
      if (assembly.isInvalid()) return extents;
      var ids = assembly.GetMemberIds();
      var elements = ids.Select(assembly.Document.GetElement);
      // get the structural part of the assembly member, if any
      System.Predicate<Autodesk.Revit.DB.Element> structMatPred = (Autodesk.Revit.DB.Element el) => {
        var inst = el as Autodesk.Revit.DB.FamilyInstance;
        if (inst.isNull()) return false;
        return inst.StructuralMaterialType == StructuralMaterialType.PrecastConcrete ||
                   StructuralMaterialType.Concrete == inst.StructuralMaterialType;
      };
      // it better be part of the assembly
      System.Predicate<Autodesk.Revit.DB.Element> partPred = (Autodesk.Revit.DB.Element el) => {
        var elementAsPart = el as Autodesk.Revit.DB.Part;
        return elementAsPart.isNotNull();
      };
      var filter = structMatPred.Or(partPred);
        elements = elements.Where(el => filter(el)).ToList();
      // identity matrix, everyone will have the same ECS as the main element
      var asmbEcsInverse = assembly.ecsInverse();
      foreach (var element in elements.OfType<Autodesk.Revit.DB.FamilyInstance>()) {
        var localExtents = element.getLocalExtents();
        // beams and columns have their bottom left corner in the local origin, check BB in the ECS
        localExtents.setToBox(includeWidth: false);
        // localExtents now in ECS of the host element
        localExtents.transformBy(asmbEcsInverse * element.ecs());
        // localExtents now expressed after the transformation phase
        localExtents.getMinMaxPoints(out var min, out var max);
        // The first contributing element seeds the box. If no element passes the filter, null is
        // returned.
        if (extents == null) extents = new ItGeBoundBlock3d(min, max);
        else {
          extents.extend(min);
          extents.extend(max);
        }
      }
      foreach (var element in elements.OfType<Autodesk.Revit.DB.Part>()) {
        var part = (RevitElement<Autodesk.Revit.DB.Part>)element;
        var localExtents = part.getLocalExtents();
        localExtents.setToBox(includeWidth: false);
        var ecs = part.ecs();
        localExtents.transformBy(asmbEcsInverse * ecs);
        localExtents.getMinMaxPoints(out var min, out var max);
        if (extents == null) extents = new ItGeBoundBlock3d(min, max);
        else {
          extents.extend(min);
          extents.extend(max);
        }
      }
      return extents;
    }

    /// <summary>
    /// Figures out the element with the largest thickness
    /// </summary>
    /// <param name="instance"></param>
    /// <returns></returns>
    public static double thickness(this Autodesk.Revit.DB.AssemblyInstance instance) {
      if (instance == null) return 0.0;
      var ids = instance.GetMemberIds();
      var elements = ids.Select(instance.Document.GetElement);
      var parts = elements.OfType<Autodesk.Revit.DB.Part>().Select(p => new RevitElement<Autodesk.Revit.DB.Part>(p));
      // Part thicknesses are summed, not maximised, so layered parts add up to the assembly
      // thickness.
      var val = parts.Sum(part => part.thickness());
      return val;
    }

    /// <summary>
    /// Computes the solid(s) out of the element
    /// </summary>
    /// <param name="element"></param>
    /// <returns></returns>
    public static List<ItSolid> getSolids(this Autodesk.Revit.DB.AssemblyInstance assembly) {
      List<ItSolid> solids = null;
      if (assembly == null) return solids;
      var ids = assembly.GetMemberIds();
      var elements = ids.Select(assembly.Document.GetElement);
      // get the structural part of the assembly member, if any
      var instances = elements.OfType<Autodesk.Revit.DB.FamilyInstance>();
      // keep only precast concrete and concrete instances
      instances = instances.Where(instance => StructuralMaterialType.PrecastConcrete == instance.StructuralMaterialType ||
                                              StructuralMaterialType.Concrete == instance.StructuralMaterialType);
      // get main element of this element, if any
      string mainMemberId = assembly.getMainMemberId();
      var inst = assembly.Document.GetElement(mainMemberId) as Autodesk.Revit.DB.FamilyInstance;
      // no structural instance
      if (inst == null) {
        // now keep only the actual Parts
        var parts = assembly.getParts();
        if (!parts.none()) {
          solids = new List<ItSolid>();
          foreach (var p in parts)
            solids.Add(ItSolid.getSolid(p, p.ecs()));
        }
        return solids;
      }
      var target = inst.ecsInverse();
      foreach (var instance in instances) {
        // matrix that transforms into the family instance ECS (identity for an ordinary part element)
        var trf = instance.ecs();
        var subsolids = ItSolid.getSolidListFromFamilyInstance(instance, trf);
        if (subsolids != null) {
          foreach (var subsolid in subsolids) {
            // Solids without edges or faces are dropped. The list stays null if nothing qualifies.
            if (subsolid.Edges != null && subsolid.Solid.Edges.Size > 0 &&
                subsolid.Faces != null && subsolid.Solid.Faces.Size > 0) {
              if (solids == null) solids = new List<ItSolid>();
              solids.Add(subsolid);
            }
          }
        }
      }
      return solids;
    }

    public static ItGeBoundBlock3d getWorldExtents(this Autodesk.Revit.DB.AssemblyInstance assembly) {
      ItGeBoundBlock3d extents = null;
      if (assembly.isInvalid()) return extents;
      var ids = assembly.GetMemberIds();
      var elements = ids.Select(assembly.Document.GetElement);
      // get the structural part of the assembly member, if any
      System.Predicate<Autodesk.Revit.DB.Element> structMatPred = (Autodesk.Revit.DB.Element el) => {
        var inst = el as Autodesk.Revit.DB.FamilyInstance;
        if (inst.isNull()) return false;
        return inst.StructuralMaterialType == Autodesk.Revit.DB.Structure.StructuralMaterialType.PrecastConcrete ||
               Autodesk.Revit.DB.Structure.StructuralMaterialType.Concrete == inst.StructuralMaterialType;
      };
      System.Predicate<Autodesk.Revit.DB.Element> partPred = (Autodesk.Revit.DB.Element el) => {
        var part = el as Autodesk.Revit.DB.Part;
        return part.isNotNull();
      };
      var filter = structMatPred.Or(partPred);
      elements = elements.Where(el => filter(el)).ToList();
      // identity matrix, everyone will have the same ECS as the main element
      foreach (var element in elements.OfType<Autodesk.Revit.DB.FamilyInstance>()) {
        var localExtents = element.getLocalExtents();
        localExtents.getMinMaxPoints(out var min, out var max);
        if (extents == null) extents = new ItGeBoundBlock3d(min, max);
        else {
          extents.extend(min);
          extents.extend(max);
        }
      }
      foreach (var element in elements.OfType<Autodesk.Revit.DB.Part>()) {
        var part = (RevitElement<Autodesk.Revit.DB.Part>)element;
        var localExtents = part.getWorldExtents();
        localExtents.getMinMaxPoints(out var min, out var max);
        if (extents == null) extents = new ItGeBoundBlock3d(min, max);
        else {
          extents.extend(min);
          extents.extend(max);
        }
      }
      return extents;
    }

    /// <summary>
    /// Figures out cog in world coordinates
    /// </summary>
    /// <param name="assembly"></param>
    /// <returns></returns>
    public static ItGePoint3d getCenterOfGravityWorld(this Autodesk.Revit.DB.AssemblyInstance assembly) {
      var parts = assembly.getParts();
      if (parts.isNull())
        return ItGePoint3d.kOrigin;
      var solids = parts.Select(p => ItSolid.getSolid(p, Autodesk.Revit.DB.Transform.Identity, false));
      double totalVolume = 0.0;
      ItGePoint3d cog = ItGePoint3d.kOrigin;
      foreach (var solid in solids) {
        // Solids with zero or negative volume are skipped so that they neither weight the centroid
        // nor inflate the total.
        if (solid.Solid.Volume.Le(0.0))
          continue;
        totalVolume += solid.Solid.Volume;
        cog += solid.WorldCentroid.asVector() * solid.Solid.Volume;
      }
      // The result is the volume-weighted mean of the centroids. For example, volumes 2 and 1 at x
      // = 0 and x = 3 give x = 1.
      cog /= totalVolume;
      return cog;
    }

    /// <summary>
    /// Real center of gravity in world coordinates, as carefully as possible
    /// </summary>
    /// <param name="assembly"></param>
    /// <returns></returns>
    public static ItGePoint3d getRealCenterOfGravityWorld(this Autodesk.Revit.DB.AssemblyInstance assembly) {
      var doc = assembly.Document;
      var allmemberids = assembly.GetMemberIds();
      var allmembers = allmemberids.Select(doc.GetElement);
      ItGePoint3d cog = ItGePoint3d.kOrigin;
      double totalmass = 0.0;
      foreach (var member in allmembers) {
        // assuming one solid, not always the case
        var matids = member.GetMaterialIds(false);
        if (matids == null) continue;
        double maxVol = double.MinValue;
        double density = 0.0;
        foreach (var matid in matids) {
          if (matid.isInvalid()) continue;
          var mat = doc.GetElement(matid) as Autodesk.Revit.DB.Material;
          double volume = member.GetMaterialVolume(matid);
          if (volume.Gt(maxVol)) {
            density = mat.density();
            // slightly twisted, but if one material is not set, dont bother with the calculation and use physical center instead
            if (density.Le(0.0)) break;
            maxVol = volume;
          }
        }
        if (density.Le(0.0)) continue; // skip this element
        var fi = member as Autodesk.Revit.DB.FamilyInstance;
        List<ItSolid> solids;
        if (fi != null) {
          var fiECS = fi.ecs();
          solids = ItSolid.getSolidListFromFamilyInstance(fi, fiECS);
        }
        else {
          solids = ItSolid.getSolids(member, ItGeMatrix3d.kIdentity, false);
        }
        // just pick the solid with the max volume
        var maxVolSolid = solids.FirstOrDefault(s => s.Solid.Volume.Eq(maxVol));
        if (maxVolSolid != null) {
          var localCog = maxVolSolid.WorldCentroid;
          cog += (localCog.asVector()) * maxVolSolid.Solid.Volume * density;
          totalmass += maxVolSolid.Solid.Volume * density;
        }
      }
      // The result is the mass-weighted mean of the solid centroids.
      cog /= totalmass;
      // be careful, if all else fails, go for the global one
      return cog ?? assembly.getCenterOfGravityWorld();
    }

    public static ItGeMatrix3d ecs(this Autodesk.Revit.DB.AssemblyInstance assembly) {
      if (assembly.isInvalid()) return null;
      string mainMemberId = assembly.getMainMemberId();
      var elem = assembly.Document.GetElement(mainMemberId);
      // The main member's coordinate system is preferred when it is a Part, then when it is a
      // family instance. Otherwise the identity matrix is used.
      var part = (RevitElement<Autodesk.Revit.DB.Part>)(elem as Autodesk.Revit.DB.Part);
      var instance = elem as Autodesk.Revit.DB.FamilyInstance;
      if (part != null) {
        return part.ecs();
      }
      if (instance != null) {
        return instance.ecs();
      }
      return ItGeMatrix3d.kIdentity;
    }

    public static ItGeMatrix3d ecsInverse(this Autodesk.Revit.DB.AssemblyInstance assembly) {
      var mat = assembly.ecs();
      // A null matrix, which occurs only for an invalid assembly, falls back to identity so that
      // callers can always multiply by the result.
      if (mat.isNull()) return ItGeMatrix3d.kIdentity;
      return mat.inverse();
    }
    public static string getLevelName(this Autodesk.Revit.DB.AssemblyInstance assembly) {
      var level = assembly.level();
      if (level != null) {
        return level.Name;
      }
      return string.Empty;
    }
    public static Autodesk.Revit.DB.Level level(this Autodesk.Revit.DB.AssemblyInstance assembly) {
      string mainMemberId = assembly.getMainMemberId() ?? string.Empty;
      var elem = assembly.Document.GetElement(mainMemberId);
      var part = (RevitElement<Autodesk.Revit.DB.Part>)(elem as Autodesk.Revit.DB.Part);
      Autodesk.Revit.DB.Level level = null;
      // need this redundancy in some cases: if part does not have a level, use main element's
      if (part != null) {
        var param = part.Element.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.PART_LEVEL_PARAM);
        if (param != null) {
          var elemid = param.AsElementId();
          level = assembly.Document.GetElement(elemid) as Autodesk.Revit.DB.Level;
        }
        if (level == null) {
          var mainelem = part.getMainElement();
          var levelid = mainelem.LevelId;
          level = assembly.Document.GetElement(levelid) as Autodesk.Revit.DB.Level;
        }
      }
      if (level == null && elem != null) {
        var levelid = elem.LevelId;
        level = assembly.Document.GetElement(levelid) as Autodesk.Revit.DB.Level;
      }
      return level;
    }

    public static ItAssemblySortData sortData(this Autodesk.Revit.DB.AssemblyInstance assembly) {
      var loc = assembly.Location as Autodesk.Revit.DB.LocationPoint;
      ItGePoint3d origin = loc != null ? loc.Point.asPoint() : ItGePoint3d.kOrigin;
      string mainMemberId = assembly.getMainMemberId();
      if (mainMemberId == null) return null;
      var part = (RevitElement<Autodesk.Revit.DB.Part>)(assembly.Document.GetElement(mainMemberId) as Autodesk.Revit.DB.Part);
      if (part == null) return null;
      var worldplane = part.getMainElementUId();
      if (worldplane == null) return null;
      var data = assembly.load<ItAssembly>();
      var level = assembly.level();
      var sd = new ItAssemblySortData(origin, assembly.Id, assembly.GetTypeId(),
                                      worldplane, part.ecs(), part, data, level);
      return sd;
    }

    public static Autodesk.Revit.DB.AssemblyType assemblyType(this Autodesk.Revit.DB.AssemblyInstance assembly) {
      if (assembly.isInvalid()) return null;
      ElementId typeId = assembly.GetTypeId();
      return assembly.Document.GetElement(typeId) as Autodesk.Revit.DB.AssemblyType;
    }


    /// <summary>
    /// Gets the PosNumber of the AssemblyType of the AssemblyInstance
    /// </summary>
    /// <param name="instance"></param>
    /// <returns></returns>
    public static int posNo(this Autodesk.Revit.DB.AssemblyInstance instance) {
      return posNo(assemblyType(instance));
    }

    /// <summary>
    /// Gets the ProdctNumber parameter -
    /// </summary>
    /// <param name="instance"></param>
    /// <returns></returns>
    public static string prodNo(this Autodesk.Revit.DB.AssemblyInstance instance) {
      Autodesk.Revit.DB.Parameter param = instance.get_Parameter(ItGlobals.PRODNUMBERPARAM);
      return param?.AsString();
    }

    /// <summary>
    /// Assigns a value to the ProductNo field -
    /// </summary>
    /// <param name="instance"></param>
    /// <param name="prodnr"></param>
    public static void setProdNo(this Autodesk.Revit.DB.AssemblyInstance instance, int prodnr) {
      var param = ItParameter.getParameter(instance, ItGlobals.PRODNUMBERPARAM);
      param?.Set(prodnr.ToString());
      ItDebug.assert(param.isNotNull(), "Parameter ProdNr is missing");
    }

    /// <summary>
    /// Assigns a value to the HCSlabCNCTag parameter
    /// </summary>
    /// <param name="instance"></param>
    /// <param name="cncTag"></param>
    public static void setHCSlabCNCTag(this Autodesk.Revit.DB.AssemblyInstance instance, string cncTag = "") {
      if (instance.isNull()) return;
      var param = ItParameter.getParameter(instance, ItGlobals.HCSlabCNCTag);
      ItDebug.assert(param.isNotNull(), "could not get shared parameter on instance");
      if (param.isNotNull() && !param.IsReadOnly) {
        param.Set(cncTag);
      }
    }

    public static string getHCSlabCNCTag(this Autodesk.Revit.DB.AssemblyInstance instance) {
      if (instance.isNull()) return null;
      var param = ItParameter.getParameter(instance, ItGlobals.HCSlabCNCTag);
      ItDebug.assert(param.isNotNull(), "could not get shared parameter on instance");
      if (param.isNotNull()) {
        return param.GetValue();
      }
      return string.Empty;
    }

    /// <summary>
    /// Returns a Revit Part of the desired type within the Assembly
    /// </summary>
    /// <param name="instance"></param>
    /// <param name="partType"></param>
    /// <returns></returns>
    public static RevitElement<Autodesk.Revit.DB.Part> getPartOfShellType(this Autodesk.Revit.DB.AssemblyInstance instance,
                                                                    ShellType partType) {
      Autodesk.Revit.DB.Part part = null;
      var parts = instance.isNotNull() ? instance.getParts() : null;
      if(parts.any()) {
        foreach (var p in parts) {
          if (partType == p.shellType()) {
            part = p;
            break;
          }
        }
      }
      return part;
    }
    /// <summary>
    /// Gets the PosNumber from the AssemblyType instance
    /// </summary>
    /// <param name="instance"></param>
    /// <returns></returns>
    public static int posNo(this Autodesk.Revit.DB.AssemblyType type) {
      var param = type.get_Parameter(ItGlobals.POSNUMBERPARAM);
      if (param != null) {
        string posnr = param.AsString();
        if (int.TryParse(posnr, out var nr))
          return nr;
      }
      // -1 means the parameter is missing or does not parse as an integer.
      return -1;
    }

    /// <summary>
    /// Assigns a value to the PosNumber field
    /// </summary>
    /// <param name="instance"></param>
    /// <param name="prodnr"></param>
    public static void setPosNo(this Autodesk.Revit.DB.AssemblyType type, int posnr) {
      var param = type.get_Parameter(ItGlobals.POSNUMBERPARAM);
      if (param != null) {
        // When assembly numbering is off, the parameter is cleared, not set to the number.
        string strPos = DbgModesContainer.Instance().AssemblyNumbering
                      ? string.Empty + posnr
                      : string.Empty;
        param.Set(strPos);
      }
      else {
        // A missing PosNr parameter is an error here, whereas posNo just returns -1.
        throw new ItSharedParameterException("Parameter PosNr is missing");
      }
    }

    /// <summary>
    /// Tries to rename the assembly, and if not possible (the new name being already used) perform a silly swap
    /// </summary>
    /// <param name="type"></param>
    /// <param name="newName"></param>
    public static void renameAssemblyType(this Autodesk.Revit.DB.AssemblyType type, string newName) {
      if (type.Name == newName) return;
      try {
        type.Name = newName;
        return;
      }
      catch {
        /* cant do */
      }
      // The Guid suffix gives a name that cannot collide with an existing type. This lets the two
      // types exchange names in three steps without either assignment throwing.
      string tempName = strAssembly + Guid.NewGuid().ToString();
      // search instance of the assembly class with the same name, thack'em'up
      Autodesk.Revit.DB.FilteredElementCollector collector = new Autodesk.Revit.DB.FilteredElementCollector(type.Document);
      collector.OfClass(typeof(Autodesk.Revit.DB.AssemblyType));
      IEnumerable<Autodesk.Revit.DB.AssemblyType> enumerable = null;
      enumerable = collector.OfType<Autodesk.Revit.DB.AssemblyType>();
      var anotherType = enumerable.FirstOrDefault(a => a.Name == newName);
      // nothing found
      if(anotherType == null) {
        return;
      }
      // The order matters. The other type must first leave newName for the temporary name, so that
      // this type can take newName and the other can then take this type's old name.
      anotherType.Name = tempName;
      string oldName = type.Name;
      type.Name = newName;
      anotherType.Name = oldName;
    }

    /// <summary>
    /// Finds all instances of a certain kind of assemblies
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public static List<Autodesk.Revit.DB.AssemblyInstance> instances(this Autodesk.Revit.DB.AssemblyType type) {
      if (type == null) return new List<Autodesk.Revit.DB.AssemblyInstance>();
      Autodesk.Revit.DB.FilteredElementCollector collector = new Autodesk.Revit.DB.FilteredElementCollector(type.Document);
      collector.OfClass(typeof(Autodesk.Revit.DB.AssemblyInstance));
      IEnumerable<Autodesk.Revit.DB.AssemblyInstance> enumerable = null;
      enumerable = collector.OfType<Autodesk.Revit.DB.AssemblyInstance>();
      var instances = enumerable.Where(i => i.GetTypeId() == type.Id);
      return instances.ToList();
    }

    public static Autodesk.Revit.DB.AssemblyInstance anInstance(this Autodesk.Revit.DB.AssemblyType type) {
      if (type == null) return null;
      Autodesk.Revit.DB.FilteredElementCollector collector = new Autodesk.Revit.DB.FilteredElementCollector(type.Document);
      collector.OfClass(typeof(Autodesk.Revit.DB.AssemblyInstance));
      IEnumerable<Autodesk.Revit.DB.AssemblyInstance> enumerable = null;
      enumerable = collector.OfType<Autodesk.Revit.DB.AssemblyInstance>();
      return enumerable.FirstOrDefault(i => i.GetTypeId() == type.Id);
    }
    /// <summary>
    /// Creates a clone solid from each part of given shell type of an assembly
    /// </summary>
    /// <param name="assembly"></param>
    /// <param name="shellType"></param>
    /// <param name="mapPartSolid">Each part with insulation to its Solid (without insulation)</param>
    /// <param name="elementsToDeleteFromSolid">elements to delete from solid list (insulations, miscellaneous)</param>
    /// <returns>True if at least one solid found. Otherwise false</returns>
    public static bool getSolidsFromEachPartOfAssembly(this Autodesk.Revit.DB.AssemblyInstance assembly,
                                                                  ShellType shellType,
                                                                  out Dictionary<RevitElement<Autodesk.Revit.DB.Part>, ItSolid> mapPartSolid,
                                                                 ICollection<Autodesk.Revit.DB.ElementId> elementsToDeleteFromSolid,
                                                                  IEnumerable<RevitElement<Autodesk.Revit.DB.Part>> parts = null) {
      bool result = false;
      mapPartSolid = new Dictionary<RevitElement<Autodesk.Revit.DB.Part>, ItSolid>();
      if (assembly.isNull()) {
        return result;
      }

      // Deleting insulation and other elements only shapes the solids. The transaction is rolled
      // back at the end, so the document keeps those elements, and only the cloned solids survive.
      using var trans = ItTransactionManager.Instance.start(assembly.Document, "rollbackTransaction", null);
      foreach (var id in elementsToDeleteFromSolid) {
        try {
          var el = assembly.Document.GetElement(id);
          if (el.isNotNull())
            assembly.Document.Delete(id);
        }
        catch (Autodesk.Revit.Exceptions.ArgumentException ex) {
          ItBaseExtensions.unused(ex);
        }
      }
      // Regeneration has to run after the deletions so that the part geometry read below no longer
      // includes the deleted elements.
      assembly.Document.Regenerate();
      foreach (var part in parts ?? assembly.getParts()) {
        if (part.shellType() == shellType) {
          // without insulation
          var solidPart = ItSolid.getSolid(part, ItGeMatrix3d.kIdentity);
          if (!solidPart.isNull()) {
            // clone
            ItSolid solidPartAux = new(
              solidPart.Solid.union(solidPart.Solid),
              Autodesk.Revit.DB.Transform.Identity,
              Autodesk.Revit.DB.Transform.Identity,
              assembly.Document,
              Autodesk.Revit.DB.ElementId.InvalidElementId);

            // Dictionary.Add throws if the same part appears twice in a caller-supplied parts
            // sequence.
            mapPartSolid.Add(part, solidPartAux);
            result = true;
          }
        }
      }

      trans.rollback();
      return result;
    }

    /// <summary>
    /// Checks existence of any reinforcement that is categorized as Girders
    /// </summary>
    public static bool HasGirders(this Autodesk.Revit.DB.AssemblyInstance assemblyInstance) {
      if (assemblyInstance == null)
        return false;

      var reinfTypeArea = assemblyInstance.GetAreaReinfDefinition();
      return HasGirderLayer(reinfTypeArea);
    }

    public static ItReinfTypeArea GetAreaReinfDefinition(this Autodesk.Revit.DB.AssemblyInstance assemblyInstance) {
      var reinfTypeArea = GetAreaReinfDefinitionFromPartData(assemblyInstance);
      if (reinfTypeArea == null) {
        // Definitions in part data take priority. The assembly data is read only when no part
        // defines layers.
        reinfTypeArea = GetAreaReinfDefinitionFromAssemblyData(assemblyInstance);
      }
      return reinfTypeArea;
    }

    private static ItReinfTypeArea GetAreaReinfDefinitionFromPartData(Autodesk.Revit.DB.AssemblyInstance assemblyInstance) {
      ItReinfTypeArea reinfTypeArea = null;
      var parts = assemblyInstance.getParts();
      if (parts.isNull()) return null;
      var allData = parts.Select(p => p.load<ItBasePart>());
      // use the first part data that defines an area reinforcement
      var firstPartData = allData.FirstOrDefault(data => data.reinfTypeArea != null
                                                           && data.reinfTypeArea.layers != null);
      if(firstPartData != null) {
        reinfTypeArea = firstPartData.reinfTypeArea;
      }
      return reinfTypeArea;
    }

    private static ItReinfTypeArea GetAreaReinfDefinitionFromAssemblyData(Autodesk.Revit.DB.AssemblyInstance assembly) {
      // dynamic defers the property lookup, so data without areaReinforcementType raises a binder
      // exception instead of failing to compile.
      dynamic assemblyData = assembly.load<ItAssembly>();
      if (assemblyData == null)
        return null;

      try {
        return assemblyData.areaReinforcementType;
      }
      catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) {
        ItDebug.assert(false, "Called GetAreaReinfDefinitionFromAssemblyData on a class that does not have a areaReinforcementType-Property.");
      }

      return null;
    }

    
    private static bool HasGirderLayer(ItReinfTypeArea reinfTypeArea) {
      if (reinfTypeArea == null || reinfTypeArea.layers == null)
        return false;

      var girderLayers = reinfTypeArea.layers.OfType<ItReinfLayerGirderWall>();
      return girderLayers.any();
    }

    /// <summary>
    /// Assigns the mass, weight, width and length parameters of the assembly
    /// </summary>
    /// <param name="assembly"></param>
    public static void setMassWidthLengthParameters(this Autodesk.Revit.DB.AssemblyInstance assembly) {
      if (!assembly.isValid()) return;
      var parts = assembly.getParts();
      if (parts.none()) return;
      if (!getExtentsAndMass(parts, out var minX, out var minY, out var maxX, out var maxY, out var kg)) return;
      // add in reinforcement mass before setting values into parameters
      kg += getReinforcementMass(assembly);

      var paramW = ItParameter.getParameter(assembly, ItGlobals.ELEMENTWEIGHTPARAM, false, false);
      var paramM = ItParameter.getParameter(assembly, ItGlobals.ELEMENTMASSPARAM, true, false);
      var paramX = ItParameter.getParameter(assembly, ItGlobals.ELEMENTWIDTHPARAM, true, false);
      var paramY = ItParameter.getParameter(assembly, ItGlobals.ELEMENTLENGTHPARAM, true, false);
      var part = parts.ElementAt(0);
      var floor = part.getMainElement() as Autodesk.Revit.DB.Floor;
      paramM?.Set(kg);
      paramW?.Set(kg);
      // For floors, width runs along local x and length along local y. Otherwise the two spans are
      // swapped.
      paramX?.Set( floor.isNotNull() ? maxX - minX : maxY - minY);
      paramY?.Set(floor.isNotNull() ? maxY - minY : maxX - minX);
    }

    private static bool getExtentsAndMass(List<RevitElement<Autodesk.Revit.DB.Part>> parts,
                                      out double minX, out double minY,
                                      out double maxX, out double maxY,
                                      out double mass) {
      mass = 0.0;
      // local extents
      minX = double.MaxValue;
      minY = double.MaxValue;
      maxX = double.MinValue;
      maxY = double.MinValue;
      if (parts.none()) return false;
      // The first part decides the axes. For walls, the second span is measured along local z
      // instead of y.
      var isWall = parts[0].productType().isWall();
      foreach (var part in parts) {
        var density = part.density();
        var bBox = part.getLocalExtents();
        // Both corners feed each min and max because the local box corners may not be ordered.
        minX = Min(Min(minX, bBox.minPoint.x), bBox.maxPoint.x);
        minY =
          isWall
          ? Min(Min(minY, bBox.minPoint.z), bBox.maxPoint.z)
          : Min(Min(minY, bBox.minPoint.y), bBox.maxPoint.y);
        maxX = Max(Max(maxX, bBox.minPoint.x), bBox.maxPoint.x);
        maxY = isWall
              ? Max(Max(maxY, bBox.minPoint.z), bBox.maxPoint.z)
              : Max(Max(maxY, bBox.minPoint.y), bBox.maxPoint.y);
        var vol = part.Element.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.HOST_VOLUME_COMPUTED);
        // Part mass is the computed host volume times the part's density.
        mass += vol.AsDouble() * density;
      }
      return true;
    }

    private static  double getReinforcementMass(Autodesk.Revit.DB.AssemblyInstance assembly) {
      Autodesk.Revit.DB.FilteredElementCollector collector = new Autodesk.Revit.DB.FilteredElementCollector(assembly.Document, assembly.GetMemberIds());
      Autodesk.Revit.DB.ElementFilter filterOnRebar = new Autodesk.Revit.DB.ElementClassFilter(typeof(Autodesk.Revit.DB.Structure.Rebar));
      Autodesk.Revit.DB.ElementFilter filterOnRebarInSystem = new Autodesk.Revit.DB.ElementClassFilter(typeof(Autodesk.Revit.DB.Structure.RebarInSystem));
      Autodesk.Revit.DB.ElementFilter filterOnFabricSheet = new Autodesk.Revit.DB.ElementClassFilter(typeof(Autodesk.Revit.DB.Structure.FabricSheet));
      Autodesk.Revit.DB.LogicalOrFilter filter=
        new LogicalOrFilter(new List<ElementFilter>() { filterOnRebar, filterOnRebarInSystem, filterOnFabricSheet });
      collector.WhereElementIsNotElementType();
      collector.WherePasses(filter);

      IList<Autodesk.Revit.DB.Element> rebars = collector.ToElements();
      double mass = 0;

      foreach (Autodesk.Revit.DB.Element rebar in rebars) {
        // Fabric sheets report their own cut mass. Bars use their volume times the density of the
        // bar type's material.
        if (rebar is Autodesk.Revit.DB.Structure.FabricSheet) {
          Autodesk.Revit.DB.Structure.FabricSheet fabricSheet = rebar as Autodesk.Revit.DB.Structure.FabricSheet;
          mass += fabricSheet.CutSheetMass;
        }
        else {
          Autodesk.Revit.DB.Structure.RebarInSystem rebarInSys = rebar as Autodesk.Revit.DB.Structure.RebarInSystem;
          Autodesk.Revit.DB.Structure.Rebar single = rebar as Autodesk.Revit.DB.Structure.Rebar;
          if (rebarInSys != null || single != null) {
            double volume = rebarInSys == null ? single.Volume : rebarInSys.Volume;
            Autodesk.Revit.DB.Structure.RebarBarType type = rebar.Document.GetElement(rebar.GetTypeId()) as Autodesk.Revit.DB.Structure.RebarBarType;
            Autodesk.Revit.DB.Parameter materialParam = type.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.RBAR_BAR_MATERIAL_PARAM);
            if (materialParam != null && rebar.Document.GetElement(materialParam.AsElementId()) is Autodesk.Revit.DB.Material mat) {
              mass += volume * mat.density();
            }
          }
        }
      }
      return mass;
    }

    /// <summary>
    /// Sets the element flag if it needs to be excluded from the updater -
    /// unit and part are not supposed to know about this (misconstrued locker pattern}
    /// </summary>
    /// <param name="assemblyInst"></param>
    /// <param name="updaterStatus"></param>
    public static void setUpdaterFrozen(this Autodesk.Revit.DB.AssemblyInstance assemblyInst, bool updaterStatus = true) {
      // an empty assembly? nothing to do.
      if (assemblyInst.productType() == Jalranix.ZALRERIO.ProductType.Undefined)
        return;
      var param = assemblyInst.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.DWG_FAMILY_IGNORED);
      if (param.isNull()) return;
      int currentvalue = param.AsInteger();
      // do not mess with readonly stuff
      if (!param.IsReadOnly && currentvalue == 1 != updaterStatus) {
        param.Set(Abs(currentvalue - 1));
      }
    }

    /// <summary>
    /// Checks whether an assembly is ignored by the updater
    /// </summary>
    /// <param name="assemblyInst"></param>
    /// <returns></returns>
    public static bool frozenUpdaterStatus(this Autodesk.Revit.DB.AssemblyInstance assemblyInst) {
      var param = assemblyInst.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.DWG_FAMILY_IGNORED);
      // Only an explicit 0 counts as not frozen. A missing parameter or any non-zero value reports
      // the assembly as frozen.
      if (param.isNotNull() && param.AsInteger() == 0)
        return false;
      return true;
    }
  }
}

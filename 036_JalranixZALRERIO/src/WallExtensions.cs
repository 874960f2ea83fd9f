using Jalranix.ZALRERIO.Geometry;
using Jalranix.ZALRERIO.Reinforcement;
using Autodesk.Revit.DB;
using Jalranix.ZALRERIO.Config;
using System;
using System.Collections.Generic;
using System.Linq;


namespace Jalranix.ZALRERIO
{
   /// <summary>
   /// Geometry, cover, layer and product-type helpers for Revit walls. The local frame (ecs) has
   /// its origin at the location-curve start, X along the wall and Z always world Z.
   /// </summary>
   public static class WallExtensions
   {
      private const string strRollBackTransaction = "rollbackTransaction";

      public static ItGePoint3d startPoint(this Wall wall)
      {
         // Walls without a location curve give null. Callers that subtract points, such as length
         // and direction, rely on a curve being present.
         if (!(wall.Location is LocationCurve locCurve))
            return null;
         return locCurve.Curve.GetEndPoint( 0 ).asPoint();
      }

      public static ItGePoint3d endPoint(this Wall wall)
      {
         if (!(wall.Location is LocationCurve locCurve))
            return null;
         return locCurve.Curve.GetEndPoint( 1 ).asPoint();
      }

      public static double length(this Wall wall)
      {
         var startPt = wall.startPoint();
         var endPt = wall.endPoint();

         var length = (endPt - startPt).length();
         return length;
      }

      public static ItGeVector3d direction(this Wall wall, bool ignoreCache = false)
      {
         // The unit vector from start to end. For a wall running from (0,0,0) to (4,0,0), this is
         // (1,0,0).
         return (wall.endPoint() - wall.startPoint()).normalize();
      }

      public static ItGeVector3d normal(this Wall wall, bool ignoreCache = false)
      {
         // This always returns world Z, whatever the wall, so the frame treats every wall as
         // standing upright on the XY plane.
         return ItGeVector3d.kZAxis;
      }

      public static ItGePoint3d origin(this Wall wall, bool ignoreCache = false)
      {
         return wall.startPoint();
      }

      public static ItGeVector3d xAxis(this Wall wall)
      {
         return wall.direction();
      }

      public static ItGeVector3d yAxis(this Wall wall)
      {
         // Z cross X gives the horizontal Y axis. For X = (1,0,0) and Z = (0,0,1), Y = (0,1,0),
         // which keeps the frame right-handed.
         return wall.zAxis().crossProduct(wall.xAxis()).normalize();
      }

      public static ItGeVector3d zAxis(this Wall wall)
      {
         return wall.normal();
      }

      public static ItGeMatrix3d ecs(this Wall wall, bool ignoreCache = false)
      {
         // The global debug switch overrides the caller, so turning it on disables every cache
         // read.
         ignoreCache |= DbgModesContainer.Instance().GeometryCacheOff;
         if (!ignoreCache)
         {
            ItGeMatrix3d cached = ItGeometryCache.getEcs(wall);
            if (cached != null)
               return cached;
         }

         ItGeMatrix3d computed = new ItGeMatrix3d();
         // The matrix maps local wall coordinates to world coordinates. The inverse (ecsInverse)
         // maps world points back into the wall frame.
         computed.setCoordSystem(wall.origin(), wall.xAxis(), wall.yAxis(), wall.zAxis());

         // The freshly computed matrix is stored even when the cache read was skipped, so an
         // ignoreCache call also refreshes the cache.
         ItGeometryCache.setEcs(wall, computed);
         return computed;
      }

      public static ItGeMatrix3d ecsInverse(this Wall wall, bool ignoreCache = false)
      {
         return wall.ecs(ignoreCache).inverse();
      }

      public static ItGeBoundBlock3d getLocalExtents(this Wall wall, bool ignoreCache = false)
      {
         ItGeBoundBlock3d localExtents = wall.getExtents(false, ignoreCache);

         return localExtents;
      }

      public static ItGeBoundBlock3d getWorldExtents(this Wall wall, bool ignoreCache = false)
      {
         ItGeBoundBlock3d worldExtents = wall.getExtents(true, ignoreCache);

         return worldExtents;
      }

      /// <summary>
      /// The bounding box of all solid edge points, either in world coordinates or in the wall
      /// frame. The two variants are cached separately, so one must not be returned for the other.
      /// </summary>
      private static ItGeBoundBlock3d getExtents(this Wall wall, bool bWcs, bool ignoreCache = false)
      {
         ignoreCache |= DbgModesContainer.Instance().GeometryCacheOff;
         if (!ignoreCache)
         {
            ItGeBoundBlock3d cachedExtents = null;
            if (bWcs)
               cachedExtents = ItGeometryCache.getWorldExtents(wall);
            else
               cachedExtents = ItGeometryCache.getLocalExtents(wall);

            if (cachedExtents != null)
               return cachedExtents;
         }

         // The solid is built in the wall frame, but its edges still expose world points. In the
         // local case those points are transformed back below.
         ItSolid solid = ItSolid.getSolid(wall, wall.ecs());
         // With no solid there are no extents and nothing is cached. A later call will try again.
         if (solid == null)
            return null;

         var invEcs = bWcs ? null : wall.ecsInverse();
         ItGeBoundBlock3d extents = null;
         for (var i=0; i < solid.Edges.Count; ++i)
         {
            var pts = solid.Edges[i].WorldPoints;
            for (var j=0; j < pts.Count; ++j)
            {
               var pt = new ItGePoint3d(pts[j]);
               if (!bWcs)
                  pt.transformBy(invEcs);

               // The first point seeds a zero-size box, and every later point grows it. An
               // edge-less solid therefore leaves extents null, and that null is what gets cached.
               if (extents == null)
               {
                  extents = new ItGeBoundBlock3d();
                  extents.set(pt, pt);
               }
               else
                  extents.extend(pt);
            }
         }

         if (bWcs)
            ItGeometryCache.setWorldExtents(wall, extents);
         else
            ItGeometryCache.setLocalExtents(wall, extents);

         return extents;
      }

      /// <summary>
      /// For a given wall, this function tries to determine its most relevant load bearing layer (structural layer). Besides returning
      /// its width, the index of the layer in compound structure of the wall type will be provided via parameter loadBearingLayerIndex.
      /// </summary>
      /// <param name="wall">wall from which first structural material needs to be extracted</param>
      /// <param name="loadBearingLayerIndex">layer index of the structural load bearing layer will be provided via this parameter.
      /// if end result is -1 then no structural layer could be determined</param>
      /// <returns>layer width, zero if no load bearing layer could be found</returns>
      public static double loadBearingLayerWidth(this Wall wall, out int loadBearingLayerIndex)
      {
         loadBearingLayerIndex = -1;
         double loadBearingLayerWidth = 0;
         var wallType = wall.WallType;
         if (wallType != null)
         {
            var compoundStructure = wallType.GetCompoundStructure();
            if (compoundStructure != null)
            {
               int structLayerIndex = compoundStructure.StructuralMaterialIndex;
               if (structLayerIndex >= 0)
               {
                  var structLayer = compoundStructure.GetLayers()[structLayerIndex];
                  // The comparison is strict, so a zero-width structural layer never counts and
                  // the index stays -1.
                  if (structLayer.Width.Gt(loadBearingLayerWidth))
                  {
                     loadBearingLayerIndex = structLayerIndex;
                     loadBearingLayerWidth = structLayer.Width;
                  }
               }
               else
               {
                  //for some wall types / under some circumstances there might be no structural layer
                  //in such cases apply the "first load bearing material" strategy
                  //traverse each layer and determine the first one that is load bearing
                  //note: some special precast walls take a role of load bearing walls. it seems that
                  //there is no easy way to automatically determine if a wall is load bearing

                  for (var i=0; i<compoundStructure.LayerCount; ++i)
                  {
                     var fn = compoundStructure.GetLayerFunction(i);
                     switch (fn)
                     {
                        case MaterialFunctionAssignment.Structure:
                        {
                           var layer = compoundStructure.GetLayers()[i];
                           if (layer.Width.Gt(loadBearingLayerWidth))
                           {
                              loadBearingLayerIndex = i;
                              loadBearingLayerWidth = layer.Width;
                           }
                        }
                        break;
                        default: break;
                     }
                  }
               }
            }
         }
         return loadBearingLayerWidth;
      }

      /// <summary>
      /// wrapper over wall load bearing API where index containing load bearing layer is not required. This API may be handy for callers 
      /// which are only interested in geometric data and dont want to create additional variables (and reassign them to be ignored)
      /// </summary>
      public static double loadBearingLayerWidth(this Wall wall)
      {
         int strInd;
         return loadBearingLayerWidth( wall, out strInd );
      }

      public static Part loadBearingPart(this Wall wall)
      {
         int loadBearingLayer;
         // The width itself is not needed here. Only the layer index is used, to pick among the
         // parts.
         var strWidth = wall.loadBearingLayerWidth(out loadBearingLayer);
         if (loadBearingLayer < 0)
         {
            // A failure is posted so the user sees why no part is returned.
            ItFailures.PostFailure( ItFailures.NoStructuralLayerFailure, wall.Id );
            return null;
         }

         ICollection<ElementId> parts = PartUtils.GetAssociatedParts( wall.Document, wall.Id, true, false );
         //this extracts a set of parts that correspond to structural layer of a wall
         //if there are more parts than load bearing layer width suggests then we need to find our candidate
         //by choosing the one that is positioned first on exterior
         IEnumerable<Part> structParts = parts.Select(wall.Document.GetElement).OfType<Part>();
         // Each part is paired with the minimum corner of its world bounding box. That corner is
         // the sort key along the wall's through-thickness direction.
         List<Tuple<Part, XYZ>> partsAndMinCornerOffsets = structParts.Select(p => Tuple.Create(p, p.get_BoundingBox(null).Min)).ToList();

         // Parts are indexed by layer position, so there must be more parts than the load-bearing
         // index. Otherwise null is returned.
         if (partsAndMinCornerOffsets.Count > loadBearingLayer)
         {            
            // The sort axis comes from the wall orientation and is negated unless the wall is
            // flipped. After sorting, the list order follows the layer order used by the index.
            XYZ dirOfX = wall.Orientation;
            if (!wall.Flipped)
               dirOfX = dirOfX.Negate();

            var comparer = GeometryComparer.cmpXYZOnVector(dirOfX, -1.0);
            partsAndMinCornerOffsets.Sort((t1, t2)=> comparer.Compare(t1.Item2, t2.Item2));

            return partsAndMinCornerOffsets[loadBearingLayer].Item1;
         }
         return null;
      }

      //gets the list of all openings placed in a wall. candidates for openings
      //are opening itself or family instance (since both openings and
      //holes are implemented as family instances)
      //we can request just openings (holes) removing family instances from candidates
      public static List<Element> getOpenings(this Wall wall, bool bAllFamilyInstances = true)
      {
         LogicalOrFilter filter = null;
         var openingFilter = new ElementClassFilter(typeof(Opening));
         if (bAllFamilyInstances)
         {
            var famInstFilter = new ElementClassFilter(typeof(FamilyInstance));
            filter = new LogicalOrFilter(openingFilter as ElementFilter, famInstFilter as ElementFilter);
         }
         else
         {
            //family instances are restricted to the doors and windows categories
            var famInstFilter = new ElementClassFilter(typeof(FamilyInstance));
            var doorsCatFilter = new ElementCategoryFilter(BuiltInCategory.OST_Doors);
            var windowsCatFilter = new ElementCategoryFilter(BuiltInCategory.OST_Windows);
            var catFilter = new LogicalOrFilter(doorsCatFilter, windowsCatFilter);
            var openingsCatAndFamilyInstFilter = new LogicalAndFilter(catFilter, famInstFilter);
            filter = new LogicalOrFilter(openingFilter, openingsCatAndFamilyInstFilter);
         }

         // The collector scans the whole document. The host check below narrows the result down to
         // this wall.
         var all_openings_at_config = new FilteredElementCollector(wall.Document);
         var all_openings_instances = all_openings_at_config.WherePasses(filter).ToElements();

         var openings = new List<Element>();

         foreach (var e in all_openings_instances)
         {
            var fi = e as FamilyInstance;
            if (fi != null && fi.Host != null && fi.Host.Id == wall.Id)
            {
               openings.Add(e);
               continue;
            }

            var op = e as Opening;
            if (op != null && op.Host != null && op.Host.Id == wall.Id)
            {
               openings.Add(e);
               continue;
            }
         }

         return openings;
      }

      /// <summary>
      /// With bNoHoles set, the solid is read as if the wall had no openings.
      /// </summary>
      public static ItSolid getSolid(this Wall wall, bool bNoHoles = false)
      {
         ItSolid solid2insert = null;
         if (bNoHoles)
         {
            // The openings are deleted inside a transaction that is always rolled back. The model
            // is left unchanged, and only the solid computed in between reflects the wall without
            // holes.
            using (var transaction = ItTransactionManager.Instance.start(wall.Document, strRollBackTransaction))
            {
               var openings = wall.getOpenings();
               foreach (var op in openings)
                  wall.Document.Delete(op.Id);

               // This must run before the rollback, because afterwards the openings are back.
               solid2insert = ItSolid.getSolid(wall, wall.ecs());
               transaction.rollback();
            }
         }
         else
            solid2insert = ItSolid.getSolid(wall, wall.ecs());

         return solid2insert;
      }

      /// <summary>
      /// Creates a new StoreItReinf.ProductPart element inside DataStore object of a wall host. Since at the moment
      /// the minimal thickness requirement for a wall is 60 mm (by LIMA), legacy spot where extended data is stored
      /// for a wall is used
      /// </summary>
      /// <param name="wall">a wall for which to create an extended data object</param>
      /// <returns>a new extended data object that has been created</returns>
      public static ItBase createExtendedDataPart(this Wall wall)
      {
         var mainElemItem = wall.load<ItBase>(ItBase.guid) as IItBaseMain;
         if (mainElemItem != null)
         {
            var part = mainElemItem.createExtendedDataElement();
            return part;
         }
         // Null means the wall carries no main extended-data item that supports this container.
         return null; //the manipulation of a container was not supported
      }

      public static ItBase createExtendedDataFeld(this Wall wall)
      {
         var mainElemItem = wall.load<ItBase>(ItBase.guid) as IItBaseMain;
         if (mainElemItem != null)
         {
            var part = mainElemItem.createExtendedDataField();
            return part;
         }
         return null; //the manipulation of a container was not supported
      }

      public static ItBase createExtendedDataAssembly(this Wall wall)
      {
         var mainElemItem = wall.load<ItBase>(ItBase.guid) as IItBaseMain;
         if (mainElemItem != null)
         {
            var part = mainElemItem.createExtendedDataAssembly();
            return part;
         }
         return null; //the manipulation of a container was not supported
      }

      public static Position exteriorSide(this Wall wall)
      {
         Position result = Position.Undefined;
         if (wall == null)
            return result;

         // Only the first exterior side face is examined.
         var sideFaces = HostObjectUtils.GetSideFaces(wall, ShellLayerType.Exterior);
         Reference aRef = sideFaces.FirstOrDefault();

         var face = wall.GetGeometryObjectFromReference(aRef) as Face;
         ItDebug.assert(face.isNotNull(), "exterior face of the wall could not be retrieved");
         if (face.isNotNull())
         {
            var planarFace = face as PlanarFace;
            ItDebug.assert(planarFace.isNotNull(),
               "exterior face of the wall must be a planar one, curved walls are not supported at the moment");
            if (planarFace.isNotNull())
            {
               ItGePoint3d faceOrigin = planarFace.Origin.asPoint();
               // The face origin is brought into the wall frame, so its sign on local Y says which
               // side of the location line it lies on. Y >= 0 counts as interior, which means a
               // face exactly on the line is reported as Interior.
               faceOrigin.transformBy( wall.ecsInverse() );
               var bOnInteriorSide = faceOrigin.y.Ge( 0.0 );
               result = (bOnInteriorSide) ? Position.Interior : Position.Exterior;
            }
         }

         return result;
      }

      /// <summary>
      /// Get interior side rebar cover of a wall even if wall has a compound structure (consisting of layers)
      /// assigned
      /// </summary>
      /// <param name="wall">wall for which to query interior rebar cover</param>
      /// <param name="dCover">cover value</param>
      /// <returns>true if cover could be queried, false otherwise</returns>
      public static bool getInteriorRebarCover(this Wall wall, out double dCover)
      {
         return wall.getRebarCover( BuiltInParameter.CLEAR_COVER_INTERIOR, out dCover );
      }

      /// <summary>
      /// Set interior side rebar cover of a wall even if wall has a compound structure (consisting of layers)
      /// assigned
      /// </summary>
      /// <param name="wall">wall for which to query interior rebar cover</param>
      /// <param name="dCover">cover values</param>
      /// <returns>true if cover could be set, false otherwise</returns>
      public static bool setInteriorRebarCover(this Wall wall, double dCover)
      {
         return wall.setRebarCover( BuiltInParameter.CLEAR_COVER_INTERIOR, dCover );
      }

      //same for the exterior side rebar cover retrieval, hgoing straight as there are no comments
      public static bool getExteriorRebarCover(this Wall wall, out double dCover)
      {
         return wall.getRebarCover( BuiltInParameter.CLEAR_COVER_EXTERIOR, out dCover );
      }

      public static bool setExteriorRebarCover(this Wall wall, double dCover)
      {
         return wall.setRebarCover( BuiltInParameter.CLEAR_COVER_EXTERIOR, dCover );
      }

      //same for the other side rebar cover retrieval, hgoing straight as there are no comments
      public static bool getOtherRebarCover(this Wall wall, out double dCover)
      {
         return wall.getRebarCover( BuiltInParameter.CLEAR_COVER_OTHER, out dCover );
      }

      public static bool setOtherRebarCover(this Wall wall, double dCover)
      {
         return wall.setRebarCover( BuiltInParameter.CLEAR_COVER_OTHER, dCover );
      }

      /// <summary>
      /// gets all rebar covers (interior, exterior and other) for a rebar
      /// </summary>
      /// <param name="covers">a structure to fill out. 
      /// Note: a structure must have already allocated memory as this method doesnt allocate memory but only fills</param>
      /// <returns>true if algorithm has succeeded, false otherwise</returns>
      public static bool getRebarCovers(this Wall wall, ItRebarCover covers)
      {
         // The &= operator does not short-circuit, so all three getters run and all three out
         // fields are written even when an earlier one fails.
         bool bRes = wall.getInteriorRebarCover( out covers.dIntCover );
         bRes  &= wall.getExteriorRebarCover( out covers.dExtCover );
         bRes  &= wall.getOtherRebarCover( out covers.dOtherCover );

         return bRes;
      }

      public static bool setRebarCovers(this Wall wall, double dInteriorCover, double dExteriorCover, double dOtherCover)
      {
         // The && operator short-circuits. After the first failed setter, the remaining covers are
         // left as they were.
         return wall.setInteriorRebarCover( dInteriorCover )
            && wall.setExteriorRebarCover( dExteriorCover )
            && wall.setOtherRebarCover( dOtherCover );
      }

      public static bool isStructural(this Wall wall)
      {
         if (wall == null)
            return false;

         // Structural usage value 1 is required, and only Basic wall kinds qualify. Stacked and
         // curtain walls are excluded.
         var bStructuralParam = wall.get_Parameter( BuiltInParameter.STRUCTURAL_WALL_STRUCTURAL_USAGE_PARAM ).AsInteger() == 1;

         var wallType = wall.WallType;
         bStructuralParam &= wallType != null && wallType.Kind == WallKind.Basic;

         return bStructuralParam;
      }

      public static ProductType getProductType(this Wall wall)
      {
         // A product type set on the wall instance takes precedence. The wall type's layer
         // structure is only consulted when that type is Undefined.
         var pt = wall.productType();
         if (pt == ProductType.Undefined)
         {
            var wallType = wall.WallType;
            if (wallType != null)
               pt = wallType.getProductType();
         }
         return pt;
      }

      /// <summary>
      /// determines the ProductType concept from a given wall type. This method defers the decision making (does given wall type
      /// correspond to the WallDB or any other product type) to individual product function (isWallDB, etc)
      /// </summary>
      /// <param name="wallType">an instance of a wall type</param>
      /// <returns>product type for a given wall type, undefined if wall type doesn't correspond to any of supported products</returns>
      public static ProductType getProductType(this WallType wallType)
      {
         if (wallType.isNull())
            return ProductType.Undefined;

         // The checks run in this order, and a type that matches more than one rule gets the first
         // match. A three-layer Structure/Insulation/Structure type with non-air insulation and an
         // outer structural material passes both isDoubleWall and isSandwichWall, so it is
         // reported as WallDB.
         if (wallType.isSolidWall())
            return ProductType.WallSB;
         if (wallType.isDoubleWall())
            return ProductType.WallDB;
         if (wallType.isSandwichWall())
            return ProductType.WallSW;

         return ProductType.Undefined;
      }

      public static Autodesk.Revit.DB.Face getSideFace(this Wall wall, ShellLayerType side)
      {
         var refs = HostObjectUtils.GetSideFaces(wall, side);
         // A missing reference list or reference yields a null face instead of an exception.
         var aRef = refs.isNotNull() ? refs.FirstOrDefault() : null;
         var wallFace = aRef.isNotNull() ? wall.GetGeometryObjectFromReference(aRef) as Autodesk.Revit.DB.Face : null;
         ItDebug.assert( !aRef.isNull() && !wallFace.isNull(), "wall outside face could be determined" );

         return wallFace;
      }

      public static XYZ getTagShiftDirection(this Wall wall)
      {
         var exteriorFace = wall.getSideFace(ShellLayerType.Exterior);
         // When no exterior face is found, the result is the zero vector, meaning no shift.
         XYZ shiftDir = new XYZ();
         if (exteriorFace.isNotNull())
         {
            ItGeVector3d wallExteriorNormal = exteriorFace.normal().asVector();
            shiftDir = wallExteriorNormal.normal();
         }

         return shiftDir;

      }

      // Determines which beam/girder type was meant by the user and should be placed
      public static bool getAppropriateGirderType(this Wall wall, List<ItReinfLayer> reinfLayers, IronDirection girderDirection, ref string girderFamilyName, ref string girderFamilyType)
      {
         // For the time being only WallDB has auto-girders
         var result = false;
         // A null wall, a product other than WallDB, or an empty layer list gives false, and the
         // ref arguments are left untouched.
         var productType = wall.isNotNull() ? wall.getProductType() : ProductType.Undefined;
         var doc = wall.isNotNull() ? wall.Document : null;
         ItDebug.assert(productType == ProductType.WallDB, "use of this function is limited to WallDB");
         if (productType != ProductType.WallDB || doc.isNull() || reinfLayers.none())
            return result;

         // 1st step: get all girder height possibilities
         // To begin with, we need to know the overall thickness of the wall for WallDB the value can be read from WallDB (storeLoad)
         var girderHeight = wall.thickness();

         //exterior part
         double dCoverExterior = 0;
         // When a cover cannot be read, the initial 0 is kept, so nothing is subtracted for that
         // side.
         wall.getExteriorRebarCover(out dCoverExterior);

         //interior part
         double dCoverInterior = 0;
         wall.getInteriorRebarCover(out dCoverInterior);

         girderHeight -= dCoverInterior + dCoverExterior;

         // check if Girders already taking up space in the wall
         var currLocationOfReinfGirderLayer = LocationReinfLayer.Undefined;
         // Only the first girder layer is used to tell which shell already holds girders. That
         // shell is used for the warnings below.
         var reinfGirder = reinfLayers.FirstOrDefault( x => x.reinforcementKind == ReinforcementKind.Girder );
         if (reinfGirder.isNotNull())
            currLocationOfReinfGirderLayer = reinfGirder.locationOfReinfLayer;

         // get the additional offset from the shells
         double dAdditionalOffsetShell1;
         result = getOffsetsFromReinfLayers( doc, reinfLayers, LocationReinfLayer.FirstShell, girderDirection, out dAdditionalOffsetShell1 );
         girderHeight -= dAdditionalOffsetShell1;

         // False here means the shell has no usable reinforcement layer. A warning is only posted
         // when the girders sit in that shell, since they then rest directly at the cover.
         if (!result && currLocationOfReinfGirderLayer == LocationReinfLayer.FirstShell)
            ItFailures.PostFailure( ItFailures.GirdersPlacedAtCoverWarning, wall.Id );

         double dAdditionalOffsetShell2;
         result = getOffsetsFromReinfLayers( doc, reinfLayers, LocationReinfLayer.SecondShell, girderDirection, out dAdditionalOffsetShell2 );
         girderHeight -= dAdditionalOffsetShell2;

         if (!result && currLocationOfReinfGirderLayer == LocationReinfLayer.SecondShell)
            ItFailures.PostFailure( ItFailures.GirdersPlacedAtCoverWarning, wall.Id );


         // 2nd step: get girders from LIMA
         result = false;
         var lima = new ItConfig( wall.Document );
         var productConfig = lima.GetOrCreate();
         var girders = productConfig.isNotNull() ? productConfig.rootNode[ItConfig.formatConfigNodePath( ItConfig.getBasePathForProduct( ProductType.WallDB ), "Reinforcement", "GirderTypes" )] : null;
         var namedGirders = girders.isNotNull() ? girders.getNamedChildren("girderType").ToList() : null;
         if (namedGirders.any())
         {
            // sort ascending
            namedGirders.Sort( (left, right) => left["girderHeight"].valueAsDouble.CompareTo( right["girderHeight"].valueAsDouble ) );

            // Le compares against the remaining height. If no configured girder fits, the family
            // name and type stay unchanged.
            var foundGirder = namedGirders.LastOrDefault(girder => girder["girderHeight"].valueAsDouble.Le( girderHeight ));
            if (foundGirder.isNotNull())
            {
               girderFamilyName = foundGirder["girderFamily"].value;
               girderFamilyType = foundGirder["girderFamilyType"].value;
               result = true;
            }
         }

         return result;
      }

      /// <summary>
      /// Gets the clear cover values for a given rebar type
      /// </summary>
      /// <param name="doc">the document</param>
      /// <param name="reinfLayers">a collection of reinforcement layers</param>
      /// <param name="shell">shell for which to find the clear cover values(FirstShell, SecondShell, Middle)</param>
      /// <param name="girderDirection">the main direction of the girder (needed for the height calculation</param>
      /// <param name="additionalOffset">decrease in wall height caused by the <paramref name="reinfLayers"/> - to be used for the girder calculations</param>
      private static bool getOffsetsFromReinfLayers( Document doc, List<ItReinfLayer> reinfLayers, LocationReinfLayer shell, IronDirection girderDirection, out double additionalOffset )
      {
         // A layer whose fifth offset entry is zero is preferred, because that is the one chosen
         // when several layers share a shell. Layer kinds other than mesh and bars never match.
         Func<ItReinfLayer, bool> filterPredicate = (layer) =>
         {
            switch (layer)
            {
               case ItReinfLayerMesh mesh:
                  return mesh.offset[4].Eq( 0 );
               case ItReinfLayerBars bars:
                  return bars.ironsInside.offset[4].Eq( 0 );
               default:
                  return false;
            }
         };

         additionalOffset = 0;

         // Girder layers are excluded, so girders never reduce their own available height.
         var relevantLayers = reinfLayers.Where( layer => layer.locationOfReinfLayer == shell && !(layer is ItReinfLayerGirder) ).ToList();
         if (relevantLayers.none())
            return false;

         // Edge case: there are more relevant layers
         var firstLayer = relevantLayers.FirstOrDefault(filterPredicate) ?? relevantLayers.First();
         var result = firstLayer.getReinfDataForGirderSelection(doc, out double clearCover, out double heightOfReinfBarOrMesh, out IronDirection layerDirection );
         if (!result)
            return false;

         // The clear cover is added only when the layer runs in the girder's direction. Example: a
         // bar height of 0.012 and a cover of 0.02 give 0.032 in the same direction and 0.012
         // otherwise.
         additionalOffset = (layerDirection == girderDirection) ? heightOfReinfBarOrMesh + clearCover : heightOfReinfBarOrMesh;
         return true;
      }

      public static double thickness(this Wall wall)
      {
         if (wall == null)
            return 0;
         ElementId wallTypeId = wall.GetTypeId();
         Autodesk.Revit.DB.WallType wallType = wall.Document.GetElement(wallTypeId) as Autodesk.Revit.DB.WallType;
         CompoundStructure cs = wallType.GetCompoundStructure();
         double thickness = 0;

         // Only core layers count, so finish layers outside the core boundaries add no thickness.
         for (int i = 0; i < cs.LayerCount; ++i)
         {
            if (cs.IsCoreLayer(i))
            {
               thickness += cs.GetLayerWidth(i);
            }
         }

         return thickness;
      }

      /// <summary>
      /// Checks any given wall type if it resembles one of the known wall type DB. This test function may be usefull for the wall types which
      /// model corresponds to one of the known wall types but it is saved under a different name (customer reason). Note that a difference
      /// in wall type name cannot be used to determine if <b>wall</b> type corresponds to <i>double wall concept</i>.
      /// <i>
      /// Double wall concept is defined by the following rules
      /// 1) compound structure with three layers
      /// 2) center layer function is set to <b>Insulation</b> function
      /// 3) outer layers function is set to <b>Structure</b> function
      /// 4) structural material is one of the outer layers
      /// </i>
      /// </summary>
      /// <param name="wall">a given wall type to test</param>
      /// <returns>true if wall type correspond to <i>double wall concept</i>, false otherwise</returns>
      public static bool isDoubleWall(this WallType wall)
      {
         if (wall.isNull())
            return false;

         //consult the description above while reading comments below to better understand what does the function do
         CompoundStructure cs = wall.GetCompoundStructure();
         if (cs.isNull())
            return false;
         //rule 1) not satisfied
         var csLayers = cs.GetLayers();
         if (csLayers.none())
            return false;
         // Exactly three layers are required. The layer order is that of the compound structure,
         // so index 1 is the middle layer.
         if (csLayers.Count != 3)
            return false;
         //rule 2) not satisfied
         if (csLayers[1].Function != MaterialFunctionAssignment.Insulation)
            return false;
         //rule 3) not satisfied - surrounding layers do not have function Structure
         if (csLayers[0].Function != MaterialFunctionAssignment.Structure || csLayers[2].Function != MaterialFunctionAssignment.Structure)
            return false;
         //rule 4) not satisfied
         if (cs.StructuralMaterialIndex != 0 && cs.StructuralMaterialIndex != 2)
            return false;

         return true;
      }

      /// <summary>
      /// Checks any given wall type if it resembles one of the known wall type SB. This test function may be usefull for the wall types which
      /// model corresponds to one of the known wall types but it is saved under a different name (customer reason). Note that a difference
      /// in wall type name cannot be used to determine if <b>wall</b> type corresponds to <i>solid wall concept</i>.
      /// <i>
      /// Single wall concept is defined by the following rules
      /// 1) compound structure contains exactly one structural layer
      /// 2) compound structure contains no insulation layers, neither air nor material ones
      /// </i>
      /// </summary>
      /// <param name="wall">a given wall type to test</param>
      /// <returns>true if wall type correspond to <i>solid wall concept</i>, false otherwise</returns>
      public static bool isSolidWall(this WallType wall)
      {
         if (wall.isNull())
            return false;

         //consult the description above while reading comments below to better understand what does the function do
         CompoundStructure cs = wall.GetCompoundStructure();
         if (cs.isNull())
            return false;
         var csLayers = cs.GetLayers();
         if (csLayers.none())
            return false;

         //rule 1 - check if there is exactly one structural layer, otherwise decline
         var countOfStructuralLayers = csLayers.Count(layer => layer.Function == MaterialFunctionAssignment.Structure);
         //rule 2 - check that there are no insulation layers
         var countOfAirLayers = csLayers.Count(layer => layer.Function == MaterialFunctionAssignment.Insulation && layer.isAirLayer(wall.Document));
         // Air detection depends on the layer material in the wall type's own document.
         var countOfInsulationLayers = csLayers.Count(layer => layer.Function == MaterialFunctionAssignment.Insulation && !layer.isAirLayer(wall.Document));

         if (countOfStructuralLayers != 1 || countOfAirLayers > 0 || countOfInsulationLayers > 0)
            return false;

         return true;
      }

      /// <summary>
      /// Checks any given wall type if it resembles one of the known wall type SW.
      /// <i>
      /// Sandwich wall concept is defined by the following rules
      /// 1) compound structure consists of at least two structural layers
      /// 2) insulation layer has Function parameter set to Insulation
      /// 3) insulation layer is of non-air material
      /// </i>
      /// </summary>
      /// <param name="wall">a given wall type to test</param>
      /// <returns>true if wall type correspond to <i>sandwich wall concept</i>, false otherwise</returns>
      public static bool isSandwichWall(this WallType wall)
      {
         if (wall.isNull())
            return false;

         //consult the description above while reading comments below to better understand what does the function do
         CompoundStructure cs = wall.GetCompoundStructure();
         if (cs.isNull())
            return false;
         var csLayers = cs.GetLayers();

         // There is no check for an empty layer list here, because empty layers simply fail the
         // count of two structural layers.
         var countOfStructuralLayers = csLayers.Count(layer => layer.Function == MaterialFunctionAssignment.Structure);
         var countOfAirLayers = csLayers.Count(layer => layer.Function == MaterialFunctionAssignment.Insulation && layer.isAirLayer(wall.Document));
         var countOfInsulationLayers = csLayers.Count(layer => layer.Function == MaterialFunctionAssignment.Insulation && !layer.isAirLayer(wall.Document));

         //rules 1) to 3)
         if (countOfStructuralLayers < 2 || countOfInsulationLayers != 1 || countOfAirLayers > 0)
            return false;

         return true;
      }
   }
}

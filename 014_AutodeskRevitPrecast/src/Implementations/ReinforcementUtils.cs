/*
 * Turns precast product types and assemblies into public reinforcement objects. The edge and area
 * lookups check the product type, map it to the internal product type with EnumUtils, find a
 * configuration node in the document with ItConfig, and build one wrapper for each
 * "ReinforcementType" child node. GetOptionsFromAssembly takes a different route: it reads the
 * settings stored on the assembly's parts and wraps the first non-null wall or slab option set
 * with ReinforcementOptionsContainer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Autodesk.RevitPrecast.Reinforcement;
using Jalranix.ZALRERIO;
using Jalranix.ZALRERIO.Config;
using Jalranix.ZALRERIO.PrecastSlab;
using Jalranix.ZALRERIO.PrecastWall;
using Jalranix.ZALRERIO.Reinforcement;
using ElementType = Jalranix.ZALRERIO.ElementType;
using ReinforcementType = Jalranix.ZALRERIO.Reinforcement.ReinforcementType;

namespace Autodesk.RevitPrecast.Implementations
{
  internal static class ReinforcementUtils
  {
    internal static IEnumerable<IEdgeReinforcementType> GetEdgeReinfDefinitions(Autodesk.Revit.DB.Document document, PrecastProductType productType)
    {
      if(document == null) throw new ArgumentNullException(nameof(document));
      // Enum.IsDefined catches integers cast to the enum that match no declared member, before
      // they reach the conversion.
      if(!Enum.IsDefined(typeof(PrecastProductType), productType))
        throw new InvalidEnumArgumentException(nameof(productType), (int)productType, typeof(PrecastProductType));
      
      var products = EnumUtils.ProductTypeToJalranix(productType);
      // Non-wall types throw here, so the 'none' check below only sees types that passed the wall
      // test.
      if (!products.isWall())
        throw new ArgumentException($"Edge reinforcement exists only for Wall elements.", nameof(productType));

      if (products == ProductType.none)
        throw new ArgumentException($"No edge reinforcement settings can exist for product type 'none'.", nameof(productType));

      // A product type that DbgModesContainer does not accept gives an empty result rather than an
      // exception.
      if(!DbgModesContainer.ValidElement(products)) 
        return Enumerable.Empty<IEdgeReinforcementType>();

      var configPath = ItConfig.getPathReinfTypes(ReinforcementType.Edge, products);
      var configNode = ItConfig.getNode(document, configPath);
      if (configNode == null)
        return Enumerable.Empty<IEdgeReinforcementType>();

      // Child nodes whose reader fails come back as null and are dropped. ToList reads the
      // configuration once, at call time, instead of on each enumeration.
      return configNode.getNamedChildren("ReinforcementType")
                       .Select(node => GetEdgeReinfFromNode(document, node, productType))
                       .Where(def => def.isNotNull())
                       .ToList();
    }

    internal static IEnumerable<IAreaReinforcementType> GetAreaReinfDefinitions(Autodesk.Revit.DB.Document document, PrecastProductType productType)
    {
      if(document == null) throw new ArgumentNullException(nameof(document));
      if(!Enum.IsDefined(typeof(PrecastProductType), productType))
        throw new InvalidEnumArgumentException(nameof(productType), (int)productType, typeof(PrecastProductType));

      var internalProductType = EnumUtils.ProductTypeToJalranix(productType);
      if (internalProductType == ProductType.none)
        throw new ArgumentException($"No area reinforcement settings can exist for product type 'none'.", nameof(productType));
      
      // Trim products get an empty result. This comes after the 'none' check, so 'none' still
      // throws.
      if (internalProductType == ProductType.trim)
        return Enumerable.Empty<IAreaReinforcementType>();

      if(!DbgModesContainer.ValidElement(internalProductType)) 
        return Enumerable.Empty<IAreaReinforcementType>();
      
      string configPath;
      // Walls read the Area path and other products read AreaExtended. GetAreaReinfFromNode makes
      // the same choice, so the reader matches the node it is given.
      if (internalProductType.isWall())
        configPath = ItConfig.getPathReinfTypes(ReinforcementType.Area, internalProductType);
      else
        configPath = ItConfig.getPathReinfTypes(ReinforcementType.AreaExtended, internalProductType);

      var configNode = ItConfig.getNode(document, configPath);
      if (configNode == null)
        return Enumerable.Empty<IAreaReinforcementType>();

      return configNode.getNamedChildren("ReinforcementType")
                       .Select(node => GetAreaReinfFromNode(document, node, productType, internalProductType))
                       .Where(def => def.isNotNull())
                       .ToList();
    }

    /// <summary>
    /// Returns null when readFromConfig reports failure, and the caller filters that out. The
    /// document is set before reading.
    /// </summary>
    private static IEdgeReinforcementType GetEdgeReinfFromNode(Autodesk.Revit.DB.Document document, ItCfgNode node, PrecastProductType productType)
    {
      var e = new ItReinfTypeWallEdge();
      e.setDocument(document);
      if(!e.readFromConfig(node, ReinforcementType.Edge))
        return null;

      return new EdgeReinforcementTypeFromUserConfiguration(document, e, productType);
    }

    private static IAreaReinforcementType GetAreaReinfFromNode(Autodesk.Revit.DB.Document document, ItCfgNode node, PrecastProductType productType, ProductType internalProductType)
    {
      // Any element type other than wall gets the slab reader.
      var elementType = internalProductType.elementType();
      var reinfType = internalProductType.isWall() ? ReinforcementType.Area : ReinforcementType.AreaExtended;
      ItReinfTypeArea e;
      if (elementType != ElementType.wall)
        e = new ItReinfTypeAreaSlab();
      else
        e = new ItReinfTypeAreaWall();
      e.readFromConfig(node, reinfType);

      return new AreaReinforcementTypeFromUserConfiguration(document, e, productType, elementType);
    }

    /// <summary>
    /// Returns null for a null assembly, for the None product type, when the parts list is null, or
    /// when no part yields options.
    /// </summary>
    internal static IReinforcementOptions GetOptionsFromAssembly(Autodesk.Revit.DB.AssemblyInstance assemblyInstance, PrecastProductType precastProductType)
    {
      if (assemblyInstance == null)
        return null;

      if (precastProductType == PrecastProductType.None)
        return null;

      var isWall = EnumUtils.ProductTypeToJalranix(precastProductType).isWall();

      var document = assemblyInstance.Document;
      var parts = assemblyInstance.getParts();
      if (parts.isNull())
        return null;

      // Parts without data stored under ItBase.guid are skipped. The first part whose settings
      // come back non-null decides the result.
      foreach (var element in parts.Select(part => part.load<ItBasePart>(ItBase.guid)).Where(element => element.isNotNull()))
      {
        IReinforcementApiOptions userOptions =
          isWall ? (IReinforcementApiOptions)GetReinfSettingsFromWallData(element) : GetReinfSettingsFromSlabData(element);

        if (userOptions != null)
          return ReinforcementOptionsContainer.Create(document, userOptions);
      }

      return null;
    }

    private static WallReinforcementOptions GetReinfSettingsFromWallData(ItBasePart data)
    {
      // A part that is not ItWallElement gives WallReinforcementOptions.Empty instead of null.
      if (!(data is ItWallElement wallData))
        return WallReinforcementOptions.Empty;

      var reinfTypeArea = wallData.reinfTypeArea as ItReinfTypeAreaWall;
      var reinfTypeWallEdge = wallData.reinfTypeEdge;
      return WallReinforcementOptions.Create(reinfTypeArea, reinfTypeWallEdge);
    }
    
    /// <summary>
    /// The 'as' cast passes null to Create when the stored area type is not a slab area type.
    /// </summary>
    private static SlabReinforcementOptions GetReinfSettingsFromSlabData(ItBasePart data) =>
      SlabReinforcementOptions.Create(data.reinfTypeArea as ItReinfTypeAreaSlab);
  }
}

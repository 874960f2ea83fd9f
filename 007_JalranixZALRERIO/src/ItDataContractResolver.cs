using System;
using System.Runtime.Serialization;
using System.Xml;

namespace Jalranix.ZALRERIO
{
  /// <summary>
  /// There has to be some sort of mapping between old and new Concrete Types,
  /// because the class has been changed from multiple assemblies to a single new one.
  /// </summary>
  public class ItDataContractResolver : DataContractResolver
  {
    /// <summary>
    /// Maps incoming type names from stored data to current types before resolving.
    /// </summary>
    public override Type ResolveName(string typeName, string typeNamespace, Type declaredType, DataContractResolver knownTypeResolver)
    {
      // This will ensure all assembly names are replaced after the namespaces changed, so ConcreteTypes can be found again
      typeName = ReplaceOldAssemblyNames(typeName);

      // Only the two product namespaces are mapped here; everything else goes to the default
      // resolver.
      if (!typeNamespace.StartsWith("Jalranix.ZALRERIO") && !typeNamespace.StartsWith("Autodesk.Precast"))
        return knownTypeResolver.ResolveName(typeName, typeNamespace, declaredType, knownTypeResolver);
      else
      {
        // allow other ItConcreteTypes, else must use ItDummyData
        var type = Type.GetType(typeNamespace + "." + typeName);
        // Unknown product types fall back to ItDummyData so deserialization continues instead of
        // failing.
        if (type == null)
          type = Type.GetType("Jalranix.ZALRERIO.ItDummyData");
        return type;
      }
    }

    public override bool TryResolveType(Type type, Type declaredType, DataContractResolver knownTypeResolver, out XmlDictionaryString typeName, out XmlDictionaryString typeNamespace)
    {
      var concreteTypeNamespace = type.Namespace ?? string.Empty;
      if (!concreteTypeNamespace.StartsWith("Jalranix.ZALRERIO") && !concreteTypeNamespace.StartsWith("Autodesk.Precast"))
        return knownTypeResolver.TryResolveType(type, declaredType, knownTypeResolver, out typeName, out typeNamespace);

      typeNamespace = new XmlDictionaryString(XmlDictionary.Empty, type.Namespace, 0);
      // Writes the assembly name into the type name so ResolveName can find the type through
      // Type.GetType.
      typeName = new XmlDictionaryString(XmlDictionary.Empty, type.Name + ", " + type.Assembly.GetName().Name, 0);
      return true;
    }

    /// <summary>
    /// Replaces assembly names with old legacy names if there are any.
    /// </summary>
    /// <param name="input"></param>
    /// <returns></returns>
    private string ReplaceOldAssemblyNames(string input)
    {
      // Plain substring replacement applied in this order; a name that contains another old name
      // as a substring is rewritten by whichever Replace runs first.
      return input.Replace("JalranixBase", "Autodesk.Precast.Base")
        .Replace("JalranixCNC", "Autodesk.Precast.CNC")
        .Replace("CNCExport", "Autodesk.Precast.CNCExport")
        .Replace("Autodesk.Precast.Autodesk.Precast.CNCExport", "Autodesk.Precast.CNCExport")
        .Replace("JalranixCommands", "Autodesk.Precast.Commands")
        .Replace("JalranixCore", "Autodesk.Precast.Application")
        .Replace("JalranixGe", "Autodesk.Precast.Geometry")
        .Replace("JalranixGui", "Autodesk.Precast.UI")
        .Replace("JalranixLocalization", "Autodesk.Precast.Localization")
        .Replace("JalranixPrecastApi", "Autodesk.Precast.API")
        .Replace("MivoVel", "Autodesk.Precast.RevitUI")
        .Replace("JalranixRvtBase", "Autodesk.Precast.RevitBase")
        .Replace("JalranixRvtGeometry", "Autodesk.Precast.RevitGeometry")
        .Replace("JalranixShopDrawings", "Autodesk.Precast.ShopDrawings")
        .Replace("JalranixSlab", "Autodesk.Precast.Slab")
        .Replace("JalranixWall", "Autodesk.Precast.Wall");
    }
  }
}

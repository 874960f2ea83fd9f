/*
 * Holds the settings for one wall width: top and bottom family and type names, resolved to
 * FamilySymbols. The symbols come from a static cache keyed by document and then by "family#type".
 * topSymbol and bottomSymbol look in the cache first. Only when that yields null do they ask the
 * document, with LoadBehaviour.Ignore, and they cache any symbol found.
 */
using Jalranix.ZALRERIO.Exceptions;
using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace Jalranix.ZALRERIO.PrecastWall.DowelsAndTubes;

public class ItDowelsAndTubesSetting
{
    /// <summary>
    /// Shared by all instances; each document stays as a key until clearCache is called.
    /// </summary>
    private static readonly Dictionary<Document, Dictionary<string, FamilySymbol>> mCache = [];

    public double width { get; set; }

    public string topFamily { get; set; }

    public string topFamilyType { get; set; }

    public string bottomFamily { get; set; }

    public string bottomFamilyType { get; set; }

    public FamilySymbol topSymbol(Document doc)
    {
        var symbol = getSymbol(doc, topFamily, topFamilyType);
        if (symbol == null)
        {
            symbol = doc.getSymbol(ProductType.DowelsAndTubes, FamilyGroup.PrecastParts, topFamily, topFamilyType,
                LoadBehaviour.Ignore);
            if (symbol != null)
                cache(symbol);
        }

        return symbol;
    }

    public FamilySymbol bottomSymbol(Document doc)
    {
        var symbol = getSymbol(doc, bottomFamily, bottomFamilyType);
        if (symbol == null)
        {
            symbol = doc.getSymbol(ProductType.DowelsAndTubes, FamilyGroup.PrecastParts, bottomFamily, bottomFamilyType,
                LoadBehaviour.Ignore);
            if (symbol != null)
                cache(symbol);
        }

        return symbol;
    }

    /// <summary>
    /// Returns null when the document has no entry yet or the "family#type" key is absent.
    /// </summary>
    public static FamilySymbol getSymbol(Document doc, string family, string type)
    {
        Dictionary<string, FamilySymbol> dictionary;
        FamilySymbol symbol = null;
        if (mCache.TryGetValue(doc, out dictionary) &&
            !dictionary.TryGetValue(family + "#" + type, out symbol))
            symbol = null;
        return symbol;
    }

    public static void cache(FamilySymbol symbol)
    {
        if (symbol == null)
            return;
        if (!mCache.TryGetValue(symbol.Document, out var dictionary))
        {
            dictionary = new Dictionary<string, FamilySymbol>();
            mCache[symbol.Document] = dictionary;
        }

        // The key is built from the symbol's own family and type names, so a later lookup hits
        // only when the configured names are exactly equal to these.
        dictionary[symbol.Family.Name + "#" + symbol.Name] = symbol;
    }

    public static void clearCache()
    {
        mCache.Clear();
    }
}

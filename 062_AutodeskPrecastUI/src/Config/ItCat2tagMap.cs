/*
 * Builds a fixed lookup from one Revit BuiltInCategory value to another, held in a single public
 * static dictionary that other code reads by key. A static constructor fills the table with 311
 * entries before any code can reach the field, so the first reader never sees it half-built. Most
 * entries, 288 of them, pair their key with -1. The other 23 point at one of eleven other category
 * values, and several keys share the same target. No target is also a key, so looking up the
 * result of a lookup always misses.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
namespace Autodesk.Precast.UI.Config;

/// <summary>
/// The class is internal and its field is public, so the table can be reached from anywhere in this
/// assembly but not from outside it. It has no instance members, so creating an instance gives no
/// access to anything the static field does not already give.
/// </summary>
internal class ItCat2tagMap
{
    /// <summary>
    /// Readonly fixes only the reference to the dictionary, not its contents, so any code in the
    /// assembly can still add, change or remove entries through the indexer. A category with no
    /// entry makes the indexer throw KeyNotFoundException, so lookups over arbitrary categories
    /// need TryGetValue or ContainsKey. For example, TryGetValue on -2009028 returns false and sets
    /// the out value to the enum default, 0. A Dictionary supports many readers at once only while
    /// nothing writes to it, so any change after start-up has to keep readers out.
    /// </summary>
    public static readonly Dictionary<BuiltInCategory, BuiltInCategory> cat2tagMap = new Dictionary<BuiltInCategory, BuiltInCategory>();

    /// <summary>
    /// The runtime runs this constructor at most once, before the first access to cat2tagMap. If it
    /// threw, the type would be unusable for the rest of the process. Every write uses the indexer
    /// rather than Add, so a repeated key would silently replace the earlier value instead of
    /// throwing. As listed, the keys rise strictly from -2009606 to -2000011, so no key repeats and
    /// the order of the writes does not affect the finished table. New entries should keep this
    /// ascending order so that a repeat is easy to spot.
    /// </summary>
    static ItCat2tagMap()
    {
        // Each line converts a long literal to the enum with an explicit cast. Every value here
        // lies between -2009606 and -1, well inside the 32-bit range, so the unchecked block does
        // not change any result. The cast does not check that a value names an enum member; it
        // stores whatever number it is given. Keys -2009606 and -2009605 share the target -2005030
        // with -2001336 further down, so changing that target means editing all three lines.
        unchecked { cat2tagMap[(BuiltInCategory)(-2009606L)] = (BuiltInCategory)(-2005030L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2009605L)] = (BuiltInCategory)(-2005030L); }
        // -2009532 is the only key that maps to -2003405. That target lies between the keys
        // -2003411 and -2003404 but is not a key itself, so looking it up again finds nothing.
        unchecked { cat2tagMap[(BuiltInCategory)(-2009532L)] = (BuiltInCategory)(-2003405L); }
        // Keys -2009531 through -2009500 map to -1, except -2009520. The run has gaps: -2009530
        // and -2009525 have no entry. A lookup of those values reports a missing key rather than
        // returning -1, so callers must treat "absent" and "mapped to -1" as separate outcomes.
        unchecked { cat2tagMap[(BuiltInCategory)(-2009531L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2009529L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2009528L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2009527L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2009526L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2009524L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2009523L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2009522L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2009521L)] = (BuiltInCategory)(-1L); }
        // -2009520 is the only key in the -2009531 to -2009500 run with a target other than -1,
        // and it is the only key that maps to -2005009.
        unchecked { cat2tagMap[(BuiltInCategory)(-2009520L)] = (BuiltInCategory)(-2005009L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2009519L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2009518L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2009517L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2009516L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2009515L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2009514L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2009513L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2009512L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2009511L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2009510L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2009509L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2009508L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2009507L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2009506L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2009505L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2009504L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2009503L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2009502L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2009501L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2009500L)] = (BuiltInCategory)(-1L); }
        // -2009030 maps to -1 and starts a small cluster. Its neighbours up to -2009016 all point
        // at -2009022, which is itself left out of the keys.
        unchecked { cat2tagMap[(BuiltInCategory)(-2009030L)] = (BuiltInCategory)(-1L); }
        // Seven keys, -2009029, -2009027, -2009026 and -2009019 through -2009016, all map to
        // -2009022. The values -2009028 and -2009025 through -2009020 have no entry. Looking up
        // -2009022, the shared target, therefore fails, as does looking up its neighbour -2009021.
        unchecked { cat2tagMap[(BuiltInCategory)(-2009029L)] = (BuiltInCategory)(-2009022L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2009027L)] = (BuiltInCategory)(-2009022L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2009026L)] = (BuiltInCategory)(-2009022L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2009019L)] = (BuiltInCategory)(-2009022L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2009018L)] = (BuiltInCategory)(-2009022L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2009017L)] = (BuiltInCategory)(-2009022L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2009016L)] = (BuiltInCategory)(-2009022L); }
        // -2009013 and -2009000 both map to -2009020. The keys between them, -2009012, -2009009,
        // -2009006 and -2009003, step down by three and all map to -1. Values such as -2009011
        // have no entry at all.
        unchecked { cat2tagMap[(BuiltInCategory)(-2009013L)] = (BuiltInCategory)(-2009020L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2009012L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2009009L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2009006L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2009003L)] = (BuiltInCategory)(-1L); }
        // -2009000 is the second key that maps to -2009020. No key is given for -2009001 or
        // -2009002, or for anything between -2009000 and -2008163.
        unchecked { cat2tagMap[(BuiltInCategory)(-2009000L)] = (BuiltInCategory)(-2009020L); }
        // Keys -2008163 through -2008000 form the longest early run. All 61 of them map to -1
        // except -2008099. Many values in this span have no entry, for example -2008162 and
        // -2008158, so callers cannot assume that a value in the range is covered.
        unchecked { cat2tagMap[(BuiltInCategory)(-2008163L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2008161L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2008160L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2008159L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2008157L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2008152L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2008150L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2008149L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2008141L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2008140L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2008139L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2008138L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2008137L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2008136L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2008135L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2008134L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2008132L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2008130L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2008128L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2008126L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2008125L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2008124L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2008123L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2008122L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2008118L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2008117L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2008116L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2008108L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2008107L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2008101L)] = (BuiltInCategory)(-1L); }
        // -2008099 is the only key in its run with a target other than -1, and it maps to
        // -2008100. That target lies between the keys -2008101 and -2008099 but is left out of the
        // keys, so a second lookup on the result misses.
        unchecked { cat2tagMap[(BuiltInCategory)(-2008099L)] = (BuiltInCategory)(-2008100L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2008089L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2008087L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2008085L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2008083L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2008081L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2008079L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2008077L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2008075L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2008072L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2008069L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2008066L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2008062L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2008055L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2008054L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2008053L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2008051L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2008050L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2008049L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2008045L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2008044L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2008043L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2008039L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2008037L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2008036L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2008023L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2008021L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2008020L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2008016L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2008015L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2008013L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2008010L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2008001L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2008000L)] = (BuiltInCategory)(-1L); }
        // Keys -2003605 through -2003100, 27 entries in total, all map to -1. -2003405, the target
        // of -2009532 above, falls inside this span but has no entry of its own.
        unchecked { cat2tagMap[(BuiltInCategory)(-2003605L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2003602L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2003601L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2003600L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2003417L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2003416L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2003414L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2003413L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2003412L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2003411L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2003404L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2003403L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2003400L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2003327L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2003326L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2003325L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2003324L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2003308L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2003307L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2003306L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2003305L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2003304L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2003303L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2003302L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2003200L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2003101L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2003100L)] = (BuiltInCategory)(-1L); }
        // -2002000 stands alone between -2003100 and -2001393. No other key lies in that interval,
        // so every other value there is absent from the table.
        unchecked { cat2tagMap[(BuiltInCategory)(-2002000L)] = (BuiltInCategory)(-1L); }
        // Keys -2001393 through -2001340, thirteen entries, all map to -1. The gap between
        // -2001390 and -2001370 is not filled.
        unchecked { cat2tagMap[(BuiltInCategory)(-2001393L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2001392L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2001391L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2001390L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2001370L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2001360L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2001354L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2001350L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2001344L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2001343L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2001342L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2001341L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2001340L)] = (BuiltInCategory)(-1L); }
        // -2001336 maps to -2005030, the same target as the first two keys, -2009606 and -2009605.
        // No key lies in the -2005000 range, so none of the targets that start with -2005 can be
        // looked up in turn.
        unchecked { cat2tagMap[(BuiltInCategory)(-2001336L)] = (BuiltInCategory)(-2005030L); }
        // Keys -2001335 through -2001333 map to -1. -2001332 and -2001331 have no entry, so they
        // report a missing key, not -1.
        unchecked { cat2tagMap[(BuiltInCategory)(-2001335L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2001334L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2001333L)] = (BuiltInCategory)(-1L); }
        // -2001330 is the only key that maps to -2005018.
        unchecked { cat2tagMap[(BuiltInCategory)(-2001330L)] = (BuiltInCategory)(-2005018L); }
        // Four keys map to -2005015: -2001329, -2001327, -2001321 and -2001320. They are
        // interleaved with keys that map to -1, namely -2001328 and -2001326 through -2001322.
        // Neighbouring values can therefore give different results: -2001329 returns -2005015
        // while -2001328 returns -1.
        unchecked { cat2tagMap[(BuiltInCategory)(-2001329L)] = (BuiltInCategory)(-2005015L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2001328L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2001327L)] = (BuiltInCategory)(-2005015L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2001326L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2001325L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2001324L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2001323L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2001322L)] = (BuiltInCategory)(-1L); }
        // -2001321 and -2001320 close the group of four keys that map to -2005015. Below them the
        // table jumps to -2001302.
        unchecked { cat2tagMap[(BuiltInCategory)(-2001321L)] = (BuiltInCategory)(-2005015L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2001320L)] = (BuiltInCategory)(-2005015L); }
        // Keys -2001302 through -2000025, 137 entries in a row, all map to -1. The span has many
        // gaps, for example -2001301, -2000999 and -2000599, which have no entry. So a value that
        // falls between two keys mapped to -1 is not itself covered.
        unchecked { cat2tagMap[(BuiltInCategory)(-2001302L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2001300L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2001272L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2001271L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2001266L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2001265L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2001263L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2001262L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2001260L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2001220L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2001180L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2001160L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2001140L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2001121L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2001120L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2001100L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2001060L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2001040L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2001000L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000996L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000951L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000950L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000949L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000948L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000947L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000946L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000937L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000936L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000935L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000934L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000933L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000932L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000931L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000930L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000924L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000921L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000920L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000919L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000831L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000700L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000617L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000616L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000615L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000614L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000613L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000612L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000611L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000610L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000609L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000608L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000607L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000606L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000605L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000604L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000603L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000602L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000601L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000600L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000598L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000597L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000596L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000595L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000594L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000593L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000592L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000591L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000590L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000588L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000587L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000586L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000585L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000584L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000583L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000582L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000581L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000580L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000576L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000560L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000551L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000543L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000542L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000541L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000540L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000500L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000340L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000323L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000321L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000320L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000304L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000303L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000288L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000287L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000286L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000285L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000284L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000271L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000269L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000196L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000194L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000190L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000181L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000180L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000173L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000171L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000170L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000165L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000164L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000163L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000162L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000161L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000160L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000151L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000132L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000128L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000127L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000126L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000124L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000120L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000100L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000080L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000079L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000078L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000077L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000066L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000065L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000051L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000045L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000044L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000043L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000042L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000038L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000035L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000032L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000031L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000029L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000027L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000025L)] = (BuiltInCategory)(-1L); }
        // -2000023 is the first key since -2001320 with a target other than -1. It maps to
        // -2000460, which is left out of the keys.
        unchecked { cat2tagMap[(BuiltInCategory)(-2000023L)] = (BuiltInCategory)(-2000460L); }
        // Keys -2000022 through -2000016 map to -1. The odd values between them, such as -2000021,
        // have no entry.
        unchecked { cat2tagMap[(BuiltInCategory)(-2000022L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000020L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000018L)] = (BuiltInCategory)(-1L); }
        unchecked { cat2tagMap[(BuiltInCategory)(-2000016L)] = (BuiltInCategory)(-1L); }
        // -2000014 maps to -2000450. -2000013 and -2000012 have no entry, so looking them up
        // reports a missing key.
        unchecked { cat2tagMap[(BuiltInCategory)(-2000014L)] = (BuiltInCategory)(-2000450L); }
        // -2000011 is the highest key and the last entry. Its target, -2005011, is the only one
        // that this key maps to. New keys above -2000011 belong after this line to keep the
        // ascending order.
        unchecked { cat2tagMap[(BuiltInCategory)(-2000011L)] = (BuiltInCategory)(-2005011L); }
    }
}

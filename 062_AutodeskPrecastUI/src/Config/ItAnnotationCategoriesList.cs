/*
 * Builds one shared list of 178 Revit BuiltInCategory values, each made by casting a raw negative
 * integer, and exposes it through a single public static field. The static constructor is the only
 * code that fills the list. The runtime runs it once, before the field is first read, so every
 * reader sees the same fully populated instance. Entries go in ascending numeric order, from
 * -2009656 up to -2000083, with no duplicates. Nothing in the class removes or changes them
 * afterwards. Callers share the list object itself, so a change made through the field by one
 * caller is visible to all others.
 */
using System.Collections.Generic;

namespace Autodesk.Precast.UI.Config
{
    // this is a local file which contains only annotation categories
    class ItAnnotationCategoriesList
    {
        /// <summary>
        /// The readonly modifier fixes only which List instance the field points to, so Add, Remove
        /// or Clear on it still succeed and change the set for everyone. The class has no access
        /// modifier, so it is internal, and that limits this public field to code in the same
        /// assembly. Because it is a List rather than a set, a membership test with Contains walks
        /// the entries one by one, comparing the enum values by their underlying integers. A value
        /// that is not in the list therefore costs all 178 comparisons.
        /// </summary>
        public static readonly List<Autodesk.Revit.DB.BuiltInCategory> annotationCategoriesList;

        /// <summary>
        /// The runtime runs this static constructor at most once per app domain, before the first
        /// access to annotationCategoriesList. It holds back other threads that touch the type
        /// until it finishes, so no reader can see a half-filled list. If any statement here threw,
        /// the type would stay uninitialised, and every later access to the field would raise
        /// TypeInitializationException.
        /// </summary>
        static ItAnnotationCategoriesList()
        {
            // The list must exist before the first Add below, or those calls would throw
            // NullReferenceException. No initial capacity is given, so the backing array grows in
            // steps as the 178 entries arrive; this happens only once.
            annotationCategoriesList = new List<Autodesk.Revit.DB.BuiltInCategory>();
            // Each entry is an explicit cast from int to the enum. C# allows such a cast for any
            // integer and does not check that the enum declares a member with that value. A number
            // the referenced Revit API does not define is therefore still stored, raises no error
            // here, and never equals a defined category. The first 19 entries are the -2009xxx
            // values, starting with eight consecutive ones from -2009656 to -2009649.
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2009656));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2009655));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2009654));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2009653));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2009652));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2009651));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2009650));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2009649));
            // The consecutive run ends here, and the list jumps to -2009608, so every value from
            // -2009648 to -2009609 is left out. The list holds single values, not ranges. A range
            // test between -2009656 and -2000083 would wrongly accept, for example, -2009620,
            // which no line adds. A new value keeps the list's ascending order only if it is
            // inserted at the position matching its number.
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2009608));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2009040));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2009028));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2009025));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2009022));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2009021));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2009020));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2009015));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2009011));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2009010));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2009005));
            // This line starts the -2008xxx block of 31 entries, running from -2008155 up to
            // -2008003. The values are mostly scattered, with short consecutive runs such as
            // -2008061 through -2008056.
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2008155));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2008154));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2008153));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2008151));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2008133));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2008131));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2008129));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2008127));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2008115));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2008100));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2008088));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2008086));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2008084));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2008082));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2008080));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2008078));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2008076));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2008074));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2008061));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2008060));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2008059));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2008058));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2008057));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2008056));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2008048));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2008047));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2008017));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2008014));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2008005));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2008004));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2008003));
            // -2007004 is the only entry taken from the -2007xxx range. The list then moves
            // straight to nine -2006xxx values, -2006110 through -2006000.
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2007004));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2006110));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2006100));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2006090));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2006080));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2006060));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2006045));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2006040));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2006020));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2006000));
            // This line opens the largest block outside the -2000xxx range: 38 entries from
            // -2005255 to -2005001. It begins with the six consecutive values -2005255 to -2005250
            // and then jumps to -2005130.
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2005255));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2005254));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2005253));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2005252));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2005251));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2005250));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2005130));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2005111));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2005110));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2005100));
            // From -2005030 the values run consecutively up to -2005001, except that -2005024 and
            // -2005005 are skipped. A Contains test for either of those two returns false,
            // although both of their neighbours are present.
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2005030));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2005029));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2005028));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2005027));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2005026));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2005025));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2005023));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2005022));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2005021));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2005020));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2005019));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2005018));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2005017));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2005016));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2005015));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2005014));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2005013));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2005012));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2005011));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2005010));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2005009));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2005008));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2005007));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2005006));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2005004));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2005003));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2005002));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2005001));
            // No entry comes from the -2004xxx or -2002xxx ranges. The list passes from -2005001
            // to two -2003xxx values, then three -2001xxx values, before the final block.
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2003410));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2003405));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2001355));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2001269));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2001267));
            // The remaining 75 entries, from -2000970 to -2000083, all lie in the -2000xxx range
            // and form the largest single block of the list.
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2000970));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2000956));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2000955));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2000944));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2000942));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2000941));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2000940));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2000939));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2000938));
            // Consecutive groups of four, such as -2000903 to -2000900 here and -2000713 to
            // -2000710 just after, are written one value per line rather than as ranges. Deleting
            // any one line removes exactly one category and leaves its neighbours in place.
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2000903));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2000902));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2000901));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2000900));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2000713));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2000712));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2000711));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2000710));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2000570));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2000552));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2000550));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2000549));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2000548));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2000547));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2000544));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2000539));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2000538));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2000537));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2000536));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2000535));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2000530));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2000515));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2000510));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2000501));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2000485));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2000480));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2000460));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2000450));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2000404));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2000403));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2000401));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2000400));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2000350));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2000302));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2000301));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2000300));
            // -2000283 to -2000280 form another run of four consecutive values. The list then
            // skips to -2000270, so the nine values between them are not members.
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2000283));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2000282));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2000281));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2000280));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2000270));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2000268));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2000266));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2000265));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2000264));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2000263));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2000261));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2000260));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2000240));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2000223));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2000220));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2000202));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2000201));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2000200));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2000198));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2000197));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2000193));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2000191));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2000150));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2000133));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2000131));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2000130));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2000129));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2000125));
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2000107));
            // This is the last and numerically largest entry. After it the constructor returns,
            // and the list holds exactly 178 values. The field stays mutable, so that count holds
            // only until some caller adds to or removes from the shared list.
            annotationCategoriesList.Add((Autodesk.Revit.DB.BuiltInCategory)(-2000083));
        }
    }
}

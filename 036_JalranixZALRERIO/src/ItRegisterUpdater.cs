/*
 * Provides a base for updater registration and named accessors for position-number tuples. In the
 * base, every virtual member does nothing or returns null. The shared instance slot is static and
 * protected, and nothing here assigns it, so instance stays null until a derived class stores an
 * object in m_instance. The tuple extensions only rename Item1 to Item4 as level, elevation,
 * startPosNo and locked, for both the three-item and four-item tuple shapes.
 */
using System;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO
{
	public class ItRegisterUpdaterBase
	{
		protected static  ItRegisterUpdaterBase   m_instance ;
		protected         ItRegisterUpdaterBase   ()	                                          {}
		public static     ItRegisterUpdaterBase   instance                                    { get { return m_instance ; } }
		public virtual    void                    registerAll                 (Document document)	{ }
		public virtual    void                    addFamilySymbolToFilter     (FamilySymbol symbol, Document document, bool register = true ) {	}
		public virtual    UpdaterId               getUpdaterId                ()                { return null; }
	}

	public static class ItPosNoExtensions
    {
		public static string level(this Tuple<string, double, int, bool> tuple)
		{ return tuple.Item1; }
		public static double elevation(this Tuple<string, double, int, bool> tuple)
		{ return tuple.Item2; }
		public static int startPosNo(this Tuple<string, double, int, bool> tuple)
		{ return tuple.Item3; }
		public static bool locked(this Tuple<string, double, int, bool> tuple)
		{ return tuple.Item4; }
		public static string level(this Tuple<string, double, int> tuple)
		{ return tuple.Item1; }
		public static double elevation(this Tuple<string, double, int> tuple)
		{ return tuple.Item2; }
		public static int startPosNo(this Tuple<string, double, int> tuple)
		{ return tuple.Item3; }
	}
}

/*
 * Reads and writes a host's rebar cover through a built-in parameter that holds the id of a
 * RebarCoverType element, using that type's CoverDistance.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

namespace Jalranix.ZALRERIO
{
	public static class HostObjectExtensions
	{
		public static bool getRebarCover(this HostObject host, BuiltInParameter buildInParamCover, out double dCover)
		{
			// If any step fails, from a missing parameter to an element that is not a
			// RebarCoverType, the result is false with dCover left at 0.
			dCover = 0;
			// workaround because of failure of Floor.TopRebarCover; no access to RebarCoverType
			Parameter pCover = host.get_Parameter(buildInParamCover);
			if (pCover != null)
			{
				ElementId plcover = pCover.AsElementId();
				if (plcover != null)
				{
					RebarCoverType coverType = host.Document.GetElement(plcover) as RebarCoverType;
					if (coverType != null)
					{
						dCover = coverType.CoverDistance;
						return true;
					}
				}
			}
			return false;
		}

		public static bool setRebarCover(this HostObject host, BuiltInParameter buildInParamCover, double dCover)
		{
			Parameter pCover = host.get_Parameter(buildInParamCover);
			if (pCover != null)
			{
				ElementId plcover = pCover.AsElementId();
				if (plcover != null)
				{
					RebarCoverType coverType = host.Document.GetElement(plcover) as RebarCoverType;
					if (coverType != null)
					{
						// The distance is written on the cover type element itself, so every host
						// using that type changes, and the call must run inside an open
						// transaction.
						coverType.CoverDistance = dCover;
						return true;
					}
				}
			}
			return false;
		}
	}
}

/*
 * Surface graph direction modes; the obsolete SpecifiedDirectionX shares the value 2 with
 * CustomLocalPlane.
 */
using System;

namespace Autodesk.Revit.DB.ResultsBuilder
{
	public enum SurfaceGraphDirectionType
	{
		Unknown = 0,

		Default = 1,

		CustomLocalPlane = 2,

        [Obsolete("Use CustomLocalPlane")]
		SpecifiedDirectionX = 2
	}
}

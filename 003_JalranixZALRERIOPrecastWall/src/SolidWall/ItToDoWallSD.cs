/*
 * Work item for a WallSD wall that exposes its element data typed as wall, field or part data;
 * each property returns null when the data is of another type.
 */
using Autodesk.Revit.DB;
using System.Runtime.Serialization.Json;

namespace Jalranix.ZALRERIO.PrecastWall.SolidWall
{
	public class ItToDoWallSD : ItToDoWallLF
	{
    public ItToDoWallSD(Wall wall, string sName) : base(wall, sName) { }
    public ItWallSD wallSD { get { return elemInfo.data as ItWallSD; } }
    public ItWallFieldSD wallFieldSD { get { return elemInfo.data as ItWallFieldSD; } }
    public ItWallPartSD wallPartSD { get { return elemInfo.data as ItWallPartSD; } }
	}
}

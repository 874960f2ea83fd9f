/*
 * Holds the work record for one wall that the wall update passes fill and read. It keeps the wall,
 * the connection type at its start and end, the neighbour line segments, the connection edges, the
 * panel gaps and the pairs of connected hosts. The constructor creates empty lists for the
 * connection edges and the connection pairs. The neighbour list stays null until the neighbour
 * pass stores one. ItToDoWallLF and ItToDoWallML add no members of their own.
 */
using System;
using System.Collections.Generic;

using Autodesk.Revit;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;

using Jalranix.ZALRERIO;
using Jalranix.ZALRERIO.Geometry;
using Jalranix.ZALRERIO.Exceptions;
using Jalranix.ZALRERIO.Reinforcement;
using Autodesk.Revit.DB.ExtensibleStorage;
using System.Linq.Expressions;



namespace Jalranix.ZALRERIO.PrecastWall
{
	////////////////////////////////////////////////////////////////////////////////
	public class ItToDoWall : ItToDo
	{
		// --------------------------------------------------------------------------
		public Wall					wall			{ get; set; } = null;
		public Part					part			{ get { return (Part)elemInfo.elem; } }
		/// <summary>
		/// ItUpdateWallLF.determineNeighbours copies these values from the connection helper.
		/// </summary>
		public ConnectionPriority	connectionTypeStart	{ get; set; }
		public ConnectionPriority	connectionTypeEnd	{ get; set; }

		// this is where results of findCorrectNeighbors are stored
		public List<KeyValuePair<ItGeLineSeg3d,bool>> arrayNeighbours { get; set; } = null;
		/// <summary>
		/// Starts as an empty list in the constructor, whereas arrayNeighbours stays null until the
		/// neighbour pass runs.
		/// </summary>
		public List<ItConnectionEdge> connectionEdges { get; set; } = null;

		/// <summary>
		/// Both gaps stay 0 until ItUpdateWallLF.createGaps copies in the values returned by
		/// getGaps.
		/// </summary>
		public double				gapInHeight		{ get; set; } = 0;
		public double				gapInWidth		{ get; set; } = 0;

		/// <summary>
		/// Each tuple pairs the UniqueId of a proxy's host with the UniqueId of a neighbour proxy's
		/// host. setConnectionList clears and refills this list.
		/// </summary>
		public List<Tuple<string,string>> listConnections { get; set; } = null;

		// --------------------------------------------------------------------------
		public ItToDoWall(Wall wall, string sName) : base(wall.Document, sName)
		{
			this.wall					= wall;
			this.connectionEdges		= new List<ItConnectionEdge>();
			this.listConnections		= new List<Tuple<string,string>>();
		}
	}

	////////////////////////////////////////////////////////////////////////////////
	public class ItToDoWallLF : ItToDoWall
	{
		// --------------------------------------------------------------------------
		public ItToDoWallLF(Wall wall, string sName) : base(wall, sName)
		{
		}
	}
	
	////////////////////////////////////////////////////////////////////////////////
	public class ItToDoWallML : ItToDoWallLF
	{
		// --------------------------------------------------------------------------
		public ItToDoWallML(Wall wall, string sName) : base(wall, sName)
		{
		}
	}


}

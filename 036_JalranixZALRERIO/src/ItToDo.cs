using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO
{
	/// <summary>
	/// A named unit of pending work on one document: updates paired with an int, optional child
	/// items and attached data.
	/// </summary>
	public class ItToDo
	{
		public string					name				{ get; private set; }
		public List<Tuple<ItUpdateHandler, int>>	updates				{ get; set	; }
		public object					tag					{ get; set	; }
		public Document					doc					{ get; set	; }
		public ItElemInfo				elemInfo			{ get; set	; }
		public List<ItToDo>				todoChildren		{ get; set	; }
		public ItAnnotation				assemblyAnnotater	{ get; set	; }
		public AssembliesContainer		assembliesContainer	{ get; set	; }
		public ItToDo(Document document, string sName)
		{	updates				= new List<Tuple<ItUpdateHandler, int>>();
			tag					= null;
			doc					= document;
			todoChildren		= null;
			name				= sName;
		}
	}
}

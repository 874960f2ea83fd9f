using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

using Jalranix.ZALRERIO.Geometry;

using RalraNia;

namespace Jalranix.ZALRERIO
{
	#region ElementsRemoval
	/// <summary>
	///  Class with methods for deleting precast and structural elements
	///  </summary>
	public class ElementsRemoval
	{
		#region BuiltInCategory generic object list
		/// <summary>
		/// generic object list with elements to delete
		/// </summary>
		public static XDataType[] genericObjLst = Enum.GetValues(typeof(XDataType)).Cast<XDataType>().Except(new XDataType[] { XDataType.Rebar }).ToArray();
		#endregion

		#region Constructors
		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="elem"></param>
		public ElementsRemoval(Element elem)
		{
			_document = elem.Document;
			_elem = elem;
		}
		#endregion

		#region Private Variables
		private readonly Document _document;
		private readonly Element _elem;
		private XDataType[] _elemType;
		#endregion

		#region Public Methods
		/// <summary>
		/// execute process of deleting the prec assembly
		/// </summary>
		/// <param name="processType">type of process used for deleting</param>
		/// <param name="elemToDelete">precast element types</param>
		public void execute(ProcessType processType, params XDataType[] elemToDelete)
		{
			// if elemToDelete is empty then we have a problem and we do nothing.
			if (elemToDelete.none())
			{
				return;
			}

			// The requested types are kept for the whole call, because each RemovePrecastElements
			// built below filters by this same array, Rebar included.
			_elemType = elemToDelete;
			// if elemToDelete contains element Rebar, we need to remove area/ fabric reinforcement
			if (_elemType.Contains(XDataType.Rebar))
			{
				removeReinforcement(processType);
			}

			// Rebar is dropped here because reinforcement was already handled above; if nothing
			// else was requested, there is no generic pass.
			XDataType[] notReinforcementLst = elemToDelete.Except(new XDataType[] { XDataType.Rebar }).ToArray();
			if (notReinforcementLst.none())
			{
				return;
			}

			// if elements are generic, we need to separate them and delete them.
			if (genericObjLst.Contains(notReinforcementLst.First()))
			{
				removeGenericObjects(processType);
			}
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Remove area and fabric reinforcement.
		/// </summary>
		/// <param name="processType">process type</param>
		private void removeReinforcement(ProcessType processType)
		{
			// All four reinforcement classes are processed, one after another, with the same
			// process type. Each one only removes elements whose stored data type is in the
			// requested list.
			createInstanceAndRemoveElements<AreaReinforcement>(processType);
			createInstanceAndRemoveElements<FabricArea>(processType);
			createInstanceAndRemoveElements<Rebar>(processType);
			createInstanceAndRemoveElements<FabricSheet>(processType);
		}

		/// <summary>
		/// remove generic objects.
		/// </summary>
		/// <param name="processType">process type</param>
		private void removeGenericObjects(ProcessType processType)
		{
			createInstanceAndRemoveElements<FamilyInstance>(processType);
		}

		/// <summary>
		/// create an instance of the RemovePrecastElements class and delete elements.
		/// </summary>
		/// <typeparam name="RType">Generic type for elements</typeparam>
		/// <param name="processType">process type used for deleting</param>
		private void createInstanceAndRemoveElements<RType>(ProcessType processType)
			where RType : Element
		{
			if (_elem is null)
			{
				return;
			}
			// A new remover is built for each element class, so the RType filter in buildArray
			// matches the class asked for here.
			RemovePrecastElements<RType> myRemove = new RemovePrecastElements<RType>(_elem, _elemType);
			switch (processType)
			{
				case ProcessType.Box:
					{
						myRemove.deleteElementsByBoundingBox();
						break;
					}
				case ProcessType.Assembly:
					{
						myRemove.deleteElementsByAssembly();
						break;
					}
				case ProcessType.Host:
					{
						myRemove.deleteElementsByHost();
						break;
					}
				// An unknown process type deletes nothing.
				default:
					{
						break;
					}
			}
		}
		#endregion


		#region RemovePrecastElements
		/// <summary>
		/// Class with methods for deleting precast and structural elements
		/// </summary>
		/// <typeparam name="RType">generic type element</typeparam>
		private class RemovePrecastElements<RType>
			where RType : Element
		{
			#region Private Varibales
			private readonly Document _document;
			private readonly Element _elem;
			private readonly XDataType[] _elemType;
			/// <summary>
			/// This is a very small margin, converted from metres to feet, so elements that only
			/// touch the extents are still caught by the intersect filter.
			/// </summary>
			private double tolerance = ItBaseExtensions.MeterToFeet(1.0e-8);
			#endregion

			#region Constructors
			/// <summary>
			/// constructor
			/// </summary>
			/// <param name="elem"></param>
			/// <param name="elemType"></param>
			internal RemovePrecastElements(Element elem, params XDataType[] elemType)
			{
				_document = elem.Document;
				_elem = elem;
				_elemType = elemType;
			}
			#endregion

			#region Private Methods
			/// <summary>
			/// used for deleting - build an array based on id element.
			/// </summary>
			/// <param name="elements">list of elements</param>
			/// <param name="filteredElements">list of ids</param>
			private void buildArray(IEnumerable<Element> elements, List<ElementId> filteredElements)
			{
				foreach (Element elem in elements)
				{
					// Members of an assembly can be of any class, so elements that are not RType
					// are skipped.
					if (!(elem is RType))
					{
						continue;
					}
					else
					{
						// Elements with no stored generic-object data are never deleted, even when
						// they match by box, assembly or host.
						if (elem.load<ItGenericObjectData>(ItBase.guid) is ItGenericObjectData data)
						{
							if (_elemType.Contains(data.getXDataType()))
							{
								filteredElements.Add(elem.Id);
							}
						}
					}
				}
			}
			#endregion


			#region Internal Methods
			/// <summary>
			/// delete elements based on bounding box
			/// </summary>
			internal void deleteElementsByBoundingBox()
			{
				ItGeBoundBlock3d myBox = _elem.GetWorldExtents();
				// The box is swelled before it is turned into an outline, so faces that lie flush
				// with the element are counted as intersecting.
				myBox.swell(tolerance);
				Outline myOutline = new Outline((XYZ)myBox.minPoint, (XYZ)myBox.maxPoint);
				BoundingBoxIntersectsFilter boundingBoxFilter = new BoundingBoxIntersectsFilter(myOutline);
				// This collection can include the element itself, if it is an RType. Its own
				// stored type then decides whether it is removed as well.
				var elems = GetElemsOfRType(boundingBoxFilter);
				if (elems.none())
				{
					return;
				}
				deleteHelper(elems);
			}

			/// <summary>
			/// delete elements based on assembly instance
			/// </summary>
			internal void deleteElementsByAssembly()
			{
				// delete elements based on assembly
				ElementId id = _elem.AssemblyInstanceId;

				// if there is no assembly, then we cannot delete by assembly.
				if (!id.isValid())
				{
					return;
				}

				AssemblyInstance assembly = _document.GetElement(id) as AssemblyInstance;
				if (assembly is null)
				{
					return;
				}

				// Members that fail to resolve, or are of another class, are dropped by OfType.
				var newElements = assembly.GetMemberIds().Select(id => _document.GetElement(id)).OfType<RType>();
				deleteHelper(newElements);
			}

			/// <summary>
			/// Get a list of elements based on bounding box
			/// </summary>
			/// <param name="boundingBoxFilter">bounding box</param>
			/// <returns>list of elements</returns>
			private IList<Element> GetElemsOfRType(BoundingBoxIntersectsFilter boundingBoxFilter = null)
			{
				FilteredElementCollector collector = new FilteredElementCollector(_document);
				collector.WhereElementIsNotElementType();
				collector.OfClass(typeof(RType));
				IList<Element> elems = collector.ToElements();
				// When a filter is given, the list is collected again after the filter is added,
				// so the unfiltered result is thrown away.
				if (boundingBoxFilter is object)
				{
					elems.Clear();
					collector.WherePasses(boundingBoxFilter);
					// synchronize with the Revit document
					elems = collector.ToElements();
				}
				return elems;
			}

			/// <summary>
			/// delete elements that are hosted by the element
			/// </summary>
			internal void deleteElementsByHost()
			{
				var elems = GetElemsOfRType();
				if (elems.none())
				{
					return;
				}
				// Only elements whose host id equals this element's id are removed. Elements with
				// no host never match.
				var newElements = elems.Where(elem => elem.getHostId() == _elem.Id);
				deleteHelper(newElements);
			}

			/// <summary>
			/// delete an array of ids.
			/// </summary>
			/// <param name="newElements"></param>
			private void deleteHelper(IEnumerable<Element> newElements)
			{
				List<ElementId> filteredElements = new List<ElementId>();
				// fill up the array with the elements that we need to delete
				buildArray(newElements, filteredElements);
				try
				{
					// Delete is called only when something matched, so an empty list never reaches
					// the document.
					if (filteredElements.any())
					{

						_document.Delete(filteredElements);
					}
				}
				catch (Exception ex)
				{
					ex.unused();
				}
			}
			#endregion
		}
		#endregion
	}
	#endregion
}

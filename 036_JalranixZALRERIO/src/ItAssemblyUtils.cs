/*
 * Static helpers build and query Revit assemblies around a base element. addToAssembly finds the
 * base element's assembly through getAssembly and either extends it or hands off to
 * createAssembly. createAssembly builds a new assembly in the base element's category.
 * getMaxAssemblyNumber and renameAssemblies share one naming scheme, a base name followed by an
 * integer, and rename assembly types to the next free number. The extension methods pick, for an
 * assembly, an instance that allows view creation and its main member or element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using MivoVel;
using Jalranix.ZALRERIO.Geometry;
using u2 = MivoVel.UnitUtils;

namespace Jalranix.ZALRERIO
{
	public static class ItAssemblyUtils
	{

		public static AssemblyInstance addToAssembly(Element baseElement, List<ElementId> elementIdsToAdd, bool checkBeforeAdd = false)
		{
			var elements = elementIdsToAdd.Select(id => baseElement.Document.GetElement(id));
			// Ids whose element is missing or already belongs to an assembly are dropped. A new
			// list is assigned, so the caller's list is left as it was.
			elementIdsToAdd = elements.Where(element => element.isNotNull() && element.AssemblyInstanceId.isInvalid()).Select(element => element.Id).ToList();

			AssemblyInstance assembly = getAssembly(baseElement);

			if (assembly == null)
				assembly = createAssembly(baseElement, elementIdsToAdd, checkBeforeAdd);
			else
			{
				// Each id is validated alone against the existing assembly, so one invalid element
				// removes only itself rather than the whole batch.
				if (checkBeforeAdd)
					elementIdsToAdd.RemoveAll(
						id =>
							!AssemblyInstance.AreElementsValidForAssembly(assembly.Document,
								new[] { id }.ToCollection(), assembly.Id));

				if (elementIdsToAdd.Any())
					assembly.AddMemberIds(elementIdsToAdd.ToCollection());
			}
			return assembly;
		}

		public static AssemblyInstance createAssembly(Element baseElement, List<ElementId> elementIdsToAdd, bool checkBeforeAdd = false)
		{
			var tr = ItTransactionManager.Instance.getLastTransaction(baseElement.Document);
			tr.setAssemblyTransaction(true);

			Document document = baseElement.Document;
			Category baseCategory = baseElement.Category;
			AssemblyInstance assembly = null;

			var elements = elementIdsToAdd.Select(id => baseElement.Document.GetElement(id));
			elementIdsToAdd = elements.Where(element => element.AssemblyInstanceId.isInvalid()).Select(element => element.Id).ToList();

			if (checkBeforeAdd)
			{
				// In checked mode the assembly is first created from the base element alone. A
				// base that fails validation therefore yields null and creates nothing.
				if (baseElement.AssemblyInstanceId.isInvalid())
				{
					var ids = new List<ElementId> { baseElement.Id };

					if (!AssemblyInstance.AreElementsValidForAssembly(document, ids, ElementId.InvalidElementId))
						return null;

					assembly = AssemblyInstance.Create(document, ids, baseCategory.Id);
				}
				else
					assembly = document.GetElement(baseElement.AssemblyInstanceId) as AssemblyInstance;

				// Members are then added one validated id at a time. Each id is tested with
				// InvalidElementId, as for a new assembly, not against the assembly's own id.
				elementIdsToAdd = elementIdsToAdd.Where(
					id => AssemblyInstance.AreElementsValidForAssembly(assembly.Document, new[] { id }.ToCollection(), ElementId.InvalidElementId)).ToList();

				if (elementIdsToAdd.Any())
					assembly.AddMemberIds(elementIdsToAdd.ToCollection());
			}
			else
			{
				var ids = new List<ElementId>(elementIdsToAdd);
				if (baseElement.AssemblyInstanceId.isInvalid())
				{
					ids.Add(baseElement.Id);
					assembly = AssemblyInstance.Create(document, ids, baseCategory.Id);
				}
				else
				{
					assembly = document.GetElement(baseElement.AssemblyInstanceId) as AssemblyInstance;
					assembly.AddMemberIds(ids.ToCollection());
				}
			}

			return assembly;
		}

		/// <summary>
		/// Scan for assembly types whose name start with "basename"
		/// and find the largest number appended to it.
		/// </summary>
		/// <param name="document">The Document.</param>
		/// <param name="assemblyBaseName">The base name.</param>
		/// <returns>The maximum index found for the basename; 0 if none found.</returns>
		public static int getMaxAssemblyNumber(Document document, string assemblyBaseName)
		{
			var elementCollector = new FilteredElementCollector(document);
			elementCollector.OfClass(typeof(AssemblyType));

			List<Element> assemblies = elementCollector.GetList<Element>(element => ((AssemblyType)element).Name.StartsWith(assemblyBaseName));

			int maxNumber = 0;

			// find largest X in 'assemblyBaseName X' 
			foreach (var assemblyType in assemblies)
			{
				var tail = assemblyType.Name.Substring(assemblyBaseName.Length);
				int number;
				// TryParse leaves number at 0 when the tail is not an integer. With base 'Slab ',
				// the types 'Slab 3', 'Slab A' and 'Slab 12' give 3, 0 and 12, so the result is
				// 12.
				int.TryParse(tail, out number);
				maxNumber = Math.Max(maxNumber, number);
			}

			return maxNumber;
		}

		public static AssemblyInstance getAssembly(Element element)
		{
			// An AssemblyInstance is returned as itself. Any other element resolves through
			// AssemblyInstanceId and gives null when it has no assembly.
			var assembly = element as AssemblyInstance;

			if (assembly.isNotNull())
				return assembly;

			ElementId assemblyId = element.AssemblyInstanceId;

			if (assemblyId.isInvalid())
				return null;

			var assemblyEl = element.Document.GetElement(assemblyId);

			assembly = assemblyEl as AssemblyInstance;

			return assembly;
		}

		public static bool renameAssemblies(List<AssemblyInstance> assemblyList, string assemblyName, out int newMaxNumber)
		{
			CheckHelper.notNull(assemblyList);

			if (string.IsNullOrWhiteSpace(assemblyName))
				throw new ArgumentException("may not be null or empty or whitespace", "assemblyName");

			// An empty list reports -1 and false. Otherwise the result is true even when no type
			// needed a new name.
			if (assemblyList.Count == 0)
			{
				newMaxNumber = -1;
				return false;
			}

			var document = assemblyList[0].Document;
			int maxNumber = getMaxAssemblyNumber(document, assemblyName);

			var ids = new List<ElementId>();

			foreach (var assembly in assemblyList)
			{
				// Type ids are collected per instance, so a type shared by several instances
				// appears more than once. After its first renaming its name is assemblyName plus a
				// number, so later occurrences hit the keep check and are not renumbered again.
				if (!assembly.AssemblyTypeName.StartsWith(assemblyName))
					ids.Add(assembly.GetTypeId());
			}

			foreach (var id in ids)
			{
				var element = document.GetElement(id);
				var assemblyType = (AssemblyType)element;

				string elementName = assemblyType.Name;

				if (elementName.Length > assemblyName.Length)
				{
					var head = elementName.Substring(0, assemblyName.Length);
					var tail = elementName.Substring(assemblyName.Length);
					int number;
					// names already in the form [assemblyName X] are kept
					if (head == assemblyName && int.TryParse(tail, out number))
					{
						continue;
					}
				}
				// With a scanned maximum of 4 and base 'Wall ', two types to rename become 'Wall
				// 5' and 'Wall 6', and newMaxNumber is 6.
				maxNumber++;
				assemblyType.Name = assemblyName + maxNumber.ToString();

			}
			newMaxNumber = maxNumber;
			return true;
		}

		public static AssemblyInstance getPrimaryAssembly(this AssemblyInstance assembly, bool selectAndSave = true)
		{
			// When this instance cannot create assembly views, the first instance of the same type
			// that can is returned. If none can, this instance itself is returned.
			var oldAssTypeId = assembly.GetTypeId();
			var primaryAssembly = assembly;

			// if this type has more instances try and find the one that is allowing Views creation
			if (!assembly.AllowsAssemblyViewCreation())
			{
				var elementCollector = new FilteredElementCollector(assembly.Document);
				IEnumerable<AssemblyInstance> assemblyInstances = elementCollector.OfClass(typeof(AssemblyInstance)).Cast<AssemblyInstance>();



				primaryAssembly = assemblyInstances.FirstOrDefault(instance => instance.GetTypeId() == oldAssTypeId && instance.AllowsAssemblyViewCreation()) ?? primaryAssembly;
			}
			return primaryAssembly;
		}

		public static string getMainMemberId(this AssemblyInstance assembly)
		{
			if (assembly == null)
				throw new ArgumentNullException("assembly", "Assembly may not be null");

			var document = assembly.Document;
			ItAssembly assemblyData = assembly.load<ItAssembly>(ItBase.guid);

			// The main element uid stored in the assembly's ItAssembly data is used while that
			// element still exists. Otherwise the id comes from DbUtils.
			if (assemblyData != null && document.GetElement(assemblyData.mainElementUid).isNotNull())
				return assemblyData.mainElementUid;

			return DbUtils.GetMainMemberId(assembly);
		}

		public static Element getMainElement(this AssemblyInstance assembly)
		{
			if (assembly == null)
				throw new NullReferenceException();

			// An assembly tied to a part delegates to the part's main element. Otherwise the main
			// member id is resolved, and an empty id yields null.
			var part = assembly.getPart();
			if (part == null)
			{
				var mainMemberId = assembly.getMainMemberId();
				if (string.IsNullOrEmpty(mainMemberId))
					return null;

				return assembly.Document.GetElement(mainMemberId);
			}
			return part.getMainElement();
		}
	}
}

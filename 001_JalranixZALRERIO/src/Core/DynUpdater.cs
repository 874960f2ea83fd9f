using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Jalranix.ZALRERIO.Config;
using Jalranix.ZALRERIO.Geometry;
using Jalranix.ZALRERIO.PrecastSlab;
using RalraNia;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Jalranix.ZALRERIO.Core
{
	[Obfuscation(Exclude = true, ApplyToMembers = false)]
	public class DynUpdater : IUpdater
	{
		private readonly AddInId _idAddIn;
		private ExternalEvent _exEvent;
		private const string _updaterName = "Precast Updater";

		/// <summary>
		/// Together with the add-in id this forms the UpdaterId; a different GUID makes Revit treat
		/// it as another updater.
		/// </summary>
		private static readonly Guid _guid = new Guid("D7256FAB-F630-4A32-AEF3-EB59A0EE63D9");

		/// <summary>
		/// Null means nothing pending; otherwise it gathers changes across updater calls until its
		/// hasRun is set.
		/// </summary>
		internal CreatorToDoList ToDoList { get; set; }
		public CustomActionsExternalEvent CustomExternalEvent { get; set; }

		public DynUpdater(AddInId addInId)
		{
			_idAddIn = addInId;
		}

		/// <summary>
		/// Creates the handler and its ExternalEvent once and reuses them; a handler assigned from
		/// outside is kept.
		/// </summary>
		private void Init()
		{
			if(CustomExternalEvent.isNull())
				 CustomExternalEvent = new CustomActionsExternalEvent();
			
			if(_exEvent.isNull())
				 _exEvent = ExternalEvent.Create(CustomExternalEvent);
		}


		public bool ActionPending()
		{
			return ToDoList.isNotNull() && !ToDoList.hasRun;
		}

		[Obfuscation(Exclude = true)]
		public void Execute(UpdaterData data)
		{
			// GetOrCreate(true) runs before the active check, so the config is read or created on
			// every trigger.
			var options = new ItConfig(data.GetDocument()).GetOrCreate(true);
			if(!ItGlobals.IsUpdaterActive || options.isNull())
				return;

			Init();
			ItDebug.ignoreFutureAsserts = false;
			var doc = data.GetDocument();
			if (doc.IsFamilyDocument)
				return;

			ItGlobals.ActiveDocument = doc;
			if (CustomExternalEvent.Running)
			{
				return;
			}
			

			try
			{
				// A list that has already run is replaced; a pending one is extended, merging
				// later triggers into the same run.
				if (ToDoList == null || ToDoList.hasRun)
				{
					ToDoList = new CreatorToDoList(doc);
				}

				addElementsToCreatorToDoList(data);
				if(ToDoList.isNull())
					return;

				CustomExternalEvent.SetCustomActionData(doc, ToDoList.run);
				// Raise only queues the event; Revit calls the handler later, outside this updater
				// call.
				_exEvent.Raise();

				return;
			}
			catch (Exception ex)
			{
				ex.unused();
				// Any exception discards the pending list, including changes gathered by earlier
				// calls.
				ToDoList = null;
			}
		}


		[Obfuscation(Exclude = false)]
		private void addElementsToCreatorToDoList(UpdaterData data)
		{
			var doc = data.GetDocument();
			// Elements not frozen for update always count. Frozen elements count only if they are
			// an opening whose host has a known product type, or a volume of interest whose owner
			// view belongs to an assembly with a known product type.
			Func<ElementId, bool> isModifiedElement = elemId =>
			{
				Element elem = doc.GetElement(elemId);
				if (elem.isNull())
					return false;

				if (!elem.isFrozenForUpdate())
					return true;

				if (elem.IsOpeningType())
				{
					Element host = doc.GetElement(elem.getHostId());
					if (host.isNull())
						return false;

					return host.productType() != ProductType.UNKNOWN;
				}

				if (elem.Category.isBuiltInCategory(BuiltInCategory.OST_VolumeOfInterest))
				{
					View owner = doc.GetElement(elem.OwnerViewId) as View;
					ElementId assemblyInstanceID = owner.isNotNull() ? owner.AssociatedAssemblyInstanceId : ElementId.InvalidElementId;

					AssemblyInstance assemblyInstance = (assemblyInstanceID != ElementId.InvalidElementId) ? doc.GetElement(assemblyInstanceID) as AssemblyInstance : null;

					if (assemblyInstance.isNotNull() && assemblyInstance.productType() != ProductType.UNKNOWN)
						return true;
				}

				return false;
			};

			// New elements count when their own product type is known, or when they are an opening
			// whose host has a known product type.
			Func<ElementId, bool> isAddedElements = elemId =>
			{
				Element elem = doc.GetElement(elemId);
				if (elem.isNull())
					return false;

				if (elem.productType() != ProductType.UNKNOWN)
					return true;

				if (elem.IsOpeningType())
				{
					Element host = doc.GetElement(elem.getHostId());
					if (host.isNull())
						return false;

					return host.productType() != ProductType.UNKNOWN;
				}

				return false;
			};

			ICollection<ElementId> geaenderte = data.GetModifiedElementIds();
			if (geaenderte.any())
			{
				// Where is lazy, so the filter runs again for any(), UnionWith and each ToList
				// below.
				IEnumerable<ElementId> geaenderteZALRERIO_elements = geaenderte.Where(isModifiedElement);
				if (geaenderteZALRERIO_elements.any())
				{
					ToDoList.modifiedElements.UnionWith(geaenderteZALRERIO_elements);
					addParameterChangesToCreatorToDoList(data, doc, geaenderteZALRERIO_elements.ToList());

					resetCache(doc, geaenderteZALRERIO_elements.ToList());
				}
			}

			ICollection<ElementId> deleted = data.GetDeletedElementIds();
			if (deleted.any())
				ToDoList.deletedElements.UnionWith(deleted.Select(id => id.Value));

			ICollection<ElementId> added = data.GetAddedElementIds();
			if (added.any())
			{
				IEnumerable<ElementId> addedZALRERIO_elements = added.Where(isAddedElements);
				if (addedZALRERIO_elements.any())
					ToDoList.newElements.UnionWith(addedZALRERIO_elements);
			}

			// Checks the accumulated sets, so deletions alone never keep a list alive, while
			// entries from earlier calls do.
			if (ToDoList.newElements.none() && ToDoList.modifiedElements.none())
				ToDoList = null;
		}

		[Obfuscation(Exclude = false)]
		private void addParameterChangesToCreatorToDoList(UpdaterData data, Document doc, ICollection<ElementId> geaenderte)
		{
			foreach (ElementId id in geaenderte)
			{
				if (!isParameterChanged(data, doc, id, out List<ElementId> changedParams))
					continue;

				var paramList = new Tuple<ElementId, List<ElementId>>(id, changedParams);
				ToDoList.modifiedParameters.Add(paramList);
			}

			return;
		}

		[Obfuscation(Exclude = false)]
		private bool isParameterChanged(UpdaterData data, Document doc, ElementId id, out List<ElementId> changedParams)
		{
			changedParams = null;

			if(!RegisterUpdater.paramIDs.TryGetValue(doc, out var paramIDs))
				return false;

			bool changed = false;
			foreach (ElementId paramIDdoc in paramIDs)
			{
				if (!data.IsChangeTriggered(id, Element.GetChangeTypeParameter(paramIDdoc)))
					continue;

				changedParams ??= new List<ElementId>();
				changedParams.Add(paramIDdoc);
				changed = true;
			}

			return changed;
		}

		[Obfuscation(Exclude = false)]
		private void resetCache(Document doc, ICollection<ElementId> geaenderte)
		{
			foreach (ElementId id in geaenderte)
			{
				Element elem = doc.GetElement(id);
				if (elem is Part part)
					ItGeometryCache.resetCache(part);

				if (elem is Floor floor)
				{
					// Both flags true also return parts of parts and all child parts.
					foreach (ElementId partID in PartUtils.GetAssociatedParts(doc, floor.Id, true, true))
						if (doc.GetElement(partID) is Part floorPart)
							ItGeometryCache.resetCache(floorPart);


					ItGeVector3d shift = floor.shiftingDirection(false);
					ItSlab slab = floor.load<ItSlab>(ItBase.guid);
					if (slab.isNotNull())
					{
						slab.shiftingDirection = shift;
						floor.save(slab, ItBase.guid);
					}
				}

				if (elem is Wall wall)
				{
					foreach (ElementId partID in PartUtils.GetAssociatedParts(doc, wall.Id, true, true))
						if (doc.GetElement(partID) is Part wallPart)
							ItGeometryCache.resetCache(wallPart);
				}
			}
		}

		[Obfuscation(Exclude = true)]
		public UpdaterId GetUpdaterId()
		{
			return new UpdaterId(_idAddIn, _guid);
		}

		[Obfuscation(Exclude = true)]
		public ChangePriority GetChangePriority()
		{
			// Places this updater in the floors band of Revit's updater execution order.
			return ChangePriority.Floors;
		}
		
		[Obfuscation(Exclude = true)]
		public string GetUpdaterName()
		{
			return _updaterName;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Obfuscation(Exclude = true)]
		public string GetAdditionalInformation()
		{
			return Localisation.Localise("textNotNeccessaryUpdater");
		}
	}
}

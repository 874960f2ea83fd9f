/*
 * Abstract base for creators that work on one Revit part. The constructor stores the part, its
 * parent and direction vectors, then loads the part's data and the element data from the part's
 * assembly, falling back to createExtendedElementData. Derived classes register main elements and
 * their members, then call createAssembly. createAssembly builds the part's assembly from those
 * members plus the part's own elements and hands it to the assemblies container.
 * resetReinforcement and resetHostedElements clear what was placed on the part, each in its own
 * transaction.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Autodesk.Revit.DB;
using Jalranix.ZALRERIO.Geometry;
using MivoVel;
using RalraNia;

namespace Jalranix.ZALRERIO
{
	public abstract class ItCreateElement
	{
		private readonly Element m_parent;
		private readonly Document m_document;
		private readonly ItBase m_parentData;
		private readonly RevitElement<Part> m_part;
		private readonly ItBase m_PrecastComponentType;
		private readonly ItGeVector3d m_shiftingDirection;
		private readonly ItGeVector3d m_normal;
		private readonly ItGeVector3d m_spanDirection;


		private readonly ItGeMatrix3d m_partToWcs;

		/// <summary>
		/// This class never assigns it; parentToWcs returns whatever a derived class stores here.
		/// </summary>
		protected ItGeMatrix3d m_parentToWcs;

		private ItBase m_partData;
		private ItBase m_elementData;

		private readonly AssembliesContainer assemUpdater;

		private ItElemInfo m_elemInfo;

		protected ProductType productType;

		public abstract ItUpdate.Result create();

		protected AssemblyInstance newAssembly;


		protected ItCreateElement(Element parent, ItBase parentData, ElementId partId, ItBase precastComponentType, ItGeVector3d shiftingDirection, ItGeVector3d normal, ItGeVector3d spanDirection, AssembliesContainer assembliesContainer, ProductType prodType, ItElemInfo elemInfo)
		: this(parent, parentData, parent.Document.GetElement(partId) as Part, precastComponentType, shiftingDirection, normal, spanDirection, assembliesContainer, prodType, elemInfo)
		{
		}

		/// <summary>
		/// Main ids registered by addMainElement, each keyed to its own member set in
		/// m_AssemblyMembers. Both collections use RvtComparer, so equal ids count once.
		/// </summary>
		private readonly ISet<ElementId> m_AssemblyMainElements = new SortedSet<ElementId>(RvtComparer.ElementIdComparer);
		private readonly Dictionary<ElementId, ISet<ElementId>> m_AssemblyMembers = new Dictionary<ElementId, ISet<ElementId>>(RvtComparer.ElementIdEqualityComparer);

		protected ItCreateElement(Element parent, ItBase parentData, RevitElement<Part> part, ItBase precastComponentType, ItGeVector3d shiftingDirection, ItGeVector3d normal, ItGeVector3d spanDirection, AssembliesContainer assemblyUpdater, ProductType pg, ItElemInfo elemInfo)
		{
			// Without a part the constructor returns at once, leaving every readonly field null
			// except the two collections set by their initializers. Each method below that needs
			// the part returns early in that case.
			if (part == null)
				return;

			m_parent = parent;
			m_parentData = parentData;
			m_part = part;
			m_PrecastComponentType = precastComponentType;
			m_shiftingDirection = shiftingDirection;
			m_normal = normal;
			m_spanDirection = spanDirection;
			m_document = parent.Document;

			partData = part.load<ItBase>(ItBase.guid);
			if (part.AssemblyInstanceId.isValid())
			{
				var assembly = part.Document.GetElement(part.AssemblyInstanceId) as AssemblyInstance;
				if (assembly != null)
				{
					m_elementData = assembly.load<ItBase>(ItBase.guid);
				}
			}

			// createExtendedElementData runs from the base constructor, so an override executes
			// before the derived constructor body and cannot rely on fields that body sets.
			if (m_elementData == null)
			{
				m_elementData = this.createExtendedElementData();
			}




			m_partToWcs = part.ecs();

			// Without a shared container, a private one for this document is created.
			assemUpdater = assemblyUpdater ?? new AssembliesContainer(document);
			productType = pg;
			m_elemInfo = elemInfo;
		}

		public ItGeVector3d spanDirection { get { return m_spanDirection; } }

		public ItElemInfo elemInfo { get { return m_elemInfo; } set { m_elemInfo = value; } }


		public ItGeVector3d normal { get { return m_normal; } }

		public ItGeVector3d shiftingDirection { get { return m_shiftingDirection; } }

		public ItBase elementType { get { return m_PrecastComponentType; } }

		public Document document { get { return m_document; } }

		public RevitElement<Part> part { get { return m_part; } }

		public ItBase parentData { get { return m_parentData; } }

		public Element parent { get { return m_parent; } }

		public ItBase partData { get { return m_partData; } protected set { m_partData = value; } }

		public ItBase elementData { get { return m_elementData; } protected set { m_elementData = value; } }

		public ItGeMatrix3d parentToWcs { get { return m_parentToWcs; } }

		public ItGeMatrix3d partToWcs { get { return m_partToWcs; } }

		public bool isNewElement { get; set; }

		protected void resetReinforcement(Element host)
		{
			if (part == null)
				return;

			using (var tr = ItTransactionManager.Instance.start(document, Localisation.Localise("ZALRERIO Create Hollow Core element")))
			{
				ItCreateIron.deleteReinforcement(host, part.Id.Value, part.UniqueId);
				tr.commit();
			}
		}

		protected void resetHostedElements(Element host)
		{
			if (part == null)
				return;

			var fec = new FilteredElementCollector(document);
			fec.WhereElementIsNotElementType();
			fec.OfClass(typeof(FamilyInstance));
			var fecIL = fec.ToElements();
			IEnumerable<FamilyInstance> familyInstances = fecIL.Cast<FamilyInstance>().ToList();

			if (!familyInstances.Any())
				return;

			// Kept instances are those hosted by this part whose stored data has isIdatCreated and
			// resetWithPart set. ItGenericObjectData is checked first, and ItSymbolDataBase only
			// when that check fails.
			familyInstances = familyInstances.Where(instance =>
			{
				var check = instance != null && instance.Host != null && instance.Host.Id == part.Id;
				if (check)
				{
					var gid = instance.load<ItGenericObjectData>(ItBase.guid);
					check = gid != null && gid.isIdatCreated && gid.resetWithPart;
					if (!check)
					{
						var itb = instance.load<ItSymbolDataBase>(ItBase.guid);
						check |= itb != null && itb.isIdatCreated && itb.resetWithPart;
					}
				}
				return check;
			});

			if (!familyInstances.Any())
				return;

			var ids = familyInstances.Select(instance => instance.Id).ToList();

			using (var tr = ItTransactionManager.Instance.start(document, Localisation.Localise("ZALRERIO Create Hollow Core element")))
			{
				if (ids.Count > 0)
					document.Delete(ids);

				tr.commit();
			}
		}

		/// <summary>
		/// Returns a copy, so later registrations do not show in it.
		/// </summary>
		protected ReadOnlyCollection<ElementId> assemblyMainElements { get { return m_AssemblyMainElements.ToList().ToReadOnlyCollection(); } }

		protected ISet<ElementId> getMemberList(ElementId mainElementId)
		{
			ISet<ElementId> list;
			m_AssemblyMembers.TryGetValue(mainElementId, out list);
			return list;
		}

		protected bool addMainElement(ElementId id)
		{
			// A duplicate id returns false and keeps its existing member set.
			var res = m_AssemblyMainElements.Add(id);
			if (res)
			{
				m_AssemblyMembers.Add(id, new SortedSet<ElementId>(RvtComparer.ElementIdComparer));
			}
			return res;


		}

		protected bool addAssemblyMember(ElementId mainElementId, ElementId memberElementId)
		{
			// False when the main id was never registered or the member is already present.
			var list = getMemberList(mainElementId);
			var res = list != null;

			if (res)
				res = list.Add(memberElementId);

			return res;
		}

		protected bool createAssembly(ElementId id, string assemblyNameBase = null)
		{
			if (part == null)
				return false;

			// The id is unregistered before any transaction, so each id yields an assembly at most
			// once and a repeat call returns false.
			if (!m_AssemblyMainElements.Contains(id))
				return false;

			// The registered id is removed and its collected members are taken for the part's
			// assembly.
			m_AssemblyMainElements.Remove(id);
			var members = getMemberList(id);
			m_AssemblyMembers.Remove(id);

			using (var tr = ItTransactionManager.Instance.start(document, Localisation.Localise("ZALRERIO Create Assembly")))
			{
				// The collected members go into the part's assembly, which is created with the
				// part as base if none exists. The registered id is only a key and is not added
				// here.
				ItAssemblyUtils.addToAssembly(part, members.ToList(), false);
				tr.commit();
			}

			using (var tr2 = ItTransactionManager.Instance.start(document, Localisation.Localise("ZALRERIO Create Assembly")))
			{
				// The part's own elements are added to that assembly, which is then read back to
				// attach extended data, unfreeze its updater and register it with the container.
				var ids = part.getPartElements();
				ItAssemblyUtils.addToAssembly(part, ids, false);

				var assembly = document.GetElement(part.AssemblyInstanceId) as AssemblyInstance;

				this.setExtendedElementData(assembly);

				assembly.setUpdaterFrozen(false);

				var cplusplusChanges = true;

				assemUpdater.addAssembly(assembly, cplusplusChanges);

				newAssembly = assembly;

				tr2.commit();

				return true;
			}
		}

		/// <summary>
		/// These defaults produce no extended data and attach nothing to the assembly.
		/// </summary>
		protected virtual ItBase createExtendedElementData() { return null; }

		protected virtual void setExtendedElementData(AssemblyInstance assembly) { }
	}
}

using System.Collections.Generic;
using System.Runtime.CompilerServices;
using RalraNia;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.PrecastWall
{
	/// <summary>
	/// Tags precast wall assemblies in the plan views of their wall's level; each assembly is
	/// tagged at most once, tracked by the tagCreated flag stored on it (as ItAnnotationSlab does
	/// for slabs).
	/// </summary>
	public class ItAnnotationWall : ItAnnotation
	{
		public ItAnnotationWall(Document doc) : base(doc, ElementType.Wall)
		{
		}

		/// <summary>
		/// Returns Error only when no tag symbols are loaded; assemblies that cannot be tagged are
		/// skipped and the result is still Success.
		/// </summary>
		public override ItUpdate.Result createTags(HashSet<ElementId> assemblies)
		{
			if (tagSymbols.isNull())
			{
				return ItUpdate.Result.Error;
			}
			var views = new FilteredElementCollector(m_doc).WhereElementIsNotElementType().OfClass(typeof(ViewPlan)).ToElements();
			foreach (ViewPlan view in views)
			{
				if (view.AssemblyInstanceId.isValid() || view.IsTemplate)
				{
					continue;
				}
				foreach (ElementId assemblyId in assemblies)
				{
					if (m_doc.GetElement(assemblyId) is not AssemblyInstance assembly)
					{
						continue;
					}
					var assemblyData = assembly.load<ItAssembly>(ItBase.guid);
					if (assemblyData.tagCreated)
					{
						continue;
					}
					FamilySymbol tagFamily = getTagFamily(assembly.productType());
					RevitElement<Part> part = assembly.getPart(assemblyData);
					if (tagFamily == null || part == null)
					{
						continue;
					}
					// A wall is tagged in the plan views of its own level.
					if (part.getMainElement() is Wall wall && view.GenLevel != null && wall.LevelId != view.GenLevel.Id)
					{
						continue;
					}
					BoundingBoxXYZ box = ((Element)part).get_BoundingBox(null);
					if (box == null)
					{
						continue;
					}
					XYZ location = (box.Min + box.Max) / 2;
					IndependentTag tag = IndependentTag.Create(m_doc, view.Id, new Reference(assembly), false,
						TagMode.TM_ADDBY_CATEGORY, TagOrientation.Horizontal, location);
					tag.ChangeTypeId(tagFamily.Id);
					assemblyData.tagCreated = true;
					assembly.save(assemblyData, ItBase.guid);
				}
			}
			return ItUpdate.Result.Success;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override string getTagSymbolName(ProductType productType)
		{
			// Solid, sandwich and double walls each have their tag family; other types none.
			return productType switch
			{
				ProductType.WallSD => Localisation.Localise("annotationFamilySDW_Loc_MM"),
				ProductType.WallSW => Localisation.Localise("annotationFamilySWW_Loc_MM"),
				ProductType.WallDB => Localisation.Localise("annotationFamilyDBW_Loc_MM"),
				_ => string.Empty,
			};
		}
	}
}

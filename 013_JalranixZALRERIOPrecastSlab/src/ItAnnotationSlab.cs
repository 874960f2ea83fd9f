/*
 * Places one tag per slab assembly on plan views. It goes through every plan view that is not a
 * template and does not belong to an assembly. An assembly id gets an IndependentTag only when it
 * resolves to an AssemblyInstance with no tag yet, a tag family for its product type, and a part
 * whose floor sits on the view's level. The tag sits at the centre of the part face found along
 * the view direction and is oriented from the assembly's X axis. The assembly's stored data then
 * records tagCreated, and getTagSymbolName supplies the base class with localised family names per
 * product type.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Jalranix.ZALRERIO.Geometry;
using RalraNia;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;

namespace Jalranix.ZALRERIO.PrecastSlab
{
	public class ItAnnotationSlab : ItAnnotation
	{
		public ItAnnotationSlab(Document doc) : base(doc, ElementType.Slab)
		{
		}

		public override ItUpdate.Result createTags(HashSet<ElementId> assemblies)
		{
			// Returns Error at once when tagSymbols is null, before any view is scanned.
			if (tagSymbols.isNull())
			{
				return (ItUpdate.Result.Error);
			}
			var views = new List<ViewPlan>();
			FilteredElementCollector viewCollector = new(m_doc);
			_ = viewCollector.WhereElementIsNotElementType();
			_ = viewCollector.OfClass(typeof(ViewPlan));
			views.AddRange(viewCollector.ToElements().LooseCast<ViewPlan>());
			foreach (ViewPlan view in views)
			{
				// Views owned by an assembly and view templates are skipped, so only ordinary
				// project plans receive tags.
				if (view.AssemblyInstanceId.isValid() || view.IsTemplate)
				{
					continue;
				}
				foreach (ElementId assemblyId in assemblies)
				{
					if ((m_doc.GetElement(assemblyId) is not AssemblyInstance assembly))
					{
						continue;
					}
					var assemblyData = assembly.load<ItAssembly>(ItBase.guid);
					if (assemblyData.tagCreated)
					{
						continue;
					}
					FamilySymbol? tagFamily = getTagFamily(assembly.productType());
					if (tagFamily == null)
					{
						continue;
					}
					RevitElement<Part>? part = assembly.getPart(assemblyData);
					if (part == null)
					{
						continue;
					}
					bool hasSolidInView = this.hasSolidInView(part, view);
					if (!hasSolidInView)
					{
						continue;
					}
					ItGeVector3d normal = view.ViewDirection.asVector();
					ElementId id = view.GetTypeId();
					Element element = m_doc.GetElement(id);
					Parameter p = element.get_Parameter(BuiltInParameter.PLAN_VIEW_VIEW_DIR);
					// A view type whose PLAN_VIEW_VIEW_DIR parameter reads 1 flips the normal, so
					// the opposite face of the part is searched.
					if (p != null && p.AsInteger() == 1)
					{
						normal *= -1;
					}
					ItSolid solid = ItSolid.getSolid(part, part.ecs());
					ItFace face = solid.findFace(normal, false, true);
					if (face.isNull())
					{
						continue;
					}
					ItGePoint3d location = face.WorldCenter;
					ItGeMatrix3d transform = assembly.ecs();
					ItGeVector3d axisX = transform * ItGeVector3d.kXAxis;
					double toXAxis = axisX.angleTo(ItGeVector3d.kXAxis);
					// angleTo gives a value from 0 to π, and an assembly X axis within 45° of
					// world X either way gives Vertical; for example, an axis turned 90° gives π/2
					// and so Horizontal.
					TagOrientation orientation = (toXAxis < Math.PI / 4 || toXAxis > 3 * Math.PI / 4) ?
						TagOrientation.Vertical :
						TagOrientation.Horizontal;
					IndependentTag? tag = IndependentTag.Create(m_doc, view.Id,
						new Reference(assembly), addLeader: false, TagMode.TM_ADDBY_CATEGORY, orientation, location.asXYZ());
					_ = tag.ChangeTypeId(tagFamily.Id);
					// Saving tagCreated lets the loop over the next view find the flag set and
					// skip this assembly, so it is tagged on one view only.
					assemblyData.tagCreated = true;
					assembly.save(assemblyData, ItBase.guid);
				}
			}
			return (ItUpdate.Result.Success);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override string getTagSymbolName(ProductType productType)
		{
			return productType switch
			{
				ProductType.HCS => Localisation.Localise("annotationFamilyHCS_Loc_MM"),
				ProductType.SDS => Localisation.Localise("annotationFamilySDS_Loc_MM"),
				ProductType.GDS => Localisation.Localise("annotationFamilyGDS_Loc_MM"),
				_ => string.Empty,
			};
		}

		/// <summary>
		/// A part whose main element is not a Floor always counts as present; a floor counts only
		/// when its level is the view's generating level.
		/// </summary>
		private bool hasSolidInView(RevitElement<Part> element, ViewPlan view)
		{
			if (element.getMainElement() is not Floor floor)
			{
				return true;
			}
			if (floor.getLevelId() == view.GenLevel.Id)
			{
				return true;
			}
			return false;
		}
	}
}

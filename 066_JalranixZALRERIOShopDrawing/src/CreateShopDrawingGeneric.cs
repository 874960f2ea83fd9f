/*
 * Builds shop drawings for assemblies that have no specific product type by specializing the base
 * creator. It fixes the facing rotation and refuses to create unless every API option is set. It
 * stores generic sheet data on the sheet. After the base viewport pass, it moves each valid
 * viewport so its bounding box's lower-left corner lands on its stored location.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Jalranix.ZALRERIO.Dimensioning;
using Jalranix.ZALRERIO.Extensions;
using Jalranix.ZALRERIO.Geometry;
using Jalranix.ZALRERIO.ShopDrawing;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.ShopDrawing
{

	internal class CreateShopDrawingGeneric : ItCreateShopDrawing
	{
		public CreateShopDrawingGeneric(AssemblyInstance instance)
			: base(instance, ProductType.None)
		{

		}

		protected override Tuple<double, ItGeVector3d> getFacingSideRotation(AssemblyInstance assemblyInstance)
		{
			// The facing side is fixed at zero rotation with the X axis, whatever the assembly's
			// geometry.
			double dRotationAngle = 0;
			ItGeVector3d facingDirection = ItGeVector3d.kXAxis;
			return Tuple.Create(dRotationAngle, facingDirection);
		}

		protected override void saveSheetData(ViewSheet sheet)
		{
			var shopDrawingDataGeneric = new ShopDrawingDataGeneric
			{
				shopDwgId = sheet?.UniqueId,
				sheetType = ItShopDrawing.SheetType.Generic
			};

			// The data is attached to the sheet under ItBase.guid before its parameters are
			// written into the shop drawing through doc.
			sheet.save(shopDrawingDataGeneric, ItBase.guid);
			shopDrawingDataGeneric.writeParametersToShopDwg(doc);
		}

		protected override FailureDefinitionId GetTemplateNotFoundFailure(IShopDrawingOptions options)
		{
			return ItFailures.TemplateNotFoundShopDwgGeneric;
		}

		public override ItShopDrawing.Result Create(View viewToDelete, string userSelectedTemplate, out View newAssemblyView, IShopDrawingAPIOptions options)
		{
			// Null options and any unset option both throw here, so base.Create never runs with
			// incomplete options.
			if(options.isNull())
			{
				throw new ArgumentNullException(nameof(options));
			}
			if (!ValidateOptions(options, out string message))
			{
				throw new ArgumentException(message, nameof(options));
			}

			return base.Create(viewToDelete, userSelectedTemplate, out newAssemblyView, options);
		}

		public override bool ValidateOptions(IShopDrawingAPIOptions options, out string message)
		{
			message = string.Empty;
			if (options == null)
			{
				return false;
			}

			bool valid = true;
			int invalidCount = 0;
			// Each failed getter appends its name and ", ". The message then lists every unset
			// option, not just the first.
			StringBuilder builder = new StringBuilder();

			if (!options.GetAssemblyEcs(out _))
			{
				valid = false;
				invalidCount++;
				builder.Append("AssemblyECS, ");
			}

			if (!options.GetCenterOfGravitySymbolId(out _))
			{
				valid = false;
				invalidCount++;
				builder.Append("CenterOfGravitySymbolId, ");
			}

			if (!options.GetDimLineNames(out _))
			{
				valid = false;
				invalidCount++;
				builder.Append("DimLineNames, ");
			}

			if (!options.GetDimensionToDimensionDistance(out _))
			{
				valid = false;
				invalidCount++;
				builder.Append("DimensionToDimensionDistance, ");
			}

			if (!options.GetDimensionToElementDistance(out _))
			{
				valid = false;
				invalidCount++;
				builder.Append("DimensionToElementDistance, ");
			}

			if (!options.GetDimensionTypeId(out _))
			{
				valid = false;
				invalidCount++;
				builder.Append("DimensionTypeId, ");
			}

			if (!options.GetExtentsName(out _))
			{
				valid = false;
				invalidCount++;
				builder.Append("ExtentsName, ");
			}

			if (!options.GetOutlineName(out _))
			{
				valid = false;
				invalidCount++;
				builder.Append("OutlineName, ");
			}

			if (!options.GetShopDrawingName(out _))
			{
				valid = false;
				invalidCount++;
				builder.Append("ShopDrawingName, ");
			}

			if (!options.GetTagSymbols(out _))
			{
				valid = false;
				invalidCount++;
				builder.Append("TagSymbols, ");
			}

			if (!options.GetTemplateId(out _))
			{
				valid = false;
				invalidCount++;
				builder.Append("TemplateId, ");
			}

			if (!options.GetTextNoteTypeId(out _))
			{
				valid = false;
				invalidCount++;
				builder.Append("TextNoteTypeId, ");
			}

			if(invalidCount > 0)
			{
				// This drops the trailing ", ". For example, with only TagSymbols and TemplateId
				// unset, the list becomes "TagSymbols, TemplateId".
				builder.Length -= 2;
			}

			if(!valid)
			{
				message = "All options must be set for generic ShopDrawingCreator. Unset options: " + builder.ToString();
			}

			return valid;
		}

		protected override void translateViewportsAndScheduleInstances()
		{
			base.translateViewportsAndScheduleInstances();
			// This runs after the base translation, and only viewport data accepted by
			// IsValidViewDataForTranslation is repositioned.
			var viewToTranslate = mapViewLinkedData.Values.Where(IsValidViewDataForTranslation);
			TranslateViewPortsToTemplatePosition(viewToTranslate);
		}

		private void TranslateViewPortsToTemplatePosition(IEnumerable<ViewportData> views)
		{
			if (views.none())
			{
				return;
			}

			// Entries without a viewport or a target location are skipped rather than throwing.
			foreach (ViewportData viewportData in views.Where(data => data?.mViewport is not null && data.mLocation is not null))
			{
				var viewportBoundingBox = viewportData.mViewport.GetBoundingBox(mSheetData.Sheet, false);

				// The displacement takes the box minimum to the stored location and leaves Z at
				// zero. For example, location (2, 3) with box min (0.5, 1) gives a move of (1.5,
				// 2, 0).
				XYZ displacement = new(viewportData.mLocation.X - viewportBoundingBox.Min.X, viewportData.mLocation.Y - viewportBoundingBox.Min.Y, 0.0);

				viewportData.mViewport.Location.Move(displacement);

				viewportBoundingBox.Move(displacement);
			}

			// The document is regenerated once, after all moves, through the first entry's view.
			// An empty sequence has already returned above.
			views.FirstOrDefault()?.mView?.Document?.Regenerate();
		}
	}
}

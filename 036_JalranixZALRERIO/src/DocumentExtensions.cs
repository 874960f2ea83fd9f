/*
 * Extends the Revit Document with helpers that find or load family symbols, find or create a
 * default 3D view, read and format the document's display units, look up reinforcement types, and
 * place family instances and annotations. getSymbol is the central path. It looks for an already
 * loaded symbol and lets checkCategory decide whether to use it, give up, load a file from a
 * folder or ask the user for one. It then loads the family inside its own transaction and checks
 * the category again before committing. addFamilyToPart and getDummyFamilySymbol build on
 * getSymbol, and the unit helpers share getDisplayUnit, which falls back to a fixed unit when the
 * document's format options cannot be read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Jalranix.ZALRERIO.Config;
using Jalranix.ZALRERIO.Exceptions;
using Jalranix.ZALRERIO.Geometry;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.Exceptions;
using MivoVel;
using Element = Autodesk.Revit.DB.Element;
using View = Autodesk.Revit.DB.View;

namespace Jalranix.ZALRERIO
{
	public static class DocumentExtensions
	{
		/// <summary>
		/// Each spec and unit pair below gives getDisplayUnit the spec to read from the document's
		/// units and the unit to return if that read throws.
		/// </summary>
		private static readonly Autodesk.Revit.DB.ForgeTypeId lengthUnitType = SpecTypeId.Length;
		private static readonly Autodesk.Revit.DB.ForgeTypeId lengthUnit = UnitTypeId.Feet;
		private static readonly Autodesk.Revit.DB.ForgeTypeId densityUnitType = SpecTypeId.MassDensity;
		private static readonly Autodesk.Revit.DB.ForgeTypeId densityUnit = UnitTypeId.KilogramsPerCubicMeter;
		private static readonly Autodesk.Revit.DB.ForgeTypeId massUnitType = SpecTypeId.Mass;
		private static readonly Autodesk.Revit.DB.ForgeTypeId massUnit = UnitTypeId.Kilograms;

		/// <summary>
		/// Localised caption for every error message box shown here; it is resolved once, when the
		/// class is first used.
		/// </summary>
		private static readonly string _lclError = RalraNia.Localisation.Localise("error");

		/// <summary>
		/// Outcome of checkCategory that tells getSymbol what to do next: use the found symbol (Ok
		/// or Ignore), return null (Cancel), load from the given folder (Load) or ask the user for
		/// a file (Choose).
		/// </summary>
		private enum CategoryCheckResult
		{
			Ok,
			Ignore,
			Cancel,
			Load,
			Choose
		}

		/// <summary>
		/// Default extension for the file dialog; the dialog's filter itself is built from
		/// FamiliesProvider.RevitFamilyExtension.
		/// </summary>
		private const string strRevitExtension = "rfa";

		/// <summary>
		/// Resolves the family folder for the group and delegates to the full overload with no
		/// category. With no category, checkCategory returns Ok for any found symbol and Load when
		/// none is found.
		/// </summary>
		public static FamilySymbol getSymbol(this Document document, ProductType prodType, FamilyGroup famGroup, string familyName, string symbolName, LoadBehaviour sharedFamilyBehaviour = LoadBehaviour.OverwriteWithParam)
		{
			string path = FamiliesProvider.GetFamiliesPath(famGroup);
			return getSymbol(document, familyName, symbolName, path, sharedFamilyBehaviour, null, CategoryBehaviour.Ignore);
		}

		/// <summary>
		/// Returns the named symbol, loading its family when needed. It returns null when the user
		/// cancels, when the file is missing, when loading fails, or when the loaded symbol has the
		/// wrong category. A non-blank path counts as an alternative source for checkCategory.
		/// Message boxes and dialogs may appear, so the call can block on user input.
		/// </summary>
		public static FamilySymbol getSymbol(this Document document, string familyName, string symbolName, string path, LoadBehaviour sharedFamilyBehaviour = LoadBehaviour.OverwriteWithParam, Category category = null, CategoryBehaviour catBehaviour = CategoryBehaviour.Ignore)
		{
			FamilySymbol symbol = document.findLoadedSymbol(familyName, symbolName);
			// Example: a found symbol with a matching category gives Ok and is returned at once.
			// No symbol gives Load. A wrong category with catBehaviour Ignore posts a warning and
			// still returns the found symbol.
			CategoryCheckResult checkResult = checkCategory(symbol, category, catBehaviour, !string.IsNullOrWhiteSpace(path));
			if (checkResult == CategoryCheckResult.Ok || checkResult == CategoryCheckResult.Ignore)
			{
				return symbol;
			}

			if (checkResult == CategoryCheckResult.Cancel)
			{
				return null;
			}

			// Loading changes the document, so everything from here runs in one transaction. Each
			// early exit rolls it back explicitly before returning null.
			using (ItTransaction transaction = ItTransactionManager.Instance.start(document, RalraNia.Localisation.Localise("transactionNameLoadFamily")))
			{
				string pathToLoad = string.Empty;
				if (checkResult == CategoryCheckResult.Load)
				{
					// Load with a blank folder means the symbol is needed from disk but there is
					// nowhere to look, so the user is told and nothing is loaded.
					if (string.IsNullOrWhiteSpace(path))
					{
						MessageBox.Show(RalraNia.Localisation.LocaliseFormat("errorMessageCouldNotLoadFamily", familyName), _lclError, MessageBoxButtons.OK, MessageBoxIcon.Error);
						transaction.rollback();
						return null;
					}

					// The file is expected directly inside the folder, named as the family name
					// plus the Revit family extension.
					pathToLoad = Path.Combine(path, familyName + FamiliesProvider.RevitFamilyExtension);
				}
				else if (checkResult == CategoryCheckResult.Choose)
				{
					// Choose is only returned by the category dialog when no folder was given, so
					// the user must point to the family file by hand.
					OpenFileDialog fileDialog = new OpenFileDialog();
					// The filter uses the same text as description and pattern, so only a file
					// with exactly this family's file name is listed.
					fileDialog.Filter = familyName + FamiliesProvider.RevitFamilyExtension + "|" + familyName + FamiliesProvider.RevitFamilyExtension;
					fileDialog.FilterIndex = 0;
					fileDialog.CheckFileExists = true;
					fileDialog.AddExtension = true;
					fileDialog.DefaultExt = strRevitExtension;
					fileDialog.DereferenceLinks = true;
					bool addFamiliesPath = !string.IsNullOrWhiteSpace(path) && System.IO.Directory.Exists(path);
					fileDialog.InitialDirectory = addFamiliesPath ? FamiliesProvider.GetFamiliesPath(FamilyGroup.None) : path;
					DialogResult result = fileDialog.ShowDialog();
					if (result == DialogResult.Cancel)
					{
						transaction.rollback();
						return null;
					}
					else
					{
						pathToLoad = fileDialog.FileName;
						if (!File.Exists(pathToLoad))
						{
							MessageBox.Show(RalraNia.Localisation.LocaliseFormat("errorMessageFileNotFound", pathToLoad), _lclError, MessageBoxButtons.OK, MessageBoxIcon.Error);
							transaction.rollback();
							return null;
						}
					}
				}

				// Common guard for both branches: neither a blank path nor a path whose file does
				// not exist is handed to LoadFamilySymbol.
				if (string.IsNullOrWhiteSpace(pathToLoad) || !File.Exists(pathToLoad))
				{
					MessageBox.Show(RalraNia.Localisation.LocaliseFormat("errorMessageCouldNotLoadFamily", familyName), _lclError, MessageBoxButtons.OK, MessageBoxIcon.Error);
					transaction.rollback();
					return null;
				}

				// Maps the caller's LoadBehaviour to LoadMethod flags for FamilyLoadOptions. These
				// decide how an existing family and shared nested families are treated when the
				// file is loaded over them. Overwrite and KeepExisting map to the same flags, and
				// any value without a case leaves loadOptions null.
				FamilyLoadOptions loadOptions = null;
				switch (sharedFamilyBehaviour)
				{
					case LoadBehaviour.Overwrite:
						loadOptions = new FamilyLoadOptions(LoadMethod.methodKeepSharedFamily | LoadMethod.methodOverwriteFamilyWithParam, familyName);
						break;
					case LoadBehaviour.OverwriteUnused:
						loadOptions = new FamilyLoadOptions(LoadMethod.methodOverwriteSharedFamilyIfNotInUse | LoadMethod.methodOverwriteFamilyWithParam, familyName);
						break;
					case LoadBehaviour.OverwriteAsk:
						loadOptions = new FamilyLoadOptions(LoadMethod.methodAsk, familyName);
						break;
					case LoadBehaviour.OverwriteWithParam:
						loadOptions = new FamilyLoadOptions(LoadMethod.methodOverwriteFamilyWithParam | LoadMethod.methodOverwriteSharedFamilyWithParam, familyName);
						break;
					case LoadBehaviour.OverwriteWithParamUnused:
						loadOptions = new FamilyLoadOptions(LoadMethod.methodOverwriteSharedFamilyWithParamIfNotInUse | LoadMethod.methodOverwriteFamilyWithParam, familyName);
						break;
					case LoadBehaviour.KeepExisting:
						loadOptions = new FamilyLoadOptions(LoadMethod.methodKeepSharedFamily | LoadMethod.methodOverwriteFamilyWithParam, familyName);
						break;
				}

				// Loads only the requested type from the file and replaces symbol with the loaded
				// one. A false result rolls the whole transaction back.
				bool success = document.LoadFamilySymbol(pathToLoad, symbolName, loadOptions, out symbol);
				if (!success)
				{
					transaction.rollback();
					return null;
				}

				// After a load there is no further fallback, so from here a category mismatch
				// cancels instead of prompting or loading again.
				catBehaviour = CategoryBehaviour.Cancel;

				// hasAlternative and letUserChoose are both false here. A wrong category therefore
				// posts the cancel warning, and the load is rolled back.
				checkResult = checkCategory(symbol, category, catBehaviour, false, false);
				if (checkResult == CategoryCheckResult.Ok || checkResult == CategoryCheckResult.Ignore)
				{
					transaction.commit();
					return symbol;
				}
				else
				{
					transaction.rollback();
					return null;
				}
			}
		}

		/// <summary>
		/// Searches all family types for one whose type name and family name both match exactly. It
		/// returns null if none does, and the first one in collector order if several do.
		/// </summary>
		public static FamilySymbol findLoadedSymbol(this Document document, string familyName, string symbolName)
		{
			FilteredElementCollector collector = new FilteredElementCollector(document);
			collector.WhereElementIsElementType();
			collector.OfClass(typeof(FamilySymbol));
			FamilySymbol symbol = collector.FirstOrDefault(el => el.Name == symbolName && ((FamilySymbol)el).Family.Name == familyName) as FamilySymbol;
			return symbol;
		}

		/// <summary>
		/// Decides how getSymbol proceeds, and the order of the tests matters. A missing symbol
		/// always asks for a load before any category test, and a null category accepts anything.
		/// Only then is catBehaviour applied: Ignore, Cancel, and Load with an alternative post a
		/// warning without asking, and every other case opens a dialog.
		/// </summary>
		private static CategoryCheckResult checkCategory(FamilySymbol symbol, Category category, CategoryBehaviour catBehaviour, bool hasAlternative, bool letUserChoose = true)
		{
			if (symbol == null)
			{
				return CategoryCheckResult.Load;
			}

			if (category == null)
			{
				return CategoryCheckResult.Ok;
			}

			// Categories are compared by element id, so they match only when they are the same
			// category of the document.
			if (symbol.Category.Id == category.Id)
			{
				return CategoryCheckResult.Ok;
			}

			if (catBehaviour == CategoryBehaviour.Ignore)
			{
				ItFailures.PostFailure(ItFailures.UsingFamilyWithWrongCategoryWarning, ElementId.InvalidElementId);
				return CategoryCheckResult.Ignore;
			}

			if (catBehaviour == CategoryBehaviour.Cancel)
			{
				ItFailures.PostFailure(ItFailures.CancelFamilyWithWrongCategoryWarning, ElementId.InvalidElementId);
				return CategoryCheckResult.Cancel;
			}

			if (catBehaviour == CategoryBehaviour.Load && hasAlternative)
			{
				ItFailures.PostFailure(ItFailures.OverwritingFamilyWithWrongCategoryWarning, ElementId.InvalidElementId);
				return CategoryCheckResult.Load;
			}

			// The dialog always offers Ignore and Cancel. The second link is Load when a folder
			// exists, Choose when none exists but letUserChoose is true, and absent otherwise.
			ModalDialog taskDialog = new ModalDialog(RalraNia.Localisation.Localise("taskDialogLoadFamilyWrongCategoryTitle"));
			if (hasAlternative)
			{
				taskDialog.MainInstruction = RalraNia.Localisation.LocaliseFormat("taskDialogLoadFamilyFoundWrongCategoryText", symbol.Name, symbol.Category.Name, category.Name);
			}
			else
			{
				taskDialog.MainInstruction = RalraNia.Localisation.LocaliseFormat("taskDialogLoadFamilyLoadWrongCategoryText", symbol.Name, symbol.Category.Name, category.Name);
			}

			taskDialog.TitleAutoPrefix = false;
			taskDialog.AddCommandLink(ModalDialogCommandLinkId.CommandLink1, RalraNia.Localisation.Localise("taskDialogLoadFamilyWrongCategoryOptionIgnore"));

			if (hasAlternative)
			{
				taskDialog.AddCommandLink(ModalDialogCommandLinkId.CommandLink2, RalraNia.Localisation.Localise("taskDialogLoadFamilyWrongCategoryOptionLoad"));
			}
			else if (letUserChoose)
			{
				taskDialog.AddCommandLink(ModalDialogCommandLinkId.CommandLink2, RalraNia.Localisation.Localise("taskDialogLoadFamilyWrongCategoryOptionChoose"));
			}

			taskDialog.CommonButtons = ModalDialogButtons.Cancel;

			ModalDialogResult result = taskDialog.Show();
			// The second link means Choose when there is no folder, because Load would then have
			// nowhere to look.
			if (result == ModalDialogResult.CommandLink2)
			{
				if (!hasAlternative)
				{
					return CategoryCheckResult.Choose;
				}

				return CategoryCheckResult.Load;
			}

			if (result == ModalDialogResult.CommandLink1)
			{
				return CategoryCheckResult.Ignore;
			}

			if (result == ModalDialogResult.Cancel)
			{
				return CategoryCheckResult.Cancel;
			}

			// Any other dialog result triggers the debug assert, posts a warning and falls back to
			// Ignore, so the found symbol is used.
			ItDebug.assert(false, "ItDocumentExtensions.checkCategory - invalid dialog result");

			ItFailures.PostFailure(ItFailures.CancelFamilyWithWrongCategoryWarning, ElementId.InvalidElementId);
			return CategoryCheckResult.Ignore;
		}

		/// <summary>
		/// Names accepted as the default 3D view; find3DView names a newly created view with the
		/// second one.
		/// </summary>
		private const string str3DView = "{3D}";
		private const string str3DView2 = "3D";

		/// <summary>
		/// Walks all View3D elements, skipping templates and perspective views, and returns the
		/// first remaining view named exactly {3D} or 3D. When none matches and create is true, an
		/// isometric view named 3D is created in its own transaction; otherwise the result is null.
		/// </summary>
		public static View3D find3DView(this Document document, bool create)
		{
			View3D view = null;
			FilteredElementCollector collector = new FilteredElementCollector(document);
			FilteredElementIterator iter = collector.OfClass(typeof(View3D)).GetElementIterator();
			iter.Reset();
			while (!iter.IsDone())
			{
				Element e = iter.Current;
				// The iterator is advanced before the checks, so each continue still moves on to
				// the next element.
				iter.MoveNext();

				View viewIsTemplate = e as View;
				if (viewIsTemplate != null && viewIsTemplate.IsTemplate == true)
				{
					continue;
				}

				View3D view3D = e as View3D;
				if (view3D != null)
				{
					if (view3D.IsPerspective == true)
					{
						continue;
					}

					if (view3D.Name == str3DView || view3D.Name == str3DView2)
					{
						view = view3D;
						break;
					}
				}
			}

			if (view == null & create)
			{
				view = document.create3DView(str3DView2);
			}

			return view;
		}

		/// <summary>
		/// Creates an isometric view from the first three-dimensional ViewFamilyType and names it.
		/// If the document has no such type, nothing is created and null is returned.
		/// </summary>
		public static View3D create3DView(this Document document, string name)
		{
			View3D view = null;
			FilteredElementCollector collector = new FilteredElementCollector(document);
			IEnumerable<ViewFamilyType> types =
			from type in
				collector.OfClass(typeof(ViewFamilyType)).ToElements().LooseCast<ViewFamilyType>()
			where type.ViewFamily == ViewFamily.ThreeDimensional
			select type;
			// The query's where clause already keeps only ThreeDimensional types, so this
			// predicate repeats it and FirstOrDefault simply takes the first one.
			ViewFamilyType vft = types.FirstOrDefault(type => type.ViewFamily == ViewFamily.ThreeDimensional);
			if (vft != null)
			{
				ItTransactionManager transManager = ItTransactionManager.Instance;
				using (ItTransaction transaction = transManager.start(document, RalraNia.Localisation.Localise("transactionNameCreate3DView")))
				{
					view = View3D.CreateIsometric(document, vft.Id);
					view.Name = name;
					transaction.commit();
				}
			}

			return view;
		}

		private const string strUnitMessage = "Conversion to a unhandled unit type: ";

		/// <summary>
		/// Classifies the document's length display unit. Millimetres, centimetres, decimetres,
		/// metres and metres-centimetres count as Metric; every other unit counts as Imperial,
		/// including units not named here.
		/// </summary>
		public static UnitLengthType getLengthUnitType(this Document doc)
		{
			Autodesk.Revit.DB.ForgeTypeId unitId = getLengthUnit(doc);

			if (unitId.StrictlyEquals(UnitTypeId.Millimeters) || unitId.StrictlyEquals(UnitTypeId.Centimeters) || unitId.StrictlyEquals(UnitTypeId.Meters) || unitId.StrictlyEquals(UnitTypeId.Decimeters) || unitId.StrictlyEquals(UnitTypeId.MetersCentimeters))
			{
				return UnitLengthType.Metric;
			}

			return UnitLengthType.Imperial;
		}

		/// <summary>
		/// Converts an internal value in feet to the given length unit, using
		/// ItConstants.FeetToMeter for the metric units. For example, 2 ft to centimetres is 2 *
		/// FeetToMeter * 100, and 2 ft to inches is 24. Units without a branch, such as
		/// feet-fractional-inches, hit the debug assert and return NaN, so callers must be ready
		/// for NaN.
		/// </summary>
		public static double convertFeetToUnit(this double dValue, Autodesk.Revit.DB.ForgeTypeId unitToConvertTo)
		{
			if (unitToConvertTo.StrictlyEquals(UnitTypeId.Millimeters))
			{
				return dValue * ItConstants.FeetToMeter * 1000.0f;
			}

			if (unitToConvertTo.StrictlyEquals(UnitTypeId.Centimeters))
			{
				return dValue * ItConstants.FeetToMeter * 100.0f;
			}

			if (unitToConvertTo.StrictlyEquals(UnitTypeId.Decimeters))
			{
				return dValue * ItConstants.FeetToMeter * 10.0f;
			}

			if (unitToConvertTo.StrictlyEquals(UnitTypeId.Meters))
			{
				return dValue * ItConstants.FeetToMeter;
			}

			if (unitToConvertTo.StrictlyEquals(UnitTypeId.Feet))
			{
				return dValue;
			}

			if (unitToConvertTo.StrictlyEquals(UnitTypeId.Inches))
			{
				return dValue * 12.0f;
			}

			ItDebug.assert(false, strUnitMessage + unitToConvertTo.ToString() + " ");
			return double.NaN;
		}

		/// <summary>
		/// These three getters fall back to feet, kilograms per cubic metre and kilograms
		/// respectively when the document's format options cannot be read.
		/// </summary>
		public static Autodesk.Revit.DB.ForgeTypeId getLengthUnit(this Document doc)
		{
			return getDisplayUnit(doc, lengthUnitType, lengthUnit);
		}

		public static Autodesk.Revit.DB.ForgeTypeId getDensityUnit(this Document doc)
		{
			return getDisplayUnit(doc, densityUnitType, densityUnit);
		}

		public static Autodesk.Revit.DB.ForgeTypeId getMassUnit(this Document doc)
		{
			return getDisplayUnit(doc, massUnitType, massUnit);
		}

		/// <summary>
		/// Reads the document's format options for the spec and returns their unit. Any exception
		/// while doing so yields the supplied default instead of propagating.
		/// </summary>
		private static Autodesk.Revit.DB.ForgeTypeId getDisplayUnit(Document doc, Autodesk.Revit.DB.ForgeTypeId type, Autodesk.Revit.DB.ForgeTypeId standard)
		{
			try
			{
				Units units = doc.GetUnits();
				FormatOptions options = units.GetFormatOptions(type);
				return options.GetUnitTypeId();
			}
			catch (Exception)
			{
				return standard;
			}
		}

		/// <summary>
		/// Formats an internal value in the document's display unit for the spec, formatted for
		/// editing. The project's rounding accuracy is first replaced with ItGlobals.GetMaxAccuracy
		/// for that unit. Unlike getDisplayUnit, a failure to read the format options is not caught
		/// here.
		/// </summary>
		public static string doubleToDisplayUnitString(this Document doc, double dValue, Autodesk.Revit.DB.ForgeTypeId unitType)
		{
			Units units = doc.GetUnits();
			FormatValueOptions options = new FormatValueOptions();
			FormatOptions formatOptions = units.GetFormatOptions(unitType);
			formatOptions.Accuracy = ItGlobals.GetMaxAccuracy(formatOptions.GetUnitTypeId());
			options.SetFormatOptions(formatOptions);
			return UnitFormatUtils.Format(units, unitType, dValue, true, options);
		}

		/// <summary>
		/// Parses text written in the document's display units back to an internal value. The
		/// TryParse result is not checked, so the out value is returned whether parsing succeeded
		/// or not.
		/// </summary>
		public static double displayUnitStringToDouble(this Document doc, string sValue, Autodesk.Revit.DB.ForgeTypeId unitType)
		{
			Units units = doc.GetUnits();
			double dValue = 0;
			UnitFormatUtils.TryParse(units, unitType, sValue, out dValue);
			return dValue;
		}

		/// <summary>
		/// Returns a short unit suffix for the display unit of the spec, using the feet default
		/// when format options cannot be read. Composite units reduce to their larger part:
		/// feet-fractional-inches gives ft and metres-centimetres gives m. Any unit without a
		/// branch gives an empty string.
		/// </summary>
		public static string getUnitString(this Document doc, Autodesk.Revit.DB.ForgeTypeId unitType)
		{
			Autodesk.Revit.DB.ForgeTypeId displayUnit = getDisplayUnit(doc, unitType, UnitTypeId.Feet);
			string sResult = string.Empty;
			if (displayUnit.StrictlyEquals(UnitTypeId.Feet))
			{
				sResult = "ft";
			}

			if (displayUnit.StrictlyEquals(UnitTypeId.FeetFractionalInches))
			{
				sResult = "ft";
			}

			if (displayUnit.StrictlyEquals(UnitTypeId.Inches))
			{
				sResult = "in";
			}

			if (displayUnit.StrictlyEquals(UnitTypeId.FractionalInches))
			{
				sResult = "in";
			}

			if (displayUnit.StrictlyEquals(UnitTypeId.Meters))
			{
				sResult = "m";
			}

			if (displayUnit.StrictlyEquals(UnitTypeId.Decimeters))
			{
				sResult = "dm";
			}

			if (displayUnit.StrictlyEquals(UnitTypeId.Centimeters))
			{
				sResult = "cm";
			}

			if (displayUnit.StrictlyEquals(UnitTypeId.Millimeters))
			{
				sResult = "mm";
			}

			if (displayUnit.StrictlyEquals(UnitTypeId.MetersCentimeters))
			{
				sResult = "m";
			}

			if (displayUnit.StrictlyEquals(UnitTypeId.Kilograms))
			{
				sResult = "kg";
			}

			if (displayUnit.StrictlyEquals(UnitTypeId.Tonnes))
			{
				sResult = "t";
			}

			if (displayUnit.StrictlyEquals(UnitTypeId.PoundsMass))
			{
				sResult = "lbm";
			}

			return sResult;
		}

		/// <summary>
		/// Each of the five collectors below returns every element of one class in the document, in
		/// collector order, with no further filtering.
		/// </summary>
		public static IEnumerable<FabricSheetType> getFabricSheetTypes(this Document doc)
		{
			FilteredElementCollector collector = new FilteredElementCollector(doc);
			collector.OfClass(typeof(FabricSheetType));

			return collector.ToElements().LooseCast<FabricSheetType>();
		}

		public static IEnumerable<FabricAreaType> getFabricAreaTypes(this Document doc)
		{
			FilteredElementCollector collector = new FilteredElementCollector(doc);
			collector.OfClass(typeof(FabricAreaType));

			return collector.ToElements().LooseCast<FabricAreaType>();
		}

		public static IEnumerable<AreaReinforcementType> getAreaReinforcementTypes(this Document doc)
		{
			FilteredElementCollector collector = new FilteredElementCollector(doc);
			collector.OfClass(typeof(AreaReinforcementType));

			return collector.ToElements().LooseCast<AreaReinforcementType>();
		}

		public static IEnumerable<RebarShape> getRebarShapes(this Document doc)
		{
			FilteredElementCollector collector = new FilteredElementCollector(doc);
			collector.OfClass(typeof(RebarShape));

			return collector.ToElements().LooseCast<RebarShape>();
		}

		public static IEnumerable<RebarBarType> getRebarBarTypes(this Document doc)
		{
			FilteredElementCollector collector = new FilteredElementCollector(doc);
			collector.OfClass(typeof(RebarBarType));

			return collector.ToElements().LooseCast<RebarBarType>();
		}

		/// <summary>
		/// Exact, case-sensitive name match; returns null when no sheet type has that name.
		/// </summary>
		public static FabricSheetType getFabricSheetType(this Document doc, string sheetTypeName)
		{
			IEnumerable<FabricSheetType> types = doc.getFabricSheetTypes();
			return types.FirstOrDefault(type => type.Name == sheetTypeName);
		}

		/// <summary>
		/// Picks the bar type whose model diameter is nearest to dDiameter and puts it in result.
		/// The return value tells whether that nearest diameter equals dDiameter by Eq. Example:
		/// with types of 10, 12 and 16, a dDiameter of 12 gives the 12 type and true, while 13
		/// gives the 12 type and false. With no bar types at all, result stays null and false is
		/// returned.
		/// </summary>
		public static bool getRebarBarType(this Document doc, double dDiameter, out RebarBarType result)
		{
			result = null;
			IEnumerable<RebarBarType> types = doc.getRebarBarTypes();
			if (types.none())
			{
				return false;
			}

			// Pairwise reduction that keeps the nearer of a and b; whenever Lt does not report a's
			// distance as smaller, b is kept.
			result = types.Aggregate(
					(a, b) => Math.Abs(dDiameter - a.BarModelDiameter).Lt(Math.Abs(dDiameter - b.BarModelDiameter)) ? a : b);
			if (result.BarModelDiameter.Eq(dDiameter))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Returns the id of the first area reinforcement type in the document, or creates the
		/// default type when there is none. Creating it modifies the document, so the caller needs
		/// an open transaction.
		/// </summary>
		public static ElementId getAreaReinforcementTypeId(this Document doc)
		{
			IEnumerable<AreaReinforcementType> types = doc.getAreaReinforcementTypes();
			AreaReinforcementType type = types.FirstOrDefault();
			if (type.isNotNull())
			{
				return type.Id;
			}

			return AreaReinforcementType.CreateDefaultAreaReinforcementType(doc);
		}

		/// <summary>
		/// Looks the type up by exact name. An unknown name gives InvalidElementId, which
		/// GetElement does not resolve, so the result is null.
		/// </summary>
		public static RebarBarType getBarType(this Document doc, string sIronType)
		{
			ElementId id = doc.getBarTypeId(sIronType);
			return doc.GetElement(id) as RebarBarType;
		}

		public static ElementId getBarTypeId(this Document doc, string sIronType)
		{
			IEnumerable<RebarBarType> types = doc.getRebarBarTypes();
			RebarBarType type = types.FirstOrDefault(t => t.Name == sIronType);
			if (type.isNotNull())
			{
				return type.Id;
			}

			return ElementId.InvalidElementId;
		}

		public static ElementId getRebarShapeId(this Document doc, string sShape)
		{
			IEnumerable<RebarShape> shapes = doc.getRebarShapes();
			RebarShape shape = shapes.FirstOrDefault(s => s.Name == sShape);
			if (shape.isNotNull())
			{
				return shape.Id;
			}

			return ElementId.InvalidElementId;
		}

		/// <summary>
		/// Same name-to-id-to-element path as getBarType, for rebar shapes; an unknown name gives
		/// null.
		/// </summary>
		public static RebarShape getRebarShape(this Document doc, string sShape)
		{
			ElementId id = doc.getRebarShapeId(sShape);
			return doc.GetElement(id) as RebarShape;
		}

		/// <summary>
		/// Reading ActiveView can throw; any exception is swallowed, so callers get null instead.
		/// </summary>
		public static View getActiveView(this Document doc)
		{
			try
			{
				return doc.ActiveView;
			}
			catch (Exception ex)
			{
				ex.unused();
			}

			return null;
		}

		/// <summary>
		/// Returns a family type with the given name. When none exists, it loads the ident family's
		/// localised symbol and duplicates it under that name. Matching is on type name only, so a
		/// type of that name from any family is returned. If the ident symbol cannot be obtained, a
		/// message is shown and null is returned. Duplicate modifies the document, so creation
		/// needs an open transaction.
		/// </summary>
		public static FamilySymbol getDummyFamilySymbol(this Document doc, string name)
		{
			FilteredElementCollector collector = new FilteredElementCollector(doc);
			collector.WhereElementIsElementType();
			collector.OfClass(typeof(FamilySymbol));
			FamilySymbol symbol = collector.FirstOrDefault(element => element.Name == name) as FamilySymbol;
			if (symbol == null)
			{
				string identFamilyName = RalraNia.Localisation.Localise("filenameIdentFamily");
				string identFamilySymbolName = RalraNia.Localisation.Localise("identFamilySymbol_Loc_MM");
				string path = FamiliesProvider.GetFamiliesPath(FamilyGroup.None);
				// With no category passed, getSymbol accepts an already loaded ident symbol
				// directly and otherwise loads it from the general families folder.
				FamilySymbol identSymbol = doc.getSymbol(identFamilyName, identFamilySymbolName, path, LoadBehaviour.OverwriteWithParam);
				if (identSymbol.isNull())
				{
					MessageBox.Show(RalraNia.Localisation.Localise("errorMessageFamilySymbolNotFound", identFamilyName, identFamilySymbolName), _lclError, MessageBoxButtons.OK, MessageBoxIcon.Error);
					return symbol;
				}

				symbol = identSymbol.Duplicate(name) as FamilySymbol;
			}

			return symbol;
		}

		/// <summary>
		/// Places a family on a part's face at ptInsert. When vecXAxis is null it is derived from
		/// the face normal. The normal is turned a quarter turn about the part normal if the two
		/// are perpendicular, or about the world X axis if they are parallel. For a face that is
		/// neither, the method returns null.
		/// </summary>
		public static FamilyInstance addFamilyToPart(this Document doc, RevitElement<Part> part, string sFamilyName, string sSymbolName, ItFace face, ItGePoint3d ptInsert, ItGeVector3d vecXAxis, FamilyGroup famGrp)
		{
			Face faceForRevitFunctions = face.FaceForRevitFunctions;
			ItGeVector3d normal = face.WorldNormal;

			if (vecXAxis == null)
			{
				vecXAxis = new ItGeVector3d(normal);
				if (normal.isPerpendicularTo(part.normal()))
				{
					vecXAxis.rotateBy(ItConstants.kHalfPi, part.normal());
				}
				else if (normal.isParallelTo(part.normal()))
				{
					vecXAxis.rotateBy(ItConstants.kHalfPi, ItGeVector3d.kXAxis);
				}
				else
				{
					return null;
				}
			}

			// Same exact family and type name search as findLoadedSymbol, run on the part's
			// document.
			FilteredElementCollector collector = new FilteredElementCollector(part.Document);
			collector.WhereElementIsElementType();
			collector.OfClass(typeof(FamilySymbol));
			FamilySymbol symbol = collector.FirstOrDefault(el => el.Name == sSymbolName && ((FamilySymbol)el).Family.Name == sFamilyName) as FamilySymbol;
			// Es gibt aktuell je einen Symbol-Namen.
			// Wenn Symbol nicht in Auswahllliste vorhanden, muss gesucht werden
			if (symbol == null)
			{
				// A null families folder ends the method without placing anything.
				string sRootPath = FamiliesProvider.GetFamiliesPath(famGrp);
				if (sRootPath == null)
				{
					return null;
				}

				// sPath is used only for the error messages; getSymbol itself receives the folder.
				string sPath = Path.Combine(sRootPath, sFamilyName + FamiliesProvider.RevitFamilyExtension);
				try
				{
					// Exceptions from loading are handled here. A missing-file exception shows a
					// message and leaves symbol null. An invalid-operation exception is rethrown
					// as ItTransactionException, with the original as inner exception.
					symbol = part.Document.getSymbol(sFamilyName, sSymbolName, sRootPath, LoadBehaviour.OverwriteWithParam);
				}
				catch (Autodesk.Revit.Exceptions.FileNotFoundException)
				{
					MessageBox.Show(RalraNia.Localisation.LocaliseFormat("errorMessageFamilyFileNotFound", sPath), _lclError, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				catch (Autodesk.Revit.Exceptions.InvalidOperationException e)
				{
					throw new ItTransactionException(RalraNia.Localisation.Localise("errorMessageTransactionNotStarted", "messageReasonLoadFamily"), e);
				}

				// Wenn ein Symbol nicht gefunden werden kann, wird "null" zurückgegeben, es muss aber nicht der Name der Vorlage sein
				if (symbol == null)
				{
					MessageBox.Show(RalraNia.Localisation.LocaliseFormat("errorMessageFamilySymbolNotFound", sPath, sSymbolName), _lclError, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}

			// A null symbol still reaches this call. createNewFamilyInstance returns null for it,
			// just as it does for a family that is not work-plane based.
			FamilyInstance instance = part.Document.createNewFamilyInstance(faceForRevitFunctions, ptInsert.asXYZ(), vecXAxis.asXYZ(), symbol);
			return instance;
		}

		/// <summary>
		/// Line-based variant: it gets the symbol through the product-type overload of getSymbol
		/// and places it along the line from startPoint to endPoint on the face. A missing symbol
		/// is reported by message box, and the placement call then returns null. The two points
		/// must lie far enough apart for Line.CreateBound to accept them.
		/// </summary>
		public static FamilyInstance addFamilyToPart(this Document doc, Part part, string sFamilyName, string sSymbolName, ItFace face, ItGePoint3d startPoint, ItGePoint3d endPoint, FamilyGroup famGrp)
		{
			Face faceForRevitFunctions = face.FaceForRevitFunctions;
			ProductType prodType = part.productType();
			FamilySymbol symbol = part.Document.getSymbol(prodType, famGrp, sFamilyName, sSymbolName);
			// Es gibt aktuell je einen Symbol-Namen.
			// Wenn Symbol nicht in Auswahllliste vorhanden, muss gesucht werden
			if (symbol == null)
			{
				string sRootPath = FamiliesProvider.GetFamiliesPath(famGrp);
				var sPath = Path.Combine(sRootPath, sFamilyName + FamiliesProvider.RevitFamilyExtension);
				MessageBox.Show(RalraNia.Localisation.LocaliseFormat("errorMessageFamilySymbolNotFound", sPath, sSymbolName), _lclError, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

			Line lineForRevitFunction = Line.CreateBound(startPoint.asXYZ(), endPoint.asXYZ());

			FamilyInstance instance = part.Document.createNewFamilyInstance(faceForRevitFunctions, lineForRevitFunction, symbol);
			return instance;
		}

		/// <summary>
		/// Regenerates only while the transaction manager reports open transactions for the
		/// document; outside of one it does nothing.
		/// </summary>
		public static void regenerate(this Document doc)
		{
			if (ItTransactionManager.Instance.hasTransactions(doc))
			{
				doc.Regenerate();
			}
		}

		/// <summary>
		/// Every createNewFamilyInstance overload returns null for a null symbol and activates an
		/// inactive symbol before placing it, because Revit places only active types. Activation
		/// also modifies the document, so these calls belong inside a transaction.
		/// </summary>
		public static FamilyInstance createNewFamilyInstance(this Document document, XYZ point, FamilySymbol symbol, Wall wall, StructuralType type)
		{
			if (symbol == null)
			{
				return null;
			}

			if (symbol.IsActive == false)
			{
				symbol.Activate();
			}

			return document.Create.NewFamilyInstance(point, symbol, wall, type);
		}

		public static FamilyInstance createNewFamilyInstance(this Document document, Face insertFace, XYZ point, XYZ direction, FamilySymbol symbol)
		{
			// This overload also returns null for families that are not work-plane based, instead
			// of calling the face-based placement with them.
			if (symbol == null || symbol.Family.FamilyPlacementType != FamilyPlacementType.WorkPlaneBased)
			{
				return null;
			}

			if (symbol.IsActive == false)
			{
				symbol.Activate();
			}

			return document.Create.NewFamilyInstance(insertFace, point, direction, symbol);
		}

		public static FamilyInstance createNewFamilyInstance(this Document document, Face insertFace, Line line, FamilySymbol symbol)
		{
			if (symbol == null)
			{
				return null;
			}

			if (symbol.IsActive == false)
			{
				symbol.Activate();
			}

			return document.Create.NewFamilyInstance(insertFace, line, symbol);
		}

		public static FamilyInstance createNewFamilyInstance(this Document document, XYZ point, FamilySymbol symbol, StructuralType type)
		{
			if (symbol == null)
			{
				return null;
			}

			if (symbol.IsActive == false)
			{
				symbol.Activate();
			}

			return document.Create.NewFamilyInstance(point, symbol, type);
		}

		/// <summary>
		/// Placement errors do not propagate here: any exception posts CanNotCreateFamily against
		/// elemId, and null is returned.
		/// </summary>
		public static FamilyInstance createNewFamilyInstance(this Document document, Reference reference, XYZ point, XYZ direction, FamilySymbol symbol, ElementId elemId)
		{
			if (symbol == null)
			{
				return null;
			}

			if (symbol.IsActive == false)
			{
				symbol.Activate();
			}

			FamilyInstance instanceMulti = null;
			try
			{
				instanceMulti = document.Create.NewFamilyInstance(reference, point, direction, symbol);
			}
			catch (Exception)
			{
				ItFailures.PostFailure(ItFailures.CanNotCreateFamily, elemId);
			}

			return instanceMulti;
		}

		/// <summary>
		/// View-specific placement; createNewAnnotation relies on this overload.
		/// </summary>
		public static FamilyInstance createNewFamilyInstance(this Document document, XYZ point, FamilySymbol symbol, View view)
		{
			if (symbol == null)
			{
				return null;
			}

			if (symbol.IsActive == false)
			{
				symbol.Activate();
			}

			return document.Create.NewFamilyInstance(point, symbol, view);
		}

		/// <summary>
		/// Places an annotation symbol in the view and turns it within the view plane so that its
		/// facing matches desiredFacing. It returns null if the placed instance is not an
		/// AnnotationSymbol or the symbol is null.
		/// </summary>
		public static AnnotationSymbol createNewAnnotation(this Document doc, XYZ point, XYZ desiredFacing, FamilySymbol symbol, View view)
		{
			AnnotationSymbol annotation = doc.createNewFamilyInstance(point, symbol, view) as AnnotationSymbol;

			if (annotation == null)
			{
				return null;
			}

			// Regeneration is needed so that FacingOrientation reflects the newly placed instance
			// before it is read.
			doc.Regenerate();

			var newXYZ = annotation.FacingOrientation.Normalize();

			var viewDir = view.ViewDirection;
			var rightDir = view.RightDirection;

			// Both angles are measured from the view's right direction around the view direction,
			// and their difference is the needed turn. For example, a current angle of 0 and a
			// desired angle of pi/2 rotate the symbol a quarter turn about an unbounded axis
			// through point.
			var currentAngle = newXYZ.AngleOnPlaneTo(rightDir, viewDir);
			var desiredAngle = desiredFacing.AngleOnPlaneTo(rightDir, viewDir);
			var sollAngle = desiredAngle - currentAngle;

			// No rotation is applied when the two angles already agree by Ne.
			if (sollAngle.Ne(0.0f))
			{
				Line axis = Line.CreateUnbound(point, view.ViewDirection);
				ElementTransformUtils.RotateElement(doc, annotation.Id, axis, sollAngle);
			}

			return annotation;
		}

		/// <summary>
		/// Typed lookup: returns true only when the id resolves to an element of type T. Otherwise
		/// element is null and the result is false.
		/// </summary>
		public static bool GetElement<T>(this Document doc, ElementId id, out T element) where T : Element
		{
			element = null;
			Element e = doc.GetElement(id);
			element = e as T;

			return element.isNotNull();
		}

		/// <summary>
		/// Returns the XML configuration for this document through ItConfig.GetOrCreate, which gets
		/// an existing configuration or creates one.
		/// </summary>
		public static ItXmlConfig getConfig(this Document doc)
		{
			ItConfig mgr = new ItConfig(doc);

			ItXmlConfig config = mgr.GetOrCreate();

			return config;
		}
	}
}

/*
 * Holds a results package's state, its measurement, element and load case lists, its storage ids,
 * and the names of the extensible-storage schemas and fields it writes and reads. The static
 * constructor creates three lock objects shared by every instance and fills the tables of surface
 * result types that belong together. IsDerivativeMeasurement sends any domain measurement back to
 * the X domain measurement, whose index it gets from FindMeasurementIndex, which may first load
 * the package from storage.
 */
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.DB.ResultsBuilder
{
	/// <summary>
	/// The package's state, its lists and storage ids, and the names of the extensible-storage
	/// schemas and fields it writes and reads.
	/// </summary>
	public partial class ResultsPackage
	{
		/// <summary>
		/// FindMeasurementIndex loads from storage only when state is NotLoaded, so the starting
		/// value Unknown does not trigger a load; FlushToESStorage sets NotLoaded when it finishes.
		/// </summary>
		private State state = State.Unknown;
		internal List<MeasurementDescription> measurements = new List<MeasurementDescription>();
		internal List<ElementId> elements = new List<ElementId>();
		internal List<ElementId> loads = new List<ElementId>();
		/// <summary>
		/// Stays invalid until FlushToESStorage creates a DataStorage element and stores its id
		/// here; while it is invalid, SetResultsStatus writes nothing.
		/// </summary>
		internal ElementId dataStorageId = ElementId.InvalidElementId;
		internal ElementId phaseId = ElementId.InvalidElementId;
		internal ElementId designOptionId = ElementId.InvalidElementId;
		/// <summary>
		/// Taken when the instance is built, and written in invariant culture only when a flush
		/// creates a new analysis entity, never in update mode.
		/// </summary>
		internal DateTimeOffset creationTime = DateTimeOffset.Now;

		// GUIDs (as text) of the package's own schemas; null until first built or read.
		internal string ResultsPackageSchemaGuid;
		/// <summary>
		/// RecreateSchemas sets this and LoadsMapSchemaGuid back to null, so the next element and
		/// load case builds create new schemas.
		/// </summary>
		internal string ElementPackageSchemaGuid;
		internal string LoadsMapSchemaGuid;
		internal string MeasurementDescriptionSchemaGuid;

		internal const string AnalysisResultSchemaName = "AnalysisResult";
		internal const string LoadCasesMapSchemaName = "LoadCasesMap";
		internal const string ValuesSchemaName = "Values";

		// Fields of the package (analysis) schema and of the per-element schema.
		internal const string fieldGuid = "Guid";
		/// <summary>
		/// FlushToESStorage reads these two id lists back in update mode, merges them with the new
		/// results, drops invalid and duplicate ids, and writes them again.
		/// </summary>
		internal const string fieldElementsId = "ElementsId";
		internal const string fieldLoadsId = "LoadsId";
		internal const string fieldMeasurements = "Measurements";
		internal const string fieldLoadCasesMap = "LoadCasesMap";
		internal const string fieldLoadCase = "LoadCase";
		internal const string fieldNameAnalysisInfo = "AnalysisInfo";
		internal const string fieldNameAnalysisName = "AnalysisName";
		internal const string fieldNameCreationTime = "CreationTime";
		internal const string fieldNameDependencyType = "DependencyType";
		internal const string fieldNameDescription = "Description";
		internal const string fieldNameDesignOptionId = "DesignOptionId";
		internal const string fieldNameDirectionX = "DirectionX";
		internal const string fieldNameDirectionZ = "DirectionZ";
		internal const string fieldNameHasResults = "HasResults";
		internal const string fieldNameLinesLengths = "LinesLengths";
		internal const string fieldNameLoadsGuid = "LoadsGuid";
		internal const string fieldNameMeasurementGuid = "MeasurementGuid";
		internal const string fieldNameMeasurementName = "MeasurementName";
		internal const string fieldNameMeasurementsGuid = "MeasurementsGuid";
		internal const string fieldNameModelId = "ModelId";
		internal const string fieldNameModelInfo = "ModelInfo";
		internal const string fieldNameModelName = "ModelName";
		internal const string fieldNameName = "Name";
		internal const string fieldNamePackageGuid = "PackageGuid";
		internal const string fieldNamePackageSize = "PackageSize";
		internal const string fieldNamePass = "Pass";
		internal const string fieldNamePhaseId = "PhaseId";
		internal const string fieldNameProviderName = "ProviderName";
		internal const string fieldNameReacsLengths = "ReacsLengths";
		internal const string fieldNameResultType = "ResultType";
		internal const string fieldNameResultsGuid = "ResultsGuid";
		internal const string fieldNameResultsPackageType = "ResultsPackageType";
		internal const string fieldNameResultsStatus = "ResultsStatus";
		internal const string fieldNameUnit = "Unit";
		internal const string fieldNameUnitType = "UnitType";
		internal const string fieldNameValuesArray = "ValuesArray";
		internal const string fieldNameValuesMode = "ValuesMode";
		internal const string fieldNameVendorDescription = "VendorDescription";
		internal const string fieldNameVendorId = "VendorId";

		static ResultsPackage()
		{
			// Static, so every package instance locks on the same three objects.
			lockerCalculate = new object();
			lockerFilter = new object();
			lockerConvert = new object();
			// In-plane tensor components rotated together (XX, YY, XY) and reinforcement areas
			// rotated together (X1, Y1, X2, Y2).
			threes = new string[,]
			{
				{ nameof(SurfaceResultType.Fxx), nameof(SurfaceResultType.Fyy), nameof(SurfaceResultType.Fxy) },
				{ nameof(SurfaceResultType.Mxx), nameof(SurfaceResultType.Myy), nameof(SurfaceResultType.Mxy) },
				{ nameof(SurfaceResultType.Sxx), nameof(SurfaceResultType.Syy), nameof(SurfaceResultType.Sxy) }
			};
			fours = new string[,]
			{
				{ nameof(SurfaceResultType.AxxTop), nameof(SurfaceResultType.AyyTop), nameof(SurfaceResultType.AxxBottom), nameof(SurfaceResultType.AyyBottom) }
			};
		}

		internal ResultsPackage(ResultsAccess resultsAccess, UnitsSystem unitsSystem, ResultsPackageTypes types)
		{
			this.resultsAccess = resultsAccess;
			resultsPackageTypes = types;
		}

		/// <summary>
		/// A domain measurement is derived from the element's geometry, not a result of its own;
		/// its base is the X domain that every graph runs along.
		/// </summary>
		internal bool IsDerivativeMeasurement(int index, out int baseIndex)
		{
			baseIndex = -1;
			// An index out of range, or a measurement of any other result type, gives false with
			// baseIndex -1.
			if (index < 0 || index >= measurements.Count || measurements[index].ResultType != MeasurementResultType.Domain)
			{
				return false;
			}
			// For measurements [X Domain, Fx Bar, Y Domain], index 2 gives true with baseIndex 0,
			// and index 0 gives true with itself as base. With no X domain measurement the result
			// is still true, with baseIndex -1.
			baseIndex = FindMeasurementIndex(nameof(DomainResultType.X), MeasurementResultType.Domain);
			return true;
		}
	}
}

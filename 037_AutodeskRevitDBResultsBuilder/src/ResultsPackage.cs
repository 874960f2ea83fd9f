/*
 * Keeps a results package's results tree, keyed by element id and then load case id, where each
 * ESData holds value lists per measurement code plus direction and length data. AttachProvider
 * copies a provider descriptor's metadata into the package and marks it Provided. Finish then
 * registers the elements, load cases and measurements found in an incoming tree, and either stores
 * a deep copy of it or merges it into what is stored. The stored values can be converted between
 * units, pruned of elements gone from the document, or handed to a builder by
 * ConvertToLocalPackage, which turns the provider descriptor into a reference. Unit conversion,
 * filtering and conversion lock static objects shared by every instance, and helpers map integer
 * codes to ForgeTypeId spec and unit types.
 */
using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.Collections;
using System.Linq;
using System.Windows.Media.Media3D;
using System.IO.Compression;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ResultsBuilder.Storage;
using Autodesk.Revit.DB.ResultsBuilder.RemoteResults;

namespace Autodesk.Revit.DB.ResultsBuilder
{
	public partial class ResultsPackage
	{
		/// <summary>
		/// Non-null only while a provider is attached; DetachProvider and ConvertToLocalPackage
		/// clear it.
		/// </summary>
		private ResultsPackageDescriptor	providerDescriptor;
		/// <summary>
		/// Holds the former provider descriptor after ConvertToLocalPackage, so its results status
		/// can still be read.
		/// </summary>
		private ResultsPackageDescriptor	providerDescriptorReference;

		// sponsor/consumer members
		private Dictionary<long, Dictionary<long, ESData>> resultsTreeStorage;

		private Dictionary<long, Dictionary<long, ESData>> resultsTreeStorageBase;

		/// <summary>
		/// These lock objects are static, so every package instance contends on the same three
		/// locks.
		/// </summary>
		private static object lockerCalculate;
		private static object lockerFilter;
		private static object lockerConvert;

		private int packageSize;

		private string				name;
		private string				vendorId;
		private string				vendorDescription;

		private string				modelName;
		private string				modelInfo;
		
		private string				providerName;

		private string				analysisName;
		private string				analysisInfo;
		private string				description;
		
		private Guid				modelId;
		private Guid				guid;
		private string				password;

		internal static long				loadCaseIndependentId = 0;
		internal ResultsAccess				resultsAccess;
		internal ResultsPackageTypes		resultsPackageTypes;

		//sponsors
		private static string[,]			threes = new string[3, 2];
		private static string[,]			fours = new string[4, 2];

		/// <summary>
		/// Links the descriptor back to this package before copying its metadata. The loads and
		/// elements lists are replaced only when the descriptor supplies them, so existing lists
		/// survive a descriptor whose lists are null. The state becomes Provided, which
		/// IsProviderPackage still reports after the descriptor is detached.
		/// </summary>
		internal void AttachProvider(ResultsPackageDescriptor descriptor)
		{
			descriptor.ResultsPackage = this;

			if (descriptor.Loads != null)
			{
				loads = descriptor.Loads;
			}
			if (descriptor.Elements != null)
			{
				elements = descriptor.Elements;
			}
			creationTime = descriptor.CreationTime;
			modelId = descriptor.ModelId;
			modelName = descriptor.ModelName;
			modelInfo = descriptor.ModelInfo;
			providerName = descriptor.ProviderName;
			analysisName = descriptor.AnalysisName;
			analysisInfo = descriptor.AnalysisInfo;
			description = descriptor.PackageDescription;
			name = descriptor.PackageName;
			vendorDescription = descriptor.Provider.VendorDescription;
			vendorId = descriptor.Provider.VendorId;
			state = State.Provided;
			providerDescriptor = descriptor;
		}

		/// <summary>
		/// Breaks the link in both directions and does nothing when no provider is attached; the
		/// state is left unchanged.
		/// </summary>
		internal void DetachProvider()
		{
			if (providerDescriptor != null)
			{
				providerDescriptor.ResultsPackage = null;
				providerDescriptor = null;
			}
		}

		/// <summary>
		/// Each element id and load case id in the incoming tree is added once, found by value, and
		/// each measurement code carrying data marks measurements[code].HasResults. Codes index
		/// measurements directly, so a code outside its range throws. For example, with elements
		/// [5], a tree {5:{2:…}} adds only load case 2. modeCreate replaces storage, modeUpdate
		/// merges into it, and any other mode stores nothing.
		/// </summary>
		internal void Finish(Dictionary<long, Dictionary<long, ESData>> resultsTree, CreationMode creationMode)
		{

			// calculate some additional info
			foreach (KeyValuePair<long, Dictionary<long, ESData>> elemId
				in resultsTree)
			{
				if (elements.FindIndex(e => e.Value == elemId.Key) == -1)
				{
					elements.Add(new ElementId(elemId.Key));
				}

				foreach (KeyValuePair<long, ESData> loadCase
					in elemId.Value)
				{
					if (loads.FindIndex(e => e.Value == loadCase.Key) == -1)
					{
						loads.Add(new ElementId(loadCase.Key));
					}

					foreach (KeyValuePair<int, List<double>> pair
						in loadCase.Value.data)
					{
						measurements[pair.Key].HasResults = true;
					}

				}
			}

			if (creationMode == CreationMode.modeCreate)
			{
				// A deep copy, so later changes to the caller's tree do not reach storage.
				resultsTreeStorage = CloneResults(resultsTree);
			}
			else if (creationMode == CreationMode.modeUpdate)
			{
				if (resultsTreeStorage == null)
				{
					resultsTreeStorage = new Dictionary<long, Dictionary<long, ESData>>();
				}

				UpdateResults(resultsTreeStorage, resultsTree);
			}
		}

		/// <summary>
		/// Copies both dictionary levels, every ESData and every list, so the copy shares no list
		/// with the source, while the direction fields are copied by assignment. It relies on a new
		/// ESData having a data dictionary ready for Add.
		/// </summary>
		internal static Dictionary<long, Dictionary<long, ESData>> CloneResults(
			Dictionary<long, Dictionary<long, ESData>> resultsTree)
		{
			Dictionary<long, Dictionary<long, ESData>> newResultsTree =
				new Dictionary<long, Dictionary<long, ESData>>();

			foreach(KeyValuePair<long, Dictionary<long, ESData>> xEle in resultsTree)
			{
				Dictionary<long, ESData> newLoadCase = new Dictionary<long, ESData>();
				newResultsTree.Add(xEle.Key, newLoadCase);

				foreach(KeyValuePair<long, ESData> xLoadCase in xEle.Value)
				{
					ESData newData = new ESData();

					newData.directionX = xLoadCase.Value.directionX;
					newData.directionZ = xLoadCase.Value.directionZ;

					newData.loadsLengths = 
						new List<int>(xLoadCase.Value.loadsLengths);

					newData.reacsLengths = 
						new List<int>(xLoadCase.Value.reacsLengths);

					newLoadCase.Add(xLoadCase.Key, newData);

					foreach(KeyValuePair<int, List<double>> xData in xLoadCase.Value.data)
					{
						newData.data.Add(xData.Key, new List<double>(xData.Value));
					}
				}
			}

			return newResultsTree;
		}

		/// <summary>
		/// Merges newResultsTree into resultsTree in place and never removes anything. Elements and
		/// load cases that are missing are added, and a new load case takes only the directions, so
		/// an existing load case keeps its old directions. A length list is replaced only when the
		/// new one is non-empty: stored [3,4] stays with a new empty list and becomes [5] with a
		/// new [5].
		/// </summary>
		internal static void UpdateResults(
			Dictionary<long, Dictionary<long, ESData>> resultsTree,
			Dictionary<long, Dictionary<long, ESData>> newResultsTree)
		{

			foreach(KeyValuePair<long, Dictionary<long, ESData>> eLeNew in newResultsTree)
			{
				if(!resultsTree.ContainsKey(eLeNew.Key))
				{
					// new element which isn't stored
					resultsTree.Add(eLeNew.Key, new Dictionary<long, ESData>());
				}

				Dictionary<long, ESData> lCaseOld = resultsTree[eLeNew.Key];

				foreach(KeyValuePair<long, ESData> lCaseNew in eLeNew.Value)
				{
					ESData dataOld;

					if(!lCaseOld.ContainsKey(lCaseNew.Key))
					{
						ESData dataNew = new ESData();
						dataNew.directionX = lCaseNew.Value.directionX;
						dataNew.directionZ = lCaseNew.Value.directionZ;

						lCaseOld.Add(lCaseNew.Key, dataNew);
					}

					dataOld = lCaseOld[lCaseNew.Key];
					if(lCaseNew.Value.loadsLengths.Count > 0)
					{
						dataOld.loadsLengths = 
							new List<int>(lCaseNew.Value.loadsLengths);
					}

					if(lCaseNew.Value.reacsLengths.Count > 0)
					{
						dataOld.reacsLengths = 
							new List<int>(lCaseNew.Value.reacsLengths);
					}

					foreach(KeyValuePair<int,List<double>> dataNew in lCaseNew.Value.data)
					{
						// Codes already stored take the new values; codes that were missing are
						// added.
						dataOld.data[dataNew.Key] = new List<double>(dataNew.Value);
					}
				}
			}

		}

		/// <summary>
		/// A data code is an index into measurementsIndexes, and the measurement with that Name is
		/// looked up in the input and output lists. Values are converted in place only when both
		/// lists contain it and both display units pass UnitUtils.IsUnit. Codes at or past
		/// measurementsIndexes.Count are skipped. Because conversion happens in place, each call
		/// converts the stored values again.
		/// </summary>
		internal static void CalculateResultsUnits(Dictionary<long, Dictionary<long, ESData>> resultsTree,
			List<MeasurementDescription> measurementsIndexes,
			List<MeasurementDescription> measurementsInput, 
			List<MeasurementDescription> measurementsOutput)
		{
			lock(lockerCalculate)
			{
				foreach (KeyValuePair<long, Dictionary<long, ESData>> xElem in resultsTree)
				{
					foreach (KeyValuePair<long, ESData> eLe in xElem.Value)
					{
						#region ESData
						foreach (KeyValuePair<int, List<double>> eSDat in eLe.Value.data)
						{
							int ie = -1;
							int io = -1;

							if(eSDat.Key < measurementsIndexes.Count)
							{
								ie = measurementsInput.FindIndex(m => m.Name == measurementsIndexes[eSDat.Key].Name);

								io = measurementsOutput.FindIndex(m => m.Name
									== measurementsIndexes[eSDat.Key].Name);

								if (ie > -1 && io > -1
									&& UnitUtils.IsUnit(measurementsInput[ie].DisplayUnitType)
									&& UnitUtils.IsUnit(measurementsOutput[io].DisplayUnitType))
								{
									for (int rCount = 0; rCount < eSDat.Value.Count; rCount++)
									{
										eSDat.Value[rCount] = UnitUtils.Convert(eSDat.Value[rCount],
											measurementsInput[ie].DisplayUnitType, measurementsOutput[io].DisplayUnitType);
									}
								}
							}
						}
						#endregion
					}
				}
			}
		}

		/// <summary>
		/// The package's own measurements serve as both the code index and the target units, and
		/// the provider descriptor's measurements give the source units. Without stored results or
		/// an attached provider it does nothing.
		/// </summary>
		internal void CalculateResultsUnits()
		{
			if(resultsTreeStorage != null && providerDescriptor != null)
			{
				CalculateResultsUnits(resultsTreeStorage, measurements,
					providerDescriptor.Measurements, measurements);
			}
		}

		/// <summary>
		/// Removes stored elements whose id no longer resolves in the document, and only while a
		/// provider is attached.
		/// </summary>
		internal void FilterRemovedElements()
		{

			lock (lockerFilter)
			{
				if (resultsTreeStorage != null && providerDescriptor != null)
				{
					// The keys are copied first because removing from a dictionary while
					// enumerating it throws.
					List<long> indexesToDelete = new List<long>(resultsTreeStorage.Keys);
					foreach (long xId in indexesToDelete)
					{
						var result = resultsAccess.Document.GetElement(new ElementId(xId));
						if (result == null)
						{
							resultsTreeStorage.Remove(xId);
						}
					}
				}
			}
		}

		public ResultsPackageDescriptor ProviderDescriptor
		{
			get
			{
				return providerDescriptor;
			}
		}

		public ResultsPackageDescriptor ProviderDescriptorReference
		{
			internal set
			{
				providerDescriptorReference = value;
			}

			get
			{
				return providerDescriptorReference;
			}
		}

		/// <summary>
		/// True while a descriptor is attached or while the state is still Provided.
		/// </summary>
		public bool IsProviderPackage
		{
			get
			{
				return (providerDescriptor != null) || (state == State.Provided);
			}
		}

		/// <summary>
		/// Returns at once for packages that are not providers. Called off the provider
		/// dispatcher's thread, it re-runs itself synchronously on that dispatcher. Under the lock,
		/// only when both a builder and a stored tree exist does it set the state to New, move the
		/// descriptor into the reference field and finish the builder. After that IsProviderPackage
		/// is false, so a second call returns early.
		/// </summary>
		internal void ConvertToLocalPackage()
		{
			if (!IsProviderPackage)
				return;

			if (ProviderDispatcher.Current != null && !ProviderDispatcher.Current.CheckAccess())
			{
				ProviderDispatcher.Current.Dispatcher.Invoke(new Action(ConvertToLocalPackage));
				return;
			}

			lock (lockerConvert)
			{
				ResultsPackageBuilder builder = resultsAccess.CreateResultsPackageBuilder(providerDescriptor, CreationMode.modeCreate);
				if (builder != null)
				{
					// The builder gets the stored tree itself, not a copy.
					builder.resultsTree = this.resultsTreeStorage;
					if (builder.resultsTree != null)
					{
						state = State.New;

						providerDescriptor.ResultsPackage = null;
						providerDescriptorReference = providerDescriptor;
						providerDescriptor = null;

						builder.Finish();

						// Reads the status through the reference because providerDescriptor is
						// already null here.
						SetResultsStatus(providerDescriptorReference.ResultsStatus);
					}
				}
			}
		}

		public override string ToString()
		{
			return Name;
		}

		/// <summary>
		/// Unlike AttachProvider, this sets neither the back-link nor the metadata.
		/// </summary>
		internal void SetDescriptor(ResultsPackageDescriptor resultsPackageDescriptor)
		{
			this.providerDescriptor = resultsPackageDescriptor;
		}

		internal string Password
		{
			get
			{
				return password;
			}
			set
			{
				password = value;
			}
		}

		//-----------------------------------------------------------------------------
		private static bool AllZeros(IList<double> l)
		{
			// Magnitudes up to 1e-09 count as zero, and an empty list returns true.
			foreach (double d in l)
			{
				if (Math.Abs(d) > 1e-09)
				{
					return false;
				}
			}
			return true;
		}

		//-----------------------------------------------------------------------------
		private static Dictionary<ForgeTypeId, ForgeTypeId> GetDefaultImperialUnitsMap()
		{
			// Builds a new dictionary on each call, mapping spec types to imperial display units;
			// angles stay in radians and Custom maps to Custom.
			return new Dictionary<ForgeTypeId, ForgeTypeId>()
			{
				{ SpecTypeId.Length , UnitTypeId.FeetFractionalInches },
				{ SpecTypeId.Force , UnitTypeId.Kips },
				{ SpecTypeId.Moment , UnitTypeId.KipFeet },
				{ SpecTypeId.LinearMoment , UnitTypeId.KipFeetPerFoot },
				{ SpecTypeId.Angle , UnitTypeId.Radians },
				{ SpecTypeId.LinearForce , UnitTypeId.KipsPerFoot },
				{ SpecTypeId.Stress , UnitTypeId.KipsPerSquareFoot },
				{ SpecTypeId.ReinforcementArea , UnitTypeId.SquareInches },
				{ SpecTypeId.ReinforcementAreaPerUnitLength , UnitTypeId.SquareInchesPerFoot },
				{ SpecTypeId.Custom , UnitTypeId.Custom }
			};
		}

		//-----------------------------------------------------------------------------
		private static Dictionary<ForgeTypeId, ForgeTypeId> GetDefaultMetricUnitsMap()
		{
			// The metric counterpart of the imperial map, built fresh on each call with the same
			// keys.
			return new Dictionary<ForgeTypeId, ForgeTypeId>()
			{
				{ SpecTypeId.Length , UnitTypeId.Meters },
				{ SpecTypeId.Force , UnitTypeId.Newtons },
				{ SpecTypeId.Moment , UnitTypeId.NewtonMeters },
				{ SpecTypeId.LinearMoment , UnitTypeId.NewtonMetersPerMeter },
				{ SpecTypeId.Angle , UnitTypeId.Radians },
				{ SpecTypeId.LinearForce , UnitTypeId.NewtonsPerMeter },
				{ SpecTypeId.Stress , UnitTypeId.NewtonsPerSquareMeter },
				{ SpecTypeId.ReinforcementArea , UnitTypeId.SquareMeters },
				{ SpecTypeId.ReinforcementAreaPerUnitLength , UnitTypeId.SquareMetersPerMeter },
				{ SpecTypeId.Custom , UnitTypeId.Custom }
			};
		}

		//-----------------------------------------------------------------------------
		private static ForgeTypeId GetNewUnitType(int oldUnitType)
		{
			// Builds the map on every call. A code that is not listed yields a default-constructed
			// ForgeTypeId rather than throwing.
			Dictionary<int, ForgeTypeId> oldToNewTypesMap = new Dictionary<int, ForgeTypeId>();
			oldToNewTypesMap.Add( 0, SpecTypeId.Length );
			oldToNewTypesMap.Add( 26, SpecTypeId.Force );
			oldToNewTypesMap.Add( 29, SpecTypeId.Moment );
			oldToNewTypesMap.Add( 48, SpecTypeId.LinearMoment );
			oldToNewTypesMap.Add( 3, SpecTypeId.Angle );
			oldToNewTypesMap.Add( 27, SpecTypeId.LinearForce );
			oldToNewTypesMap.Add( 45, SpecTypeId.Stress );
			oldToNewTypesMap.Add( 104, SpecTypeId.ReinforcementArea );
			oldToNewTypesMap.Add( 105, SpecTypeId.ReinforcementAreaPerUnitLength );
			oldToNewTypesMap.Add( 1, SpecTypeId.Area );
			oldToNewTypesMap.Add( -1, SpecTypeId.Custom );

			if ( oldToNewTypesMap.Keys.Contains(oldUnitType) )
			{
				return oldToNewTypesMap[oldUnitType];
			}

			return new ForgeTypeId();
		}

		//-----------------------------------------------------------------------------
		private static ForgeTypeId GetNewDisplayUniType(int oldDisplayUnitType)
		{
			// Integer codes map to both metric and imperial units here, and an unlisted code
			// yields a default-constructed ForgeTypeId.
			Dictionary<int, ForgeTypeId> oldToNewTypesMap = new Dictionary<int, ForgeTypeId>();
			oldToNewTypesMap.Add( 0, UnitTypeId.Meters );
			oldToNewTypesMap.Add( 87, UnitTypeId.Newtons );
			oldToNewTypesMap.Add( 111, UnitTypeId.NewtonMeters );
			oldToNewTypesMap.Add( 139, UnitTypeId.NewtonMetersPerMeter );
			oldToNewTypesMap.Add( 214, UnitTypeId.Radians );
			oldToNewTypesMap.Add( 95, UnitTypeId.NewtonsPerMeter );
			oldToNewTypesMap.Add( 103, UnitTypeId.NewtonsPerSquareMeter );
			oldToNewTypesMap.Add( 12, UnitTypeId.SquareMeters );
			oldToNewTypesMap.Add( 211, UnitTypeId.SquareMetersPerMeter );
			oldToNewTypesMap.Add( -1, UnitTypeId.Custom );
			oldToNewTypesMap.Add( 4, UnitTypeId.FeetFractionalInches );
			oldToNewTypesMap.Add( 91, UnitTypeId.Kips );
			oldToNewTypesMap.Add( 115, UnitTypeId.KipFeet );
			oldToNewTypesMap.Add( 143, UnitTypeId.KipFeetPerFoot );
			oldToNewTypesMap.Add( 99, UnitTypeId.KipsPerFoot );
			oldToNewTypesMap.Add( 107, UnitTypeId.KipsPerSquareFoot );
			oldToNewTypesMap.Add( 20, UnitTypeId.SquareInches );
			oldToNewTypesMap.Add( 208, UnitTypeId.SquareInchesPerFoot );
			oldToNewTypesMap.Add( 11, UnitTypeId.SquareFeet );
			oldToNewTypesMap.Add( 21, UnitTypeId.SquareCentimeters );
			oldToNewTypesMap.Add( 22, UnitTypeId.SquareMillimeters );

			if ( oldToNewTypesMap.Keys.Contains(oldDisplayUnitType) )
			{
				return oldToNewTypesMap[oldDisplayUnitType];
			}

			return new ForgeTypeId();
		}
	}
}

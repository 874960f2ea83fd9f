using System;
using System.Collections.Generic;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Autodesk.Revit.DB.ResultsBuilder.RemoteResults
{
	#region IResultsProvider
	/// <summary>
	/// The Document is passed on every call rather than held. All operations default to
	/// ControlType.Sync unless the caller passes Async. Only Get returns data directly.
	/// </summary>
	public interface IResultsProvider
	{
		System.Guid GUID { get; }
		string Name { get; }

		string VendorId { get; }
		string VendorDescription { get; }

        // Returns descriptors of the available results
        List<ResultsPackageDescriptor> Get(GetType type, Document document, ControlType controlType = ControlType.Sync);

        // Updates the descriptors with the new statuses
        void Update(UpdateType updateType, Document document, ICollection<ResultsPackageDescriptor> descriptors, ControlType controlType = ControlType.Sync);

        // Queries the results with the parameters
        void Query(ResultsPackage package, ICollection<ElementId> elements, ICollection<ElementId> loads, ICollection<LinearResultType> resultsTypes, Document document, ControlType controlType = ControlType.Sync);
        /// <summary>
        /// Query is overloaded on the collection element type, so a bare null for the results
        /// argument can't choose an overload. Callers need a typed null or a cast.
        /// </summary>
        void Query(ResultsPackage package, ICollection<ElementId> elements, ICollection<ElementId> loads, ICollection<string> resultsNames, Document document, ControlType controlType = ControlType.Sync);
        void Query(ResultsPackage package, ICollection<ElementId> elements, ICollection<ElementId> loads, ICollection<SurfaceResultType> resultsTypes, Document document, ControlType controlType = ControlType.Sync);
		void Query(ResultsPackage package, ICollection<ElementId> elements, ICollection<ElementId> loads, ICollection<NodeResultType> resultsTypes, Document document, ControlType controlType = ControlType.Sync);

		// Loads queries results for a package
        void Load(ICollection<ResultsPackage> packages, Document document, ControlType controlType = ControlType.Sync);

		// Actions
		object Action(ProviderAction action, object actionObject = null);
		 
		// Status of the remote server (only the availability to connect
		// Does not check the status of the custom web service
		ProviderStatus Status { get; }
		 
		// Event during execution
		event ResultsChanged ResultsPackageChanged;
	}
	#endregion
}

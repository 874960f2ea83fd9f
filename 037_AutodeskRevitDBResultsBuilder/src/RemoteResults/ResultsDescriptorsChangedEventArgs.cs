using System;
using System.Collections.Generic;

namespace Autodesk.Revit.DB.ResultsBuilder.RemoteResults
{
    /// <summary>
    /// Arguments of the ResultsDescriptorsChanged event: what happened to which descriptors of
    /// which document.
    /// </summary>
    public class ResultsDescriptorsChangedEventArgs : EventArgs
    {
        public ResultsDescriptorsChangedEventArgs(ResultsDescriptorsChangedAction action)
        {
            Action = action;
        }

        public ResultsDescriptorsChangedAction Action { get; private set; }

        public Document Document { get; set; }

        public List<ResultsPackageDescriptor> Descriptors { get; set; } = new List<ResultsPackageDescriptor>();
    }
}

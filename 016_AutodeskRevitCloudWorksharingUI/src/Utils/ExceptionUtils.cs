using System;
using Autodesk.Revit.Exceptions;
using Resources = Autodesk.Revit.CloudWorksharing.UI.Properties.Resources;

namespace Autodesk.Revit.CloudWorksharing.UI.Utils
{
    internal static class ExceptionUtils
    {
        /// <summary>
        /// The message the open UI shows for a failed open of a model; the failure is journaled.
        /// </summary>
        public static string mapExceptionToMessage(Exception exception, Autodesk.Revit.ApplicationServices.Application app, string modelName)
        {
            // The type and raw message are journaled before mapping, so the cause is kept even
            // when only the generic text is shown. exception must not be null; app may be.
            app?.WriteJournalComment(String.Format("OpenModel: {0}: {1}: {2}", modelName, exception.GetType().Name, exception.Message), false);

            string format;
            // Tests run in order and the first matching type wins, so a derived exception type
            // must come before its base.
            if (exception is ServerModelCorruptedException)
                format = Resources.String_Revit_ModelCorrupted;
            else if (exception is RevitServerCommunicationException)
                format = Resources.String_Revit_ServerCommunication;
            else if (exception is InsufficientResourcesException)
                format = Resources.String_Revit_LowDiskSpace;
            else if (exception is CentralModelMissingException)
                format = Resources.String_Revit_ModelMissing;
            else if (exception is CentralModelContentionException)
                format = Resources.String_Revit_ModelInUse;
            else
                format = Resources.String_Revit_OpenFailed;

            return String.Format(format, modelName);
        }
    }
}

// Stand-in for the host's cloud-collaboration helpers (Autodesk.Revit.DB.Collaborate.CollaborateUtils):
// the collaboration journal, and the check of a service answer (a response, or the task that brings
// it) that journals a failure and says whether the answer can be used.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Autodesk.Http;

namespace Autodesk.Revit.DB.Collaborate
{
    public static class CollaborateUtils
    {
        /// <summary>The collaboration journal of this session.</summary>
        internal static readonly List<string> JournalLines = new List<string>();

        public static void JournalCollaborationStatus(string where, string status)
        {
            lock (JournalLines)
                JournalLines.Add(where + ": " + status);
        }

        public static void JournalCollaborationException(string where, string status, Exception exception)
        {
            Exception inner = exception is AggregateException aggregate && aggregate.InnerException != null ? aggregate.InnerException : exception;
            JournalCollaborationStatus(where, (string.IsNullOrEmpty(status) ? "" : status + " ") + "exception: " + inner?.GetType().Name + ": " + inner?.Message);
        }

        public static bool CheckRequestSuccess(string where, string request, RestResponse response)
        {
            if (response == null)
            {
                JournalCollaborationStatus(where, request + " returned no response.");
                return false;
            }
            if (!response.IsSuccessStatusCode)
            {
                JournalCollaborationStatus(where, request + " failed with status " + (int)response.StatusCode + " " + response.StatusCode + ".");
                return false;
            }
            return true;
        }

        public static bool CheckRequestSuccess<T>(string where, string request, Task<T> task) where T : RestResponse
        {
            try
            {
                task.Wait();
            }
            catch (AggregateException)
            {
            }
            if (task.IsCanceled)
            {
                JournalCollaborationStatus(where, request + " was canceled.");
                return false;
            }
            if (task.IsFaulted)
            {
                JournalCollaborationException(where, request + " failed:", task.Exception);
                return false;
            }
            return CheckRequestSuccess(where, request, task.Result);
        }
    }
}

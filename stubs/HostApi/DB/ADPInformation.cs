// Stand-in for the host's non-public usage-analytics information (Autodesk.Revit.DB.ADPInformation):
// the id of the analytics session of this run of the host, made once per process. Nothing is sent.
using System;

namespace Autodesk.Revit.DB
{
    public static class ADPInformation
    {
        private static readonly string s_sessionId = Guid.NewGuid().ToString();

        public static string SessionId() => s_sessionId;
    }
}

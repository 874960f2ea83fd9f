/*
 * Reports model use to a local cache service and serves stream files from a local on-disk cache.
 * Each Send method builds a pipe-delimited context string from its arguments and passes it, with
 * an event name, to SendActivity. When a target version URN is given, the touch and begin-sync
 * messages switch to longer formats that carry the URN. The touch message also carries an external
 * project id, which it looks up through the injected management client. CopyStreamFile reads the
 * cache folders directly and reports a miss instead of throwing, so callers can fall back to
 * fetching from the service.
 */
using Autodesk.Revit.CloudWorksharing.DocumentManagement;
using Autodesk.Revit.DB.Collaborate;
using Autodesk.Revit.RS.Common.Client.Helper;
using Autodesk.Revit.RS.Common.ClientServer.DataContract.ModelAccess;
using Autodesk.Revit.CloudWorksharing.ModelData.ModelService;
using DataStorageClient.ClientServer;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.ServiceModel;
using DataStorageServices;

namespace Autodesk.Revit.CloudWorksharing.ModelData.PacCache
{
    public partial class PacCacheService : IPacCacheService
    {

        #region Member Variables
        static string SEND_ENDPOINT_URL = @"net.pipe://localhost/PacService";
        static string TOUCH_EVENT = "Touch";
        /// <summary>
        /// Field order set by SendTouchActivity is project GUID, model GUID, region. The five-field
        /// variant on the next line adds the target version URN and the external project id.
        /// </summary>
        static string TOUCH_CONTEXT = "{0}|{1}|{2}";
        static string TOUCH_LOWTRUSTLINK_CONTEXT = "{0}|{1}|{2}|{3}|{4}";
        static string BEGIN_SYNC_EVENT = "BeginSync";
        /// <summary>
        /// Eight fields in this order: project GUID, model GUID, client model GUID, local version
        /// episode GUID, a fixed "-1", local version number, read option as an int, and region. The
        /// nine-field variant below appends the target version URN.
        /// </summary>
        static string BEGIN_SYNC_CONTEXT = "{0}|{1}|{2}|{3}|{4}|{5}|{6}|{7}";
        static string BEGIN_LOWTRUSTLINK_SYNC_CONTEXT = "{0}|{1}|{2}|{3}|{4}|{5}|{6}|{7}|{8}";

        static string REQUEST_STREAM_EVENT = "RequestStream";
        /// <summary>
        /// Fields are project GUID, model GUID, stream file name and region.
        /// </summary>
        static string REQUEST_STREAM_CONTEXT = "{0}|{1}|{2}|{3}";

        /// <summary>
        /// Resolved once, at type initialisation, and shared by every instance; CopyStreamFile
        /// builds all its paths under this root.
        /// </summary>
        static string _localCachePath = LocalCloudCache.getDefaultRootPath();

        private readonly ISynchronousManagementClientAccess _synchronousManagementClientAccess;

        #endregion Member Variables

        public PacCacheService(ISynchronousManagementClientAccess synchronousManagementClientAccess)
        {
            _synchronousManagementClientAccess = synchronousManagementClientAccess;
        }

        /// <summary>
        /// Use to notify Local Cache Service about touch event
        /// Local Cache need to know if a model is recently used
        /// </summary>
        public void SendTouchActivity(string region, Guid projectGuid, Guid modelGuid, string targetVersionUrn)
        {
            // A null or empty URN selects the three-field message. Any other value also triggers a
            // project lookup through the management client, so this branch depends on that client
            // answering.
            if (!string.IsNullOrEmpty(targetVersionUrn))
            {
                string eventText = TOUCH_EVENT;
                // Example: region "r" and URN "u" give "<project>|<model>|r|u|<id>", where <id> is
                // the empty string if the project lists no matching external service.
                string eventContents = System.String.Format(TOUCH_LOWTRUSTLINK_CONTEXT, projectGuid.ToString(), modelGuid.ToString(), region, targetVersionUrn, GetForgeDmProjectId(region, projectGuid.ToString()));
                SendActivity(eventText, eventContents);
            }
            else
            {
                string eventText = TOUCH_EVENT;
                string eventContents = System.String.Format(TOUCH_CONTEXT, projectGuid.ToString(), modelGuid.ToString(), region);
                SendActivity(eventText, eventContents);
            }
        }

        public void SendBeginSyncActivity(string region, Guid projectGuid, Guid modelGuid, Guid clientModelGuid,
            Guid localVersionEpisodeGuid, int localVersionNumber, string targetVersionUrn, ReadDataOption readDataOption)
        {
            // The URN chooses the format as in SendTouchActivity, but here it is only appended as
            // the ninth field after region, with no project lookup.
            if (!string.IsNullOrEmpty(targetVersionUrn))
            {
                string eventText = BEGIN_SYNC_EVENT;
                string eventContents = System.String.Format(BEGIN_LOWTRUSTLINK_SYNC_CONTEXT, projectGuid.ToString(),
                                                            modelGuid.ToString(), clientModelGuid.ToString(),
                                                            localVersionEpisodeGuid.ToString(), "-1",
                                                            localVersionNumber.ToString(), (int)readDataOption, region, targetVersionUrn);

                SendActivity(eventText, eventContents);
            }
            else
            {
                string eventText = BEGIN_SYNC_EVENT;
                string eventContents = System.String.Format(BEGIN_SYNC_CONTEXT, projectGuid.ToString(),
                                                            modelGuid.ToString(), clientModelGuid.ToString(),
                                                            localVersionEpisodeGuid.ToString(), "-1",
                                                            localVersionNumber.ToString(), (int)readDataOption, region);
                SendActivity(eventText, eventContents);
            }
        }

        /// <summary>
        /// Use to notify Local Cache about downloading of a stream file.
        /// </summary>
        public void SendDownloadStreamFileActivity(string region, Guid projectGuid, Guid modelGuid, string streamFileName)
        {
            string eventText = REQUEST_STREAM_EVENT;
            string eventContents = System.String.Format(REQUEST_STREAM_CONTEXT, projectGuid.ToString(),
                        modelGuid.ToString(), streamFileName, region);
            SendActivity(eventText, eventContents);
        }

        /// <summary>
        /// Check whether file is existed or not in Local cache or not
        /// </summary>
        /// <param name="projectGuid"></param>
        /// <param name="modelGuid"></param>
        /// <param name="versionEpisodeGuid"></param>
        /// <param name="streamFileName"></param>
        /// <param name="destinationFilePath"></param> 
        public bool CopyStreamFile(Guid projectGuid, Guid modelGuid, Guid versionEpisodeGuid, string streamFileName, string destinationFilePath)
        {
            // Path layout is cache root, then project GUID, then the model's folder from
            // PACHelper, then version episode GUID, then stream file name.
            string projectCacheDir = System.IO.Path.Combine(_localCachePath, projectGuid.ToString());
            string pacCacheRootFolder = PACHelper.GetPACCacheDir(projectCacheDir, modelGuid);
            pacCacheRootFolder = System.IO.Path.Combine(pacCacheRootFolder, versionEpisodeGuid.ToString());
            string existingFilePath = System.IO.Path.Combine(pacCacheRootFolder, streamFileName);
            string tempFilePath = existingFilePath + ".tmp";
            // A stream counts as cached only when the file exists and no sibling ".tmp" file
            // exists. While the temp file is present, the result is a miss even if the final file
            // is there.
            bool hasCachedStream = System.IO.File.Exists(existingFilePath) && !System.IO.File.Exists(tempFilePath);
            if (hasCachedStream)
            {
                try
                {
                    // Overwrites any existing destination file. Any copy failure is logged and
                    // falls through to the miss path, so the method returns false instead of
                    // throwing.
                    System.IO.File.Copy(existingFilePath, destinationFilePath, true);
                    DataStorageClientUtils.LogMessage("Cache hit [" + streamFileName + "]");
                    return true;
                }
                catch (Exception)
                {
                    // Handle IO floodsystem here whenever there is an exception
                    DataStorageClientUtils.LogMessage("IO Error has occurred in accessing PAC file.  Retrying in regular Cache.");
                }
            }
            // Also reached after a failed copy, so that case logs both the IO message and the
            // miss.
            DataStorageClientUtils.LogMessage("Cache miss [" + streamFileName + "]");
            return false; // -->>Fall back to service side behavior
        }

        /// <summary>
        /// Get corresponding ForgeDM ExternalService Id
        /// </summary>
        /// <param name="region"></param>
        /// <param name="projectGuid"></param>
        /// <returns></returns>
        private string GetForgeDmProjectId(string region, string projectGuid)
        {
            string forgeDMId = "";
            // Guid.Parse throws on a malformed string; the only caller shown passes Guid.ToString
            // output, which always parses.
            IProject project = _synchronousManagementClientAccess.GetProject(region, Guid.Parse(projectGuid));
            foreach (var service in project.ExternalServices)
            {
                // Case is ignored and the first matching service wins. With no match, the empty
                // string set above is returned.
                if ("ForgeDM".Equals(service.Name, StringComparison.OrdinalIgnoreCase))
                {
                    forgeDMId = service.Id;
                    break;
                }
            }
            return forgeDMId;
        }
    }
}

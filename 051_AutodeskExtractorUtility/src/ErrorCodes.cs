/*
 * Lists the numeric error codes carried in StatusReportMsg.ErrorCode. OK is the zero value that
 * the StatusReportMsg constructor assigns, and the MessageFactory error builders pair one of these
 * codes with the ERROR status.
 */
namespace Autodesk.ExtractorUtility
{
    /// <summary>
    /// Error codes reported in the status messages
    /// </summary>
    public enum ErrorCodes
    {
        /// <summary>
        /// JsonConvert's default settings write an enum as its integer value when a report is
        /// serialized, so renumbering a member changes what a reader of the JSON receives.
        /// </summary>
        OK = 0,
        LMV_ERROR_WARNING = -268435456,
        LMV_ERROR_USERRESOLVABLE = -536870912,
        LMV_ERROR_FATAL = -1073741824,
        Undefined = -1073741852,
        InternalError = -1073741831,
        InvalidArgument = -1073741832,
        NotImplemented = -1073741844,
        ReadError = -1073741829,
        WriteError = -1073741830,
        UnsupportedFileType = -536870935,
        UnsupportedFileType_rfa = -536870936,
        UnsupportedFileType_rte = -536870937,
        UnsupportedFileType_rft = -536870938,
        ResourceNotAvailable = -268435459,
        UnsupportedVersionOlder = -536870932,
        UnsupportedVersionLater = -536870931,
        BadPassword = -18,
        DRMFailure = -536870941,
        CertificateAuthenticationFailure = -536870942,
        InvalidVersion = -536870922,
        CorruptFile = -536870943,
        OutOfMemory = -1073741837,
        UserRequestedAbort = -268435478,
        /// <summary>
        /// From here down to ProcessCrashError, the values rise by exactly one per member. A new
        /// member in this run needs the next unused value, because a duplicate value would make two
        /// names compare equal.
        /// </summary>
        RevitExtractor_SpecificCodes = -1073742524,
        RevitInternalError = -1073742523,
        RequiredServiceNotAvailable = -1073742522,
        MissingLink = -1073742521,
        UpgradeError = -1073742520,
        UpgradeWarning = -1073742519,
        FileOpenError = -1073742518,
        DocumentCorruption = -1073742517,
        Timeout = -1073742516,
        MassVisibilitySettingFailure = -1073742515,
        View3DExportError = -1073742514,
        View2DExportError = -1073742513,
        ThumbnailGenerationError = -1073742512,
        MissingRevitCoreEngineError = -1073742511,
        ErrorMessageManagerLoadingError = -1073742510,
        MissingSeedRVTFileError = -1073742509,
        InvalidLink = -1073742508,
        ExtensionError = -1073742507,
        IPCError = -1073742506,
        ProcessCrashError = -1073742505,
        StatusStackBufferOverRun = -1073740791,
        ModelNumberOutOfRange = -268435466,
        DownloadCloudModelNonXRefLinksError = -268435465,
        GeneralError = -1073741823,
    }
}

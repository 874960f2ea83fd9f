/*
 * Defines the string keys for document-structure messages. Each key is built from TAG and a
 * section name, so every key begins with DSM_.
 */
namespace Autodesk.ExtractorUtility
{
    public static class DocumentStructureMsg
    {
        /// <summary>
        /// Every key below is a const built from TAG at compile time. Changing TAG changes all of
        /// them, and assemblies that inline the old constants keep the old text until they are
        /// rebuilt.
        /// </summary>
        public const string TAG = "DSM_";
        public const string GENERICINFO         = TAG + "GenericInformation";
        public const string DOCINFO             = TAG + "DocumentInformation";
        public const string VIEWINFO            = TAG + "ViewInformation";
        public const string DOCRESINFO          = TAG + "DocumentResource";
        public const string DOCRESINFOGROUP     = TAG + "DocumentResource_GROUP";
        public const string ERRORINFO           = TAG + "ErrorMessage";
        public const string INTERNALERRORINFO   = TAG + "InternalErrorMessage";
        public const string THUMBNAILINFO       = TAG + "ThumbnailInformation";
        public const string INITIALBUBBLEINFO   = TAG + "InitialBubbleInformation";
        public const string AECDMBUBBLEINFO     = $"{TAG}_AECDMBubbleInformation";
    }//class DocumentStructureMsg
}//namespace Autodesk.ExtractorUtility

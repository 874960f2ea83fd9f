/*
 * Holds a template's Guid, hash and raw bytes, with the Guid and hash defaulting to empty.
 */
namespace Autodesk.SteelConnectionsDB
{
    internal class CustomTemplateInfo
    {
        public System.Guid _uid = System.Guid.Empty;
        public string _hash = string.Empty;
        public byte[] _binaryData;
    }
}

using System;

namespace Autodesk.ExtractorUtility
{
    /// <summary>
    /// Marks a credential member that is kept out of logs.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class SensitiveAttribute : Attribute
    {
    }//class SensitiveAttribute
}//namespace Autodesk.ExtractorUtility

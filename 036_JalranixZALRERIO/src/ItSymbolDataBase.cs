/*
 * Marks symbol data for serialization and reports its kind as XDataType.SymbolDataBase. All other
 * data and behaviour come from ItGenericObjectData.
 */
using System;
using System.Xml.Serialization;

using Autodesk.Revit.DB;
using Jalranix.ZALRERIO.Reinforcement;
using Jalranix.ZALRERIO.Exceptions;
using System.Runtime.Serialization;

namespace Jalranix.ZALRERIO
{
    [Serializable]
    [DataContract]
    public class ItSymbolDataBase : ItGenericObjectData
    {
        public override XDataType getXDataType()
        {
            return XDataType.SymbolDataBase;
        }
    }
}

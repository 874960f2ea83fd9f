using System.Collections.Generic;
using System.Xml.Serialization;
using CNCExport.Utils;

namespace CNCExport.Entity;

public class CNCSegment
{
}

using System;
using System.Collections.Generic;

namespace ResultsExplorer.Sdx
{
    public partial class SdxTreeGroup
    {
    }
}

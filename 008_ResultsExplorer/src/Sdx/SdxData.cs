using System;
using System.Collections.Generic;

namespace ResultsExplorer.Sdx
{
    public static partial class SdxData
    {
    }
}

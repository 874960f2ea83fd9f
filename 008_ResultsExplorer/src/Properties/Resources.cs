using System;
using System.Collections.Generic;

namespace ResultsExplorer.Properties
{
    internal partial class Resources
    {
    }
}

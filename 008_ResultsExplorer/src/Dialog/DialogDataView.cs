using System;
using System.Collections.Generic;

namespace ResultsExplorer.Dialog
{
    public partial class DialogDataView
    {
    }
}

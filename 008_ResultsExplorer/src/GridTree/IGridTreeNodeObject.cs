using System;
using System.Collections.Generic;

namespace ResultsExplorer.GridTree
{
    public interface IGridTreeNodeObject
    {
    }

    public interface IGridTreeCell
    {
    }

    public interface IGridTreeProgressCell
    {
    }
}

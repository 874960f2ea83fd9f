using System;
using System.Collections.Generic;

namespace ResultsExplorer.Avf
{
    public abstract partial class AvfClient
    {
    }

    public interface IAvfClientData
    {
    }
}

/*
 * Defines a one-method callback that receives progress updates as doubles.
 */
using System;

namespace Autodesk.ExtractorUtility.Progress
{
    public interface IProgressReceiver
    {
        void UpdateProgress(double value);
    }
}

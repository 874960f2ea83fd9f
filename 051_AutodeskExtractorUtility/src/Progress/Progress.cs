/*
 * Wraps an optional progress receiver so callers can report a value without checking for null. Set
 * does nothing when the receiver is null.
 */
using System;

namespace Autodesk.ExtractorUtility.Progress
{
    public class Progress
    {
        private readonly IProgressReceiver mReceiver;

        public Progress(IProgressReceiver receiver)
        {
            mReceiver = receiver;
        }

        public void Set(double value)
        {
            if (mReceiver != null)
            {
                mReceiver.UpdateProgress(value);
            }
        }
    }

}

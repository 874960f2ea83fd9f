using System;
using System.Collections.Generic;

namespace Autodesk.Revit.CloudWorksharing.Shared
{
    /// <summary>
    /// Runs a delegate with its arguments and decides whether and how to try again; out arguments are
    /// written back into the argument array.
    /// </summary>
    public interface IModelAccessRetryAlgorithm
    {
        object retryMethod(MulticastDelegate del, ref object[] argList);
    }

    /// <summary>
    /// One access that a patient retry drives: try it, tell whether it is done and succeeded, cancel it.
    /// </summary>
    public interface IAccessSurrogate
    {
        void doAccess();
        bool IsDone { get; }
        bool Succeeded { get; }
        void cancel();
    }

    public interface IModelAccessRetryAlgorithmFactory
    {
        IModelAccessRetryAlgorithm CreateModelAccessContentionRetryAlgo(ILocalDocumentMetadataAccessor localDocumentMetadataAccessor, ModelData.ICentralLockedCallBackWrapper centralLockedCallBackWrapper, string accessDescription);
    }

    public interface IModelAccessRetrier
    {
        List<object> Retry(IModelAccessRetryAlgorithm retryAlgo, MulticastDelegate methodToRetry, params object[] methodArgs);
    }
}

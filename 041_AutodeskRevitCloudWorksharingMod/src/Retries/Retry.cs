/*
 * Runs a delegate through a replaceable retry algorithm and unpacks the results into typed return
 * values and out parameters. Each typed wrapper puts its arguments, with default placeholders in
 * the out slots, into an object array. It then calls WorkerMethodForRetrying, which passes that
 * array by ref to the algorithm's retryMethod. That method returns a list whose element 0 is the
 * delegate's return value and whose later elements are the array contents after the call. Wrappers
 * read their out values by position, so delegate argument k sits at list index k+1. RetryAlgorithm
 * can be swapped at any time, and a missing algorithm is replaced by a GeneralRetryAlgo on first
 * use.
 */
using System;
using System.Collections.Generic;
using DataStorageClient.Exceptions;
using Autodesk.Revit.CloudWorksharing.Shared;
using Autodesk.Revit.CloudWorksharing.ModelData.ModelService;
using Autodesk.Revit.RS.Common.ClientServer.DataContract.Locks;
using Autodesk.Revit.RS.Common.ClientServer.DataContract.Model;

namespace Autodesk.Revit.CloudWorksharing.ModelData.Retries
{
    /// <summary>
    /// The wrapper of retry algorithm, and some encapsulats of different data strucutre (e.g. void, 1 param, 3 params)
    /// By default, it has a selector object which will make retry choice if it's not specified
    /// Enabling it may logically help maintaining the code and capabilities to retry.
    /// </summary>
    public class Retry
    {
        #region Delegate Method

        /// <summary>
        /// Each delegate name encodes the return type, the generic parameters and, in its trailing
        /// letters, whether each argument is in (i) or out (o). For example, delBoolSTUioo returns
        /// bool, takes S as input and returns T and U through out parameters.
        /// </summary>
        public delegate void delVoidSTUiio<S, T, V>(S s, T t, out V v);
        public delegate void delVoidSTTTUiiiio<S, T, Z>(S s, T t, T t2, T t3, out Z v);
        public delegate void delVoidSTUViiio<S, T, U, V>(S s, T t, U u, out V v);
        public delegate bool delBoolSTio<S, T>(S s, out T t);
        public delegate bool delBoolSTUiio<S, T, U>(S s, T t, out U u);
        public delegate bool delBoolSTUioo<S, T, U>(S s, out T t, out U u);

        public delegate bool delBoolSTTUUiiioo<S, T, U>(S s, T t1, T t2, out U u1, out U u2);
        public delegate bool delBoolSTUViiio<S, T, U, V>(S s, T t, U u, out V v);
        public delegate bool delBoolSTUViooo<S, T, U, V>(S s, out T t, out U u, out V v);
        public delegate bool delBoolSTUVVWiiiiio<S, T, U, V, W>(S s, T t, U u, V v1, V v2, out W w);
        public delegate bool delBoolSTUVVWXiiiiiio<S, T, U, V, W, X>(S s, T t, U u, V v1, V v2, W w, out X x);

        public delegate ModelIdentity delModelIdentitySTTUVWXiiiiiio<S, T, U, V, W, X>(S s, T t1, T t2, U u, V v, W w, out X x);

        public delegate bool delBoolSTUUViiooo<S, T, U, V>(S s, T t, out U u, out U u2, out V v);

        public delegate LockStatus delLockStatusRSTUV<R, S, T, U, V>(R r, S s, T t, U u, out V v);
        public delegate LockStatus delLockStatusSTUV<S, T, U, V>(S s, T t, U u, out V v);

        /// <summary>
        /// R appears in no parameter, so it cannot be inferred and callers of
        /// RetSpecialmapSixDiffParamIIIOOII must supply it explicitly.
        /// </summary>
        public delegate ModelDataResourceMap delSpecialMapSTTUVWXiiiooii<R, S, T, U, V, W, X>(S s, T t1, T t2, out U u, out V v, W w, X x);
        #endregion Delegate Method

        /// <summary>
        /// Instantiate a Retry data structure.
        /// </summary>
        /// <param name="retryAlgo">Need to specify how to retry when retrying</param>
        public Retry(IModelAccessRetryAlgorithm retryAlgo, bool interceptException = false)
        {
            // Null is accepted here; WorkerMethodForRetrying installs a default algorithm on its
            // first call.
            m_retryAlgo = retryAlgo;
            // When true, exceptions from the algorithm go to the managed-exception factories
            // instead of being rethrown, as handled in WorkerMethodForRetrying.
            m_interceptException = interceptException;
        }

        #region Properties

        /// <summary>
        /// Return this object's current retry algorithm. Could be used as a backup for restoring state
        /// </summary>
        public IModelAccessRetryAlgorithm RetryAlgorithm
        {
            // PatientOperationRetry reads this value and replaces it to install a temporary
            // algorithm, then writes the saved one back on Dispose.
            get { return m_retryAlgo; }
            set { m_retryAlgo = value; }
        }

        #endregion Properties

        #region Functions

        #region Return/Void Functions

        /// <summary>
        /// The out slot is seeded with default(U) so the array has a position for it. After the
        /// call it is read from index 3, because index 0 is the return value and indices 1 and 2
        /// hold s and t.
        /// </summary>
        public void RetVoidThreeDiffParamIIO<S, T, U>(delVoidSTUiio<S, T, U> del, S s, T t, out U u)
        {
            var Param_and_Ret = new List<object>();
            u = default(U);
            Param_and_Ret = WorkerMethodForRetrying(del, s, t, u);
            u = (U)Param_and_Ret[3];
        }

        public void RetVoidFiveDiffParamIIIIO<S, T, U>(delVoidSTTTUiiiio<S, T, U> del, S s, T t, T t2, T t3, out U u)
        {
            var Param_and_Ret = new List<object>();
            u = default(U);
            Param_and_Ret = WorkerMethodForRetrying(del, s, t, t2, t3, u);
            u = (U)Param_and_Ret[5];
        }

        /// <summary>
        /// The return value comes from index 0 through Convert.ToBoolean. If an intercepted
        /// exception left it null, this gives false and t keeps its default.
        /// </summary>
        public bool RetBoolTwoDiffParamIO<S, T>(delBoolSTio<S, T> del, S s, out T t)
        {
            var Param_and_Ret = new List<object>();
            t = default(T);
            Param_and_Ret = WorkerMethodForRetrying(del, s, t);
            t = (T)Param_and_Ret[2];
            return Convert.ToBoolean(Param_and_Ret[0]);
        }

        public bool RetBoolThreeDiffParamIIO<S, T, U>(delBoolSTUiio<S, T, U> del, S s, T t, out U u)
        {
            var Param_and_Ret = new List<object>();
            u = default(U);
            Param_and_Ret = WorkerMethodForRetrying(del, s, t, u);
            u = (U)Param_and_Ret[3];
            return Convert.ToBoolean(Param_and_Ret[0]);
        }

        public bool RetBoolThreeDiffParamIOO<S, T, U>(delBoolSTUioo<S, T, U> del, S s, out T t, out U u)
        {
            var Param_and_Ret = new List<object>();
            t = default(T);
            u = default(U);
            Param_and_Ret = WorkerMethodForRetrying(del, s, t, u);
            t = (T)Param_and_Ret[2];
            u = (U)Param_and_Ret[3];
            return Convert.ToBoolean(Param_and_Ret[0]);
        }

        /// <summary>
        /// Inputs s, t1 and t2 occupy indices 1 to 3, so the two out values are read from indices 4
        /// and 5.
        /// </summary>
        public bool RetBoolThreeDiffParamIIIOO<S, T, U>(delBoolSTTUUiiioo<S, T, U> del, S s, T t1, T t2, out U u1, out U u2)
        {
            var Param_and_Ret = new List<object>();
            u1 = default(U);
            u2 = default(U);
            Param_and_Ret = WorkerMethodForRetrying(del, s, t1, t2, u1, u2);
            u1 = (U)Param_and_Ret[4];
            u2 = (U)Param_and_Ret[5];
            return Convert.ToBoolean(Param_and_Ret[0]);
        }

        public bool RetBoolFourDiffParamIIIO<S, T, U, V>(delBoolSTUViiio<S, T, U, V> del, S s, T t, U u, out V v)
        {
            var Param_and_Ret = new List<object>();
            v = default(V);
            Param_and_Ret = WorkerMethodForRetrying(del, s, t, u, v);
            v = (V)Param_and_Ret[4];
            return Convert.ToBoolean(Param_and_Ret[0]);

        }

        public void RetVoidFourDiffParamIIIO<S, T, U, V>(delVoidSTUViiio<S, T, U, V> del, S s, T t, U u, out V v)
        {
            var Param_and_Ret = new List<object>();
            v = default(V);
            Param_and_Ret = WorkerMethodForRetrying(del, s, t, u, v);
            v = (V)Param_and_Ret[4];
        }

        public bool RetBoolFourDiffParamIOOO<S, T, U, V>(delBoolSTUViooo<S, T, U, V> del, S s, out T t, out U u, out V v)
        {
            var Param_and_Ret = new List<object>();
            t = default(T);
            u = default(U);
            v = default(V);
            Param_and_Ret = WorkerMethodForRetrying(del, s, t, u, v);
            t = (T)Param_and_Ret[2];
            u = (U)Param_and_Ret[3];
            v = (V)Param_and_Ret[4];
            return Convert.ToBoolean(Param_and_Ret[0]);
        }

        /// <summary>
        /// Example: s, t, u, v1 and v2 fill indices 1 to 5, and w is read back from index 6.
        /// </summary>
        public bool RetBoolSixDiffParamIIIIIO<S, T, U, V, W>(delBoolSTUVVWiiiiio<S, T, U, V, W> del, S s, T t, U u, V v1, V v2, out W w)
        {
            var Param_and_Ret = new List<object>();
            w = default(W);
            Param_and_Ret = WorkerMethodForRetrying(del, s, t, u, v1, v2, w);
            w = (W)Param_and_Ret[6];
            return Convert.ToBoolean(Param_and_Ret[0]);
        }


        public bool RetBoolSixDiffParamIIIIIIO<S, T, U, V, W, X>(delBoolSTUVVWXiiiiiio<S, T, U, V, W, X> del, S s, T t, U u, V v1, V v2, W w, out X x)
        {
            var Param_and_Ret = new List<object>();
            x = default(X);
            Param_and_Ret = WorkerMethodForRetrying(del, s, t, u, v1, v2, w, x);
            x = (X)Param_and_Ret[7];
            return Convert.ToBoolean(Param_and_Ret[0]);
        }

        /// <summary>
        /// Uses "as" instead of a cast, so a null or non-ModelIdentity return yields null instead
        /// of throwing.
        /// </summary>
        public ModelIdentity RetModelIdentitySevenDiffParamIIIIIIO<S, T, U, V, W, X>(delModelIdentitySTTUVWXiiiiiio<S, T, U, V, W, X> del, S s, T t1, T t2, U u, V v, W w, out X x)
        {
            var Param_and_Ret = new List<object>();
            x = default(X);
            Param_and_Ret = WorkerMethodForRetrying(del, s, t1, t2, u, v, w, x);
            x = (X)Param_and_Ret[7];
            return Param_and_Ret[0] as ModelIdentity;
        }

        public bool RetBoolFiveDiffParamIIOOO<S, T, U, V>(delBoolSTUUViiooo<S, T, U, V> del, S s, T t, out U u1, out U u2, out V v)
        {
            var Param_and_Ret = new List<object>();
            u1 = default(U);
            u2 = default(U);
            v = default(V);
            Param_and_Ret = WorkerMethodForRetrying(del, s, t, u1, u2, v);
            u1 = (U)Param_and_Ret[3];
            u2 = (U)Param_and_Ret[4];
            v = (V)Param_and_Ret[5];
            return Convert.ToBoolean(Param_and_Ret[0]);
        }

        public LockStatus RetLockStatusFourDiffParamIIIO<S, T, U, V>(delLockStatusSTUV<S, T, U, V> del, S s, T t, U u, out V v)
        {
            var Param_and_Ret = new List<object>();
            v = default(V);
            Param_and_Ret = WorkerMethodForRetrying(del, s, t, u, v);
            v = (V)Param_and_Ret[4];
            return (LockStatus)Param_and_Ret[0];
        }

        public LockStatus RetLockStatusFiveDiffParamIIIIO<R, S, T, U, V>(delLockStatusRSTUV<R, S, T, U, V> del, R r, S s, T t, U u, out V v)
        {
            var Param_and_Ret = new List<object>();
            v = default(V);
            Param_and_Ret = WorkerMethodForRetrying(del, r, s, t, u, v);
            v = (V)Param_and_Ret[5];
            return (LockStatus)Param_and_Ret[0];
        }

        /// <summary>
        /// Arguments are packed in delegate order (s, t1, t2, u, v, w, x), so the out values come
        /// from indices 4 and 5 even though w and x follow them.
        /// </summary>
        public ModelDataResourceMap RetSpecialmapSixDiffParamIIIOOII<R, S, T, U, V, W, X>(delSpecialMapSTTUVWXiiiooii<R, S, T, U, V, W, X> del, S s, T t1, T t2, out U u, out V v, W w, X x)
        {
            u = default(U);
            v = default(V);
            var Param_and_Ret = WorkerMethodForRetrying(del, s, t1, t2, u, v, w, x);
            u = (U)Param_and_Ret[4];
            v = (V)Param_and_Ret[5];
            return (ModelDataResourceMap)Param_and_Ret[0];
        }
        #endregion Return/Void Functions

        #region Action/Func Functions

        /// <summary>
        /// Action wrappers ignore the result list because these delegates return nothing and have
        /// no out parameters.
        /// </summary>
        public void ActWith1Params<S>(Action<S> del, S s)
        {
            var Param_and_Ret = new List<object>();
            Param_and_Ret = WorkerMethodForRetrying(del, s);
        }

        public void ActWith2Params<S, T>(Action<S, T> del, S s, T t)
        {
            var Param_and_Ret = new List<object>();
            Param_and_Ret = WorkerMethodForRetrying(del, s, t);
        }

        public void ActWith3Params<S, T, U>(Action<S, T, U> del, S s, T t, U u)
        {
            var Param_and_Ret = new List<object>();
            Param_and_Ret = WorkerMethodForRetrying(del, s, t, u);
        }

        public void ActWith4Params<S, T, U, V>(Action<S, T, U, V> del, S s, T t, U u, V v)
        {
            var Param_and_Ret = new List<object>();
            Param_and_Ret = WorkerMethodForRetrying(del, s, t, u, v);
        }

        public void ActWith6Params<S, T, U, V, W, X>(Action<S, T, U, V, W, X> del, S s, T t, U u, V v, W w, X x)
        {
            WorkerMethodForRetrying(del, s, t, u, v, w, x);
        }

        // Adding more at need

        public R FuncWith0Params<R>(Func<R> del)
        {
            var Param_and_Ret = new List<object>();
            // An Object[] passed to a params parameter becomes the argument array itself, so an
            // empty array here invokes the delegate with no arguments.
            var tmpParam = new Object[] { };
            Param_and_Ret = WorkerMethodForRetrying(del, tmpParam);
            return (R)Param_and_Ret[0];
        }

        public R FuncWith1Params<R, S>(Func<S, R> del, S s)
        {
            var Param_and_Ret = new List<object>();
            // Filled by hand so the array is passed as the params array itself, one element per
            // delegate argument, and not wrapped as a single argument.
            var tmpParam = new Object[1];
            tmpParam[0] = s;
            Param_and_Ret = WorkerMethodForRetrying(del, tmpParam);
            return (R)Param_and_Ret[0];
        }

        public R FuncWith2Params<R, S, T>(Func<S, T, R> del, S s, T t)
        {
            var Param_and_Ret = new List<object>();
            var tmpParam = new Object[2];
            tmpParam[0] = s;
            tmpParam[1] = t;
            Param_and_Ret = WorkerMethodForRetrying(del, tmpParam);
            return (R)Param_and_Ret[0];
        }

        public R FuncWith3Params<R, S, T, U>(Func<S, T, U, R> del, S s, T t, U u)
        {
            var Param_and_Ret = new List<object>();
            var tmpParam = new Object[3];
            tmpParam[0] = s;
            tmpParam[1] = t;
            tmpParam[2] = u;
            Param_and_Ret = WorkerMethodForRetrying(del, tmpParam);
            return (R)Param_and_Ret[0];
        }

        public R FuncWith4Params<R, S, T, U, V>(Func<S, T, U, V, R> del, S s, T t, U u, V v)
        {
            var Param_and_Ret = new List<object>();
            var tmpParam = new Object[4];
            tmpParam[0] = s;
            tmpParam[1] = t;
            tmpParam[2] = u;
            tmpParam[3] = v;
            Param_and_Ret = WorkerMethodForRetrying(del, tmpParam);
            return (R)Param_and_Ret[0];
        }

        public R FuncWith5Params<R, S, T, U, V, W>(Func<S, T, U, V, W, R> del, S s, T t, U u, V v, W w)
        {
            var Param_and_Ret = new List<object>();
            var tmpParam = new Object[5];
            tmpParam[0] = s;
            tmpParam[1] = t;
            tmpParam[2] = u;
            tmpParam[3] = v;
            tmpParam[4] = w;
            Param_and_Ret = WorkerMethodForRetrying(del, tmpParam);
            return (R)Param_and_Ret[0];
        }

        public R FuncWith6Params<R, S, T, U, V, W, X>(Func<S, T, U, V, W, X, R> del, S s, T t, U u, V v, W w, X x)
        {
            var Param_and_Ret = new List<object>();
            var tmpParam = new Object[6];
            tmpParam[0] = s;
            tmpParam[1] = t;
            tmpParam[2] = u;
            tmpParam[3] = v;
            tmpParam[4] = w;
            tmpParam[5] = x;
            Param_and_Ret = WorkerMethodForRetrying(del, tmpParam);
            return (R)Param_and_Ret[0];
        }
        #endregion Action/Func Functions

        #endregion Functions

        #region Helper Methods

        /// <summary>
        /// Passes the argument array by ref so that values the delegate writes to out slots, or any
        /// replacement array set by the algorithm, are visible when the result list is built below.
        /// </summary>
        internal List<Object> WorkerMethodForRetrying(MulticastDelegate del, params Object[] list)
        {
            if (m_retryAlgo == null)
            {
                // The default is stored in the field, so later calls and RetryAlgorithm readers
                // see the same instance.
                m_retryAlgo = new GeneralRetryAlgo(5u);
            }
            Object retObj = null;
            try
            {
                retObj = m_retryAlgo.retryMethod(del, ref list);
            }
            catch (Exception ex)
            {
                // With interception on, the central-model factory is tried first and the service
                // factory only if the first returns false; if both return false, a
                // ServiceException is thrown. If either returns true, nothing is thrown here and
                // the method continues with retObj still null.
                if (m_interceptException)
                {
                    // Should handle different Fault Exceptions if needed
                    if (!CentralModelException.CreateCentralModelException(ex) && !ServiceException.CreateServiceOrServiceCommunicationException(ex))
                    {
                        // Something not implemented, should be found in earlier phase of testing, not production release
                        throw new ServiceException("The current FaultException do not have corresponding managed exception. Please check if it is implemented.");
                    }
                }
                else
                {
                    // A bare throw keeps the original exception and its stack trace.
                    throw;
                }
            }

            // Result layout is the return value followed by each argument. For example,
            // RetBoolTwoDiffParamIO gets back the bool, then s, then t.
            var x = new List<Object>();
            x.Add(retObj);
            // If the array is null after the call, the list holds only the return value.
            if (list != null)
            {
                //add out args
                for (var i = 0; i < list.GetLength(0); i++)
                {
                    x.Add(list.GetValue(i));
                }
            }
            return x;
        }
        #endregion helper methods

        #region Member Variables
        private IModelAccessRetryAlgorithm m_retryAlgo;
        private bool m_interceptException;
        #endregion Member Variables
    }
}

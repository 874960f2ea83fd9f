// Stand-in for the steel visual-programming services library (Dynamo.Applications.AdvanceSteel.Services
// and AdvanceSteel.Nodes): the resolver that hands the host's implementation of each service
// interface, the document context that opens and closes the host's model access around node work,
// the host-interaction interface, the base of the steel node objects, and point conversions.
using System;
using System.Collections.Generic;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.Geometry;

namespace Dynamo.Applications.AdvanceSteel.Services
{
    /// <summary>Hands out the host's implementation of a service interface; the host registers its resolver at start.</summary>
    public abstract class AppResolver
    {
        private static AppResolver s_resolver;

        public abstract T ResolveType<T>() where T : class;

        /// <summary>Makes the given resolver the one every Resolve call asks.</summary>
        public static void Register(AppResolver resolver) { s_resolver = resolver; }

        public static bool IsRegistered => s_resolver != null;

        public static T Resolve<T>() where T : class
        {
            if (s_resolver == null)
                throw new InvalidOperationException("No application resolver is registered");
            return s_resolver.ResolveType<T>();
        }
    }

    /// <summary>Opens and closes the host's model access for the contexts of a run.</summary>
    public interface IContextManager
    {
        void EnsureInContext(DocContext ctx);
        void LeaveContext(DocContext ctx);
    }

    /// <summary>
    /// A scope of work on the host model. The outermost context of a nesting asks the registered
    /// context manager to enter the model and leaves it when disposed; inner contexts only count.
    /// </summary>
    public class DocContext : IDisposable
    {
        [ThreadStatic] private static int s_depth;
        [ThreadStatic] private static IContextManager s_manager;
        private bool m_disposed;

        public DocContext(bool useImmediate = false, bool readOnly = false)
        {
            UseImmediate = useImmediate;
            ReadOnly = readOnly;
            if (s_depth++ == 0)
            {
                s_manager = AppResolver.Resolve<IContextManager>();
                try
                {
                    s_manager?.EnsureInContext(this);
                }
                catch
                {
                    s_depth--;
                    s_manager = null;
                    throw;
                }
            }
        }

        public bool UseImmediate { get; }
        public bool ReadOnly { get; }

        public void Dispose()
        {
            if (m_disposed) return;
            m_disposed = true;
            if (--s_depth == 0)
            {
                IContextManager manager = s_manager;
                s_manager = null;
                manager?.LeaveContext(this);
            }
        }
    }

    /// <summary>What the nodes ask of the host application: its selection, picks, idle work and names of objects.</summary>
    public interface IAppInteraction
    {
        public class DocumentOpenedEventArgs : EventArgs
        {
            public bool IsOpenedDocumentActive { get; set; }
        }

        Autodesk.AdvanceSteel.DotNetRoots.Units.UnitsSet DbUnits { get; }

        event EventHandler<DocumentOpenedEventArgs> DocumentOpened;

        IEnumerable<string> PickElements();

        IEnumerable<string> GetCurrentSelection();

        void ExecuteOnIdle(Action action);

        /// <summary>The family and type names of the host element of a steel object; false when it has none.</summary>
        bool GetObjectNames(string handle, out string family, out string type);

        bool IsDynamoShowing();
    }
}

namespace AdvanceSteel.Nodes
{
    using Autodesk.DesignScript.Geometry;

    /// <summary>The base of the objects the steel nodes hand out; they free what they hold on Dispose.</summary>
    public abstract class SteelDynObject : IDisposable
    {
        public abstract void Dispose();
    }

    /// <summary>
    /// Conversions between node geometry and steel geometry, and steel objects by handle. The
    /// stand-in keeps node coordinates in the steel model's units, so the unit flag changes nothing.
    /// </summary>
    public static class Utils
    {
        public static Point3d ToAstPoint(Point point, bool unitConversion) =>
            point == null ? null : new Point3d(point.X, point.Y, point.Z);

        public static Point ToDynPoint(this Point3d point, bool unitConversion) =>
            point == null ? null : Point.ByCoordinates(point.x, point.y, point.z);

        public static Autodesk.DesignScript.Geometry.Vector ToDynVector(this Vector3d vector, bool unitConversion) =>
            vector == null ? null : Autodesk.DesignScript.Geometry.Vector.ByCoordinates(vector.x, vector.y, vector.z);

        public static double RadToDegree(double radians) => radians * 180.0 / Math.PI;

        public static double DegreeToRad(double degrees) => degrees * Math.PI / 180.0;

        /// <summary>The steel object with the handle in the current steel model, or null.</summary>
        public static FilerObject GetObject(this string handle) =>
            string.IsNullOrEmpty(handle) ? null : FilerObject.GetFilerObjectByHandle(handle);
    }
}

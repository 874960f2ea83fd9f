// Stand-in for the extractor toolkit's interop library (namespace ExtractorToolkitInterop): the
// camera information a viewer package carries, and the exception reporter that collects reported
// failures (kept in memory for the worker to hand on).
using System;
using System.Collections.Generic;

namespace ExtractorToolkitInterop
{
    public class Vector3f
    {
        public float X { get; private set; }
        public float Y { get; private set; }
        public float Z { get; private set; }
        public void Set(float x, float y, float z) { X = x; Y = y; Z = z; }
    }

    public class CameraInformation
    {
        public bool IsPerspective { get; set; }
        public Vector3f CameraPosition { get; } = new Vector3f();
        public Vector3f ForwardDirection { get; } = new Vector3f();
        public Vector3f UpDirection { get; } = new Vector3f();
        public float TargetDistance { get; set; }
        public float FOV { get; set; }
        public float AspectRatio { get; set; }
        public float OrthoHeight { get; set; }
    }

    public static class ExceptionReporter
    {
        private static readonly List<string> s_reports = new List<string>();

        public static void Report(string message, Exception exception)
        {
            lock (s_reports)
                s_reports.Add(exception == null ? message : message + ": " + exception.Message);
        }

        public static IList<string> Reports { get { lock (s_reports) return s_reports.ToArray(); } }
    }
}

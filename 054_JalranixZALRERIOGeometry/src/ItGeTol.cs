using System;
using System.Runtime.Serialization;

namespace Jalranix.ZALRERIO.Geometry
{
    /// <summary>
    /// Tolerances of the kernel: equalPoint for distances between points, equalVector for the
    /// comparison of (normalised) vectors.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    public class ItGeTol : ItGeBase
    {
        public ItGeTol()
        {
            equalPoint = ItConstants.EpsilonForPoints;
            equalVector = ItConstants.Epsilon;
        }

        public ItGeTol(ItGeTol tol)
        {
            equalPoint = tol.equalPoint;
            equalVector = tol.equalVector;
        }

        [DataMember]
        public double equalPoint { get; set; }

        [DataMember]
        public double equalVector { get; set; }
    }

    /// <summary>
    /// Global settings of the kernel.
    /// </summary>
    public static class ItGeContext
    {
        private static ItGeTol s_tol = new ItGeTol();

        public static ItGeTol Tol
        {
            get { return s_tol; }
            set { s_tol = value ?? new ItGeTol(); }
        }
    }
}

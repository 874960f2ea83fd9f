// Stand-in for the alignment engine's data carrier (Aec.AlignmentCLR.AlignmentData): the alignment
// as the engine's JSON, with the displayed range as distances along it. Two carriers are equal
// when they hold the same JSON and the same displayed distances.
using System;

namespace Aec.AlignmentCLR
{
    public class AlignmentData
    {
        public string JSON { get; set; }
        public double DisplayedStartDistance { get; set; }
        public double DisplayedEndDistance { get; set; }

        public override bool Equals(object obj)
        {
            return obj is AlignmentData other && string.Equals(JSON, other.JSON, StringComparison.Ordinal)
                && Math.Abs(DisplayedStartDistance - other.DisplayedStartDistance) < 1e-9
                && Math.Abs(DisplayedEndDistance - other.DisplayedEndDistance) < 1e-9;
        }

        public override int GetHashCode() => (JSON ?? string.Empty).GetHashCode();
    }
}

using System.Text;
using AstSTEELAUTOMATIONLib;

namespace JointDesignUtils
{
    /// <summary>
    /// The section data of a beam at a point: height H, width W, web and flange thicknesses tw and
    /// tf, root radius R, area, the section's shape letter(s) and the beam's material.
    /// </summary>
    public class ProfileData
    {
        public double H, W, tw, tf, R;
        public double SectionalArea;
        public string SectionShape = "";
        public Material Material;

        public ProfileData(IBeam beam, IPoint3d point)
        {
            IProfType profile = beam.getProfType();
            H = profile.getGeometricalDataAtPoint(eProfCommonData.kProfHeight, point);
            W = profile.getGeometricalDataAtPoint(eProfCommonData.kWidth, point);
            tw = profile.getGeometricalDataAtPoint(eProfCommonData.kTw, point);
            tf = profile.getGeometricalDataAtPoint(eProfCommonData.kFlange, point);
            SectionalArea = 2 * W * tf + (H - 2 * tf) * tw;
            profile.getSectionClass(out string sectionClass, out string sectionGroup, out string internalName);
            SectionShape = !string.IsNullOrEmpty(sectionGroup) ? sectionGroup : LeadingLetters(profile.getSectionName());
            Material = new Material((beam as IEqualPartObject)?.Material?.ToString());
        }

        private static string LeadingLetters(string name)
        {
            StringBuilder letters = new StringBuilder();
            foreach (char c in name ?? "")
            {
                if (!char.IsLetter(c))
                    break;
                letters.Append(c);
            }
            return letters.ToString();
        }
    }
}

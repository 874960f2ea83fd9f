// Stand-in for the profiles-access COM library (DSCPROFILESACCESSCOMLib): a section of the
// profile database, found by its class and section names among the sections registered in
// memory, with its geometrical data and DSTV values.
using System.Collections.Generic;

namespace DSCPROFILESACCESSCOMLib
{
    public enum eProfCommonData { kProfHeight = 0, kWidth, kThickness, kUsedHeight, kTw, kFlange }

    public interface IProfTypeDSTVValues
    {
        double W1 { get; }
        double W2 { get; }
        double W3 { get; }
    }

    public class ProfType : IProfTypeDSTVValues
    {
        /// <summary>The profile database: sections by "class|section".</summary>
        public static readonly Dictionary<string, AstSTEELAUTOMATIONLib.ProfType> Sections = new Dictionary<string, AstSTEELAUTOMATIONLib.ProfType>();

        private AstSTEELAUTOMATIONLib.ProfType m_section = new AstSTEELAUTOMATIONLib.ProfType();

        /// <summary>Selects the section of the class; an unknown one has no dimensions.</summary>
        public void createProfType(string sectionClass, string sectionName)
        {
            m_section = Sections.TryGetValue(sectionClass + "|" + sectionName, out AstSTEELAUTOMATIONLib.ProfType section) ? section : new AstSTEELAUTOMATIONLib.ProfType();
        }

        public double getGeometricalData(eProfCommonData data) => m_section.getGeometricalData((AstSTEELAUTOMATIONLib.eProfCommonData)(int)data);

        public IProfTypeDSTVValues getDSTVValues() => this;

        public double W1 => m_section.W1;
        public double W2 => m_section.W2;
        public double W3 => m_section.W3;
    }
}

// Stand-in for the report library (AstDocReport): how formulas are shown in a report. The modules
// name the options under several names; each name is an alias of one value.
namespace AstDocReport
{
    public enum eDisplayOptions
    {
        dispPicturesForEquations = 0, MathMLAlwaysImages = 0, eGraphicalDisplay = 0, kdisplaySlashFormula = 0,
        kDisplayAll = 1, SubstitutionViewFormulaAfterEvaluation = 1, OriginalValue = 1, kDisplayResonableUnit = 1, formatted = 1,
        DisplayMathMl = 2, MATHML_CHROMEOFFICE = 2, EDOFormulaFromString = 2,
    }
}

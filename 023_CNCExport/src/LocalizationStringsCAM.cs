/*
 * Holds the user-facing texts of the CAM export dialogs, prompts and warnings as public static
 * string fields that any code can read or overwrite. Each field gets its English text from its own
 * initializer, so the texts can be read even if Init is never called. Init records the requested
 * language and, for English only, calls InitEnglish, which writes English texts back into every
 * field. For any other language the fields keep whatever they hold at that moment. Most warnings
 * come as Singular/Plural pairs, and a few strings are sentence fragments that other text is
 * joined to.
 */
using System;
using System.Linq;

namespace CNCExport
{
    /// <summary>
    /// The Obsolete attribute makes the compiler warn wherever this class is referenced. The fields
    /// and methods still behave the same at run time.
    /// </summary>
    [Obsolete]
    public class LocalizationStringsCAM
    {

        #region Public Fields
        /// <summary>
        /// Within this class only Init writes this field, and only Init reads it, right after
        /// writing it. Any later reader sees the last language passed to Init, or the enum's
        /// default value if Init never ran.
        /// </summary>
        public static Localization selectedLanguage;
        /// <summary>
        /// The parameter defaults to English, so a bare Init() call reloads the English texts.
        /// Example: Init(Localization.English) stores English and runs InitEnglish. Init with any
        /// other value only stores that value.
        /// </summary>
        public static void Init(Localization lang = Localization.English)
        {
            selectedLanguage = lang;
            // There is no branch for other languages, so a non-English call changes no string.
            // Right after startup the fields then still hold the English text from their
            // initializers, and later they hold any values other code assigned.
            if (selectedLanguage == Localization.English)
            {
                InitEnglish();
            }
        }

        #endregion Public Fields

        #region Public Methods

        /// <summary>
        /// Public and callable on its own, in which case selectedLanguage is left unchanged. It
        /// overwrites every string field, so calling it again undoes values other code put into
        /// these public fields. It sets the same text as the declarations below, with one
        /// exception: in noProdNoPlural the last sentence here reads "The assemblies were still
        /// exported." while the initializer ends with "The assembly was still exported."
        /// </summary>
        public static void InitEnglish() {
            DialogTitle = "General CAM Export";
            DialogWarning = "Warning";
            projectEditorWarningInstruction = "General CAM Export must be run in the Project Environment";
            projectEditorWarningContent = "You are currently in the family editor, General CAM Export must be run in the project environment.  Please return to the project environment or open a project before running this tool.";
            exportMethodInstruction = "Choose export method";
            exportMethodCommand1 = "All assembly elements in model";
            exportMethodCommand2 = "Only for selected assembly elements or rebar elements";
            rebarOnlyInstruction = "You have currently selected a reinforcement group.";
            rebarOnlyContent = "For sending data to bar bending machines, the reinforcement can be exported directly or can be added to an assembly made only of reinforcement. For sending data to welding machines, you might need to add the reinforcement to an assembly and change the orientation and position of its origin, to match the one required by the fabrication process.";
            rebarOnlyVerificationText = "Don't show this again";
            nonRebarWarning = "Some selected elements were not rebar and will not be exported.";
            // Uses the same prompt wording as exportMethodInstruction above. The two fields are
            // still separate and can be changed independently.
            exportFormatInstruction = "Choose export method";
            exportFormatCommand1 = "PXML";
            exportFormatCommand2 = "Unitechnik";
            exportFormatCommand3 = "All";
            uxmlFormatInstruction = "Choose export method:";
            // The trailing spaces after the semicolon are outside the quotes, so the value has
            // none and equals the initializer's text.
            uxmlFormatCommand1 = "Unitechnik 5.2.c";  
            uxmlFormatCommand2 = "Unitechnik 6.0.0";
            uxmlFormatCommand3 = "Unitechnik 7.0.0";

            assemblySuccessPlural = "Assemblies exported successfully. Expand for details";
            assemblySuccessSingular = "Assembly exported successfully. Expand for details";
            // Ends with "to " and a trailing space, so text appended directly after it finishes
            // the sentence without extra spacing. rebarSuccess on the next line is built the same
            // way.
            assemblySuccessExpandedContent = "The following assemblies were sent to ";
            rebarSuccess = "Rebar selection was exported to ";
            nonAssemblyWarningPlural = "Some elements were not assemblies, please select one or more assemblies to run the command. Expand for details.";
            nonAssemblyWarningSingular = "An element was not an assembly, please select one or more assemblies to run the command. Expand for details.";
            invalidEdgeWarningPlural = "Some assemblies contained invalid or unsupported edge types. Currently, only line and arc edges are permitted. Ellipses, splines, etc. can not be exported. Expand for details.";
            invalidEdgeWarningSingular = "An assembly contained invalid or unsupported edge types. Currently, only line and arc edges are permitted. Ellipses, splines, etc. can not be exported. Expand for details.";    
            noLayerWarningPlural = "Some assemblies contained invalid layer materials and could not be exported. Expand for details.";
            noLayerWarningSingular = "An assembly contained invalid layer materials and could not be exported. Expand for details.";
            unsupportedElementPlural = "Some assemblies contained unsupported element(s) and could not be exported. Expand for details.";
            unsupportedElementSingular = "An assembly contained unsupported element(s) and could not be exported. Expand for details.";
            // The text names Wall, Slab, Column and Rebar assemblies as the accepted kinds,
            // although the field name mentions only walls and slabs.
            nonWallOrSlabPlural = "Some assemblies were not Revit Wall, Slab, Column, or Rebar assemblies, please select wall/slab/column/rebar assembly to run the command. Expand for details.";
            nonWallOrSlabSingular = "An assembly was not a Revit Wall, Slab, Column, or Rebar assembly, please select wall/slab/column/rebar assembly to run the command. Expand for details.";
            nonZPrismaticPlural = "Some assemblies were not Z Prismatic and will not be exported. Expand for details.";
            nonZPrismaticSingular = "An assembly was not Z Prismatic and will not be exported. Expand for details.";
            // Each UXML 5.2c check has three variants: plural and singular wording for assemblies,
            // and a separate text for a rebar selection group. The digit-count texts below follow
            // the same pattern.
            uxml52NegAssemblyPlural = "UXML 5.2c does not support negative values in any coordinate information. Some assemblies contained one or more negative coordinates and will not be exported. Expand for details.";
            uxml52NegAssemblySingular = "UXML 5.2c does not support negative values in any coordinate information. An assembly contained one or more negative coordinates and will not be exported. Expand for details.";
            uxml52NegRebar = "UXML 5.2c does not support negative values in any coordinate information. One or more bars in the selection group contained negative coordinates, so the cage was not exported.";
            uxml52TooManyDigitsPlural = "One or more values exported in the following assemblies exceeds the number of digits prescribed in the format specification. Please check your export to ensure compatibility.";
            uxml52TooManyDigitsSingular = "One or more values exported in the following assembly exceeds the number of digits prescribed in the format specification. Please check your export to ensure compatibility.";
            uxml52TooManyDigitsRebar = "One or more values exported in the rebar selection group exceeds the prescribed number of digits from the format specification. Please check your export to ensure compatibility.";
            // The escaped quotes put ProdNo inside double quotes in the displayed text. Unlike
            // most warnings here, this one says the items were still exported.
            noProdNoPlural = "The following assemblies did not have a \"ProdNo\" parameter value assigned to it. Please check this parameter to ensure compatibility. The assemblies were still exported.";
            noProdNoSingular = "The following assembly did not have a \"ProdNo\" parameter value assigned to it. Please check this parameter to ensure compatibility. The assembly was still exported.";
            // Starts with a space and has no subject, so the text placed before it completes the
            // sentence.
            noMaterialAssembly = " has no material assigned. Please set the assembly layer material before running the tool.";
        }



        #endregion Public Methods
        #region Public Properties
        /// <summary>
        /// These initializers give each field its English text when the type is initialized, before
        /// any Init call. A field only changes later through InitEnglish or through direct
        /// assignment by other code.
        /// </summary>
        public static string DialogTitle = "General CAM Export";
        public static string DialogWarning = "Warning";
        public static string projectEditorWarningInstruction = "General CAM Export must be run in the Project Environment";
        public static string projectEditorWarningContent = "You are currently in the family editor, General CAM Export must be run in the project environment.  Please return to the project environment or open a project before running this tool.";
        public static string exportMethodInstruction = "Choose export method";
        public static string exportMethodCommand1 = "All assembly elements in model";
        public static string exportMethodCommand2 = "Only for selected assembly elements or rebar elements";
        public static string rebarOnlyInstruction = "You have currently selected a reinforcement group.";
        public static string rebarOnlyContent = "For sending data to bar bending machines, the reinforcement can be exported directly or can be added to an assembly made only of reinforcement. For sending data to welding machines, you might need to add the reinforcement to an assembly and change the orientation and position of its origin, to match the one required by the fabrication process.";
        public static string rebarOnlyVerificationText = "Don't show this again";
        public static string nonRebarWarning = "Some selected elements were not rebar and will not be exported.";
        public static string exportFormatInstruction = "Choose export method";
        public static string exportFormatCommand1 = "PXML";
        public static string exportFormatCommand2 = "Unitechnik";
        public static string exportFormatCommand3 = "All";
        public static string uxmlFormatInstruction = "Choose export method:";
        public static string uxmlFormatCommand1 = "Unitechnik 5.2.c";
        public static string uxmlFormatCommand2 = "Unitechnik 6.0.0";
        public static string uxmlFormatCommand3 = "Unitechnik 7.0.0";

        /// <summary>
        /// Each Plural/Singular pair differs only in number wording. Nothing in this class chooses
        /// between the two.
        /// </summary>
        public static string assemblySuccessPlural = "Assemblies exported successfully. Expand for details";
        public static string assemblySuccessSingular = "Assembly exported successfully. Expand for details";
        /// <summary>
        /// A fragment like its counterpart in InitEnglish. It must keep its trailing space so that
        /// appended text reads correctly.
        /// </summary>
        public static string assemblySuccessExpandedContent = "The following assemblies were sent to ";
        public static string rebarSuccess = "Rebar selection was exported to ";
        public static string nonAssemblyWarningPlural = "Some elements were not assemblies, please select one or more assemblies to run the command. Expand for details.";
        public static string nonAssemblyWarningSingular = "An element was not an assembly, please select one or more assemblies to run the command. Expand for details.";
        public static string invalidEdgeWarningPlural = "Some assemblies contained invalid or unsupported edge types. Currently, only line and arc edges are permitted. Ellipses, splines, etc. can not be exported. Expand for details.";
        public static string invalidEdgeWarningSingular = "An assembly contained invalid or unsupported edge types. Currently, only line and arc edges are permitted. Ellipses, splines, etc. can not be exported. Expand for details.";
        public static string noLayerWarningPlural = "Some assemblies contained invalid layer materials and could not be exported. Expand for details.";
        public static string noLayerWarningSingular = "An assembly contained invalid layer materials and could not be exported. Expand for details.";
        public static string unsupportedElementPlural = "Some assemblies contained unsupported element(s) and could not be exported. Expand for details.";
        public static string unsupportedElementSingular = "An assembly contained unsupported element(s) and could not be exported. Expand for details.";
        public static string nonWallOrSlabPlural = "Some assemblies were not Revit Wall, Slab, Column, or Rebar assemblies, please select wall/slab/column/rebar assembly to run the command. Expand for details.";
        public static string nonWallOrSlabSingular = "An assembly was not a Revit Wall, Slab, Column, or Rebar assembly, please select wall/slab/column/rebar assembly to run the command. Expand for details.";
        public static string nonZPrismaticPlural = "Some assemblies were not Z Prismatic and will not be exported. Expand for details.";
        public static string nonZPrismaticSingular = "An assembly was not Z Prismatic and will not be exported. Expand for details.";
        /// <summary>
        /// Same three-way split as in InitEnglish: plural, singular and rebar-group variants for
        /// negative coordinates.
        /// </summary>
        public static string uxml52NegAssemblyPlural = "UXML 5.2c does not support negative values in any coordinate information. Some assemblies contained one or more negative coordinates and will not be exported. Expand for details.";
        public static string uxml52NegAssemblySingular = "UXML 5.2c does not support negative values in any coordinate information. An assembly contained one or more negative coordinates and will not be exported. Expand for details.";
        public static string uxml52NegRebar = "UXML 5.2c does not support negative values in any coordinate information. One or more bars in the selection group contained negative coordinates, so the cage was not exported.";
        public static string uxml52TooManyDigitsPlural = "One or more values exported in the following assemblies exceeds the number of digits prescribed in the format specification. Please check your export to ensure compatibility.";
        public static string uxml52TooManyDigitsSingular = "One or more values exported in the following assembly exceeds the number of digits prescribed in the format specification. Please check your export to ensure compatibility.";
        public static string uxml52TooManyDigitsRebar = "One or more values exported in the rebar selection group exceeds the prescribed number of digits from the format specification. Please check your export to ensure compatibility.";
        /// <summary>
        /// Ends with the singular sentence "The assembly was still exported.". InitEnglish replaces
        /// it with the plural sentence, so this wording is seen only until Init(English) or
        /// InitEnglish runs.
        /// </summary>
        public static string noProdNoPlural = "The following assemblies did not have a \"ProdNo\" parameter value assigned to it. Please check this parameter to ensure compatibility. The assembly was still exported.";
        public static string noProdNoSingular = "The following assembly did not have a \"ProdNo\" parameter value assigned to it. Please check this parameter to ensure compatibility. The assembly was still exported.";
        /// <summary>
        /// Leading-space fragment, identical to the text InitEnglish assigns.
        /// </summary>
        public static string noMaterialAssembly = " has no material assigned. Please set the assembly layer material before running the tool.";

        #endregion Public Properties
    }
}

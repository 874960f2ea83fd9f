/*
 * Encodes which analysis result a connection uses as a single string and decodes it again. Revit
 * member end forces use the fixed identifier "revitMemberEndForces". An external load is stored as
 * "Model|Package|Load", and an envelope adds "Min" or "Max" as a fourth part.
 * AnalysysResultBuilder.Build reads an InternalName back into the matching object.
 * AssertInvalidAnalysisResult applies the same checks but only throws on bad input and builds
 * nothing.
 */
using System;
using System.Linq;
using AdvanceSteel.ConnectionAutomation.Nodes;
using AdvanceSteel.ConnectionAutomation.Nodes.Properties;
using Autodesk.DesignScript.Runtime;
using AdvSteelDef = Autodesk.AdvanceSteel.CADAccess;

namespace AdvanceSteel.ConnectionAutomation.Nodes
{
    [IsVisibleInDynamoLibrary(false)]
    // Abstract base class for all analysis result with the same basic parameters
    public abstract class AnalysisResult
    {
        /// <summary>
        /// InternalName is the form that AnalysysResultBuilder parses, and RunName is the text
        /// shown to the user.
        /// </summary>
        public abstract string InternalName { get; }

        public abstract string RunName { get; }
    }

    [IsVisibleInDynamoLibrary(false)]
    // Here the results is coming from the default model and loaded from Revit
    public class MemberEndForces : AnalysisResult
    {
        /// <summary>
        /// Build compares against this exact string before it looks at any split counts.
        /// </summary>
        public static readonly string Identifier = "revitMemberEndForces";

        public override string InternalName
        {
            get { return Identifier; }
        }
        public override string RunName
        {
            get { return Resources.RevitMemberEndForces_Msg; }
        }
    }

    [IsVisibleInDynamoLibrary(false)]
    // Here the result is coming from another model and applied to the default model
    public abstract class ExternalAnalysisResult : AnalysisResult
    {
        /// <summary>
        /// Split uses each character of this string as a delimiter. It is a single character, so
        /// names must not contain "|", or the part count no longer maps back to the right type.
        /// </summary>
        internal static readonly string separator = "|";

        public string ModelName { get; set; }
        public string LoadName { get; set; }
        public string PackageName { get; set; }
    }


    [IsVisibleInDynamoLibrary(false)]
    // Here the load is used to compute the result
    public class AnalysisLoad : ExternalAnalysisResult
    {
        public override string InternalName
        {
            get
            {
                // For example, ModelName "M", PackageName "P" and LoadName "L" give "M|P|L", which
                // Build splits back into three parts. A null name is joined as an empty part.
                return String.Join(separator, new[] { ModelName, PackageName, LoadName });
            }
        }

        public override string RunName
        {
            get
            {
                return String.Join(separator, new[] { ModelName, PackageName, LoadName });
            }
        }
    }

    [IsVisibleInDynamoLibrary(false)]
    // Here the envelop is used to compute the result
    public class AnalysisEnvelope : ExternalAnalysisResult
    {
        public EnvelopeType EnvType;

        public AnalysisEnvelope(EnvelopeType envType) : base()
        {
            EnvType = envType;
        }

        public override string InternalName
        {
            get
            {
                // Any EnvType other than MIN is written as "Max". Build uppercases this part
                // before parsing, so "Min" is read as "MIN".
                string type = EnvType == EnvelopeType.MIN ? "Min" : "Max";
                return String.Join(separator, new[] { ModelName, PackageName, LoadName, type });
            }
        }

        public override string RunName
        {
            get
            {
                // Unlike InternalName, this uses resource labels rather than the fixed words "Min"
                // and "Max".
                string type = EnvType == EnvelopeType.MIN ? Resources.Envelope_Min : Resources.Envelope_Max;
                return String.Join(separator, new[] { ModelName, PackageName, LoadName, type });
            }
        }
    }

    [IsVisibleInDynamoLibrary(false)]
    [SupressImportIntoVM]
    public static class AnalysysResultBuilder
    {
        public static AnalysisResult Build(string internalName)
        {
            // Null becomes an empty array, so it reaches the final throw. An empty string splits
            // into one part and also throws.
            string[] splitted = internalName == null ? new string[0] : internalName.Split(ExternalAnalysisResult.separator.ToCharArray());

            if (internalName == MemberEndForces.Identifier)
            {
                return new MemberEndForces();
            }
            else if (splitted.Length == 3)
            {
                return new AnalysisLoad
                {
                    ModelName = splitted[0],
                    PackageName = splitted[1],
                    LoadName = splitted[2],
                };
            }
            else if (splitted.Length == 4)
            {
                EnvelopeType envType;
                // Example: "M|P|L|min" becomes "MIN" before it is parsed. A fourth part that
                // matches no enum value makes the whole name invalid.
                if (!Enum.TryParse<EnvelopeType>(splitted[3].ToUpper(), out envType))
                {
                    throw new ArgumentException(Resources.InvalidAnalysisResult_Exception);
                }

                return new AnalysisEnvelope(envType)
                {
                    ModelName = splitted[0],
                    PackageName = splitted[1],
                    LoadName = splitted[2],
                };
            }

            // Any other part count, such as 2 or 5, is rejected.
            throw new ArgumentException(Resources.InvalidAnalysisResult_Exception);
        }

        public static void AssertInvalidAnalysisResult(string analysisResult)
        {
            // Mirrors Build branch for branch, returning normally when the input is valid and
            // throwing the same exception when it is not.
            string[] splitted = analysisResult == null ? new string[0] : analysisResult.Split(ExternalAnalysisResult.separator.ToCharArray());

            if (analysisResult == MemberEndForces.Identifier)
            {
                return;
            }
            else if (splitted.Length == 3)
            {
                return;
            }
            else if (splitted.Length == 4)
            {
                EnvelopeType envType;
                if (!Enum.TryParse<EnvelopeType>(splitted[3].ToUpper(), out envType))
                {
                    throw new ArgumentException(Resources.InvalidAnalysisResult_Exception);
                }

                return;
            }

            throw new ArgumentException(Resources.InvalidAnalysisResult_Exception);
        }
    }
}

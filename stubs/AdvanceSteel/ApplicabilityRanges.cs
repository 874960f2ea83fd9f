// Stand-in for the steel engine's applicability ranges (Autodesk.AdvanceSteel.ApplicabilityRanges):
// the rows of ranges a connection type is valid for, each a set of conditions "object i's property
// lies in [min, max]", the descriptors of the members a connection would join, and the checks.
// A connection type keeps its table as text (StructuralConnectionHandlerType.Ranges):
//   "<row key>: <object>.<property>=<min>..<max>[@Start|@End], ...; <next row>..."
// A member's descriptor holds its section values, read from the parameters of its type named after
// the properties, and its end forces, read from the force provider of the analysis result.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using RevitAnalysisResultsAddIn;

namespace Autodesk.AdvanceSteel.ApplicabilityRanges
{
    public class RuleApplicabilityPropertyId
    {
        public enum eLocation { eLocSolverAny = 0, eLocSolverStart = 1, eLocSolverEnd = 2 }

        public enum ePropertyId
        {
            kProfileHeight, kProfileWidth, kWebThickness, kFlangeThickness,
            kForceX, kForceY, kForceZ, kMomentX, kMomentY, kMomentZ,
        }

        public static string GetName(ePropertyId id) => id.ToString().Substring(1);

        public static bool TryParse(string name, out ePropertyId id) => Enum.TryParse("k" + name, true, out id);
    }

    /// <summary>The values of one member's properties (a force per end).</summary>
    public class RuleApplicabilityObjectDescriptor
    {
        private readonly Dictionary<(RuleApplicabilityPropertyId.ePropertyId, RuleApplicabilityPropertyId.eLocation), double> m_values =
            new Dictionary<(RuleApplicabilityPropertyId.ePropertyId, RuleApplicabilityPropertyId.eLocation), double>();

        public void SetValue(RuleApplicabilityPropertyId.ePropertyId id, double value,
            RuleApplicabilityPropertyId.eLocation location = RuleApplicabilityPropertyId.eLocation.eLocSolverAny) => m_values[(id, location)] = value;

        /// <summary>The value at the location, else the value that holds for the whole member.</summary>
        public bool TryGetValue(RuleApplicabilityPropertyId.ePropertyId id, RuleApplicabilityPropertyId.eLocation location, out double value) =>
            m_values.TryGetValue((id, location), out value) || m_values.TryGetValue((id, RuleApplicabilityPropertyId.eLocation.eLocSolverAny), out value);
    }

    public class RuleApplicabilityCondition
    {
        public enum eValidationResult { OK = 0, OutOfRange = 1, NotAvailable = 2 }

        public int ObjectId { get; set; }
        public RuleApplicabilityPropertyId.ePropertyId PropertyId { get; set; }
        public double Min { get; set; }
        public double Max { get; set; }
        /// <summary>The end the condition asks for; Any takes the end of the member's zone.</summary>
        public RuleApplicabilityPropertyId.eLocation Location { get; set; }

        public eValidationResult Validate(RuleApplicabilityObjectDescriptor[] descriptors, RuleApplicabilityPropertyId.eLocation[] locations)
        {
            if (ObjectId < 0 || ObjectId >= descriptors.Length)
                return eValidationResult.NotAvailable;
            var location = Location != RuleApplicabilityPropertyId.eLocation.eLocSolverAny || ObjectId >= locations.Length ? Location : locations[ObjectId];
            if (!descriptors[ObjectId].TryGetValue(PropertyId, location, out double value))
                return eValidationResult.NotAvailable;
            return value >= Min && value <= Max ? eValidationResult.OK : eValidationResult.OutOfRange;
        }
    }

    public class RuleApplicabilityRangeRow
    {
        public string Key { get; set; }
        public List<RuleApplicabilityCondition> Ranges { get; } = new List<RuleApplicabilityCondition>();

        /// <summary>OK when every condition holds, else the first failing answer.</summary>
        public RuleApplicabilityCondition.eValidationResult Validate(RuleApplicabilityObjectDescriptor[] descriptors, RuleApplicabilityPropertyId.eLocation[] locations)
        {
            foreach (RuleApplicabilityCondition c in Ranges)
            {
                var r = c.Validate(descriptors, locations);
                if (r != RuleApplicabilityCondition.eValidationResult.OK)
                    return r;
            }
            return RuleApplicabilityCondition.eValidationResult.OK;
        }
    }

    public class RuleApplicabilityRangeTable
    {
        public List<RuleApplicabilityRangeRow> Rows { get; } = new List<RuleApplicabilityRangeRow>();
    }

    public static class ApplicabilityRangesAccess
    {
        /// <summary>The table of the connection type; null when the type has none.</summary>
        public static RuleApplicabilityRangeTable GetRanges(StructuralConnectionHandlerType type)
        {
            if (type == null || string.IsNullOrWhiteSpace(type.Ranges))
                return null;
            var table = new RuleApplicabilityRangeTable();
            foreach (string rowText in type.Ranges.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int colon = rowText.IndexOf(':');
                var row = new RuleApplicabilityRangeRow { Key = rowText.Substring(0, Math.Max(0, colon)).Trim() };
                foreach (string condText in rowText.Substring(colon + 1).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                    row.Ranges.Add(ParseCondition(condText.Trim()));
                table.Rows.Add(row);
            }
            return table;
        }

        private static RuleApplicabilityCondition ParseCondition(string text)
        {
            // <object>.<property>=<min>..<max>[@Start|@End]
            var location = RuleApplicabilityPropertyId.eLocation.eLocSolverAny;
            int at = text.IndexOf('@');
            if (at >= 0)
            {
                location = text.Substring(at + 1).Trim().Equals("Start", StringComparison.OrdinalIgnoreCase)
                    ? RuleApplicabilityPropertyId.eLocation.eLocSolverStart : RuleApplicabilityPropertyId.eLocation.eLocSolverEnd;
                text = text.Substring(0, at);
            }
            int dot = text.IndexOf('.'), eq = text.IndexOf('='), range = text.IndexOf("..", eq, StringComparison.Ordinal);
            if (dot < 0 || eq < dot || range < eq || !RuleApplicabilityPropertyId.TryParse(text.Substring(dot + 1, eq - dot - 1).Trim(), out var id))
                throw new FormatException("Invalid applicability range: " + text);
            return new RuleApplicabilityCondition
            {
                ObjectId = int.Parse(text.Substring(0, dot).Trim(), CultureInfo.InvariantCulture),
                PropertyId = id,
                Min = double.Parse(text.Substring(eq + 1, range - eq - 1), CultureInfo.InvariantCulture),
                Max = double.Parse(text.Substring(range + 2), CultureInfo.InvariantCulture),
                Location = location,
            };
        }
    }

    public static class ApplicabilityRangeDescBuilder
    {
        private static readonly (RuleApplicabilityPropertyId.ePropertyId id, ForceId start, ForceId end)[] s_forces =
        {
            (RuleApplicabilityPropertyId.ePropertyId.kForceX, ForceId.eForceX_I, ForceId.eForceX_E),
            (RuleApplicabilityPropertyId.ePropertyId.kForceY, ForceId.eForceY_I, ForceId.eForceY_E),
            (RuleApplicabilityPropertyId.ePropertyId.kForceZ, ForceId.eForceZ_I, ForceId.eForceZ_E),
            (RuleApplicabilityPropertyId.ePropertyId.kMomentX, ForceId.eMomentX_I, ForceId.eMomentX_E),
            (RuleApplicabilityPropertyId.ePropertyId.kMomentY, ForceId.eMomentY_I, ForceId.eMomentY_E),
            (RuleApplicabilityPropertyId.ePropertyId.kMomentZ, ForceId.eMomentZ_I, ForceId.eMomentZ_E),
        };

        /// <summary>The descriptor of the member: its section values and its end forces from the named provider.</summary>
        public static RuleApplicabilityObjectDescriptor Build(Document document, ElementId memberId, string providerName, string analysisResult)
        {
            var desc = new RuleApplicabilityObjectDescriptor();
            Element member = document.GetElement(memberId);
            Element type = member == null ? null : document.GetElement(member.GetTypeId());
            foreach (RuleApplicabilityPropertyId.ePropertyId id in new[] { RuleApplicabilityPropertyId.ePropertyId.kProfileHeight, RuleApplicabilityPropertyId.ePropertyId.kProfileWidth,
                         RuleApplicabilityPropertyId.ePropertyId.kWebThickness, RuleApplicabilityPropertyId.ePropertyId.kFlangeThickness })
            {
                Parameter p = type?.LookupParameter(RuleApplicabilityPropertyId.GetName(id));
                if (p != null && p.HasValue)
                    desc.SetValue(id, p.AsDouble());
            }
            IForceProviderAddIn provider = ForceProviderAddInManager.GetInstance().GetAddIn(providerName);
            if (provider != null)
            {
                foreach (var f in s_forces)
                {
                    double v = 0;
                    if (provider.GetForce(analysisResult, document, memberId, f.start, ref v))
                        desc.SetValue(f.id, v, RuleApplicabilityPropertyId.eLocation.eLocSolverStart);
                    v = 0;
                    if (provider.GetForce(analysisResult, document, memberId, f.end, ref v))
                        desc.SetValue(f.id, v, RuleApplicabilityPropertyId.eLocation.eLocSolverEnd);
                }
            }
            return desc;
        }
    }
}

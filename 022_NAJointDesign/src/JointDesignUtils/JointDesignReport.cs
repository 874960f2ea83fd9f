using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using AstDocReport;

namespace JointDesignUtils
{
    /// <summary>One line of a report: a text, and for a check its value, its limit and whether it passed.</summary>
    public class ReportLine
    {
        public string Text;
        public bool IsCheck;
        public double Value;
        public double Limit;
        public bool Passed = true;
    }

    /// <summary>A chapter of a report: its name and lines (section titles are lines too).</summary>
    public class ReportChapter
    {
        public string Name;
        public readonly List<ReportLine> Lines = new List<ReportLine>();
        public bool Passed => Lines.All(l => l.Passed);
    }

    /// <summary>
    /// The capacity of the connection found by the checks: the smallest resistance to each force
    /// and the check that gave it.
    /// </summary>
    public class ConnectionCapacity
    {
        public double Shear = double.MaxValue;
        public double Axial = double.MaxValue;
        public double Moment = double.MaxValue;
        public string ShearCheck = "", AxialCheck = "", MomentCheck = "";

        public void resetValues()
        {
            Shear = Axial = Moment = double.MaxValue;
            ShearCheck = AxialCheck = MomentCheck = "";
        }

        /// <summary>Keeps, for each force, the smaller of this capacity and the other's.</summary>
        public void setNecessaryValuesFrom(ConnectionCapacity other)
        {
            if (other.Shear < Shear) { Shear = other.Shear; ShearCheck = other.ShearCheck; }
            if (other.Axial < Axial) { Axial = other.Axial; AxialCheck = other.AxialCheck; }
            if (other.Moment < Moment) { Moment = other.Moment; MomentCheck = other.MomentCheck; }
        }
    }

    /// <summary>
    /// A joint design report: title, subtitle, description, load cases and chapters of checks. It
    /// writes a conclusion (text), a short text report, an HTML and an RTF detailed report.
    /// </summary>
    public class JointDesignReport
    {
        public string Name = "";
        public string SubTitle = "";
        public ReportChapter[] Chapter = new ReportChapter[0];
        public ConnectionCapacity ConnectionCapacity = new ConnectionCapacity();
        public readonly List<string> Descriptions = new List<string>();
        public readonly List<string> LoadCases = new List<string>();
        public eDisplayOptions DisplayOptions;
        public bool SupportMathMl;

        public JointDesignReport(UnitsManager units)
        {
            Units = units;
        }

        public UnitsManager Units { get; }

        /// <summary>The chapter lines are added to (the last one; a chapter is opened when there is none).</summary>
        public ReportChapter CurrentChapter
        {
            get
            {
                if (Chapter.Length == 0)
                    AddChapter(Name);
                return Chapter[Chapter.Length - 1];
            }
        }

        public bool Passed => Chapter.All(c => c == null || c.Passed);

        public void AddChapter(string name)
        {
            Array.Resize(ref Chapter, Chapter.Length + 1);
            Chapter[Chapter.Length - 1] = new ReportChapter { Name = name };
        }

        public void AddSection(string title) => CurrentChapter.Lines.Add(new ReportLine { Text = title });

        public void AddDescription(string text) => Descriptions.Add(text);

        public void AddLoadCase(string name)
        {
            LoadCases.Add(name);
            m_currentCase++;
        }

        /// <summary>The shears of the loading cases (one array a side of the joint) and the case checked: the one whose heading was added last since.</summary>
        private readonly List<double[]> m_caseShears = new List<double[]>();
        private int m_currentCase = -1;

        public void SetCaseShears(double[] shears)
        {
            m_caseShears.Add(shears ?? new double[0]);
            m_currentCase = -1;
        }

        /// <summary>The shear of the case being checked (the largest of the sides); 0 before the first case.</summary>
        public double CurrentShear => m_caseShears.Select(v => m_currentCase >= 0 && m_currentCase < v.Length ? Math.Abs(v[m_currentCase]) : 0).DefaultIfEmpty(0).Max();

        public void AddText(string text) => CurrentChapter.Lines.Add(new ReportLine { Text = text });

        /// <summary>Adds a check line: the value must not exceed the limit.</summary>
        public bool AddCheck(string text, double value, double limit)
        {
            bool passed = value <= limit;
            CurrentChapter.Lines.Add(new ReportLine { Text = text, IsCheck = true, Value = value, Limit = limit, Passed = passed });
            return passed;
        }

        public void SetDisplayFormula(eDisplayOptions options) => DisplayOptions = options;

        public void SetSupportMathMl(bool support) => SupportMathMl = support;

        private string Verdict(bool passed) => passed ? Prompts.Instance["JCheck_Passed"] : Prompts.Instance["JCheck_Failed"];

        private string LineText(ReportLine line)
        {
            if (!line.IsCheck)
                return line.Text;
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}: {1:0.###} <= {2:0.###} : {3}", line.Text, line.Value, line.Limit, Verdict(line.Passed));
        }

        private IEnumerable<ReportChapter> Chapters => Chapter.Where(c => c != null);

        /// <summary>Writes the title and, for each chapter, whether its checks passed, then the verdict.</summary>
        public void GenerateConclusionReport(string fileName)
        {
            StringBuilder text = new StringBuilder();
            text.AppendLine(Name);
            text.AppendLine(SubTitle);
            foreach (ReportChapter chapter in Chapters)
                text.AppendLine(chapter.Name + ": " + Verdict(chapter.Passed));
            text.AppendLine(Verdict(Passed));
            File.WriteAllText(fileName, text.ToString());
        }

        /// <summary>Writes the title, the load cases and every check line.</summary>
        public void GenerateShortReport(string fileName)
        {
            StringBuilder text = new StringBuilder();
            text.AppendLine(Name);
            text.AppendLine(SubTitle);
            foreach (string loadCase in LoadCases)
                text.AppendLine(loadCase);
            foreach (ReportChapter chapter in Chapters)
            {
                text.AppendLine(chapter.Name);
                foreach (ReportLine line in chapter.Lines.Where(l => l.IsCheck))
                    text.AppendLine("  " + LineText(line));
            }
            text.AppendLine(Verdict(Passed));
            File.WriteAllText(fileName, text.ToString());
        }

        public void GenerateDetailedReport(string fileName)
        {
            StringBuilder html = new StringBuilder();
            html.Append("<html><head><meta charset=\"utf-8\"><title>").Append(WebUtility.HtmlEncode(Name)).Append("</title></head><body>");
            html.Append("<h1>").Append(WebUtility.HtmlEncode(Name)).Append("</h1><h2>").Append(WebUtility.HtmlEncode(SubTitle)).Append("</h2>");
            foreach (string description in Descriptions)
                html.Append("<p>").Append(WebUtility.HtmlEncode(description)).Append("</p>");
            foreach (string loadCase in LoadCases)
                html.Append("<p>").Append(WebUtility.HtmlEncode(loadCase)).Append("</p>");
            foreach (ReportChapter chapter in Chapters)
            {
                html.Append("<h3>").Append(WebUtility.HtmlEncode(chapter.Name)).Append("</h3>");
                foreach (ReportLine line in chapter.Lines)
                    html.Append("<p>").Append(WebUtility.HtmlEncode(LineText(line))).Append("</p>");
            }
            html.Append("<h3>").Append(WebUtility.HtmlEncode(Verdict(Passed))).Append("</h3></body></html>");
            File.WriteAllText(fileName, html.ToString());
        }

        private static string Rtf(string text)
        {
            StringBuilder rtf = new StringBuilder();
            foreach (char c in text ?? "")
            {
                if (c == '\\' || c == '{' || c == '}') rtf.Append('\\').Append(c);
                else if (c > 127) rtf.Append("\\u").Append((int)c).Append('?');
                else rtf.Append(c);
            }
            return rtf.ToString();
        }

        public void GenerateDetailedRTFReport(string fileName)
        {
            StringBuilder rtf = new StringBuilder("{\\rtf1\\ansi\\deff0{\\fonttbl{\\f0 Arial;}}\n");
            rtf.Append("{\\b\\fs32 ").Append(Rtf(Name)).Append("}\\par\n{\\b ").Append(Rtf(SubTitle)).Append("}\\par\n");
            foreach (string description in Descriptions)
                rtf.Append(Rtf(description)).Append("\\par\n");
            foreach (string loadCase in LoadCases)
                rtf.Append(Rtf(loadCase)).Append("\\par\n");
            foreach (ReportChapter chapter in Chapters)
            {
                rtf.Append("{\\b ").Append(Rtf(chapter.Name)).Append("}\\par\n");
                foreach (ReportLine line in chapter.Lines)
                    rtf.Append(Rtf(LineText(line))).Append("\\par\n");
            }
            rtf.Append("{\\b ").Append(Rtf(Verdict(Passed))).Append("}\\par\n}");
            File.WriteAllText(fileName, rtf.ToString());
        }
    }
}

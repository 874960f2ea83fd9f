namespace JointDesignUtils
{
    /// <summary>The result of a strength check. The design modules name the two results under
    /// several names; each name is an alias of one of the two values.</summary>
    public enum CheckState
    {
        OK = 0, Ok = OK, kOK = OK, kOk = OK, eOk = OK, eCheckOk = OK, kCheckOK = OK, stateOK = OK, PASSED = OK, CS_PASSED = OK,
        kSucceed = OK, eFine = OK, NotChecked = OK,
        Failed = 1,
    }

    /// <summary>The format of the conclusion (text) report; names used by the modules are aliases.</summary>
    public enum eTextReportFormat
    {
        TXT = 0, Text = TXT, TEXT_FORMAT = TXT, txt = TXT, kTextReportTxt = TXT, eTRF_PlainText = TXT, keTextReport = TXT,
        ConclusionReport = TXT, JDRF_CONCLUSIONONLY = TXT, eTRF_conclusionOnly = TXT, Long = TXT, LONG = TXT, kLong = TXT,
        Complete = TXT, Complet = TXT, Detailed = TXT, Result = TXT,
        ShortReport = 1, Short = ShortReport, kShort = ShortReport, keShortReport = ShortReport, JDRF_SHORTREPORT = ShortReport,
        Simplified = ShortReport, Simple = ShortReport,
        RTF = 2, rtf = RTF, eTRF_RTF = RTF, RTF_FORMAT = RTF,
        HTML = 3, Html = HTML, kTextReportMd = HTML,
    }

    /// <summary>The format of the detailed report; names used by the modules are aliases.</summary>
    public enum eDetailedReportFormat
    {
        RTF = 0, RTF_FORMAT = RTF, RTFFormat = RTF, JDRF_RTF = RTF, kRTF = RTF, kDetailedReportRTF = RTF, eDRF_rtf = RTF, eDRF_RTF = RTF,
        RTFReport = RTF, DOC = RTF, keRTFReport = RTF, Extended = RTF,
        HTML = 1, HTMLReport = HTML, keHTMLReport = HTML, kHTML = HTML, kDetailedReportHTML = HTML, JDRF_HTML = HTML, HTML_FORMAT = HTML,
        HTMLFormat = HTML, eDRF_html = HTML, Condensed = HTML, eDRF_PDF = HTML,
    }
}

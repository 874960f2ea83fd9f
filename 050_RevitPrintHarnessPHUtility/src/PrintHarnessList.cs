using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Revit.PrintHarness.PHUtility
{
    /// <summary>
    /// One view of the batch: written by the picker in print order, then carried through the
    /// batch by the controller, which keeps its state here.
    /// </summary>
    public class ViewInfo
    {
        public string m_name;
        public string m_viewType;
        public int m_sequence;
        /// <summary>The view's unique id; the core finds the view by it.</summary>
        public string m_guid;

        [XmlIgnore] public ItemStatus m_status = ItemStatus.Skipped;
        [XmlIgnore] public int m_jobId = (int)PrintUtility.JobStatus.JOB_UNKOWN;
        [XmlIgnore] public int m_tryTime;
        [XmlIgnore] public ExtraErrorInfo m_extraErrorInfo = ExtraErrorInfo.NoError;

        public ViewInfo()
        {
        }

        public ViewInfo(string name, string viewType, int sequence, string guid)
        {
            m_name = name;
            m_viewType = viewType;
            m_sequence = sequence;
            m_guid = guid;
        }
    }

    /// <summary>
    /// The batch-print job: the design application that prints, the project, the printer and the
    /// views in print order.
    /// </summary>
    public class PrintHarnessList
    {
        public string Title;
        /// <summary>The design application's program, which the controller starts to print.</summary>
        public string RevitPath;
        /// <summary>The project file's full path.</summary>
        public string ProjectName;
        public string ProjectId;
        public string VersionName;
        public string VersionNumber;
        public string VersionBuild;
        /// <summary>The default printer when the job was made; the controller checks it has not changed.</summary>
        public string PrinterName;
        public int Port;
        public List<ViewInfo> Views = new List<ViewInfo>();

        public PrintHarnessList()
        {
        }

        public PrintHarnessList(string title, string revitPath, string projectName, string projectId,
            string versionName, string versionNumber, string versionBuild, List<ViewInfo> views, int port)
        {
            Title = title;
            RevitPath = revitPath;
            ProjectName = projectName;
            ProjectId = projectId;
            VersionName = versionName;
            VersionNumber = versionNumber;
            VersionBuild = versionBuild;
            Views = views;
            Port = port;
            PrinterName = PrintUtility.GetDefaultPrinterName();
        }
    }

    /// <summary>
    /// The job file (BatchPrint.xml) that hands a PrintHarnessList from the picker to the controller.
    /// </summary>
    public class Storage
    {
        private static readonly XmlSerializer s_serializer = new XmlSerializer(typeof(PrintHarnessList));

        private Storage(string xmlFilePath, PrintHarnessList data)
        {
            XMLFilePath = xmlFilePath;
            Data = data;
        }

        public string XMLFilePath { get; }

        public PrintHarnessList Data { get; }

        /// <summary>A new job file named BatchPrint.xml in the given folder; Save writes it.</summary>
        public static Storage New(string directory, PrintHarnessList data)
        {
            return new Storage(Path.Combine(directory, PHAppInfo.XMLFileName), data);
        }

        /// <summary>Reads a job file.</summary>
        public static Storage Open(string xmlFilePath)
        {
            using (FileStream stream = File.OpenRead(xmlFilePath))
            {
                return new Storage(xmlFilePath, (PrintHarnessList)s_serializer.Deserialize(stream));
            }
        }

        public void Save()
        {
            using (FileStream stream = File.Create(XMLFilePath))
            {
                s_serializer.Serialize(stream, Data);
            }
        }

        public void Delete()
        {
            File.Delete(XMLFilePath);
        }
    }
}

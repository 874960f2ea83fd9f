/*
 * Serializes itself, meaning its DocInfo and Order fields, to an XML file with XmlSerializer.
 * SavePXMLSettings creates a missing folder and file, then writes the XML in append or overwrite
 * mode and returns a PXMLOutcome. Errors are shown in a message box using two texts that are
 * looked up once through Localise.
 */
using Jalranix.ZALRERIO;
using CNCExport.Entity;
using System;

using System.Xml.Serialization;
using System.IO;
using System.Windows.Forms;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;

using RalraNia;

namespace CNCExport
{
    public class PXML_Document
    {
        #region Public Constructors

        /// <summary>
        /// The parameterless constructor lets XmlSerializer create this type.
        /// </summary>
        public PXML_Document()
        {
        }

        #endregion Public Constructors

        #region Public Methods

        /// <summary>
        /// With append true, the XML is added after any existing file content; with false, the file
        /// is overwritten. Failed is returned only for the two early null checks. Any exception,
        /// including one from serialization, returns InvalidDirectory.
        /// </summary>
        public PXMLOutcome SavePXMLSettings(FileInfo fileNfo, bool append)
        {
            var writer=default(StreamWriter);

            if (fileNfo.isNull()) return PXMLOutcome.Failed;

            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(PXML_Document));

                var dirName = fileNfo.DirectoryName;
                if (dirName.isNull())
                    return PXMLOutcome.Failed;
                var dirInfo = new DirectoryInfo(dirName);
                if (!dirInfo.Exists) dirInfo.Create();

                var fileInfo = new FileInfo(fileNfo.FullName);
                FileStream stream = null;
                // Creates an empty file and closes its stream at once, so no handle is still open
                // when the StreamWriter opens the same path.
                if (!fileInfo.Exists) {
                    stream =fileInfo.Create();
                    if (stream != null) stream.Close();
                }

                writer = new StreamWriter( fileNfo.FullName, append );
                serializer.Serialize(writer, this);
            }
            catch(UnauthorizedAccessException ex)
            {
                System.Windows.Forms.MessageBox.Show(string.Format(_noAccessError, fileNfo.FullName,ex.Message));
                return PXMLOutcome.InvalidDirectory;
            }
            catch (Exception ex)
            {
                // The arguments are in the reverse order from the access-denied branch: exception
                // text first, then path. The localised text must place its placeholders to match.
                System.Windows.Forms.MessageBox.Show(string.Format(_unableToSaveError, ex.ToString(), fileNfo.FullName));
                return PXMLOutcome.InvalidDirectory;
            }
            finally
            {
                // Runs on every path, including the early return inside try, so the file handle is
                // always released.
                if (writer != null)
                    writer.Close();
            }

            return PXMLOutcome.Success;
        }

        #endregion Public Methods
        #region Public Fields

        /// <summary>
        /// Public fields are written as XML elements. They are initialized so that a new document
        /// never serializes them as null.
        /// </summary>
        public CNCDocInfo DocInfo = new CNCDocInfo();

        public CNCOrder Order = new CNCOrder();

        #endregion Public Fields

        /// <summary>
        /// Being static readonly, both messages are resolved once, when the class is first
        /// initialized.
        /// </summary>
        static readonly string _noAccessError = RalraNia.Localisation.Localise("noAccessError");
        static readonly string _unableToSaveError = RalraNia.Localisation.Localise("unableToSaveError");
    }
}

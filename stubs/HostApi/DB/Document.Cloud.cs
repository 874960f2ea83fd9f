// Stand-in for the host API's document as a cloud model (Autodesk.Revit.DB.Document): whether it is in
// the cloud and its cloud path, and saving it as a file.
using System.IO;

namespace Autodesk.Revit.DB
{
    public partial class Document
    {
        /// <summary>The cloud model this document is the local copy of; null for a file.</summary>
        internal CloudPath CloudModelPath { get; set; }
        /// <summary>The model file the document was read from.</summary>
        internal string SourceFile { get; set; }

        public bool IsModelInCloud => CloudModelPath != null;

        public ModelPath GetCloudModelPath()
        {
            if (CloudModelPath == null)
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("The document is not a cloud model.");
            return CloudModelPath;
        }

        /// <summary>Writes the document's model file to the path, which the document has from then on.</summary>
        public void SaveAs(ModelPath path, SaveAsOptions options)
        {
            string target = path.GetPath();
            if (File.Exists(target) && !(options?.OverwriteExistingFile ?? false))
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("The file exists already: " + target);
            string source = SourceFile ?? PathName;
            if (source != null && File.Exists(source))
            {
                if (!string.Equals(Path.GetFullPath(source), Path.GetFullPath(target), System.StringComparison.OrdinalIgnoreCase))
                    File.Copy(source, target, true);
            }
            else
                File.WriteAllText(target, new Newtonsoft.Json.Linq.JObject { ["title"] = Title }.ToString());
            PathName = Path.GetFullPath(target);
            SourceFile = PathName;
            CloudModelPath = null;
        }
    }
}

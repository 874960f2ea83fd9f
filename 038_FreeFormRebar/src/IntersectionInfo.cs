using Autodesk.Revit.DB;

namespace FreeFormRebar
{
    /// <summary>
    /// The intersection curve of two free-form faces.
    /// </summary>
    public class IntersectionInfo
    {
        public Curve CurveTrf { get; set; }

        public FreeFormFace FirstFace { get; set; }
    }
}

namespace Autodesk.ExtractorUtility
{
    /// <summary>
    /// Store the file name and file size.
    /// </summary>
    public class ModelInformation
    {
        /// <summary>
        /// File size in case it's a cloud model
        /// </summary>
        public double ModelSize { get; set; }

        /// <summary>
        /// No unit is fixed for ModelSize here; the two properties are set independently.
        /// </summary>
        public string ModelName { get; set; }

      };
}//namespace Autodesk.ExtractorUtility

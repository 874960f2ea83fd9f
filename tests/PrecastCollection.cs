using System.IO;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The precast tests share the add-in's static state. Before the first of them runs, the content
    /// folder that the add-in asks for at its first use is set, as a user answers its prompt once: on a
    /// new machine the prompt is a modal dialog that would hang the run.
    /// </summary>
    [CollectionDefinition("precast core")]
    public class PrecastCollection : ICollectionFixture<PrecastCollection.ContentFolder>
    {
        public class ContentFolder
        {
            public ContentFolder()
            {
                string folder = Path.Combine(Path.GetTempPath(), "precast-content");
                Directory.CreateDirectory(Path.Combine(folder, "Config"));
                Jalranix.ZALRERIO.ItGlobals.setPrerequisitesPathToRegistry(folder);
            }
        }
    }
}

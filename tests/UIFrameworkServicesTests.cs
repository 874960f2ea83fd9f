using System.Collections.Generic;
using System.Linq;
using UIFrameworkServices;
using Xunit;

namespace Tests
{
    public class UIFrameworkServicesTests
    {
        [Fact]
        public void JournalServiceWritesTheCommentToTheSessionJournal()
        {
            // The static services act on the session created here.
            var session = new ExampleHost.Session();
            JournalService.outputComment("Failed to GetCurrentTheme: no theme");
            // The journal writes each comment with a "' " prefix.
            Assert.Equal("' Failed to GetCurrentTheme: no theme", session.Application.JournalLines.Last());
        }

        [Fact]
        public void DroppedFilesOpenInTheSession()
        {
            var session = new ExampleHost.Session();
            DragDropService.openFiles(new List<string> { HostStartTests.Data("small.json") });
            // The dropped file becomes the session's only document.
            Assert.Equal("Level 1", session.Application.Documents.Single().ActiveView.Name);
        }
    }
}

using System;
using System.Linq;
using System.Threading;
using Autodesk.ExtractorUtility;
using Autodesk.ExtractorUtility.Progress;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    public class ExtractorUtilityTests
    {
        [Fact]
        public void ServerAndClientExchangeAJobStatusOverThePipe()
        {
            // A unique pipe name keeps parallel or leftover pipes from being joined.
            string pipe = "extractor_test_" + Guid.NewGuid().ToString("N");
            using (var server = new IPCServer(pipe))
            using (var client = new IPCClient(pipe))
            {
                string received = null, answer = null;
                var done = new ManualResetEventSlim();
                var answered = new ManualResetEventSlim();
                // The server answers from inside its receive handler; the client must still
                // receive that answer.
                server.OnMessageReceived += (s, m) => { received = m; done.Set(); server.SendMessage(MessageFactory.ToJson(MessageFactory.Completed())); };
                client.OnMessageReceived += (s, m) => { answer = m; answered.Set(); };
                client.SendMessage(MessageFactory.ToJson(MessageFactory.Error("model is corrupt", ErrorCodes.CorruptFile)));
                Assert.True(done.Wait(10000));
                // An error message reads back as a status report that still carries its text.
                var status = Assert.IsType<StatusReportMsg>(MessageFactory.FromJson(received));
                Assert.Contains("model is corrupt", MessageFactory.ToJson(status));
                Assert.True(answered.Wait(10000));
                Assert.IsType<StatusReportMsg>(MessageFactory.FromJson(answer));
            }
        }

        [Fact]
        public void ServerWaitsForItsClientAndAClientWithoutHandlerClosesPromptly()
        {
            string pipe = "extractor_test_" + Guid.NewGuid().ToString("N");
            using (var server = new IPCServer(pipe))
            {
                // SendMessage waits for a client to connect, so it runs on a task. The sleep lets
                // the server wait before the client exists.
                var send = System.Threading.Tasks.Task.Run(() => server.SendMessage("job"));
                Thread.Sleep(500);
                var watch = System.Diagnostics.Stopwatch.StartNew();
                // This client has no receive handler; disposing it must still end the send and
                // return well within 10 seconds.
                using (var client = new IPCClient(pipe))
                {
                    Assert.True(send.Wait(10000));
                }
                Assert.True(watch.ElapsedMilliseconds < 10000);
            }
        }

        [Fact]
        public void OptionValuesAndRootIdsWithColonsAndLettersAreRead()
        {
            // A value containing a colon, such as a drive path, is read whole.
            var options = ConvertionOptions.BuildFrom(new[] { "-RvtPath", @"C:\models\a.rvt", "-outdir", "out" });
            Assert.Equal(@"C:\models\a.rvt", options.RvtPath);
            Assert.Equal("out", options.outdir);
            // Json.NET accepts the single quotes. The lineage must come from the object whose id
            // matches the root id "b2", not from the first object.
            var index = IndexJson.Parse(@"{ 'metadata': { 'parameters': { 'from': { 'designDescription': { 'designGraphs': [ {
                'rootIds': [ 'b2' ], 'designObjects': [ { 'id': 'a1', 'lineage': 'urn:a' }, { 'id': 'b2', 'lineage': 'urn:b' } ] } ] } } } } }");
            Assert.Equal("urn:b", index.LineageUrn);
        }

        [Fact]
        public void ProgressIsReportedWithItsTitleWrapped()
        {
            string reported = null;
            ProgressReporter.ProcessReportedDelegate handler = m => reported = m;
            ProgressReporter.ProgressReported += handler;
            try { ProgressReporter.ReportMessage("progress", new JValue("done")); }
            finally { ProgressReporter.ProgressReported -= handler; }
            Assert.Contains("[[progress]]:", reported);
            Assert.Contains("done", reported);
        }

        [Fact]
        public void IndexJsonReadsViewIdsAsIdsHighLowPairsAndUniqueIds()
        {
            // A [high, low] pair is one id: (1 << 32) + 5 = 4294967301.
            var index = IndexJson.Parse(@"{ 'metadata': { 'parameters': { 'derivative_type': { '3dviewing': {
                'view_ids': [ 12, [1, 5], 12, 'bad' ], 'view_unique_ids': [ 'abc-1' ] } } } } }");
            Assert.True(index.Has3DViewing);
            Assert.False(index.Has2DViewing);
            var ids = index.Selected3DViewIdsToExport.Select(i => i.ToString()).ToList();
            Assert.Equal(3, ids.Count);
            Assert.Contains("4294967301", string.Join(" ", ids));
            // Without a 2D section the list is null, not empty.
            Assert.Null(index.Selected2DViewIdsToExport);
            var bad = IndexJson.Parse(@"{ 'metadata': { 'parameters': { 'derivative_type': { '3dviewing': { 'view_ids': [ [1, 2, 3] ] } } } } }");
            // Ids are read on enumeration, hence ToList. A three-element array is not a pair and
            // is refused.
            Assert.Throws<ArgumentException>(() => bad.Selected3DViewIdsToExport.ToList());
        }
    }
}

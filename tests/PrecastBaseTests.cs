/*
 * Tests the shared base utilities one behaviour at a time: debug switches read from an ini file in
 * the current directory, logging to the default file or to an assigned writer, registry keys, the
 * product assembly loader, tolerant comparisons and range helpers, tolerant double keys and a
 * two-by-two solver. Some of these keep static state, namely the debug container's shared instance
 * and the logger's writer. The tests that change that state put it back or close it in finally
 * blocks, so later tests see what they would have seen otherwise.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using Jalranix.ZALRERIO;
using Xunit;

namespace Tests
{
    /// <summary>The precast base utilities of 007: debug switches, logging, registry, assembly loader, extensions.</summary>
    public class PrecastBaseTests
    {
        /// <summary>Builds the debug-mode container as its first use does, reading PrecastDebug.ini from the given folder.</summary>
        private static DbgModesContainer ReadDebugModes(string folder)
        {
            // The current directory belongs to the whole process, so the finally restores it even
            // when construction throws; otherwise later relative paths would resolve against the
            // temporary folder.
            string previous = Environment.CurrentDirectory;
            try
            {
                Environment.CurrentDirectory = folder;
                // With nonPublic: true, Activator can reach a constructor that is not public, and
                // each call builds a new container instead of reusing the shared one.
                return (DbgModesContainer)Activator.CreateInstance(typeof(DbgModesContainer), nonPublic: true);
            }
            finally
            {
                Environment.CurrentDirectory = previous;
            }
        }

        private static string NewFolder()
        {
            // The GUID name gives every call an empty folder, so a second call, as for the
            // defaults below, finds no ini file at all.
            string folder = Path.Combine(Path.GetTempPath(), "precast-base-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        [Fact]
        public void DebugModesAreSwitchedOnByTheNamesListedInPrecastDebugIni()
        {
            string folder = NewFolder();
            // The lines mix a comment, a blank, a padded name, a plain name, an unknown name and a
            // commented-out name. The asserts expect the padded name to be trimmed and switched
            // on, the unknown name to be ignored without failing, and the # line to stay off.
            File.WriteAllLines(Path.Combine(folder, "PrecastDebug.ini"), new[]
            {
                "# switched on for the test", "", "  CmdSwapParts  ", "ElementSandwichWall", "NoSuchMode", "#AssemblyNumbering",
            });
            DbgModesContainer modes = ReadDebugModes(folder);
            Assert.True(modes.CmdSwapParts);
            Assert.True(modes.ElementSandwichWall);
            Assert.False(modes.AssemblyNumbering);
            Assert.False(modes.ConfigCacheOff);
            // ElementDoubleWall is not in the file yet is expected on, so a mode the file leaves
            // out is not simply read as false.
            Assert.True(modes.ElementDoubleWall);

            DbgModesContainer defaults = ReadDebugModes(NewFolder());
            Assert.False(defaults.CmdSwapParts);
            Assert.False(defaults.ElementSandwichWall);

            // ValidElement asks the shared instance: sandwich walls follow the switch, "None" is never valid.
            FieldInfo instance = typeof(DbgModesContainer).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static);
            // ValidElement reads the static instance, so it is saved here and restored in finally;
            // a test container left in place would change ValidElement for every later test.
            object shared = instance.GetValue(null);
            try
            {
                instance.SetValue(null, modes);
                Assert.True(DbgModesContainer.ValidElement(ProductType.WallSW));
                instance.SetValue(null, defaults);
                Assert.False(DbgModesContainer.ValidElement(ProductType.WallSW));
                Assert.True(DbgModesContainer.ValidElement(ProductType.WallDB));
                Assert.False(DbgModesContainer.ValidElement(ProductType.None));
            }
            finally
            {
                instance.SetValue(null, shared);
            }
        }

        [Fact]
        public void LoggingWritesLinesAndInnerExceptionsToTheDefaultLog()
        {
            // The folder is created because the asserted default log lies in it. The GUID marker
            // picks this run's lines out of a file that earlier runs may also have written.
            string common = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            Directory.CreateDirectory(Path.Combine(common, "Autodesk"));
            string marker = Guid.NewGuid().ToString("N");
            ItLogging.print("start " + marker, 1);
            ItLogging.printException(new InvalidOperationException("outer " + marker, new ArgumentException("inner " + marker)), 0);

            Assert.Equal(Path.Combine(common, "Autodesk", "default.log"), ItLogging.Filename.Replace('\\', Path.DirectorySeparatorChar));
            // Lines are trimmed before matching so any whitespace the logger puts around a message
            // does not matter; the order checks are start, then outer, then inner.
            List<string> lines = File.ReadAllLines(ItLogging.Filename).Select(l => l.Trim()).ToList();
            int start = lines.IndexOf("start " + marker);
            Assert.True(start >= 0);
            Assert.True(lines.IndexOf("outer " + marker) > start);
            Assert.True(lines.IndexOf("inner " + marker) > lines.IndexOf("outer " + marker));
            ItLogging.flush();
        }

        [Fact]
        public void AWriterAssignedThroughLogReceivesEveryLine()
        {
            string path = Path.Combine(Path.GetTempPath(), "log-" + Guid.NewGuid().ToString("N") + ".log");
            try
            {
                // Close must run before the file is read so the writer has flushed and released
                // it. The finally closes again so the file can be deleted even when an assert
                // fails first.
                ItLogging.Log = new StreamWriter(path);
                ItLogging.print("first", 0);
                ItLogging.print("second", 0);
                ItLogging.printException(new InvalidOperationException("outer", new ArgumentException("inner")), 0);
                ItLogging.Close();
                // Blank lines are dropped, so only the four messages and their order count, with
                // each inner exception's message after its outer one.
                Assert.Equal(new[] { "first", "second", "outer", "inner" }, File.ReadAllLines(path).Select(l => l.Trim()).Where(l => l.Length > 0));
            }
            finally
            {
                ItLogging.Close();
                File.Delete(path);
            }
        }

        [Fact]
        public void RegistryProductKeyIsCreatedUnderTheUserAndMissingMachineKeysGiveNull()
        {
            Assert.Equal("SOFTWARE\\Autodesk\\Revit Precast Tools2026", ItConstants.getJalranixRegProductKey());
            string value = Guid.NewGuid().ToString("N");
            // A fresh GUID value means a value left from an earlier run cannot satisfy the
            // read-back through the second handle.
            using (var key = ItRegistry.getJalranixHKCUKey(writable: true))
                key.SetValue(ItConstants.GetRegistryKeyWndProgLoc(), value);
            using (var key = ItRegistry.getJalranixHKCUKey())
                Assert.Equal(value, key.GetValue(ItConstants.GetRegistryKeyWndProgLoc()));
            // A key path that cannot exist is expected to give null rather than throw.
            Assert.Null(ItRegistry.getHKLMKey("SOFTWARE\\NoSuchVendor\\" + value));
        }

        /// <summary>Writes an empty assembly with the given name and company into the folder.</summary>
        private static string EmitAssembly(string folder, string name, string company)
        {
            var assemblyName = new AssemblyName(name) { Version = new Version(1, 0, 0, 0) };
            // Save access with a folder writes a real dll there. The company attribute plus
            // DefineVersionInfoResource put the company into the file's version resource, which
            // FileVersionInfo reads below.
            AssemblyBuilder builder = AppDomain.CurrentDomain.DefineDynamicAssembly(assemblyName, AssemblyBuilderAccess.Save, folder);
            builder.SetCustomAttribute(new CustomAttributeBuilder(typeof(AssemblyCompanyAttribute).GetConstructor(new[] { typeof(string) }), new object[] { company }));
            builder.DefineVersionInfoResource();
            builder.DefineDynamicModule(name + ".dll", name + ".dll");
            builder.Save(name + ".dll");
            return Path.Combine(folder, name + ".dll");
        }

        [Fact]
        public void AssemblyLoaderLeavesProductAssembliesOfAnotherCompanyUnloaded()
        {
            // The file goes into the loader's own folder under the product name prefix, so only
            // its company sets it apart.
            string folder = Path.GetDirectoryName(typeof(AssemblyLoader).Assembly.Location);
            string name = "Autodesk.Precast.Foreign" + Guid.NewGuid().ToString("N");
            string path = EmitAssembly(folder, name, "Other Company");
            try
            {
                Assert.Equal("Other Company", FileVersionInfo.GetVersionInfo(path).CompanyName);
                Assert.True(AssemblyLoader.LoadProductAssemblies());
                // The AssemblyBuilder created by EmitAssembly has the same name and sits in the
                // AppDomain as a dynamic assembly, so only a non-dynamic match would show that the
                // file was loaded.
                Assert.DoesNotContain(AppDomain.CurrentDomain.GetAssemblies(), a => !a.IsDynamic && a.GetName().Name == name);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void ToleranceComparesAndRangeMergingFollowTheirRules()
        {
            // Under the default tolerance a 5e-7 difference counts as equal, so Lt is false and Le
            // is true. With a tolerance of 0, even 1.0 against 1.0 is expected not to be equal.
            Assert.True(1.0.Eq(1.0 + 5e-7));
            Assert.False(1.0.Lt(1.0 + 5e-7));
            Assert.True(1.0.Le(1.0 - 5e-7));
            Assert.True(1.0.Gt(0.5, 0.1));
            Assert.False(1.0.Eq(1.0, 0d));
            // CompareTo gives 0 for values 1e-7 apart and -1 when the first value is smaller by
            // 0.1.
            Assert.Equal(0, ItBaseExtensions.CompareTo(2.0, 2.0000001));
            Assert.Equal(-1, ItBaseExtensions.CompareTo(2.0, 2.1));

            // Consecutive numbers form one range: 1,2,3 gives (1,3), the lone 7 gives (7,7) and
            // 9,10 gives (9,10). mergeRanges then sorts the list in place and chains (1,3), (2,5)
            // and (4,6) into (1,6).
            Assert.Equal(new[] { Tuple.Create(1, 3), Tuple.Create(7, 7), Tuple.Create(9, 10) }, new[] { 1, 2, 3, 7, 9, 10 }.toRanges());
            var ranges = new List<Tuple<int, int>> { Tuple.Create(4, 6), Tuple.Create(1, 3), Tuple.Create(10, 12), Tuple.Create(2, 5) };
            ranges.mergeRanges();
            Assert.Equal(new[] { Tuple.Create(1, 6), Tuple.Create(10, 12) }, ranges);

            var spans = new List<Tuple<double, double>> { Tuple.Create(0.0, 1.0), Tuple.Create(3.0, 5.0) };
            // The inverse holds the gap between the spans. The expected -1 for 3.0 shows that a
            // point on the start of (3,5) is not counted as inside it.
            Assert.Equal(new[] { Tuple.Create(1.0, 3.0) }, spans.invertRanges());
            Assert.Equal(1, spans.firstContainingRange(4.0));
            Assert.Equal(-1, spans.firstContainingRange(3.0));
        }

        [Fact]
        public void TolerantDoubleKeysEitherSideOfATenthAreOneKey()
        {
            // A wall thickness of 0.2 ft found again as 0.2 less a rounding error.
            var dowels = new Jalranix.ZALRERIO.PrecastWall.DowelsAndTubes.ItDowelsAndTubesSettings();
            dowels.settings[0.2] = new Jalranix.ZALRERIO.PrecastWall.DowelsAndTubes.ItDowelsAndTubesSetting();
            Assert.NotNull(dowels[0.2 - 1e-9]);
            // Distinct compares hash codes first, so the two values 2e-9 apart on either side of
            // 0.1 become one only if the comparer also hashes them alike.
            Assert.Single(new[] { 0.1 - 1e-9, 0.1 + 1e-9 }.Distinct(ItComparerFactory.getDoubleEqualityComparer(1e-3)));
        }

        [Fact]
        public void TwoByTwoSystemsAreSolvedInOneLayoutInEveryBranch()
        {
            // a[0] holds the x coefficients of both equations, a[1] the y ones: x + 2y = 3, 3x + 4y = 7.
            Assert.True(ItMath.solve(new[] { new[] { 1.0, 3.0 }, new[] { 2.0, 4.0 } }, new[] { 3.0, 7.0 }, out double[] x));
            // Check: 1 + 2·1 = 3 and 3·1 + 4·1 = 7.
            Assert.Equal(new[] { 1.0, 1.0 }, x);
            // The same layout with a zero coefficient: 2y = 2, 3x + 4y = 7.
            Assert.True(ItMath.solve(new[] { new[] { 0.0, 3.0 }, new[] { 2.0, 4.0 } }, new[] { 2.0, 7.0 }, out x));
            Assert.Equal(new[] { 1.0, 1.0 }, x);
        }
    }
}

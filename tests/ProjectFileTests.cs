/*
 * Checks that scripts and project files survive a write and read through XmlSerializer, as the
 * program stores them. Write and Read are inverse helpers, and each test builds an object,
 * round-trips it through a string, and compares fields. The first test covers a recorded script
 * and its actions; the second covers a project tree of test cases, sub tests and results.
 */
namespace Syncfusion.TestStudio.Tests
{
    using System.IO;
    using System.Xml;
    using System.Xml.Serialization;
    using Xunit;

    /// <summary>
    /// The project file and the scripts, written and read as the program does.
    /// </summary>
    public class ProjectFileTests
    {
        #region Helpers

        /// <summary>
        /// Builds the serializer for the static type T, so the root element follows T rather than
        /// the runtime type.
        /// </summary>
        private static string Write<T>(T value)
        {
            using (StringWriter writer = new StringWriter())
            {
                new XmlSerializer(typeof(T)).Serialize(writer, value);
                return writer.ToString();
            }
        }

        /// <summary>
        /// Feeding it Write's output gives the round trip both tests rely on.
        /// </summary>
        private static T Read<T>(string xml)
        {
            return (T)new XmlSerializer(typeof(T)).Deserialize(new StringReader(xml));
        }

        #endregion

        #region Tests

        [Fact]
        public void NewScriptHoldsTheEditedElementsAndReadsBackItsActions()
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(Write(new RecordActionMacro()));
            // A new script with nothing set must still write these elements; if one is absent, the
            // indexer yields null and NotNull fails.
            foreach (string element in new[] { "ApplicationFilePath", "ReplicationProcedure", "SampleDescription" })
                Assert.NotNull(document.GetElementsByTagName(element)[0]);

            RecordActionMacro script = new RecordActionMacro() { ApplicationFilePath = "bin\\App.exe", ImageFilePath = "Expected Images\\TestCase1.png" };
            script.Actions.Add(new RecordAction() { Message = 0x0201, X = 10, Y = 20, Delay = 300 });
            script.Actions.Add(new RecordAction() { Message = 0x0101, KeyCode = 65, Delay = 40 });
            RecordActionMacro read = Read<RecordActionMacro>(Write(script));

            Assert.Equal("bin\\App.exe", read.ApplicationFilePath);
            Assert.Equal("Expected Images\\TestCase1.png", read.ImageFilePath);
            Assert.Equal(2, read.Actions.Count);
            // Comparing tuples checks all four fields in one assertion.
            Assert.Equal((0x0201, 10, 20, 300), (read.Actions[0].Message, read.Actions[0].X, read.Actions[0].Y, read.Actions[0].Delay));
            Assert.Equal((0x0101, 65, 40), (read.Actions[1].Message, read.Actions[1].KeyCode, read.Actions[1].Delay));
        }

        [Fact]
        public void ProjectFileReadsBackTestCasesSubTestsAndResults()
        {
            Model project = new Model() { Name = "Demo" };
            SubModel testCase = new SubModel() { Name = "TestCase1", Result = TestResult.Fail };
            testCase.SubItems.Add(new SubTest() { Name = "SubTest1", Result = TestResult.Pass });
            project.SubItems.Add(testCase);
            project.SubItems.Add(new SubModel() { Name = "TestCase2" });

            Model read = Read<Model>(Write(project));

            Assert.Equal("Demo", read.Name);
            Assert.Equal(2, read.SubItems.Count);
            Assert.Equal(("TestCase1", TestResult.Fail), (read.SubItems[0].Name, read.SubItems[0].Result));
            // TestCase2 never set Result, so this pins the value read back when none was given.
            Assert.Equal(TestResult.NotRun, read.SubItems[1].Result);
            SubTest subTest = Assert.Single(read.SubItems[0].SubItems);
            Assert.Equal(("SubTest1", TestResult.Pass), (subTest.Name, subTest.Result));
            // The nested item must not come back as a test case, though both kinds carry Name and
            // Result.
            Assert.False(subTest is SubModel);
        }

        #endregion
    }
}

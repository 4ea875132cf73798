using System.Collections.Generic;
using System.IO;
using Xunit;
using static CodeCheck.Tests.Host;

namespace CodeCheck.Tests
{
    /// <summary>Check Compliance keeps the first document it reads, so each document gets its own run of the example host.</summary>
    public class ComplianceTests
    {
        private static string Check(string document, params string[] limits)
        {
            var args = new List<string> { "Check Compliance" };
            args.AddRange(limits);
            return RunExample(new Dictionary<string, string> { ["REVIT_DOCUMENT"] = document }, args.ToArray());
        }

        private static string Write(string json)
        {
            // A fresh temporary folder per call keeps one document from overwriting another.
            string path = Path.Combine(TempFolder(), "document.json");
            File.WriteAllText(path, json);
            return path;
        }

        private static readonly string Sample = Path.Combine(Root, "stubs", "Revit", "sample.json");

        [Fact]
        public void TheSampleMeetsLimitsItKeeps()
        {
            // Every limit sits above the sample's values asserted in these tests: 3 stories, a 32
            // ft height, 10 ft ceilings and 7000 sqft of total area.
            string report = Check(Sample, "ABH=40", "AS=3", "MCH=8", "AA=10000");

            Assert.Contains("[0] Number of Stories: 3", report);
            Assert.Contains("Building Height: 32 ft", report);
            Assert.Contains("Level 2: Elevation = 12 ft, Height = 10 ft", report);
            Assert.Contains("Floor 3: Level = Level 3, Type = Concrete Slab 8in, Area = 2200 sqft", report);
            Assert.Contains("Total Area: 7000", report);
            Assert.Contains("Room Office 301: Level = Level 3, Perimeter = 110, Area = 750", report);
            Assert.DoesNotContain("Unplaced Storage", report);
            Assert.Contains("No warnings available.", report);
            Assert.Contains("No errors available.", report);
        }

        [Fact]
        public void EachBrokenLimitIsANumberedError()
        {
            string tooMany = Check(Sample, "ABH=40", "AS=2", "AA=5000");
            Assert.Contains("Error 1: Number of stories (3) exceeds allowed number of stories (2).", tooMany);
            // Both messages are Error 1 in one report, so numbering restarts between these checks.
            // The height and ceiling errors below, however, count on together from 1 to 3.
            Assert.Contains("Error 1: Total area (7000 sqft) greater than allowable Area (5000 sqft).", tooMany);

            string tooHigh = Check(Sample, "ABH=30", "AS=UL", "MCH=11");
            Assert.Contains("Error 1: Building height (32) exceeds allowed height (30 ft).", tooHigh);
            Assert.Contains("Error 2: Ceiling height of Level 2 (10) is below minimum (11 ft).", tooHigh);
            Assert.Contains("Error 3: Ceiling height of Level 3 (10) is below minimum (11 ft).", tooHigh);

            Assert.Contains("Error 1: Buildings are not permitted in this site.", Check(Sample, "ABH=NP", "AS=3"));
            Assert.Contains("Error 1: Stories are not permitted in this site.", Check(Sample, "ABH=40", "AS=NP"));
            // A value that is not a number, UL or NP comes back as the error text itself.
            Assert.Contains("Error 1: X.", Check(Sample, "ABH=40", "AS=X"));
            Assert.Contains("Error 1: X.", Check(Sample, "ABH=X", "AS=3"));
        }

        [Fact]
        public void DocumentsWithoutAHeightOrStoriesAreReported()
        {
            string noRoof = Write("{ \"Levels\": [ { \"Name\": \"Level 1\", \"Elevation\": 0, \"BuildingStory\": true }, { \"Name\": \"Level 2\", \"Elevation\": 10, \"BuildingStory\": true } ] }");
            // Both levels are stories, so no level above Level 2 marks its ceiling and the height
            // cannot be measured.
            Assert.Contains("Warning 1: Unable to determine building height. Add a non-story level for the ceiling of Level 2.", Check(noRoof, "AS=3"));

            string noStories = Write("{ \"Levels\": [ { \"Name\": \"Site\", \"Elevation\": 0, \"Structural\": true, \"BuildingStory\": false } ] }");
            Assert.Contains("Warning 1: No stories found but 1 levels found.", Check(noStories));

            // With no keys at all the loader treats each missing list as empty, so the document
            // holds only its project information element.
            string empty = Check(Write("{}"));
            Assert.Contains("[0] No stories available.", empty);
            Assert.Contains("[1] No floors available.", empty);
        }
    }
}

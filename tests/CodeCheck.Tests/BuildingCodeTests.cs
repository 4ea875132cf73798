/*
 * Tests the building-code components through Host.Solve, which places each object by its display
 * name, feeds inputs by nickname and solves it. The picker value lists are checked for their
 * items. A picked item's output is then fed as a key into the lookups, whose inputs are OU, C1, C2
 * and S. The remaining tests cover partial and unmatched keys, the area increase factor, allowable
 * area for both occupancy types with their error messages, and the programmatic use listing.
 */
using System.Linq;
using Grasshopper.Kernel;
using Xunit;
using static CodeCheck.Tests.Host;

namespace CodeCheck.Tests
{
    public class BuildingCodeTests
    {
        [Fact]
        public void PickersListTheTableValuesAndAPickedValueFeedsALookUp()
        {
            Assert.Equal(new object[] { "Single-Occupancy" }, Out(Solve("Occupancy Type Picker"), "Occupancy Type"));
            // Picking selects the item named Mixed, yet the output is Mixed-Occupancy, so item
            // names and the values they output differ. With no pick the list outputs
            // Single-Occupancy.
            Assert.Equal(new object[] { "Mixed-Occupancy" }, Out(Solve("Occupancy Type Picker", "pick", "Mixed"), "Occupancy Type"));
            Assert.Contains("R-2", ((Grasshopper.Kernel.Special.GH_ValueList)Solve("Occupancy Use Picker")).ListItems.Select(item => item.Name));
            Assert.Equal(new[] { "I", "II", "III", "IV", "V" }, ((Grasshopper.Kernel.Special.GH_ValueList)Solve("Construction Type Picker")).ListItems.Select(item => item.Name));
            Assert.Equal(new[] { "A", "B", "HT" }, ((Grasshopper.Kernel.Special.GH_ValueList)Solve("Construction Subtype Picker")).ListItems.Select(item => item.Name));
            Assert.Equal(new[] { "NS", "S", "S13R" }, ((Grasshopper.Kernel.Special.GH_ValueList)Solve("Sprinkler Type Picker")).ListItems.Select(item => item.Name));

            // Each picker's output list is fed straight in, so the lookup receives the picked
            // values B, II, B and S and gives 75 on ABH.
            var height = Solve("Get Allowable Building Height",
                "OU", Out(Solve("Occupancy Use Picker", "pick", "B"), "Occupancy Use"),
                "C1", Out(Solve("Construction Type Picker", "pick", "II"), "Construction Type"),
                "C2", Out(Solve("Construction Subtype Picker", "pick", "B"), "Construction Subtype"),
                "S", Out(Solve("Sprinkler Type Picker", "pick", "S"), "Sprinkler Type"));
            Assert.Equal("75", One(height, "ABH"));
        }

        [Theory]
        [InlineData("Get Allowable Building Height", "ABH", "R-2", "V", "A", "S13R", "60")]
        [InlineData("Get Allowable Number of Stories", "AS", "I-2", "III", "B", "NS", "NP")]
        [InlineData("Get Allowable Area Factor", "AAF", "S-1", "II", "A", "S", "78000")]
        public void EachLookUpGivesTheRowOfAllFourKeys(string name, string output, string use, string type, string subtype, string sprinkler, string expected)
        {
            var lookUp = Solve(name, "OU", use, "C1", type, "C2", subtype, "S", sprinkler);

            Assert.Equal(expected, One(lookUp, output));
            // R is text that includes the matched row as quoted key and value pairs, here its
            // Occupancy Classification.
            Assert.Contains($"\"Occupancy Classification\": \"{use}\"", (string)One(lookUp, "R"));
        }

        [Fact]
        public void LookUpsListEveryMatchingRowForMissingKeysAndSayWhenNothingMatches()
        {
            // Only OU and C1 are given, so R lists each of the four rows matching B and V. AS
            // holds a single null item rather than a value from one of them.
            var partial = Solve("Get Allowable Number of Stories", "OU", "B", "C1", "V");
            Assert.Equal(4, Out(partial, "R").Count);
            Assert.Null(One(partial, "AS"));

            var none = Solve("Get Allowable Area Factor", "OU", "H-1");
            // H-1 matches no row, so the message comes out as data on R.
            Assert.Equal("Failed to retrieve data.", One(none, "R"));
        }

        [Fact]
        public void AreaIncreaseFactorWeighsFrontageAndChecksItsInputs()
        {
            // Both cases have the same frontage of 400 out of 800. Halving the width from 30 to 15
            // takes the factor from 0.25 to 0.125.
            Assert.Equal(0.25, One(Solve("Get Area Increase Factor", "FP", 400, "BP", 800, "PL", new[] { "200", "200" }, "FW", new[] { "30", "30" }), "AIF"));
            Assert.Equal(0.125, One(Solve("Get Area Increase Factor", "FP", 400, "BP", 800, "PL", new[] { "400" }, "FW", new[] { "15" }), "AIF"));

            // A frontage of 100 is 12.5% of the 800 perimeter, under the 25% the component
            // requires, so it reports exactly one error.
            var small = Solve("Get Area Increase Factor", "FP", 100, "BP", 800, "PL", new[] { "100" }, "FW", new[] { "30" });
            Assert.Equal("Frontage perimeter must be at least 25% of the building perimeter.", Assert.Single(Errors(small)));
            var mismatch = Solve("Get Area Increase Factor", "FP", 400, "BP", 800, "PL", new[] { "200", "200" }, "FW", new[] { "30" });
            Assert.Equal("Lengths and widths lists must have the same size.", Assert.Single(Errors(mismatch)));
        }

        [Fact]
        public void AllowableAreaForSingleAndMixedOccupancy()
        {
            // The expected 36000 is three stories times 12000, and 12000 equals 9000 + 6000 × 0.5.
            // The mixed case expects 12000 from the same inputs plus one area per story.
            Assert.Equal(36000.0, One(Solve("Get Allowable Area", "OT", "Single-Occupancy", "S", 3, "AT", 9000, "NS", 6000, "AIF", 0.5), "AA"));
            Assert.Equal(12000.0, One(Solve("Get Allowable Area", "OT", "Mixed-Occupancy", "S", 4, "AT", 9000, "NS", 6000, "AIF", 0.5,
                "A", new[] { "9000", "9000", "9000", "9000" }), "AA"));
        }

        [Theory]
        [InlineData("Mixed-Occupancy", 4, "9000;9000;9000", "Number of areas does not match number of stories.")]
        [InlineData("Mixed-Occupancy", 4, "12000;12000;12000;12001", "Aggregate sum of the ratios of the actual area of each story divided by the allowable area of such stories is greater than allowed limit (4).")]
        [InlineData("Single-Occupancy", 0, "", "Number of stories must be greater than 0.")]
        [InlineData("Triple-Occupancy", 2, "", "Invalid occupancy type.")]
        public void AllowableAreaErrors(string occupancyType, int stories, string areas, string error)
        {
            // An empty string would split into one empty item, so the cases without areas pass an
            // empty array instead. In the second case, 12001 is one more than the 12000 per story
            // that the mixed case above accepts, and that alone is expected to go over the limit
            // of 4.
            var area = Solve("Get Allowable Area", "OT", occupancyType, "S", stories, "AT", 9000, "NS", 6000, "AIF", 0.5, "A", areas == "" ? new string[0] : areas.Split(';'));

            Assert.Equal(error, Assert.Single(Errors(area)));
        }

        [Fact]
        public void ProgrammaticUseListsOneGroupOrAll()
        {
            Assert.Contains("Residential", (string)One(Solve("Get Programmatic Use", "OU", "R-2"), "R"));
            // With no OU the component lists every group, eight in all.
            Assert.Equal(8, Out(Solve("Get Programmatic Use"), "R").Count);
        }
    }
}

/*
 * Checks the zoning pickers and Get Max FAR. Picker solves a value list component, optionally
 * choosing an entry by name through a pick input, and the chosen output feeds Get Max FAR like any
 * other value. The FAR tests cover the qualifying option, a run under a German locale, listing
 * rows without a district, and an unknown district.
 */
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel.Special;
using Xunit;
using static CodeCheck.Tests.Host;

namespace CodeCheck.Tests
{
    public class ZoningCodeTests
    {
        private static GH_ValueList Picker(string name, string pick = null) => (GH_ValueList)(pick == null ? Solve(name) : Solve(name, "pick", pick));

        [Fact]
        public void PickersListTheirEntriesAndAPickedDistrictFeedsGetMaxFAR()
        {
            var districts = Picker("Zoning District Picker").ListItems.Select(item => item.Name).ToList();
            // Comparing the list with its Distinct form fails on any repeated entry name.
            Assert.Equal(districts.Distinct(), districts);
            Assert.Contains("R10", districts);
            // A picker's output value can differ from its entry name: "Midtown District" yields
            // "MiD".
            Assert.Equal(new object[] { "MiD" }, Out(Picker("Special District Picker", "Midtown District"), "Special District"));
            Assert.Equal(new object[] { "LH - 1A" }, Out(Picker("Limited Height District Picker", "1A"), "Limited Height District"));
            Assert.Contains("O4", Picker("Building Class Picker").ListItems.Select(item => item.Name));

            var far = Solve("Get Max FAR", "ZD", Out(Picker("Zoning District Picker", "C6-2"), "Zoning District"));
            Assert.Equal(6.0, One(far, "FAR"));
            // R carries the matched row as text, including its district field.
            Assert.Contains("\"District\": \"C6-2\"", (string)One(far, "R"));
        }

        [Fact]
        public void MaxFARTakesTheQualifyingFAROnlyForItsOption()
        {
            // Worked case for R8A: without Q the FAR is 6.02; Q true raises it to 7.2 only with
            // Mandatory Inclusionary Housing, while Plaza Bonus keeps 6.02.
            Assert.Equal(6.02, One(Solve("Get Max FAR", "ZD", "R8A", "Q", false), "FAR"));
            Assert.Equal(7.2, One(Solve("Get Max FAR", "ZD", "R8A", "O", "Mandatory Inclusionary Housing", "Q", true), "FAR"));
            Assert.Equal(6.02, One(Solve("Get Max FAR", "ZD", "R8A", "O", "Plaza Bonus", "Q", true), "FAR"));
        }

        [Fact]
        public void MaxFARIsReadAlikeWhereACommaMarksDecimals()
        {
            // Both locale variables are set to German, where a comma marks decimals, yet the
            // printed FAR must still use a period.
            var german = new Dictionary<string, string> { ["LC_ALL"] = "de_DE.UTF-8", ["LANG"] = "de_DE.UTF-8" };
            Assert.Contains("FAR = 6.02", RunExample(german, "Get Max FAR", "ZD=R8A"));
            Assert.Contains("FAR = 7.2", RunExample(german, "Get Max FAR", "ZD=R8A", "O=Mandatory Inclusionary Housing", "Q=true"));
        }

        [Fact]
        public void MaxFARWithoutADistrictListsTheRowsOfTheOption()
        {
            // Without ZD, R lists every row of the option: five for Plaza Bonus and fifteen when
            // no option is given.
            Assert.Equal(5, Out(Solve("Get Max FAR", "O", "Plaza Bonus"), "R").Count);
            Assert.Equal(15, Out(Solve("Get Max FAR"), "R").Count);
        }

        [Fact]
        public void MaxFAROfAnUnknownDistrictIsZero()
        {
            // An unmatched district gives FAR 0 and a message on R rather than an asserted error.
            var far = Solve("Get Max FAR", "ZD", "R99");

            Assert.Equal(0.0, One(far, "FAR"));
            Assert.Equal("Failed to retrieve data.", One(far, "R"));
        }
    }
}

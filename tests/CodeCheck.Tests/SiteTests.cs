using System.IO;
using System.Net;
using System.Text;
using Grasshopper.Kernel;
using Xunit;
using static CodeCheck.Tests.Host;

namespace CodeCheck.Tests
{
    /// <summary>
    /// Tests in one xUnit collection never run in parallel with each other, and most tests here
    /// write or rely on the single stored Geoservice key.
    /// </summary>
    [Collection("stand-ins")]
    public class SiteTests
    {
        /// <summary>
        /// Expected error text when no key is stored, shared by the key reader and all three URL
        /// builders.
        /// </summary>
        private const string KeyNotFound = "Geoservice API key not found. Add a key or request to get a key.";

        /// <summary>
        /// Runs Set Geoservice Key with the given key on K and returns the component so its remarks
        /// can be read.
        /// </summary>
        private static GH_ActiveObject SetKey(string key) => Solve("Set Geoservice Key", "K", key);

        [Fact]
        public void GeoserviceKeyIsAddedModifiedAndKeptAcrossRestarts()
        {
            // Resetting first makes the remarks below predictable whatever an earlier test stored:
            // the first SetKey counts as an addition and the second as a modification.
            SetKey("");
            Assert.Equal(KeyNotFound, Assert.Single(Errors(Solve("Get Geoservice Key"))));

            Assert.Equal("Geoservice key succesfully added.", Assert.Single(SetKey("first").RuntimeMessages(GH_RuntimeMessageLevel.Remark)));
            Assert.Equal("Geoservice key succesfully modified.", Assert.Single(SetKey(GeoserviceKey).RuntimeMessages(GH_RuntimeMessageLevel.Remark)));
            Assert.Equal(GeoserviceKey, One(Solve("Get Geoservice Key"), "K"));
            // Reads the GeoserviceKey entry straight from the CodeCheck settings store, which is
            // what persists across restarts, so the check does not depend on the component's own
            // output.
            Assert.Equal(GeoserviceKey, new GH_SettingsServer("CodeCheck").GetValue("GeoserviceKey", ""));
        }

        [Fact]
        public void AddressParserSplitsAnAddress()
        {
            // The borough comes from the city part, so "New York" is reported as Manhattan; the
            // expected array is ordered number, street, borough, zip.
            var parsed = Solve("Address Parser", "A", "120 Broadway, New York, NY 10271");
            Assert.Equal(new object[] { "120", "Broadway", "Manhattan", "10271" }, new[] { One(parsed, "N"), One(parsed, "S"), One(parsed, "B"), One(parsed, "Z") });

            // A bare street name cannot be split into the parts and gives a single format error.
            Assert.Equal("Invalid address format.", Assert.Single(Errors(Solve("Address Parser", "A", "Broadway"))));
            // A well-formed address outside NYC still parses, with a warning, and its city is
            // passed through unchanged on B.
            var elsewhere = Solve("Address Parser", "A", "1 Main Street, Newark, NJ 07102");
            Assert.Equal("CodeCheck currently only supports locations in NYC.", Assert.Single(Warnings(elsewhere)));
            Assert.Equal("Newark", One(elsewhere, "B"));
        }

        [Fact]
        public void UrlBuildersUseTheStoredKey()
        {
            SetKey(GeoserviceKey);
            // Every URL starts with this base path on the local server and ends with the stored
            // key as Key.
            string api = $"http://127.0.0.1:{GeoservicePort}/geoservice/geoservice.svc/";

            // The space in the street name is percent-encoded as %20, and the borough travels by
            // name.
            Assert.Equal(api + "Function_1B?AddressNo=209&StreetName=Joralemon%20Street&Borough=Brooklyn&ZipCode=11201&Key=" + GeoserviceKey,
                One(Solve("URL (Address)", "N", "209", "S", "Joralemon Street", "B", "Brooklyn", "Z", "11201"), "U"));
            // The BBL builder takes the Borough Picker output, which for Brooklyn becomes
            // Borough=3 in the query; block and lot are given as integers.
            Assert.Equal(api + "Function_BBL?Borough=3&Block=140&Lot=1&Key=" + GeoserviceKey,
                One(Solve("URL (BBL)", "B", Out(Solve("Borough Picker", "pick", "Brooklyn"), "Borough"), "K", 140, "L", 1), "U"));
            Assert.Equal(api + "Function_BIN?BIN=3001804&Key=" + GeoserviceKey, One(Solve("URL (BIN)", "BIN", 3001804), "U"));
        }

        [Fact]
        public void UrlBuildersCheckTheirInputs()
        {
            SetKey(GeoserviceKey);
            // "New York" is accepted by Address Parser but rejected here, so the URL builder must
            // be fed the parser's B output rather than the raw city.
            Assert.Equal("Invalid borough name or code.", Assert.Single(Errors(Solve("URL (Address)", "N", "120", "S", "Broadway", "B", "New York", "Z", "10271"))));
            Assert.Equal("Invalid borough name or code.", Assert.Single(Errors(Solve("URL (BBL)", "B", "6", "K", 1, "L", 1))));
            // Worked limits: block 123456 has six digits, one over five; lot 12345 has five, one
            // over four; below, BIN 123456 has six where exactly seven are needed.
            Assert.Equal("Invalid block number. The identifier must have a maximum length of 5 digits.", Assert.Single(Errors(Solve("URL (BBL)", "B", "1", "K", 123456, "L", 1))));
            Assert.Equal("Invalid lot number. The identifier must have a maximum length of 4 digits.", Assert.Single(Errors(Solve("URL (BBL)", "B", "1", "K", 1, "L", 12345))));
            Assert.Equal("Invalid building identification number. The identifier must be a numeric value containing 7 digits.", Assert.Single(Errors(Solve("URL (BIN)", "BIN", 123456))));

            // After this reset each builder reports the missing key even for inputs that pass the
            // checks above.
            SetKey("");
            Assert.Equal(KeyNotFound, Assert.Single(Errors(Solve("URL (Address)", "N", "209", "S", "Joralemon Street", "B", "Brooklyn", "Z", "11201"))));
            Assert.Equal(KeyNotFound, Assert.Single(Errors(Solve("URL (BBL)", "B", "3", "K", 140, "L", 1))));
            Assert.Equal(KeyNotFound, Assert.Single(Errors(Solve("URL (BIN)", "BIN", 3001804))));
        }

        [Fact]
        public void SiteInformationOfAnAddressJoinsGeoserviceAndTheTaxLotTable()
        {
            // Chains the three components as a definition would, passing whole outputs with Out so
            // nothing is unwrapped between steps.
            SetKey(GeoserviceKey);
            var parsed = Solve("Address Parser", "A", "209 Joralemon Street, Brooklyn, NY 11201");
            var url = Solve("URL (Address)", "N", Out(parsed, "N"), "S", Out(parsed, "S"), "B", Out(parsed, "B"), "Z", Out(parsed, "Z"));
            var site = Solve("Get Site Information", "U", Out(url, "U"));

            Assert.Empty(Errors(site));
            // BBL comes back as a string and BIN as an integer, C holds the two coordinates as
            // strings, ZD, SD and ZN are lists, and a missing value is the text "N/A".
            Assert.Equal("3001400001", One(site, "BBL"));
            Assert.Equal(3001804, One(site, "BIN"));
            Assert.Equal(new object[] { "40.692704", "-73.990326" }, Out(site, "C"));
            Assert.Equal(new object[] { "C5-2A", "C6-4" }, Out(site, "ZD"));
            Assert.Equal("N/A", One(site, "CO"));
            Assert.Equal(new object[] { "DB" }, Out(site, "SD"));
            Assert.Equal("N/A", One(site, "LHD"));
            Assert.Equal(new object[] { "12d", "16c" }, Out(site, "ZN"));
            Assert.Equal("Z9", One(site, "BC"));
            Assert.Equal("BK02", One(site, "CD"));
            Assert.Equal(1, One(site, "B"));
        }

        [Fact]
        public void SiteInformationByBblOrBinHasNoCoordinates()
        {
            SetKey(GeoserviceKey);
            // A lookup by BBL or BIN gives no coordinates, so C is "N/A", and CD comes back "N/A"
            // with it.
            var byBbl = Solve("Get Site Information", "U", Out(Solve("URL (BBL)", "B", "3", "K", 245, "L", 1), "U"));
            Assert.Equal("N/A", One(byBbl, "C"));
            Assert.Equal("N/A", One(byBbl, "CD"));
            Assert.Equal("LH-1", One(byBbl, "LHD"));

            var byBin = Solve("Get Site Information", "U", Out(Solve("URL (BIN)", "BIN", 2002540), "U"));
            Assert.Equal("2024580001", One(byBin, "BBL"));
            Assert.Equal("C2-4", One(byBin, "CO"));
            Assert.Equal("N/A", One(byBin, "C"));
        }

        [Fact]
        public void SiteInformationReportsUnknownLotsAndRefusedKeys()
        {
            SetKey(GeoserviceKey);
            // A BIN that Geoservice does not know gives one location error instead of "N/A"
            // outputs.
            Assert.Equal("Invalid location.", Assert.Single(Errors(Solve("Get Site Information", "U", Out(Solve("URL (BIN)", "BIN", 1234567), "U")))));

            // A lot that Geoservice knows and the tax lot table lacks, such as a new one, has no zoning data.
            var listener = new HttpListener();
            // A separate listener on a free port serves this case, and the URL below keeps the
            // Geoservice path so that only host and port differ.
            string api = $"http://127.0.0.1:{FreePort()}/";
            listener.Prefixes.Add(api);
            listener.Start();
            // Answers only the first request, with a null root and a display block holding BBL,
            // BIN, building class and building count.
            listener.GetContextAsync().ContinueWith(request => request.Result.Response.Close(Encoding.UTF8.GetBytes(
                "{\"root\": null, \"display\": {\"out_bbl\": \"3002450099\", \"out_bin\": \"3999999\", \"out_rpad_bldg_class\": \"R4\", \"out_num_of_bldgs\": \"1\"}}"), false));
            var newLot = Solve("Get Site Information", "U", api + "geoservice/geoservice.svc/Function_BIN?BIN=3999999&Key=" + GeoserviceKey);
            listener.Stop();
            Assert.Empty(Errors(newLot));
            Assert.Equal("3002450099", One(newLot, "BBL"));
            // Without a tax lot row for this BBL, all five zoning outputs fall back to "N/A" while
            // the Geoservice fields still come through.
            Assert.All(new[] { "ZD", "CO", "SD", "LHD", "ZN" }, nick => Assert.Equal("N/A", One(newLot, nick)));

            // With a key the server refuses, the HTTP status text is appended to the error.
            SetKey("wrong-key");
            Assert.Equal("Failed to retrieve geoservice data. Error: Unauthorized.", Assert.Single(Errors(Solve("Get Site Information", "U", Out(Solve("URL (BIN)", "BIN", 3001804), "U")))));
        }

        [Fact]
        public void DownloadSiteModelFetchesAndUnzipsOnce()
        {
            string folder = TempFolder();

            // A lower-case district code is accepted and unzips to one file named with the
            // upper-case code, leaving no archive in the folder.
            Assert.Equal("Successfully downloaded and unzipped file.", Assert.Single(Solve("Download Site Model", "R", true, "F", folder, "CD", "bk02").RuntimeMessages(GH_RuntimeMessageLevel.Remark)));
            Assert.Equal(new[] { Path.Combine(folder, "NYC_3DModel_BK02.3dm") }, Directory.GetFileSystemEntries(folder));
            // Asking again for the same district finds the existing file, even with the code in
            // the other case, and warns instead of downloading.
            Assert.Equal("File already downloaded.", Assert.Single(Warnings(Solve("Download Site Model", "R", true, "F", folder, "CD", "BK02"))));
        }

        [Fact]
        public void DownloadSiteModelChecksRunFolderAndDistrict()
        {
            Assert.Equal("Set Run to True.", Assert.Single(Warnings(Solve("Download Site Model", "R", false, "F", TempFolder(), "CD", "BK02"))));
            // A path of only whitespace counts as invalid.
            Assert.Equal("Invalid folder path.", Assert.Single(Errors(Solve("Download Site Model", "R", true, "F", " ", "CD", "BK02"))));
            // Only the prefix is checked because the reason after it comes from the failed
            // download.
            Assert.StartsWith("Failed to download and unzip file. Error: ", Assert.Single(Errors(Solve("Download Site Model", "R", true, "F", TempFolder(), "CD", "BK99"))));
        }

        /// <summary>
        /// Each link component posts "Set Run to True." when Run is not given; Request OpenAI Key
        /// posts it at Blank level, and the two zoning map viewers also get a map number on ZN.
        /// </summary>
        [Theory]
        [InlineData("Request Geoservice Key", GH_RuntimeMessageLevel.Warning)]
        [InlineData("View Model Metadata", GH_RuntimeMessageLevel.Warning)]
        [InlineData("View Zoning Map", GH_RuntimeMessageLevel.Warning, "ZN", "12d")]
        [InlineData("View Historical Zoning Maps", GH_RuntimeMessageLevel.Warning, "ZN", "12d")]
        [InlineData("View Zoning District", GH_RuntimeMessageLevel.Warning)]
        [InlineData("View Tax Map", GH_RuntimeMessageLevel.Warning)]
        [InlineData("Request OpenAI Key", GH_RuntimeMessageLevel.Blank)]
        public void LinksOpenOnlyWhenRunIsTrue(string name, GH_RuntimeMessageLevel level, params object[] inputs)
        {
            // RuntimeMessages(level) returns only messages at that level, so the text at any other
            // level would fail Assert.Single.
            Assert.Equal("Set Run to True.", Assert.Single(Solve(name, inputs).RuntimeMessages(level)));
        }
    }
}

using System;
using System.IO;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using Xunit;
using static CodeCheck.Tests.Host;

namespace CodeCheck.Tests
{
    [Collection("stand-ins")]
    public class ModelTests
    {
        /// <summary>
        /// Matches models whose Total Area is above 1000. The plain-text prompt in a later test
        /// ends in a database error instead.
        /// </summary>
        private const string LargerThan1000 = "[{\"$match\": {\"Total Area\": {\"$gt\": 1000}}}]";

        private readonly StandIns standIns;

        public ModelTests(StandIns standIns) { this.standIns = standIns; }

        private static GH_ActiveObject SetKey(string key) => Solve("Set OpenAI Key", "K", key);

        /// <summary>
        /// Model names come only through Model Inspector's N output, one solve per model.
        /// </summary>
        private static string[] Names(GH_ActiveObject browse) => Out(browse, "M").Select(model => (string)One(Solve("Model Inspector", "M", model), "N")).ToArray();

        [Fact]
        public void OpenAIKeyIsSetAndBrowsingNeedsIt()
        {
            // An empty key counts as no key, both when reading it back and when browsing.
            SetKey("");
            Assert.Equal("OpenAI API key not found. Add a key or request to get a key.", Assert.Single(Warnings(Solve("Get OpenAI Key"))));
            Assert.Equal("OpenAI API key not found. Add a key or request to get a key.", Assert.Single(Errors(Solve("Browse Models", "P", LargerThan1000))));

            Assert.Equal("OpenAI key succesfully added.", Assert.Single(SetKey(OpenAIKey).RuntimeMessages(GH_RuntimeMessageLevel.Remark)));
            Assert.Equal(OpenAIKey, One(Solve("Get OpenAI Key"), "K"));
        }

        [Fact]
        public void BrowseModelsOutputsTheModelsThatMatchThePrompt()
        {
            SetKey(OpenAIKey);

            Assert.Equal(new[] { "Plan 1", "Plan 2", "Plan 3" }, Names(Solve("Browse Models", "P", LargerThan1000)));
        }

        [Fact]
        public void BrowseModelsReportsTheServiceTheDatabaseAndEmptyResults()
        {
            SetKey(OpenAIKey);
            Assert.StartsWith("Failed to query the database. Error: ", Assert.Single(Errors(Solve("Browse Models", "P", "models over 1000 square feet"))));
            Assert.Equal("No models matching the given prompt were found.", Assert.Single(Warnings(Solve("Browse Models", "P", "[{\"$match\": {\"Width\": 1}}]"))));

            SetKey("wrong-key");
            Assert.Equal("Incorrect API key provided.", Assert.Single(Errors(Solve("Browse Models", "P", LargerThan1000))));
        }

        [Fact]
        public void BrowseModelGroupsGivesOneBranchPerGroup()
        {
            // S picks the group size. Size 2 gives a single branch of two models, while no S gives
            // one branch per group, of sizes 3 and 2.
            var pairs = ((GH_Component)Solve("Browse Model Groups", "S", 2)).Params.Output[0].VolatileData;
            Assert.Equal(1, pairs.BranchCount);
            Assert.Equal(2, pairs.Branch(pairs.Paths[0]).Count);

            var all = ((GH_Component)Solve("Browse Model Groups")).Params.Output[0].VolatileData;
            Assert.Equal(new[] { 3, 2 }, all.Paths.Select(path => all.Branch(path).Count));
        }

        [Fact]
        public void BrowseModelGroupsRefusesAnInvalidModelId()
        {
            string data = Path.Combine(TempFolder(), "models.json");
            File.WriteAllText(data, "{ \"Models\": [], \"Model Groups\": [ { \"Size\": 2, \"Group\": [\"not-an-id\", \"65a000000000000000000001\"] } ] }");
            int port = FreePort();
            standIns.Start("mongodb.js", data, port.ToString());
            string uri = Environment.GetEnvironmentVariable("CODECHECK_MONGODB_URI");
            // The plug-in reads the URI when it solves, so pointing it at the new port for this
            // one solve is enough. The finally block restores it for the tests that follow.
            Environment.SetEnvironmentVariable("CODECHECK_MONGODB_URI", $"mongodb://127.0.0.1:{port}/");
            try
            {
                Assert.Equal("Invalid model ID: not-an-id", Assert.Single(Errors(Solve("Browse Model Groups"))));
            }
            finally
            {
                Environment.SetEnvironmentVariable("CODECHECK_MONGODB_URI", uri);
            }
        }

        [Fact]
        public void InspectorsShowAModelItsWallsDoorsAndRooms()
        {
            SetKey(OpenAIKey);
            // Output M is fed whole. The expected name and values are those of Plan 1, and that
            // model has five walls.
            var model = Solve("Model Inspector", "M", Out(Solve("Browse Models", "P", LargerThan1000), "M"));
            Assert.Equal(new object[] { "Plan 1", 1200.0, 40.0, 30.0 }, new[] { One(model, "N"), One(model, "A"), One(model, "w"), One(model, "d") });
            Assert.Equal(5, Out(model, "W").Count);

            var door = Solve("Door Inspector", "D", Out(model, "D"));
            Assert.Equal(new object[] { "Door 1", "Entrance", "Horizontal" }, new[] { One(door, "N"), One(door, "P"), One(door, "O") });
            Assert.Equal(new[] { new Point3d(4, 0, 0), new Point3d(7, 0, 0) }, Points(One(door, "C")));

            // The door inspector's W output feeds the wall inspector, which describes Wall 1.
            var wall = Solve("Wall Inspector", "W", Out(door, "W"));
            Assert.Equal(new object[] { "Wall 1", "Exterior", "Horizontal" }, new[] { One(wall, "N"), One(wall, "P"), One(wall, "O") });
            Assert.Equal(new[] { new Point3d(0, 0, 0), new Point3d(40, 0, 0) }, Points(One(wall, "C")));

            var room = Solve("Room Inspector", "D", Out(model, "R"));
            Assert.Equal(new object[] { "Room 1", "LivingRoom", 720.0 }, new[] { One(room, "N"), One(room, "P"), One(room, "A") });
            Assert.Equal(5, Points(One(room, "C")).Length);
        }

        private static Point3d[] Points(object curve)
        {
            // Throws InvalidCastException unless the item is a GH_Curve holding a PolylineCurve.
            var polyline = (PolylineCurve)((GH_Curve)curve).Value;
            // Reads each vertex by index, 0 to PointCount − 1, through the Point method group.
            return Enumerable.Range(0, polyline.PointCount).Select(polyline.Point).ToArray();
        }
    }
}

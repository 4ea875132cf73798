using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Special;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CodeCheck.Tests
{
    /// <summary>
    /// Does the host's part as the example host does: loads the plug-in once, then places, feeds and
    /// solves its objects. Settings go to a fresh folder, and the stand-ins' addresses are set before the
    /// plug-in reads them.
    /// </summary>
    internal static class Host
    {
        public const string GeoserviceKey = "test-geoservice-key";
        public const string OpenAIKey = "test-openai-key";
        public static readonly string Root = FindRoot();
        /// <summary>
        /// These ports are picked once, when Host is first used. Host builds the service URLs and
        /// StandIns starts the servers from these same numbers.
        /// </summary>
        public static readonly int GeoservicePort = FreePort(), SiteModelPort = FreePort(), OpenAIPort = FreePort(), MongoPort = FreePort();

        static Host()
        {
            // A static constructor runs once, before any member is first used, so every test sees
            // the plug-in loaded with these values.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", TempFolder());
            Environment.SetEnvironmentVariable("CODECHECK_GEOSERVICE_URL", $"http://127.0.0.1:{GeoservicePort}/geoservice/geoservice.svc/");
            Environment.SetEnvironmentVariable("CODECHECK_3DMODEL_URL", $"http://127.0.0.1:{SiteModelPort}/download/");
            Environment.SetEnvironmentVariable("CODECHECK_OPENAI_URL", $"http://127.0.0.1:{OpenAIPort}/v1/chat/completions");
            Environment.SetEnvironmentVariable("CODECHECK_MONGODB_URI", $"mongodb://127.0.0.1:{MongoPort}/");
            Instances.ComponentServer.LoadLibrary(typeof(CodeCheckInfo).Assembly);
        }

        public static GH_ComponentServer Server => Instances.ComponentServer;

        /// <summary>Places the object named, feeds it NICK, VALUE pairs (a list value feeds each item; a value list takes pick, NAME) and solves it.</summary>
        public static GH_ActiveObject Solve(string name, params object[] inputs)
        {
            // Single throws unless exactly one object has that name. EmitObject gives a new
            // instance, so its inputs start empty.
            var obj = (GH_ActiveObject)Server.EmitObject(Server.ObjectProxies.Single(o => o.Name == name).ComponentGuid);
            // Inputs come as pairs, nickname then value. An odd count reads past the end of the
            // array.
            for (int i = 0; i < inputs.Length; i += 2)
            {
                if (obj is GH_ValueList list)
                {
                    // On a value list the nickname slot is not read; the value names the item to
                    // select.
                    list.SelectItem(list.ListItems.FindIndex(item => item.Name == (string)inputs[i + 1]));
                    continue;
                }
                IGH_Param input = ((GH_Component)obj).Params.Input.Single(p => p.NickName == (string)inputs[i]);
                // Strings are not IList, so text goes in as one item, while an array such as new[]
                // { "200", "200" } goes in as two. All items go to branch {0}.
                foreach (object item in inputs[i + 1] is IList items ? items : new[] { inputs[i + 1] })
                    input.AddVolatileData(new GH_Path(0), 0, item);
            }
            obj.ComputeData();
            return obj;
        }

        public static List<object> Out(GH_ActiveObject obj, string nick)
        {
            // A value list is itself the output parameter, so nick is not used for it.
            IGH_Param param = obj is GH_Component component ? component.Params.Output.Single(p => p.NickName == nick) : (IGH_Param)obj;
            // Items of all branches come back in one flat list. Null items stay in, since
            // BuildingCodeTests expects a lone null on AS.
            return param.VolatileData.AllData().ToList();
        }

        /// <summary>
        /// Fails the test unless the output holds exactly one item.
        /// </summary>
        public static object One(GH_ActiveObject obj, string nick) => Assert.Single(Out(obj, nick));

        public static IList<string> Errors(GH_ActiveObject obj) => obj.RuntimeMessages(GH_RuntimeMessageLevel.Error);

        public static IList<string> Warnings(GH_ActiveObject obj) => obj.RuntimeMessages(GH_RuntimeMessageLevel.Warning);

        public static string TempFolder() => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "codecheck-" + Guid.NewGuid().ToString("N"))).FullName;

        /// <summary>Runs the example host in its own process and returns what it prints.</summary>
        public static string RunExample(IDictionary<string, string> environment, params string[] args)
        {
            // Each argument is wrapped in double quotes so ones with spaces, such as Check
            // Compliance, stay whole. The program runs under mono from the test output folder.
            var start = new ProcessStartInfo("mono", string.Join(" ", new[] { "CodeCheck.Example.exe" }.Concat(args.Select(a => "\"" + a + "\""))))
            {
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            foreach (var variable in environment)
                start.EnvironmentVariables[variable.Key] = variable.Value;
            using (Process process = Process.Start(start))
            {
                // Reading all output before waiting keeps the child from blocking on a full pipe,
                // which would leave WaitForExit waiting forever.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }

        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static string FindRoot()
        {
            var folder = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            // Walks up from the output folder to the first folder holding stubs/servers. Past the
            // file system root, Parent is null and the loop throws NullReferenceException.
            while (!Directory.Exists(Path.Combine(folder.FullName, "stubs", "servers")))
                folder = folder.Parent;
            return folder.FullName;
        }
    }

    /// <summary>The Node stand-ins of the outside services, on this machine only; started for the tests that need them and stopped after.</summary>
    public sealed class StandIns : IDisposable
    {
        private readonly List<Process> processes = new List<Process>();

        public StandIns()
        {
            Start("geoservice.js", Host.GeoserviceKey, Host.GeoservicePort.ToString());
            Start("sitemodel.js", Host.SiteModelPort.ToString());
            Start("openai.js", Host.OpenAIKey, Host.OpenAIPort.ToString());
            Start("mongodb.js", Path.Combine(Host.Root, "stubs", "servers", "models.json"), Host.MongoPort.ToString());
        }

        /// <summary>Starts one stand-in and waits for it to listen.</summary>
        public void Start(string script, params string[] args)
        {
            var process = Process.Start(new ProcessStartInfo("node", string.Join(" ", new[] { script }.Concat(args.Select(a => "\"" + a + "\""))))
            {
                WorkingDirectory = Path.Combine(Host.Root, "stubs", "servers"),
                UseShellExecute = false,
                RedirectStandardOutput = true,
            });
            processes.Add(process);
            string line = process.StandardOutput.ReadLine();
            Assert.StartsWith("listening on", line);
        }

        public void Dispose()
        {
            foreach (Process process in processes)
            {
                // Waiting after Kill ensures each process has ended before the collection
                // finishes.
                process.Kill();
                process.WaitForExit();
            }
        }
    }

    /// <summary>
    /// xUnit makes one StandIns for all classes in this collection, before their first test, and
    /// disposes it after their last.
    /// </summary>
    [CollectionDefinition("stand-ins")]
    public class StandInsCollection : ICollectionFixture<StandIns> { }
}

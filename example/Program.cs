// The example host: does Grasshopper's part for the CodeCheck plug-in and no more. It loads the plug-in,
// runs its GH_AssemblyPriority, creates the objects it exports and, for each object named on the command
// line, places it, feeds its inputs, solves it and prints what a user would see.
//
//   CodeCheck.Example.exe                                  lists the tabs and every object
//   CodeCheck.Example.exe NAME NICK=VALUE ... [+ NAME ...]  solves the named objects in order
//
// Inputs are named by NickName; a list input takes ';'-separated values; "@NICK" is output NICK of the
// object before, "@" alone the item that the value list before picked. A value list takes pick=NAME.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Special;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace CodeCheck.Example
{
    internal static class Program
    {
        /// <summary>
        /// Exits with 0 after a listing or after every stage has solved, 1 when a priority loader
        /// refuses the plug-in, and 2 at the first unknown object name or input that cannot be fed.
        /// Stages run strictly left to right.
        /// </summary>
        private static int Main(string[] args)
        {
            GH_ComponentServer server = Instances.ComponentServer;
            // CodeCheck.dll is looked up next to the executable. LoadLibrary runs every priority
            // loader before it creates any exported object, so a refusal leaves the server with no
            // libraries or objects.
            if (!server.LoadLibrary(Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CodeCheck.dll"))))
            {
                Console.Error.WriteLine("The plug-in asked not to be loaded.");
                return 1;
            }
            if (args.Length == 0)
            {
                List(server);
                return 0;
            }

            GH_ActiveObject previous = null;
            var stage = new List<string>();
            // The "+" appended to the arguments closes the last stage, so it solves without a
            // special case. For example, "A x=1 + B y=@z" yields the stages [A, x=1] and [B,
            // y=@z]. A leading or doubled "+" yields an empty stage, whose null name matches no
            // object and ends the run with 2.
            foreach (string arg in args.Concat(new[] { "+" }))
            {
                if (arg != "+")
                {
                    stage.Add(arg);
                    continue;
                }
                // Objects are found by their full Name, not by NickName, and the first match wins.
                GH_DocumentObject proxy = server.ObjectProxies.FirstOrDefault(obj => obj.Name == stage.FirstOrDefault());
                if (proxy == null)
                {
                    Console.Error.WriteLine($"No object is named \"{stage.FirstOrDefault()}\"; run with no arguments to list them.");
                    return 2;
                }
                // EmitObject builds a fresh instance of the proxy's type, so the proxies kept by
                // the server are never fed or solved.
                var current = (GH_ActiveObject)server.EmitObject(proxy.ComponentGuid);
                foreach (string input in stage.Skip(1))
                {
                    // Inputs are fed in command-line order, and feeding the same nickname twice
                    // adds to the data already there.
                    string error = Feed(current, input, previous);
                    if (error != null)
                    {
                        Console.Error.WriteLine(error);
                        return 2;
                    }
                }
                // The solve must come after all inputs are fed. Keeping the solved object as
                // previous is what lets the next stage's "@" and "@NICK" read its data.
                current.ComputeData();
                Print(current);
                previous = current;
                stage.Clear();
            }
            return 0;
        }

        private static void List(GH_ComponentServer server)
        {
            foreach (GH_AssemblyInfo library in server.Libraries)
            {
                Console.WriteLine($"{library.Name} {library.Version} by {library.AuthorName} ({library.License}): {library.Description}");
            }
            // Sorting by category first makes the Distinct below print the tabs in sorted order,
            // because Distinct keeps the first-seen order. Exposure sorts by its numeric value.
            List<GH_DocumentObject> objects = server.ObjectProxies.OrderBy(obj => obj.Category).ThenBy(obj => obj.SubCategory).ThenBy(obj => obj.Exposure).ThenBy(obj => obj.Name).ToList();
            foreach (string category in objects.Select(obj => obj.Category).Distinct())
            {
                var icon = server.GetCategoryIcon(category);
                Console.WriteLine($"Tab {category} [{server.GetCategorySymbolName(category)}]" + (icon == null ? " (no icon)" : $" (icon {icon.Width}x{icon.Height})"));
            }
            Console.WriteLine($"{objects.Count} objects:");
            foreach (GH_DocumentObject obj in objects)
            {
                Console.WriteLine($"  {obj.Category} > {obj.SubCategory} > {obj.Name} ({obj.NickName}) [{obj.Exposure}]");
            }
        }

        /// <summary>Feeds one NICK=VALUE (or pick=NAME) to the object; returns an error, or null.</summary>
        private static string Feed(GH_ActiveObject current, string input, GH_ActiveObject previous)
        {
            int equals = input.IndexOf('=');
            // An index below 1 rejects both a missing '=' (-1) and an empty nickname (0). Only the
            // first '=' splits, so "a=b=c" gives the nickname "a" and the value "b=c".
            if (equals < 1)
                return $"\"{input}\" is not NICK=VALUE.";
            string nick = input.Substring(0, equals);
            string value = input.Substring(equals + 1);

            // "pick" means picking an item only on a value list. On a component it is looked up as
            // an ordinary input nickname.
            if (current is GH_ValueList list && nick == "pick")
            {
                int index = list.ListItems.FindIndex(item => item.Name == value);
                if (index < 0)
                    return $"{list.Name} has no item \"{value}\"; it has: {string.Join(", ", list.ListItems.Select(item => item.Name))}.";
                list.SelectItem(index);
                return null;
            }

            // A value list given anything other than pick is not a GH_Component, so param stays
            // null and the input is reported as missing.
            IGH_Param param = (current as GH_Component)?.Params.Input.FirstOrDefault(p => p.NickName == nick);
            if (param == null)
                return $"{current.Name} has no input \"{nick}\".";
            if (!value.StartsWith("@"))
            {
                // Values stay strings here and are converted only when the object solves. A list
                // input splits on ';', while any other input takes the whole value, so "1;2" fed
                // to an item input is one string. Every item lands at path {0}.
                foreach (string item in param.Access == GH_ParamAccess.list ? value.Split(';') : new[] { value })
                    param.AddVolatileData(new GH_Path(0), 0, item);
                return null;
            }

            DataTree<object> source = null;
            // A bare "@" only finds data when the object before is a parameter, such as a value
            // list. A component before yields null and the error below.
            if (value == "@")
                source = (previous as IGH_Param)?.VolatileData;
            else
                source = (previous as GH_Component)?.Params.Output.FirstOrDefault(p => p.NickName == value.Substring(1))?.VolatileData;
            if (source == null)
                return $"\"{value}\" names no data of the object before {current.Name}.";
            // Branches are copied under their own paths, so a tree output keeps its structure in
            // the input it feeds.
            foreach (GH_Path path in source.Paths)
            {
                foreach (object item in source.Branch(path))
                    param.AddVolatileData(path, 0, item);
            }
            return null;
        }

        private static void Print(GH_ActiveObject obj)
        {
            Console.WriteLine($"{obj.Name} ({obj.NickName})");
            // Messages print most severe first: errors, then warnings, then remarks, then
            // blank-level messages.
            foreach (GH_RuntimeMessageLevel level in new[] { GH_RuntimeMessageLevel.Error, GH_RuntimeMessageLevel.Warning, GH_RuntimeMessageLevel.Remark, GH_RuntimeMessageLevel.Blank })
            {
                foreach (string message in obj.RuntimeMessages(level))
                    Console.WriteLine($"  {level}: {message}");
            }
            if (obj is GH_ValueList list)
            {
                foreach (GH_ValueListItem item in list.ListItems)
                    Console.WriteLine($"  {(item == list.FirstSelectedItem ? "*" : " ")} {item.Name} = {item.Expression}");
                Print(list.NickName, list.VolatileData, GH_ParamAccess.item);
            }
            else if (obj is GH_Component component)
            {
                foreach (IGH_Param output in component.Params.Output)
                    Print(output.NickName, output.VolatileData, output.Access);
            }
        }

        private static void Print(string nick, DataTree<object> data, GH_ParamAccess access)
        {
            List<object> items = data.AllData().ToList();
            // Only a lone item at path {0} under item access prints inline as "NICK = value".
            // Everything else prints a count and then indexed items.
            if (data.BranchCount == 1 && data.Paths[0].Equals(new GH_Path(0)) && access == GH_ParamAccess.item && items.Count == 1)
            {
                Console.WriteLine($"  {nick} = {Text(items[0], "    ")}");
                return;
            }
            Console.WriteLine($"  {nick} = ({items.Count} items)");
            foreach (GH_Path path in data.Paths)
            {
                string indent = "    ";
                // A path header is printed for tree access, for more than one branch, or for a
                // lone branch at a path other than {0}. Its items are then indented one step
                // deeper.
                if (access == GH_ParamAccess.tree || data.BranchCount > 1 || !path.Equals(new GH_Path(0)))
                {
                    Console.WriteLine($"    {path}");
                    indent = "      ";
                }
                List<object> branch = data.Branch(path);
                for (int i = 0; i < branch.Count; i++)
                    Console.WriteLine($"{indent}[{i}] {Text(branch[i], indent + "    ")}");
            }
        }

        /// <summary>A value as a panel would show it; a curve by its points, as a viewport would.</summary>
        private static string Text(object value, string indent)
        {
            if (value == null)
                return "<null>";
            // A polyline curve prints its vertices in order, such as "Polyline (0,0,0) (1,0,0)".
            // Any other value goes through Convert.ToString with the invariant culture, and each
            // line break is followed by the indent so that multi-line text stays under its entry.
            if (value is GH_Curve curve && curve.Value is PolylineCurve polyline)
                return "Polyline " + string.Join(" ", Enumerable.Range(0, polyline.PointCount).Select(i => polyline.Point(i)).Select(p => $"({p.X},{p.Y},{p.Z})"));
            return Convert.ToString(value, CultureInfo.InvariantCulture).Replace("\n", "\n" + indent);
        }
    }
}

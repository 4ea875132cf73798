// Stand-in for the Grasshopper host (Grasshopper.dll is not served by any registry): data trees and the
// host's global instances, only the members CodeCheck and the example host call.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;

namespace Grasshopper.Kernel.Data
{
    /// <summary>The address of one branch in a data tree, such as {0;1}.</summary>
    public class GH_Path
    {
        public GH_Path(params int[] indices) { Indices = indices; }

        public int[] Indices { get; }

        public override bool Equals(object obj) => obj is GH_Path other && Indices.SequenceEqual(other.Indices);

        public override int GetHashCode() => Indices.Aggregate(17, (hash, i) => hash * 31 + i);

        public override string ToString() => "{" + string.Join(";", Indices) + "}";
    }

    public interface IGH_DataTree
    {
        IList<GH_Path> Paths { get; }

        IList Branch(GH_Path path);
    }
}

namespace Grasshopper
{
    /// <summary>Branches of items, each under its own path, in the order they were added.</summary>
    public class DataTree<T> : IGH_DataTree
    {
        private readonly List<GH_Path> paths = new List<GH_Path>();
        private readonly Dictionary<GH_Path, List<T>> branches = new Dictionary<GH_Path, List<T>>();

        public int BranchCount => paths.Count;

        public IList<GH_Path> Paths => paths;

        public List<T> Branch(GH_Path path)
        {
            if (!branches.TryGetValue(path, out var branch))
            {
                branch = new List<T>();
                branches[path] = branch;
                paths.Add(path);
            }
            return branch;
        }

        IList IGH_DataTree.Branch(GH_Path path) => Branch(path);

        public void Add(T data, GH_Path path) => Branch(path).Add(data);

        public void AddRange(IEnumerable<T> data, GH_Path path) => Branch(path).AddRange(data);

        public IEnumerable<T> AllData() => paths.SelectMany(path => branches[path]);

        public void Clear()
        {
            paths.Clear();
            branches.Clear();
        }
    }

    /// <summary>The host's shared services.</summary>
    public static class Instances
    {
        public static GH_ComponentServer ComponentServer { get; } = new GH_ComponentServer();
    }
}

// Stand-in for the Grasshopper host (Grasshopper.dll is not served by any registry). It does the host's
// part for CodeCheck and no more: objects register their inputs and outputs, a solve feeds the inputs
// through IGH_DataAccess, converting values as Grasshopper does, and keeps outputs and runtime messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel
{
    /// <summary>
    /// This enum has six levels only. Grasshopper's GH_Exposure also has hidden, septenary and
    /// obscure.
    /// </summary>
    public enum GH_Exposure { primary = 2, secondary = 4, tertiary = 8, quarternary = 16, quinary = 32, senary = 64 }

    public enum GH_RuntimeMessageLevel { Blank, Remark, Warning, Error }

    public enum GH_ParamAccess { item, list, tree }

    public enum GH_LibraryLicense { unset, free, commercial }

    public enum GH_LoadingInstruction { Proceed, Abort }

    public abstract class GH_DocumentObject
    {
        protected GH_DocumentObject(string name, string nickname, string description, string category, string subCategory)
        {
            Name = name;
            NickName = nickname;
            Description = description;
            Category = category;
            SubCategory = subCategory;
        }

        public string Name { get; set; }
        public string NickName { get; set; }
        public string Description { get; set; }
        public string Category { get; set; }
        public string SubCategory { get; set; }

        public abstract Guid ComponentGuid { get; }

        public virtual GH_Exposure Exposure => GH_Exposure.primary;

        protected virtual Bitmap Icon => null;

        public Bitmap Icon_24x24 => Icon;

        /// <summary>
        /// The body is empty here. In Grasshopper this method creates the canvas attributes that
        /// draw the object.
        /// </summary>
        public virtual void CreateAttributes() { }
    }

    /// <summary>An object that solves and carries runtime messages.</summary>
    public abstract class GH_ActiveObject : GH_DocumentObject
    {
        private readonly List<KeyValuePair<GH_RuntimeMessageLevel, string>> messages = new List<KeyValuePair<GH_RuntimeMessageLevel, string>>();

        protected GH_ActiveObject(string name, string nickname, string description, string category, string subCategory)
            : base(name, nickname, description, category, subCategory) { }

        public void AddRuntimeMessage(GH_RuntimeMessageLevel level, string text) => messages.Add(new KeyValuePair<GH_RuntimeMessageLevel, string>(level, text));

        public IList<string> RuntimeMessages(GH_RuntimeMessageLevel level) => messages.Where(m => m.Key == level).Select(m => m.Value).ToList();

        public void ClearRuntimeMessages() => messages.Clear();

        /// <summary>The host's solve of this object.</summary>
        public abstract void ComputeData();
    }

    public interface IGH_Param
    {
        string Name { get; }
        string NickName { get; }
        string Description { get; }
        GH_ParamAccess Access { get; }
        bool Optional { get; set; }

        /// <summary>The data of the current solution; a default value is used when it is empty.</summary>
        DataTree<object> VolatileData { get; }

        object PersistentData { get; set; }

        void AddVolatileData(GH_Path path, int index, object data);
    }

    public class GH_Param<T> : GH_ActiveObject, IGH_Param where T : class, IGH_Goo
    {
        public GH_Param(string name, string nickname, string description, string category, string subcategory, GH_ParamAccess access)
            : base(name, nickname, description, category, subcategory)
        {
            Access = access;
        }

        public GH_ParamAccess Access { get; }
        public bool Optional { get; set; }
        public DataTree<object> VolatileData { get; } = new DataTree<object>();
        public object PersistentData { get; set; }

        public override Guid ComponentGuid => Guid.Empty;

        public void AddVolatileData(GH_Path path, int index, object data) => VolatileData.Add(data, path);

        /// <summary>A floating parameter passes on what it was given, or its default.</summary>
        public override void ComputeData()
        {
            if (VolatileData.BranchCount == 0 && PersistentData != null)
                VolatileData.Add(PersistentData, new GH_Path(0));
        }
    }

    /// <summary>The plain parameter that the param managers add to a component.</summary>
    internal class GH_ComponentParam : GH_Param<IGH_Goo>
    {
        public GH_ComponentParam(string name, string nickname, string description, GH_ParamAccess access, object defaultValue)
            : base(name, nickname, description, "Params", "Primitive", access)
        {
            PersistentData = defaultValue;
        }
    }

    public interface IGH_DataAccess
    {
        bool GetData<T>(int index, ref T destination);
        bool GetDataList<T>(int index, List<T> list);
        bool SetData(int index, object data);
        bool SetDataList(int index, IEnumerable data);
        bool SetDataTree(int index, IGH_DataTree tree);
    }

    public class GH_ComponentParamServer
    {
        public List<IGH_Param> Input { get; } = new List<IGH_Param>();
        public List<IGH_Param> Output { get; } = new List<IGH_Param>();
    }

    public abstract class GH_Component : GH_ActiveObject
    {
        protected GH_Component(string name, string nickname, string description, string category, string subCategory)
            : base(name, nickname, description, category, subCategory)
        {
            RegisterInputParams(new GH_InputParamManager(Params.Input));
            RegisterOutputParams(new GH_OutputParamManager(Params.Output));
        }

        public string Message { get; set; }

        public GH_ComponentParamServer Params { get; } = new GH_ComponentParamServer();

        protected abstract void RegisterInputParams(GH_InputParamManager pManager);

        protected abstract void RegisterOutputParams(GH_OutputParamManager pManager);

        protected abstract void SolveInstance(IGH_DataAccess DA);

        /// <summary>
        /// One solve: a required input without data stops it with a warning, as in Grasshopper;
        /// otherwise SolveInstance runs once and an exception becomes an error message.
        /// </summary>
        public override void ComputeData()
        {
            ClearRuntimeMessages();
            Params.Output.ForEach(output => output.VolatileData.Clear());
            foreach (IGH_Param input in Params.Input)
            {
                if (!input.Optional && input.VolatileData.BranchCount == 0 && input.PersistentData == null)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Input parameter {input.NickName} failed to collect data");
                    return;
                }
            }
            try
            {
                // SolveInstance runs exactly once, and GetData reads only the first item of the
                // first branch. Grasshopper instead calls SolveInstance once per item or branch,
                // matching its inputs by longest list and appending each call's outputs. Here each
                // Set call clears the output and writes to path {0}.
                SolveInstance(new GH_DataAccess(this));
            }
            catch (Exception e)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Solution exception:" + e.Message);
            }
        }

        public abstract class GH_ParamManager
        {
            private readonly List<IGH_Param> parameters;

            internal GH_ParamManager(List<IGH_Param> parameters) { this.parameters = parameters; }

            public IGH_Param this[int index] => parameters[index];

            protected int Add(string name, string nickname, string description, GH_ParamAccess access, object defaultValue)
            {
                parameters.Add(new GH_ComponentParam(name, nickname, description, access, defaultValue));
                return parameters.Count - 1;
            }
        }

        public class GH_InputParamManager : GH_ParamManager
        {
            internal GH_InputParamManager(List<IGH_Param> parameters) : base(parameters) { }

            public int AddTextParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(name, nickname, description, access, null);
            public int AddTextParameter(string name, string nickname, string description, GH_ParamAccess access, string defaultValue) => Add(name, nickname, description, access, defaultValue);
            public int AddNumberParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(name, nickname, description, access, null);
            public int AddNumberParameter(string name, string nickname, string description, GH_ParamAccess access, double defaultValue) => Add(name, nickname, description, access, defaultValue);
            public int AddIntegerParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(name, nickname, description, access, null);
            public int AddBooleanParameter(string name, string nickname, string description, GH_ParamAccess access, bool defaultValue) => Add(name, nickname, description, access, defaultValue);
            public int AddGenericParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(name, nickname, description, access, null);
        }

        public class GH_OutputParamManager : GH_ParamManager
        {
            internal GH_OutputParamManager(List<IGH_Param> parameters) : base(parameters) { }

            public int AddTextParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(name, nickname, description, access, null);
            public int AddNumberParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(name, nickname, description, access, null);
            public int AddIntegerParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(name, nickname, description, access, null);
            public int AddGenericParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(name, nickname, description, access, null);
            public int AddCurveParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(name, nickname, description, access, null);
        }
    }

    /// <summary>Reads a component's inputs and writes its outputs for one solve.</summary>
    internal class GH_DataAccess : IGH_DataAccess
    {
        private readonly GH_Component component;

        public GH_DataAccess(GH_Component component) { this.component = component; }

        /// <summary>The first branch of an input, or its default when nothing was fed.</summary>
        private List<object> Items(int index)
        {
            IGH_Param input = component.Params.Input[index];
            if (input.VolatileData.BranchCount > 0)
                return input.VolatileData.Branch(input.VolatileData.Paths[0]).Where(item => item != null).ToList();
            return input.PersistentData == null ? new List<object>() : new List<object> { input.PersistentData };
        }

        public bool GetData<T>(int index, ref T destination)
        {
            List<object> items = Items(index);
            if (items.Count == 0 || !Convert(items[0], out T value))
                return false;
            destination = value;
            return true;
        }

        public bool GetDataList<T>(int index, List<T> list)
        {
            List<object> items = Items(index);
            foreach (object item in items)
            {
                if (!Convert(item, out T value))
                    return false;
                list.Add(value);
            }
            return items.Count > 0;
        }

        /// <summary>Converts as Grasshopper's text, number, integer and boolean parameters do; goo casts itself.</summary>
        private bool Convert<T>(object data, out T value)
        {
            value = default(T);
            if (data is T same)
            {
                value = same;
                return true;
            }
            if (data is IGH_Goo goo && goo.CastTo(ref value))
                return true;
            try
            {
                object converted;
                if (typeof(T) == typeof(string))
                    converted = System.Convert.ToString(data, CultureInfo.InvariantCulture);
                else if (typeof(T) == typeof(double))
                    converted = System.Convert.ToDouble(data, CultureInfo.InvariantCulture);
                else if (typeof(T) == typeof(int))
                    converted = (int)Math.Round(System.Convert.ToDouble(data, CultureInfo.InvariantCulture));
                else if (typeof(T) == typeof(bool))
                    converted = System.Convert.ToBoolean(data, CultureInfo.InvariantCulture);
                else
                    converted = null;
                if (converted != null)
                {
                    value = (T)converted;
                    return true;
                }
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException) { }
            component.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Data conversion failed from {data.GetType().Name} to {typeof(T).Name}");
            return false;
        }

        private DataTree<object> Output(int index)
        {
            DataTree<object> data = component.Params.Output[index].VolatileData;
            data.Clear();
            return data;
        }

        public bool SetData(int index, object data)
        {
            Output(index).Add(data, new GH_Path(0));
            return true;
        }

        public bool SetDataList(int index, IEnumerable data)
        {
            Output(index).AddRange(data == null ? new object[0] : data.Cast<object>(), new GH_Path(0));
            return true;
        }

        public bool SetDataTree(int index, IGH_DataTree tree)
        {
            DataTree<object> output = Output(index);
            foreach (GH_Path path in tree.Paths)
                output.AddRange(tree.Branch(path).Cast<object>(), path);
            return true;
        }
    }

    public abstract class GH_AssemblyInfo
    {
        public virtual string Name => null;
        public virtual string Description => null;
        public virtual string AuthorName => null;
        public virtual string AuthorContact => null;
        public virtual Guid Id => Guid.Empty;
        public virtual Bitmap Icon => null;
        public virtual string Version => null;
        public virtual GH_LibraryLicense License => GH_LibraryLicense.unset;
    }

    public abstract class GH_AssemblyPriority
    {
        public abstract GH_LoadingInstruction PriorityLoad();
    }

    /// <summary>Loads plug-in libraries and keeps the objects, category icons and symbols they register.</summary>
    public class GH_ComponentServer
    {
        private readonly Dictionary<string, Bitmap> categoryIcons = new Dictionary<string, Bitmap>();
        private readonly Dictionary<string, char> categorySymbols = new Dictionary<string, char>();

        public List<GH_AssemblyInfo> Libraries { get; } = new List<GH_AssemblyInfo>();

        /// <summary>One instance of each exported object, as Grasshopper keeps for its ribbon.</summary>
        public List<GH_DocumentObject> ObjectProxies { get; } = new List<GH_DocumentObject>();

        public void AddCategoryIcon(string category, Bitmap icon) => categoryIcons[category] = icon;

        public void AddCategorySymbolName(string category, char symbol) => categorySymbols[category] = symbol;

        public Bitmap GetCategoryIcon(string category) => categoryIcons.TryGetValue(category, out var icon) ? icon : null;

        public char GetCategorySymbolName(string category) => categorySymbols.TryGetValue(category, out var symbol) ? symbol : '\0';

        /// <summary>Runs the library's priority loaders, then creates each public object it exports.</summary>
        public bool LoadLibrary(Assembly assembly)
        {
            Type[] types = assembly.GetExportedTypes().Where(type => !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null).ToArray();
            foreach (Type type in types.Where(type => typeof(GH_AssemblyPriority).IsAssignableFrom(type)))
            {
                if (((GH_AssemblyPriority)Activator.CreateInstance(type)).PriorityLoad() != GH_LoadingInstruction.Proceed)
                    return false;
            }
            Libraries.AddRange(types.Where(type => typeof(GH_AssemblyInfo).IsAssignableFrom(type)).Select(type => (GH_AssemblyInfo)Activator.CreateInstance(type)));
            ObjectProxies.AddRange(types.Where(type => typeof(GH_DocumentObject).IsAssignableFrom(type)).Select(type => (GH_DocumentObject)Activator.CreateInstance(type)));
            return true;
        }

        /// <summary>A new instance of the object with this id, or null.</summary>
        public GH_DocumentObject EmitObject(Guid id)
        {
            GH_DocumentObject proxy = ObjectProxies.FirstOrDefault(obj => obj.ComponentGuid == id);
            return proxy == null ? null : (GH_DocumentObject)Activator.CreateInstance(proxy.GetType());
        }
    }
}

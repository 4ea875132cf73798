// A plain stand-in for Revit and Rhino.Inside.Revit (a CAD host and its bridge, not rebuilt here). It holds
// only the types and members that CodeCheck's Compliance tab calls. The active document is the JSON file
// named by the environment variable REVIT_DOCUMENT (see sample.json), else an empty one; like Revit, each collector hands
// out new wrappers of the document's elements, so the same element read twice is not the same object.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI;
using Newtonsoft.Json.Linq;

namespace Autodesk.Revit.DB
{
    public enum BuiltInCategory { INVALID, OST_ProjectInformation, OST_Levels, OST_Floors, OST_Rooms }

    public enum BuiltInParameter { PROJECT_ADDRESS, LEVEL_IS_STRUCTURAL, LEVEL_IS_BUILDING_STORY, HOST_AREA_COMPUTED }

    public class ElementId
    {
        public ElementId(int id) { IntegerValue = id; }

        public int IntegerValue { get; }
    }

    public class Parameter
    {
        private readonly object value;

        internal Parameter(object value) { this.value = value; }

        public bool HasValue => value != null;

        public string AsString() => value as string;

        public int AsInteger() => Convert.ToInt32(value);

        public double AsDouble() => Convert.ToDouble(value);
    }

    public class Element
    {
        internal readonly Dictionary<BuiltInParameter, Parameter> parameters = new Dictionary<BuiltInParameter, Parameter>();

        public ElementId Id { get; internal set; }

        public virtual string Name { get; set; }

        internal BuiltInCategory BuiltInCategory { get; set; }

        /// <summary>Null when the element has no such parameter.</summary>
        public Parameter get_Parameter(BuiltInParameter parameter) => parameters.TryGetValue(parameter, out var p) ? p : null;

        internal Element Wrap() => (Element)MemberwiseClone();
    }

    public class ProjectInfo : Element { }

    public class Level : Element
    {
        public double Elevation { get; internal set; }
    }

    public class FloorType : Element { }

    public class Floor : Element
    {
        public ElementId LevelId { get; internal set; }

        public FloorType FloorType { get; internal set; }
    }

    public class SpatialElement : Element
    {
        public Level Level { get; internal set; }

        public double Area { get; internal set; }

        public double Perimeter { get; internal set; }
    }

    public class SiteLocation
    {
        public string PlaceName { get; internal set; }
    }

    public class Document
    {
        internal readonly List<Element> elements = new List<Element>();

        public SiteLocation SiteLocation { get; internal set; }

        public Element GetElement(ElementId id) => elements.FirstOrDefault(e => e.Id.IntegerValue == id.IntegerValue);

        private T Add<T>(T element, BuiltInCategory category) where T : Element
        {
            element.Id = new ElementId(elements.Count + 1);
            element.BuiltInCategory = category;
            elements.Add(element);
            return element;
        }

        /// <summary>
        /// Reads a document: SiteLocation, ProjectAddress, Levels (Name, Elevation, Structural, BuildingStory), Floors (Level,
        /// Type, Area) and Rooms (Name, Level, Perimeter, Area); floors and rooms name their level.
        /// </summary>
        internal static Document Load(string path)
        {
            JObject json = JObject.Parse(File.ReadAllText(path));
            var doc = new Document { SiteLocation = new SiteLocation { PlaceName = (string)json["SiteLocation"] } };
            var info = doc.Add(new ProjectInfo { Name = "Project Information" }, BuiltInCategory.OST_ProjectInformation);
            info.parameters[BuiltInParameter.PROJECT_ADDRESS] = new Parameter((string)json["ProjectAddress"]);
            foreach (JToken l in json["Levels"] ?? new JArray())
            {
                var level = doc.Add(new Level { Name = (string)l["Name"], Elevation = (double)l["Elevation"] }, BuiltInCategory.OST_Levels);
                level.parameters[BuiltInParameter.LEVEL_IS_STRUCTURAL] = new Parameter((bool?)l["Structural"] == true ? 1 : 0);
                level.parameters[BuiltInParameter.LEVEL_IS_BUILDING_STORY] = new Parameter((bool?)l["BuildingStory"] == true ? 1 : 0);
            }
            Func<JToken, Level> levelOf = token => doc.elements.OfType<Level>().First(level => level.Name == (string)token["Level"]);
            foreach (JToken f in json["Floors"] ?? new JArray())
            {
                var floor = doc.Add(new Floor { Name = "Floor", LevelId = levelOf(f).Id, FloorType = new FloorType { Name = (string)f["Type"] } }, BuiltInCategory.OST_Floors);
                floor.parameters[BuiltInParameter.HOST_AREA_COMPUTED] = new Parameter((double?)f["Area"]);
            }
            foreach (JToken r in json["Rooms"] ?? new JArray())
            {
                doc.Add(new Room { Name = (string)r["Name"], Level = levelOf(r), Perimeter = (double)r["Perimeter"], Area = (double)r["Area"] }, BuiltInCategory.OST_Rooms);
            }
            return doc;
        }
    }

    public class FilteredElementCollector : IEnumerable<Element>
    {
        private IEnumerable<Element> elements;

        /// <summary>
        /// With no OfClass or OfCategory call this collector lists every element, whereas Revit
        /// throws when a collector with no filter applied is iterated or turned into a list.
        /// </summary>
        public FilteredElementCollector(Document document) { elements = document.elements.Select(e => e.Wrap()); }

        public FilteredElementCollector OfClass(Type type)
        {
            // Any type is accepted here, whereas Revit's OfClass throws ArgumentException for
            // classes with no native counterpart, such as Room.
            elements = elements.Where(type.IsInstanceOfType);
            return this;
        }

        public FilteredElementCollector OfCategory(BuiltInCategory category)
        {
            elements = elements.Where(e => e.BuiltInCategory == category);
            return this;
        }

        public IList<Element> ToElements() => elements.ToList();

        public IEnumerator<Element> GetEnumerator() => elements.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

namespace Autodesk.Revit.DB.Architecture
{
    public class Room : SpatialElement { }
}

namespace Autodesk.Revit.UI
{
    public class UIDocument
    {
        public Document Document { get; internal set; }
    }

    public class UIApplication
    {
        public UIDocument ActiveUIDocument { get; internal set; }
    }
}

namespace RhinoInside.Revit
{
    public static class Revit
    {
        /// <summary>The running Revit, with the document named by REVIT_DOCUMENT open, or an empty one.</summary>
        public static UIApplication ActiveUIApplication
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("REVIT_DOCUMENT");
                // Each read makes a new application and, with REVIT_DOCUMENT set, parses the file
                // again, whereas Rhino.Inside.Revit returns the application it runs in.
                return new UIApplication { ActiveUIDocument = new UIDocument { Document = string.IsNullOrEmpty(path) ? new Document() : Document.Load(path) } };
            }
        }
    }
}

// Stand-in for the Grasshopper host (Grasshopper.dll is not served by any registry): its settings store.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Grasshopper.Kernel
{
    /// <summary>
    /// Named settings kept in one file per name (Grasshopper/NAME.xml in the user's application data
    /// folder), read when the store is created and written by WritePersistentSettings.
    /// </summary>
    public class GH_SettingsServer
    {
        private readonly string path;
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public GH_SettingsServer(string name)
        {
            path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Grasshopper", name + ".xml");
            if (File.Exists(path))
                values = XElement.Load(path).Elements("entry").ToDictionary(e => (string)e.Attribute("key"), e => e.Value);
        }

        public string GetValue(string key, string defaultValue) => values.TryGetValue(key, out var value) ? value : defaultValue;

        public void SetValue(string key, string value) => values[key] = value;

        public void WritePersistentSettings()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            new XElement("settings", values.Select(v => new XElement("entry", new XAttribute("key", v.Key), v.Value))).Save(path);
        }
    }
}

/*
 * Fills a drop-down list from the BuildingClasses CSV resource, with one item per distinct value
 * in its Building Class column, in first-seen order. Each item shows the class and sends it
 * wrapped in double quotes, so the list's value is read as text.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;

namespace CodeCheck.ZoningCode
{
    public class BuildingClassPicker : GH_ValueList
    {
        public override Guid ComponentGuid { get; } = new Guid("76E7D65F-C627-4FF6-B3C2-39D3B819DE02");

        public List<GH_ValueListItem> ListItems;
        public GH_ValueListAttributes instanceAttributes;

        public BuildingClassPicker() : base()
        {
            base.ListItems.Clear();
            ListMode = GH_ValueListMode.DropDown;
            Name = "Building Class Picker";
            NickName = "Building Class";
            Category = CodeCheckSettings.category;
            SubCategory = Helper.subCategory;
            CreateAttributes();

            ListItems = new List<GH_ValueListItem>();
            List<string> added = new List<string>();
            string csv = Encoding.UTF8.GetString(Properties.Resources.BuildingClasses);
            using (StringReader reader = new StringReader(csv))
            {
                // The first line must be the header row. The column is found by name, so column
                // order may change. A missing header gives index -1, and row[-1] then throws.
                string[] headers = reader.ReadLine().Split(',');
                int buildingClassIndex = Array.IndexOf(headers, "Building Class");
                int descriptionIndex = Array.IndexOf(headers, "Description");
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    // Each row is split on every comma, so fields must not contain commas.
                    string[] row = line.Split(',');
                    string buildingClass = row[buildingClassIndex];
                    // The added list drops repeats, so a class shared by several rows appears
                    // once.
                    if (!added.Contains(buildingClass))
                    {
                        added.Add(buildingClass);
                        // For example, class A1 is shown as A1 and sends "A1".
                        base.ListItems.Add(new GH_ValueListItem(buildingClass, $"\"{buildingClass}\""));
                    }
                }
            }
        }
        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override Bitmap Icon => Properties.Resources.BuildingClassPicker;
    }
}

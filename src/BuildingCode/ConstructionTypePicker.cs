using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Drawing;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using CodeCheck.Compliance;

namespace CodeCheck.BuildingCode
{
    /// <summary>
    /// A dropdown of the distinct construction types, read from the same embedded table as the
    /// subtype picker.
    /// </summary>
    public class ConstructionTypePicker : GH_ValueList
    {
        public List<GH_ValueListItem> ListItems;
        public GH_ValueListAttributes instanceAttributes;
        public override Guid ComponentGuid { get; } = new Guid("43F6D784-A5AE-4C27-9907-9FFF20A0F43F");

        public ConstructionTypePicker() : base()
        {
            base.ListItems.Clear();
            this.ListMode = GH_ValueListMode.DropDown;

            // Set ValueList Name and NickName
            Name = "Construction Type Picker";

            NickName = "Construction Type";

            // Set ValueList Category
            Category = CodeCheckSettings.category;

            // Set ValueList SubCategory
            SubCategory = Helper.subCategory;

            // Update ValueList attributes
            CreateAttributes();

            ListItems = new List<GH_ValueListItem>();

            // Create a list to store the added construction types
            List<string> types = new List<string>();

            // Read the construction data from the embedded resource
            using (var reader = new StringReader(Encoding.UTF8.GetString(Properties.Resources.AllowableBuildingHeight)))
            {
                // The first line must be the header and must contain "Construction Type".
                // Otherwise the index is -1 and the column lookup throws. Fields are split on bare
                // commas, so values cannot contain commas.
                var headers = reader.ReadLine().Split(',');
                int typeIndex = Array.IndexOf(headers, "Construction Type");

                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    var columns = line.Split(',');
                    string type = columns[typeIndex];

                    // Check if the construction type has already been added to the list
                    if (!types.Contains(type))
                    {
                        // Add construction type to the list
                        types.Add(type);

                        // Add construction type to the ValueList
                        base.ListItems.Add(new GH_ValueListItem(type, "\"" + type + "\""));
                    }
                }
            }
        }

        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override Bitmap Icon
        {
            get { return Properties.Resources.ConstructionTypePicker; }
        }
    }
}

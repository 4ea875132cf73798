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
    /// A dropdown of the distinct construction subtypes, built once in the constructor from the
    /// embedded CSV table.
    /// </summary>
    public class ConstructionSubtypePicker : GH_ValueList
    {
        public List<GH_ValueListItem> ListItems;
        public GH_ValueListAttributes instanceAttributes;
        public override Guid ComponentGuid { get; } = new Guid("9CFAEA32-7E02-43C6-AD2D-1B951C8EF967");

        public ConstructionSubtypePicker() : base()
        {
            base.ListItems.Clear();
            this.ListMode = GH_ValueListMode.DropDown;

            // Set ValueList Name and NickName
            Name = "Construction Subtype Picker";

            NickName = "Construction Subtype";

            // Set ValueList Category
            Category = CodeCheckSettings.category;

            // Set ValueList SubCategory
            SubCategory = Helper.subCategory;

            // Update ValueList attributes
            CreateAttributes();

            ListItems = new List<GH_ValueListItem>();

            // Create a list to store the added construction subtypes
            List<string> subtypes = new List<string>();

            // Read the construction data from the embedded resource
            using (var reader = new StringReader(Encoding.UTF8.GetString(Properties.Resources.AllowableBuildingHeight)))
            {
                // The first line must be the header and must contain "Construction Subtype".
                // Otherwise the index is -1 and the column lookup throws. Fields are split on bare
                // commas, so values cannot contain commas.
                var headers = reader.ReadLine().Split(',');
                int subtypeIndex = Array.IndexOf(headers, "Construction Subtype");

                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    var columns = line.Split(',');
                    string subtype = columns[subtypeIndex];

                    // Check if the construction subtype has already been added to the list
                    if (!subtypes.Contains(subtype))
                    {
                        // Add construction subtype to the list
                        subtypes.Add(subtype);

                        // Add construction subtype to the ValueList
                        base.ListItems.Add(new GH_ValueListItem(subtype, "\"" + subtype + "\""));
                    }
                }
            }
        }

        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override Bitmap Icon
        {
            get { return Properties.Resources.ConstructionSubtypePicker; }
        }
    }
}

/*
 * Fills a drop-down list from the ZoningDistricts CSV resource, with one item per distinct
 * District value, in first-seen order. The file has several rows per district, one for each notes
 * option, and these collapse into one item. Each item sends the district quoted, so it is read as
 * text.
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
    public class ZoningDistrictPicker : GH_ValueList
    {
        public override Guid ComponentGuid { get; } = new Guid("B8CBF93F-47E9-455E-8A2D-4DE90AAFD5D5");

        public List<GH_ValueListItem> ListItems;
        public GH_ValueListAttributes instanceAttributes;

        public ZoningDistrictPicker() : base()
        {
            base.ListItems.Clear();
            ListMode = GH_ValueListMode.DropDown;
            Name = "Zoning District Picker";
            NickName = "Zoning District";
            Category = CodeCheckSettings.category;
            SubCategory = Helper.subCategory;
            CreateAttributes();

            ListItems = new List<GH_ValueListItem>();
            List<string> added = new List<string>();
            string csv = Encoding.UTF8.GetString(Properties.Resources.ZoningDistricts);
            using (StringReader reader = new StringReader(csv))
            {
                string[] headers = reader.ReadLine().Split(',');
                // GetMaxFAR compares picks against the first column by position, not by this
                // header. The District column must stay first for picks to match rows.
                int districtIndex = Array.IndexOf(headers, "District");
                int descriptionIndex = Array.IndexOf(headers, "Description");
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    string[] row = line.Split(',');
                    string district = row[districtIndex];
                    // The added list drops the repeated rows of a district, so it appears once.
                    if (!added.Contains(district))
                    {
                        added.Add(district);
                        base.ListItems.Add(new GH_ValueListItem(district, $"\"{district}\""));
                    }
                }
            }
        }
        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override Bitmap Icon => Properties.Resources.ZoningDistrictPicker;
    }
}

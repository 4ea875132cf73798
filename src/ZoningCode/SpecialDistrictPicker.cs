/*
 * Fills a drop-down list from the SpecialDistricts CSV resource, with one item per distinct
 * Special District value, in first-seen order. Unlike the other CSV pickers, each item shows the
 * row's Description but sends the quoted district code. Users pick by name while downstream
 * components receive the code.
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
    public class SpecialDistrictPicker : GH_ValueList
    {
        public override Guid ComponentGuid { get; } = new Guid("50F07F19-0AC1-461F-8A13-FDD7976582FD");

        public List<GH_ValueListItem> ListItems;
        public GH_ValueListAttributes instanceAttributes;

        public SpecialDistrictPicker() : base()
        {
            base.ListItems.Clear();
            ListMode = GH_ValueListMode.DropDown;
            Name = "Special District Picker";
            NickName = "Special District";
            Category = CodeCheckSettings.category;
            SubCategory = Helper.subCategory;
            CreateAttributes();

            ListItems = new List<GH_ValueListItem>();
            List<string> added = new List<string>();
            string csv = Encoding.UTF8.GetString(Properties.Resources.SpecialDistricts);
            using (StringReader reader = new StringReader(csv))
            {
                // Both columns are found by header name. If either header is missing, its index is
                // -1 and the first row read throws.
                string[] headers = reader.ReadLine().Split(',');
                int specialDistrictIndex = Array.IndexOf(headers, "Special District");
                int descriptionIndex = Array.IndexOf(headers, "Description");
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    // Each row is split on every comma, so a description containing a comma would
                    // shift the columns.
                    string[] row = line.Split(',');
                    string specialDistrict = row[specialDistrictIndex];
                    string description = row[descriptionIndex];

                    // Only the first row for each code is used, so later rows with another
                    // description for the same code are ignored.
                    if (!added.Contains(specialDistrict))
                    {
                        added.Add(specialDistrict);
                        base.ListItems.Add(new GH_ValueListItem(description, $"\"{specialDistrict}\""));
                    }
                }
            }
        }
        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override Bitmap Icon => Properties.Resources.SpecialDistrictPicker;
    }
}

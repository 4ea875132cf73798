/*
 * Builds a drop-down value list of the distinct occupancy classifications found in the embedded
 * allowable building height table. The constructor configures the list, then reads the table's
 * header row to locate the "Occupancy Classification" column. It adds each value not already seen,
 * in first-seen order. The quoted item expressions pass the chosen value on as text to the
 * Occupancy Use inputs of the lookup components.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Windows.Forms;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using System.Security.Permissions;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using Newtonsoft.Json;
using System.Text;


namespace CodeCheck.BuildingCode
{
    public class OccupancyUsePicker : GH_ValueList
    {
        /// <summary>
        /// Shares its name with the inherited list; entries shown in the drop-down are added
        /// through base.ListItems.
        /// </summary>
        public List<GH_ValueListItem> ListItems;
        public GH_ValueListAttributes instanceAttributes;

        public OccupancyUsePicker()
        {
            // Removes the default entries before the table values are added.
            base.ListItems.Clear();
            this.ListMode = GH_ValueListMode.DropDown;
            this.Name = "Occupancy Use Picker";
            this.NickName = "Occupancy Use";
            this.Category = CodeCheckSettings.category;
            this.SubCategory = Helper.subCategory;
            this.CreateAttributes();
            this.ListItems = new List<GH_ValueListItem>();
            // Tracks values already added, since many table rows repeat the same occupancy.
            List<string> seen = new List<string>();
            using (StringReader reader = new StringReader(Encoding.UTF8.GetString(Properties.Resources.AllowableBuildingHeight)))
            {
                string line;
                string[] headers = reader.ReadLine().Split(',');
                // The column is located by header name rather than by position.
                int index = Array.IndexOf(headers, "Occupancy Classification");
                while ((line = reader.ReadLine()) != null)
                {
                    string[] row = line.Split(',');
                    string value = row[index];
                    if (!seen.Contains(value))
                    {
                        seen.Add(value);
                        // Label is the raw value; the quoted expression makes the output text that
                        // the lookup comparisons can match.
                        base.ListItems.Add(new GH_ValueListItem(value, "\"" + value + "\""));
                    }
                }
            }
        }

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.primary; }
        }

        public override Guid ComponentGuid { get; } = new Guid("73BACE51-1C1F-4BF7-84CE-48777F576A9A");

        protected override Bitmap Icon
        {
            get
            {
                return Properties.Resources.OccupancyUsePicker;
            }
        }

    }
}

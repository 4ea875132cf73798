/*
 * Builds a drop-down value list of the distinct sprinkler system values found in the embedded
 * allowable building height table. The constructor sets the list mode, names and panel placement,
 * then reads the table header to locate the "Sprinkler System" column. It adds each value the
 * first time it appears, so the entries follow table order. The chosen value feeds the Sprinkler
 * Type inputs of the lookup components.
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
    public class SprinklerTypePicker : GH_ValueList
    {
        /// <summary>
        /// Shares its name with the inherited list; the drop-down entries are added through
        /// base.ListItems.
        /// </summary>
        public List<GH_ValueListItem> ListItems;
        public GH_ValueListAttributes instanceAttributes;

        public SprinklerTypePicker()
        {
            // Clears default entries so only table values remain.
            base.ListItems.Clear();
            this.ListMode = GH_ValueListMode.DropDown;
            this.Name = "Sprinkler Type Picker";
            this.NickName = "Sprinkler Type";
            this.Category = CodeCheckSettings.category;
            this.SubCategory = Helper.subCategory;
            this.CreateAttributes();
            this.ListItems = new List<GH_ValueListItem>();
            // Records values already added so each sprinkler type appears once, however many rows
            // repeat it.
            List<string> seen = new List<string>();
            using (StringReader reader = new StringReader(Encoding.UTF8.GetString(Properties.Resources.AllowableBuildingHeight)))
            {
                string line;
                string[] headers = reader.ReadLine().Split(',');
                // The column is found by header name, so its position in the table may change.
                int index = Array.IndexOf(headers, "Sprinkler System");
                while ((line = reader.ReadLine()) != null)
                {
                    string[] row = line.Split(',');
                    string value = row[index];
                    if (!seen.Contains(value))
                    {
                        seen.Add(value);
                        // Quoted so the value is emitted as text and compares equal to the table's
                        // sprinkler column in the lookups.
                        base.ListItems.Add(new GH_ValueListItem(value, "\"" + value + "\""));
                    }
                }
            }
        }

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.primary; }
        }

        public override Guid ComponentGuid { get; } = new Guid("1508A123-C7C1-4779-BC3F-FDF61935435B");

        protected override Bitmap Icon
        {
            get
            {
                return Properties.Resources.SprinklerTypePicker;
            }
        }

    }
}

/*
 * Provides a drop-down value list with the two occupancy type strings that GetAllowableArea
 * branches on. The constructor clears the list's default items and sets the mode, names and panel
 * placement. It then adds the two entries.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO.Compression;
using System.Windows.Forms;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using System.Security.Permissions;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using Newtonsoft.Json;


namespace CodeCheck.BuildingCode
{
    public class OccupancyTypePicker : GH_ValueList
    {
        /// <summary>
        /// Hides the inherited ListItems; the constructor adds entries through base.ListItems
        /// instead.
        /// </summary>
        public List<GH_ValueListItem> ListItems;
        public GH_ValueListAttributes instanceAttributes;

        public OccupancyTypePicker()
        {
            // Clears the default entries a new value list starts with, so only the two entries
            // below appear.
            base.ListItems.Clear();
            this.ListMode = GH_ValueListMode.DropDown;
            this.Name = "Occupancy Type Picker";
            this.NickName = "Occupancy Type";
            this.Category = CodeCheckSettings.category;
            this.SubCategory = Helper.subCategory;
            this.CreateAttributes();
            // The expression is quoted so it evaluates to text; that text must equal
            // GetAllowableArea's comparison strings exactly.
            base.ListItems.Add(new GH_ValueListItem("Single", "\"" + "Single-Occupancy" + "\""));
            base.ListItems.Add(new GH_ValueListItem("Mixed", "\"" + "Mixed-Occupancy" + "\""));
        }

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.primary; }
        }

        public override Guid ComponentGuid { get; } = new Guid("2951D95F-041C-43A2-9DCB-7909B3CA502E");

        protected override Bitmap Icon
        {
            get
            {
                return Properties.Resources.OccupancyTypePicker;
            }
        }

    }
}

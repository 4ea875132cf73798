/*
 * Offers a fixed drop-down of four limited height districts. Each item shows its short code and
 * sends a quoted label built from that code.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace CodeCheck.ZoningCode
{
    public class LimitedHeightDistrictPicker : GH_ValueList
    {
        public override Guid ComponentGuid { get; } = new Guid("9D859EFA-33C7-48B4-8C65-3948EA93863B");

        public List<GH_ValueListItem> ListItems;
        public GH_ValueListAttributes instanceAttributes;

        public LimitedHeightDistrictPicker() : base()
        {
            // Clears the base list's default items first, so only these four entries remain.
            base.ListItems.Clear();
            ListMode = GH_ValueListMode.DropDown;
            Name = "Limited Height District Picker";
            NickName = "Limited Height District";
            Category = CodeCheckSettings.category;
            SubCategory = Helper.subCategory;
            CreateAttributes();

            // Choosing 1A sends LH - 1A. The surrounding quotes make the item read as text.
            base.ListItems.Add(new GH_ValueListItem("1", "\"LH - 1\""));
            base.ListItems.Add(new GH_ValueListItem("1A", "\"LH - 1A\""));
            base.ListItems.Add(new GH_ValueListItem("2", "\"LH - 2\""));
            base.ListItems.Add(new GH_ValueListItem("3", "\"LH - 3\""));
        }
        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override Bitmap Icon => Properties.Resources.LimitedHeightDistrictPicker;
    }
}

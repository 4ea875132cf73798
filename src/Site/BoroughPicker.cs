/*
 * Offers a drop-down list of the five NYC boroughs. Each item sends its numeric code, not its
 * name, matching the codes listed in the Borough input descriptions.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace CodeCheck.Site
{
    public class BoroughPicker : GH_ValueList
    {
        public override Guid ComponentGuid { get; } = new Guid("3A221842-CEB7-4336-8FF0-8B7649B46B12");

        public List<GH_ValueListItem> ListItems;
        public GH_ValueListAttributes instanceAttributes;

        public BoroughPicker() : base()
        {
            // Removes the default items the base value list starts with, so only the five boroughs
            // remain.
            base.ListItems.Clear();
            ListMode = GH_ValueListMode.DropDown;
            Name = "Borough Picker";
            NickName = "Borough";
            Category = CodeCheckSettings.category;
            SubCategory = Helper.subCategory;
            CreateAttributes();

            // The display name comes first and the sent value second, so choosing Bronx outputs
            // the text 2.
            base.ListItems.Add(new GH_ValueListItem("Manhattan", "1"));
            base.ListItems.Add(new GH_ValueListItem("Bronx", "2"));
            base.ListItems.Add(new GH_ValueListItem("Brooklyn", "3"));
            base.ListItems.Add(new GH_ValueListItem("Queens", "4"));
            base.ListItems.Add(new GH_ValueListItem("Staten Island", "5"));
        }
        public override GH_Exposure Exposure => GH_Exposure.secondary;
        protected override Bitmap Icon => Properties.Resources.BoroughPicker;
    }
}

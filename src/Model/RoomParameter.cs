/*
 * Defines a standalone parameter that holds RoomGoo items, listed in the fourth toolbar group of
 * the Model subcategory.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using System;

namespace CodeCheck.Model
{
    public class RoomParameter : GH_Param<RoomGoo>
    {
        /// <summary>
        /// Saved files identify this parameter by this GUID, so it must not change.
        /// </summary>
        public override Guid ComponentGuid { get; } = new Guid("E611B57E-5761-4588-AF44-07E1F9A263BC");

        public RoomParameter()
          : base("Room", "Room", "Contains a collection of rooms", priroNexSettings.category, Helper.subCategory, GH_ParamAccess.item) { }

        public override GH_Exposure Exposure => GH_Exposure.quarternary;

        protected override System.Drawing.Bitmap Icon => Properties.Resources.Room;
    }
}

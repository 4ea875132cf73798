/*
 * Declares a Grasshopper parameter holding DoorGoo items, so doors can be stored and passed on in
 * the same tertiary section as DoorInspector.
 */
using System;
using Grasshopper.Kernel;

namespace CodeCheck.Model
{
    public class DoorParameter : GH_Param<DoorGoo>
    {
        public override Guid ComponentGuid => new Guid("F5967F52-7C3C-4235-A9D0-FDF9D6773587");
        public DoorParameter() : base("Door", "Door", "Contains a collection of doors", priroNexSettings.category, Helper.subCategory, GH_ParamAccess.item) { }

        public override GH_Exposure Exposure => GH_Exposure.tertiary;
        protected override System.Drawing.Bitmap Icon => Properties.Resources.Door;
    }
}

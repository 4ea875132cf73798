/*
 * Defines a standalone parameter that holds WallGoo items, listed in the fourth toolbar group of
 * the Model subcategory.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using System;

namespace CodeCheck.Model
{
    public class WallParameter : GH_Param<WallGoo>
    {
        /// <summary>
        /// Saved files identify this parameter by this GUID, so it must not change.
        /// </summary>
        public override Guid ComponentGuid { get; } = new Guid("92D3761A-F12C-4EA3-BEE2-BA0FA37B0ECF");

        public WallParameter()
          : base("Wall", "Wall", "Contains a collection of walls", priroNexSettings.category, Helper.subCategory, GH_ParamAccess.item) { }

        public override GH_Exposure Exposure => GH_Exposure.quarternary;

        protected override System.Drawing.Bitmap Icon => Properties.Resources.Wall;
    }
}

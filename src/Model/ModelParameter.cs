/*
 * Defines a standalone parameter that holds ModelGoo items, listed in the fourth toolbar group of
 * the Model subcategory.
 */
using Grasshopper.Kernel;
using System;

namespace CodeCheck.Model
{
    public class ModelParameter : GH_Param<ModelGoo>
    {
        /// <summary>
        /// Saved files identify this parameter by this GUID, so it must not change.
        /// </summary>
        public override Guid ComponentGuid { get; } = new Guid("5E382E30-764A-4C6B-99D1-36C9B9FCAC4C");

        public ModelParameter()
          : base("Model", "Model", "Contains a collection of residential apartment complex models", priroNexSettings.category, Helper.subCategory, GH_ParamAccess.item) { }

        public override GH_Exposure Exposure => GH_Exposure.quarternary;

        protected override System.Drawing.Bitmap Icon => Properties.Resources.Model;
    }
}

/*
 * Computes a frontage area increase factor from the frontage perimeter, the total building
 * perimeter and paired lists of wall lengths and frontage widths. SolveInstance requires all four
 * inputs and rejects frontage below a quarter of the perimeter and unequal list counts. It then
 * forms a length-weighted average width W, capped at 30. The result scales the frontage share
 * above 25% by W / 30 and is a fraction, which GetAllowableArea multiplies directly by the
 * nonsprinklered tabular factor.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO.Compression;
using System.Windows.Forms;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using System.Security.Permissions;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using Newtonsoft.Json;


namespace CodeCheck.BuildingCode
{
    public class GetAreaIncreaseFactor : GH_Component
    {
        public GetAreaIncreaseFactor() : base("Get Area Increase Factor", "GAIF", "Retrieve area increase factor dur to frontage based on Section BC 506.3 of the 2022 New York City Building Code",
          CodeCheckSettings.category, Helper.subCategory)
        {
            this.Message = new CodeCheckInfo().Version;
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddNumberParameter("Frontage Perimeter", "FP", "Building perimeter fronting on a public way or open space with at least 20 feet of distance", GH_ParamAccess.item);
            pManager.AddNumberParameter("Building Perimeter", "BP", "Perimeter of the entire building in feet", GH_ParamAccess.item);
            pManager.AddNumberParameter("Perimeter Lengths", "PL", "Perimeters lengths of the exterior perimeter wall in feet", GH_ParamAccess.list);
            pManager.AddNumberParameter("Frontage Widths", "FW", "Frontage widths associated with the exterior perimeter wall in feet", GH_ParamAccess.list);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddNumberParameter("Area Increase Factor", "AIF", "Area increase factor due to frontage in percent based on Section 506.3 of the 2022 New York City Building Code", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            double frontagePerimeter = -1;
            double buildingPerimeter = -1;
            List<double> lengths = new List<double>();
            List<double> widths = new List<double>();
            // Each input is required; a missing one ends the solve with no output.
            if (!DA.GetData(0, ref frontagePerimeter)) { return; }
            if (!DA.GetData(1, ref buildingPerimeter)) { return; }
            if (!DA.GetDataList(2, lengths)) { return; }
            if (!DA.GetDataList(3, widths)) { return; }
            // Example: a 400-foot perimeter needs at least 100 feet of frontage.
            if (frontagePerimeter < buildingPerimeter * 0.25)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Frontage perimeter must be at least 25% of the building perimeter.");
                return;
            }
            // Lengths and widths are paired by index, so their counts must match.
            if (lengths.Count != widths.Count)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Lengths and widths lists must have the same size.");
                return;
            }
            double f = 0;
            for (int i = 0; i < lengths.Count; i++)
            {
                // Accumulates length × width; dividing by the frontage perimeter below turns this
                // into a weighted mean width.
                f += lengths[i] * widths[i];
            }
            // Example: lengths 100 and 100 with widths 20 and 40 give f = 6000. With frontage 200,
            // W = 6000 / 200 = 30, exactly at the cap.
            double W = Math.Min(f / frontagePerimeter, 30);
            // Continuing: a building perimeter of 400 gives (200 / 400 − 0.25) × (30 / 30) = 0.25,
            // a 25% increase as a fraction.
            double AIF = (frontagePerimeter / buildingPerimeter - 0.25) * (W / 30);
            DA.SetData(0, AIF);
        }

        public override Guid ComponentGuid { get; } = new Guid("AE3B068D-1BA0-4387-918E-67EE141C0AB0");

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.secondary; }
        }

        protected override Bitmap Icon
        {
            get
            {
                return Properties.Resources.GetAreaIncreaseFactor;
            }
        }
    }
}

/*
 * Computes an allowable building area from tabular area factors, a frontage increase and the story
 * count. SolveInstance reads five required inputs in order and stops with no output if any is
 * missing. It rejects story counts below one, then branches on the exact occupancy string. Single
 * occupancy multiplies the per-story value by the story count. Mixed occupancy above three stories
 * must also pass a per-story area check before the value is output. The quoted expressions in
 * OccupancyTypePicker evaluate to the two strings compared here.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO.Compression;
using System.Windows.Forms;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using System.Security.Permissions;
using System.Reflection;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using Newtonsoft.Json;


namespace CodeCheck.BuildingCode
{
    public class GetAllowableArea : GH_Component
    {
        public GetAllowableArea() : base("Get Allowable Area", "GAA", "Retrieve allowable area based on Section BC 506.2 of the 2022 New York City Building Code",
          CodeCheckSettings.category, Helper.subCategory)
        {
            // The version string from CodeCheckInfo is shown as the component's message on the
            // canvas.
            this.Message = new CodeCheckInfo().Version;
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Occupancy Type", "OT", "", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Number of Stories", "S", "", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Tabular Allowable Area Factor (Actual)", "AT", "Tabular allowable area factor based on Table 506.2 of the 2022 New York City Building Code", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Tabular Allowable Area Factor (NS)", "NS", "Tabular allowable area factor for nonsprinklered buildings based on Table 506.2  of the 2022 New York City Building Code, irrespective of sprinklered status", GH_ParamAccess.item);
            pManager.AddNumberParameter("Area Increase Factor", "AIF", "Area increase factor due to frontage in percent based on Section 506.3 of the 2022 New York City Building Code", GH_ParamAccess.item);
            pManager.AddNumberParameter("Areas", "A", "Areas of each story in square feet", GH_ParamAccess.list);
            // Only the per-story areas (the sixth input, index 5) are optional, because only the
            // mixed-occupancy branch above three stories reads them.
            pManager[5].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddNumberParameter("Allowable Area", "AA", "Allowable Area in square feet", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            string occupancyType = null;
            int numStories = 1;
            int tabularAreaActual = -1;
            int tabularAreaNS = -1;
            double areaIncreaseFactor = -1;
            List<double> areas = new List<double>();
            // Each required input must be supplied; a failed GetData ends the solve with no
            // output, so the -1 defaults never reach the formulas.
            if (!DA.GetData(0, ref occupancyType)) { return; }
            if (!DA.GetData(1, ref numStories)) { return; }
            if (!DA.GetData(2, ref tabularAreaActual)) { return; }
            if (!DA.GetData(3, ref tabularAreaNS)) { return; }
            if (!DA.GetData(4, ref areaIncreaseFactor)) { return; }
            // The return value is ignored. With no areas connected, the list holds no items, so a
            // mixed-occupancy building over three stories then fails the count check below.
            DA.GetDataList(5, areas);
            // Zero or negative story counts are rejected before any arithmetic.
            if (numStories < 1)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Number of stories must be greater than 0.");
                return;
            }
            // -1 remains the output only when the occupancy string matches neither branch.
            double allowableArea = -1;
            if (occupancyType == "Single-Occupancy")
            {
                // The increase factor is multiplied in directly, so it is expected as a fraction,
                // as GetAreaIncreaseFactor produces it. Example: AT 12000, NS 9000, AIF 0.5 and 3
                // stories give (12000 + 4500) × 3 = 49500.
                allowableArea = (tabularAreaActual + tabularAreaNS * areaIncreaseFactor) * numStories;
            }
            else if (occupancyType == "Mixed-Occupancy")
            {
                // Mixed occupancy outputs the per-story value without multiplying by the story
                // count.
                allowableArea = tabularAreaActual + tabularAreaNS * areaIncreaseFactor;
                // Buildings of one to three stories skip the per-story check.
                if (numStories > 3)
                {
                    if (areas == null)
                    {
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Missing areas for each story.");
                        return;
                    }
                    // One area per story is needed so that every story contributes a ratio to the
                    // sum.
                    if (areas.Count != numStories)
                    {
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Number of areas does not match number of stories.");
                        return;
                    }
                    double areaCheck = 0;
                    for (int f = 0; f < areas.Count; f++)
                    {
                        // Example: allowable 16500 and five stories of 15000 each give 5 × 0.909 ≈
                        // 4.55. That exceeds 4 and blocks the output.
                        areaCheck += areas[f] / allowableArea;
                    }
                    if (areaCheck > 4)
                    {
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Aggregate sum of the ratios of the actual area of each story divided by the allowable area of such stories is greater than allowed limit (4).");
                        return;
                    }
                }
            }
            else
            {
                // This branch does not return, so -1 is still written to the output alongside the
                // error.
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Invalid occupancy type.");
            }
            DA.SetData(0, allowableArea);
        }

        /// <summary>
        /// Grasshopper matches saved definitions to this component by this fixed identifier, so
        /// changing it detaches existing instances.
        /// </summary>
        public override Guid ComponentGuid { get; } = new Guid("32672C0A-D0BC-4D2F-8182-32C9238F9697");

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.secondary; }
        }

        protected override Bitmap Icon
        {
            get
            {
                return Properties.Resources.GetAllowableArea;
            }
        }
    }
}

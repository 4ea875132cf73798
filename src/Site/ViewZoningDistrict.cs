/*
 * Opens a zoning information web page in the default browser once Run is true. It picks a page
 * section from the optional district name and passes the finished address to Helper.OpenLink. The
 * helper's message is shown as a remark on success or as an error on failure.
 */
using System;

using Grasshopper;
using Grasshopper.Kernel;
using Rhino.Geometry;

namespace CodeCheck.Site
{
    public class ViewZoningDistrict : GH_Component
    {
        public override Guid ComponentGuid => new Guid("3D5DD013-6FDD-4203-A99B-C3CF6DF5B879");
        public ViewZoningDistrict() : base("View Zoning District", "VZD", "Open link with zoning district information in the default web browser", CodeCheckSettings.category, Helper.subCategory)
        {
            Message = new CodeCheckInfo().Version;
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Run defaults to false, so the component only warns until the input is switched on.
            pManager.AddBooleanParameter("Run", "R", "", GH_ParamAccess.item, false);
            pManager.AddTextParameter("Zoning District", "ZD", "A regulatory designation governing building size, usage, and restrictions within specific areas", GH_ParamAccess.item);
            pManager[1].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager) { }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            bool run = false;
            string zoningDistrict = null;

            if (!DA.GetData(0, ref run))
                return;

            // The district is optional. When it is missing it stays null, and the general zoning
            // page is opened.
            DA.GetData(1, ref zoningDistrict);
            if (!run)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Set Run to True.");
                return;
            }

            string url = "https://www.nyc.gov/content/planning/pages/zoning";

            // Determine zoning district url
            if (!string.IsNullOrEmpty(zoningDistrict))
            {
                // The first character chooses the district type, and the text before the first '-'
                // becomes the page anchor. For "r6-a", the character "r" selects the
                // residence-districts page and "r6" becomes the anchor #R6.
                string zoningDistrictChar = zoningDistrict.Substring(0, 1);
                string zoningDistrictNum = zoningDistrict.Split('-')[0];

                // A first letter other than R, C or M leaves the general zoning address unchanged.
                if (zoningDistrictChar.ToUpper() == "R")
                    url += "/zoning-districts-guide/residence-districts#" + zoningDistrictNum.ToUpper();

                else if (zoningDistrictChar.ToUpper() == "C")
                    url += "/zoning-districts-guide/commercial-districts#" + zoningDistrictNum.ToUpper();

                else if (zoningDistrictChar.ToUpper() == "M")
                    url += "/zoning-districts-guide/manufacturing-districts#" + zoningDistrictNum.ToUpper();
            }

            (bool success, string msg) = Helper.OpenLink(url);
            // OpenLink's message is shown either way, so the user sees the result of every
            // successful run.
            if (!success)
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, msg);

            else
                AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, msg);

            return;
        }
        public override GH_Exposure Exposure => GH_Exposure.senary;
        protected override System.Drawing.Bitmap Icon => Properties.Resources.ViewZoningDistrict;
    }
}

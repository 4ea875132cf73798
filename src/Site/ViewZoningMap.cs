/*
 * Opens the zoning map PDF for a given map number in the default browser when Run is true, using
 * Helper.OpenLink. It reports the helper's message as a remark on success or as an error on
 * failure.
 */
using System;

using Grasshopper;
using Grasshopper.Kernel;
using Rhino.Geometry;

namespace CodeCheck.Site
{
    public class ViewZoningMap : GH_Component
    {
        public override Guid ComponentGuid => new Guid("251C39F4-6C16-4C16-9E26-AFE9E9EC472F");
        public ViewZoningMap() : base("View Zoning Map", "VZM", "Open link with zoning map of the specified zone in the default web browser", CodeCheckSettings.category, Helper.subCategory)
        {
            Message = new CodeCheckInfo().Version;
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddBooleanParameter("Run", "R", "", GH_ParamAccess.item, false);
            pManager.AddTextParameter("Zoning Map Number", "ZN", "A numerical reference used to locate specific zoning regulations within NYC's official zoning maps", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager) { }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            bool run = false;
            string zoningMapNumber = null;

            if (!DA.GetData(0, ref run))
                return;

            // The map number is required. Without it, the solve ends before Run is checked, so no
            // "Set Run to True" warning appears.
            if (!DA.GetData(1, ref zoningMapNumber))
                return;

            if (!run)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Set Run to True.");
                return;
            }

            (bool success, string msg) = Helper.OpenLink("https://s-media.nyc.gov/agencies/dcp/assets/files/pdf/zoning/zoning-maps/map" + zoningMapNumber.ToLower() + ".pdf");
            // The map number is lowercased and placed between "map" and ".pdf" in the file name,
            // so "12D" becomes map12d.pdf.
            if (!success)
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, msg);

            else
                AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, msg);

            return;
        }
        public override GH_Exposure Exposure => GH_Exposure.senary;
        protected override System.Drawing.Bitmap Icon => Properties.Resources.ViewZoningMap;
    }
}

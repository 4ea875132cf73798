using System;
using System.Linq;

using Grasshopper.Kernel;
using Rhino.Geometry;

namespace CodeCheck.Site
{
    /// <summary>
    /// Opens the zoning map PDF that matches a map number.
    /// </summary>
    public class ViewHistoricalZoningMaps : GH_Component
    {
        /// <summary>
        /// Initializes a new instance of the ViewHistoricalZoningMaps class.
        /// </summary>
        public ViewHistoricalZoningMaps()
          : base("View Historical Zoning Maps", "VHZM",
              "Open link with historical zoning maps of the given zone in the default web browser",
              CodeCheckSettings.category, Helper.subCategory)
        {
          Message = new CodeCheckInfo().Version;
        }

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
          pManager.AddBooleanParameter("Run", "R", "", GH_ParamAccess.item, false);
          pManager.AddTextParameter("Zoning Map Number", "ZN", "A numerical reference used to locate specific zoning regulations within NYC's official zoning maps", GH_ParamAccess.item);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
          bool run = false;
          string zoningMapNumber = null;

          if (!DA.GetData(0, ref run)) { return; }
          // The map number is required, even though the check on Run comes afterwards.
          if (!DA.GetData(1, ref zoningMapNumber)) { return; }

          if (!run)
          {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Set Run to True.");
            return;
          }

          // The map number is lower-cased and added straight onto the base path. For example "12a"
          // gives "maps12a.pdf".
          string url = "https://s-media.nyc.gov/agencies/dcp/assets/files/pdf/zoning/zoning-maps/maps" + zoningMapNumber.ToLower() + ".pdf";

          (bool success, string message) = Helper.OpenLink(url);

          if (!success)
          {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, message);
            return;
          }
          else
          {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, message);
          }
        }

        public override GH_Exposure Exposure => GH_Exposure.senary;

        /// <summary>
        /// Provides an Icon for every component that will be visible in the User Interface.
        /// Icons need to be 24x24 pixels.
        /// You can add image files to your project resources and access them like this:
        /// return Resources.IconForThisComponent;
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Properties.Resources.ViewHistoricalZoningMaps;

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid => new Guid("A52BE70F-FBC9-407B-99CE-58A4B5CDB293");
    }
}

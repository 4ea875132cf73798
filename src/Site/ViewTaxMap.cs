using System;
using System.Linq;

using Grasshopper.Kernel;
using Rhino.Geometry;

namespace CodeCheck.Site
{
    /// <summary>
    /// Opens the property information portal, at the parcel page when a BBL is given and at the
    /// home page otherwise.
    /// </summary>
    public class ViewTaxMap : GH_Component
    {
        /// <summary>
        /// Initializes a new instance of the ViewTaxMap class.
        /// </summary>
        public ViewTaxMap()
          : base("View Tax Map", "VTM",
              "Open link with the tax map in the default web browser",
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
          pManager.AddTextParameter("Borough, Block, Lot", "BBL", "A unique identifier used in NYC to distinguish individual tax lots, consisting of three parts: borough, block, and lot", GH_ParamAccess.item);
          // The BBL is optional, so the component works with only Run connected.
          pManager[1].Optional = true;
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
          string bbl = null;

          if (!DA.GetData(0, ref run)) { return; }
          // The return value is ignored, so bbl stays null when nothing is connected.
          DA.GetData(1, ref bbl);

          if (!run)
          {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Set Run to True.");
            return;
          }

          string url = "https://propertyinformationportal.nyc.gov";
          if (!string.IsNullOrEmpty(bbl))
          {
            // The BBL text is appended exactly as given, with no check on its format.
            url += "/parcels/parcel/" + bbl;
          }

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
        protected override System.Drawing.Bitmap Icon => Properties.Resources.ViewTaxMap;
        public override Guid ComponentGuid => new Guid("DF18686E-0014-46E7-8FB4-0D4E0D61354B");
    }
}

using System;
using System.Linq;

using Grasshopper.Kernel;
using Rhino.Geometry;

namespace CodeCheck.Site
{
    /// <summary>
    /// Opens the Geoservice registration page so the user can request a key.
    /// </summary>
    public class RequestGeoserviceKey : GH_Component
    {
        /// <summary>
        /// Initializes a new instance of the RequestGeoserviceKey class.
        /// </summary>
        public RequestGeoserviceKey()
          : base("Request Geoservice Key", "RGK",
              "Open the NYC Planning Geoservice API in the default web browser to register and request for a key",
              CodeCheckSettings.category, Helper.subCategory)
        {
          Message = new CodeCheckInfo().Version;
        }

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
          // Defaults to false so the browser does not open as soon as the component is placed on
          // the canvas.
          pManager.AddBooleanParameter("Run", "R", "", GH_ParamAccess.item, false);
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

          if (!DA.GetData(0, ref run)) { return; }

          // A warning rather than an error, so an idle component does not look broken.
          if (!run)
          {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Set Run to True.");
            return;
          }

          (bool success, string message) = Helper.OpenLink("https://geoservice.planning.nyc.gov/Register");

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

        public override GH_Exposure Exposure => GH_Exposure.primary;

        /// <summary>
        /// Provides an Icon for every component that will be visible in the User Interface.
        /// Icons need to be 24x24 pixels.
        /// You can add image files to your project resources and access them like this:
        /// return Resources.IconForThisComponent;
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Properties.Resources.RequestGeoserviceKey;

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid => new Guid("EEE2DF79-7761-4AA6-ABE9-52313B9F1F79");
    }
}

using System;
using System.Linq;

using Grasshopper.Kernel;
using Rhino.Geometry;

namespace CodeCheck.Site
{
    /// <summary>
    /// Opens a fixed PDF that describes the files in the NYC 3D model.
    /// </summary>
    public class ViewModelMetadata : GH_Component
    {
        /// <summary>
        /// Initializes a new instance of the ViewModelMetadata class.
        /// </summary>
        public ViewModelMetadata()
          : base("View Model Metadata", "VMM",
              "Open link with metadata on the files included in the NYC 3D model database",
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

          // Run defaults to false, so the link only opens when it is set explicitly.
          if (!run)
          {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Set Run to True.");
            return;
          }

          string url = "https://www.nyc.gov/assets/planning/download/pdf/data-maps/open-data/nyc-3d-model-metadata.pdf";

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

        public override GH_Exposure Exposure => GH_Exposure.quinary;

        /// <summary>
        /// Provides an Icon for every component that will be visible in the User Interface.
        /// Icons need to be 24x24 pixels.
        /// You can add image files to your project resources and access them like this:
        /// return Resources.IconForThisComponent;
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Properties.Resources.ViewModelMetadata;

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid => new Guid("3F19A61E-B018-4216-AF15-D2D71E5BC6AB");
    }
}

using System;
using System.Linq;

using Grasshopper.Kernel;
using Rhino.Geometry;

namespace CodeCheck.Site
{
    /// <summary>
    /// Returns the stored Geoservice key so other components or the user can see it. It has no
    /// inputs, so it outputs whatever is stored each time the solution runs.
    /// </summary>
    public class GetGeoserviceKey : GH_Component
    {
        /// <summary>
        /// Initializes a new instance of the GetGeoserviceKey class.
        /// </summary>
        public GetGeoserviceKey()
          : base("Get Geoservice Key", "GGK",
              "Get the stored NYC Planning Geoservice API key",
              CodeCheckSettings.category, Helper.subCategory)
        {
          Message = new CodeCheckInfo().Version;
        }

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
          pManager.AddTextParameter("Key", "K", "NYC Planning Geoservice API Key", GH_ParamAccess.item);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
          try
          {
            // An empty or missing key is reported as an error rather than output, so downstream
            // components get no value instead of an empty string.
            string key = CodeCheckSettings.GetGeoserviceKey();
            if (string.IsNullOrEmpty(key))
            {
              AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Geoservice API key not found. Add a key or request to get a key.");
            }
            else
            {
              DA.SetData(0, key);
            }
          }
          catch (Exception ex)
          {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Failed to retrieve key. Error: " + ex.Message);
          }
        }

        public override GH_Exposure Exposure => GH_Exposure.primary;

        /// <summary>
        /// Provides an Icon for every component that will be visible in the User Interface.
        /// Icons need to be 24x24 pixels.
        /// You can add image files to your project resources and access them like this:
        /// return Resources.IconForThisComponent;
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Properties.Resources.GetGeoserviceKey;

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid => new Guid("CDE295FC-9B75-482A-83C3-A1A04116422A");
    }
}

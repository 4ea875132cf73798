using System;
using System.Linq;

using Grasshopper.Kernel;
using Rhino.Geometry;

namespace CodeCheck.Site
{
    /// <summary>
    /// Builds a Geoservice request URL for a single building from its seven-digit BIN. Like the BBL
    /// variant, it only builds the URL and does not call the service.
    /// </summary>
    public class GetBINURL : GH_Component
    {
        /// <summary>
        /// Initializes a new instance of the GetBINURL class.
        /// </summary>
        public GetBINURL()
          : base("URL (BIN)", "UBIN",
              "Get the URL used to retrieve information on the BIN (Building Identification Number) given from the NYC Planning Geoservice API",
              CodeCheckSettings.category, Helper.subCategory)
        {
          Message = new CodeCheckInfo().Version;
        }

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
          pManager.AddIntegerParameter("Building Identification Number", "BIN", "A unique 7-digit identifier assigned by NYC to track specific buildings in various databases, helping with permits and property records", GH_ParamAccess.item);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
          pManager.AddTextParameter("URL", "U", "NYC Planning Geoservice API URL used to get information about the given location", GH_ParamAccess.item);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
          int bin = 0;

          // Nothing is produced until an integer BIN is connected.
          if (!DA.GetData(0, ref bin)) { return; }

          string key = null;
          try
          {
            key = CodeCheckSettings.GetGeoserviceKey();
            if (string.IsNullOrEmpty(key))
            {
              AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Geoservice API key not found. Add a key or request to get a key.");
              return;
            }
          }
          catch (Exception ex)
          {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Failed to retrieve key. Error: " + ex.Message);
            return;
          }

          // The length of the decimal text must be exactly seven. A BIN written with leading zeros
          // arrives as an integer, so those zeros are dropped and the value is rejected. For
          // example 0123456 becomes 123456, which has six digits.
          if (bin.ToString().Length != 7)
          {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Invalid building identification number. The identifier must be a numeric value containing 7 digits.");
            return;
          }

          // The key is embedded in the returned URL, the same way as in the BBL component.
          string url = Helper.APIURL + String.Format("Function_BIN?BIN={0}&Key={1}", bin, key);

          DA.SetData(0, url);
        }

        public override GH_Exposure Exposure => GH_Exposure.tertiary;

        /// <summary>
        /// Provides an Icon for every component that will be visible in the User Interface.
        /// Icons need to be 24x24 pixels.
        /// You can add image files to your project resources and access them like this:
        /// return Resources.IconForThisComponent;
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Properties.Resources.GetBINURL;

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid => new Guid("3FC060CC-3448-460A-9A89-522BC259E6C3");
    }
}

using System;
using System.Linq;

using Grasshopper.Kernel;
using Rhino.Geometry;

namespace CodeCheck.Site
{
    /// <summary>
    /// Stores the given key, replacing any key already stored. The message tells whether the key
    /// was added or replaced.
    /// </summary>
    public class SetGeoserviceKey : GH_Component
    {
        /// <summary>
        /// Initializes a new instance of the SetGeoserviceKey class.
        /// </summary>
        public SetGeoserviceKey()
          : base("Set Geoservice Key", "SGK",
              "Add or modify the NYC Planning Geoservice API key stored",
              CodeCheckSettings.category, Helper.subCategory)
        {
          Message = new CodeCheckInfo().Version;
        }

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
          pManager.AddTextParameter("Key", "K", "NYC Planning Geoservice API Key", GH_ParamAccess.item);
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
          string key = null;

          if (!DA.GetData(0, ref key)) { return; }

          try
          {
            // The previous key is read before it is overwritten, so the message can say "added" or
            // "modified".
            string existingKey = CodeCheckSettings.GetGeoserviceKey();
            // An empty key is passed on as it is; no validation happens here.
            CodeCheckSettings.SetGeoserviceKey(key);

            if (string.IsNullOrEmpty(existingKey))
            {
              AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Geoservice key succesfully added.");
            }
            else
            {
              AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Geoservice key succesfully modified.");
            }
          }
          catch (Exception ex)
          {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Failed to set key. Error: " + ex.Message);
          }
        }

        public override GH_Exposure Exposure => GH_Exposure.primary;

        /// <summary>
        /// Provides an Icon for every component that will be visible in the User Interface.
        /// Icons need to be 24x24 pixels.
        /// You can add image files to your project resources and access them like this:
        /// return Resources.IconForThisComponent;
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Properties.Resources.SetGeoserviceKey;

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid => new Guid("E6D6F3B3-1158-4F66-9CDB-5BDCFBFA8DD8");
    }
}

/*
 * Reads the OpenAI API key held by CodeCheckSettings and puts it on the single text output; the
 * component takes no inputs. A missing or empty key leaves the output unset and raises a warning.
 * Any exception from the settings store is shown as a warning instead of failing the component.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using System;

namespace CodeCheck.Model
{
    public class GetOpenAIKey : GH_Component
    {
        public override Guid ComponentGuid { get; } = new Guid("FE57880E-9C44-46FB-A75B-CF19A2CA32B7");

        public GetOpenAIKey()
          : base("Get OpenAI Key", "GOK", "Get the stored OpenAI API key", priroNexSettings.category, Helper.subCategory)
        {
            // Shows the add-on version string under the component on the canvas.
            Message = new CodeCheckInfo().Version;
        }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("Key", "K", "OpenAI API Key", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            try
            {
                var key = CodeCheckSettings.GetOpenAIKey();
                // Null and empty are treated alike, so a stored empty string counts as no key and
                // nothing is output.
                if (string.IsNullOrEmpty(key))
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "OpenAI API key not found. Add a key or request to get a key.");
                }
                else
                {
                    DA.SetData(0, key);
                }
            }
            catch (Exception e)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Failed to retrieve key. Error: {e.Message}");
            }
        }

        public override GH_Exposure Exposure => GH_Exposure.secondary;

        protected override System.Drawing.Bitmap Icon => Properties.Resources.GetOpenAIKey;
    }
}

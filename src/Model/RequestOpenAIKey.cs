/*
 * Opens the OpenAI API key page in the default browser when the Run input is true, and reports the
 * result as a runtime message. The component has no outputs.
 */
using Grasshopper.Kernel;
using System;

namespace CodeCheck.Model
{
    public class RequestOpenAIKey : GH_Component
    {
        public override Guid ComponentGuid { get; } = new Guid("5421BD29-5BD1-4EF6-9C3C-A1ECF311F1F0");

        public RequestOpenAIKey()
          : base("Request OpenAI Key", "ROK", "Open the OpenAI API in the default web browser to register and request for a key", priroNexSettings.category, Helper.subCategory)
        {
            Message = new CodeCheckInfo().Version;
        }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            // Because of the false default, nothing opens until Run is set to true.
            pManager.AddBooleanParameter("Run", "R", "", GH_ParamAccess.item, false);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            bool run = false;
            // Every solve with Run true opens the page again, so a toggle left on reopens it on
            // each recompute.
            if (!DA.GetData(0, ref run)) { return; }

            if (!run)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Blank, "Set Run to True.");
                return;
            }

            // OpenLink does not throw. Its flag chooses a warning on failure or a remark on
            // success.
            var (opened, message) = Helper.OpenLink(Helper.APIKeyURL);
            if (!opened)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, message);
                return;
            }

            AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, message);
        }
        public override GH_Exposure Exposure => GH_Exposure.secondary;

        protected override System.Drawing.Bitmap Icon => Properties.Resources.RequestOpenAIKey;
    }
}

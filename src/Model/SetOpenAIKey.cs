/*
 * Stores the text on the Key input through CodeCheckSettings and overwrites any earlier key. It
 * reports whether the key was added or replaced, and errors from reading or writing the settings
 * become warnings.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using System;

namespace CodeCheck.Model
{
    public class SetOpenAIKey : GH_Component
    {
        public override Guid ComponentGuid { get; } = new Guid("7AC275C2-AFB6-4115-98E8-CCE3911957DB");

        public SetOpenAIKey()
          : base("Set OpenAI Key", "SOK", "Add or modify the OpenAI API key stored", priroNexSettings.category, Helper.subCategory)
        {
            Message = new CodeCheckInfo().Version;
        }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Key", "K", "OpenAI API Key", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            string key = null;
            // With no key connected, the solve stops and the stored key is left as it was.
            if (!DA.GetData(0, ref key)) { return; }
            try
            {
                // The old key is read before the write so the message can tell an add from a
                // replace. An empty stored key counts as none.
                var existing = CodeCheckSettings.GetOpenAIKey();
                // Every solve writes the key again, even when the value is unchanged.
                CodeCheckSettings.SetOpenAIKey(key);

                if (string.IsNullOrEmpty(existing))
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "OpenAI key succesfully added.");
                }
                else
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "OpenAI key succesfully modified.");
                }                
            }
            catch (Exception e)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Failed to set key. Error: {e.Message}");
            }
        }

        public override GH_Exposure Exposure => GH_Exposure.secondary;

        protected override System.Drawing.Bitmap Icon => Properties.Resources.SetOpenAIKey;
    }
}

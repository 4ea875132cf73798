/*
 * Splits one room into its name, program, area and an outline curve built from its coordinates on
 * the Z=0 plane.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using System;


namespace CodeCheck.Model
{
    public class RoomInspector : GH_Component
    {
        public override Guid ComponentGuid { get; } = new Guid("FB441C86-6EA2-4E80-A015-6CE382259BC5");

        public RoomInspector()
        : base("Room Inspector", "RI", "Get information on the given room", priroNexSettings.category, Helper.subCategory)
        {
            Message = new CodeCheckInfo().Version;
        }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            // A generic input, read into a Room only when the item casts to Room, such as a
            // RoomGoo from ModelInspector.
            pManager.AddGenericParameter("Room", "D", "", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("Name", "N", "", GH_ParamAccess.item);
            pManager.AddTextParameter("Program", "P", "", GH_ParamAccess.item);
            pManager.AddNumberParameter("Area", "A", "", GH_ParamAccess.item);
            pManager.AddCurveParameter("Curve", "C", "", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Room room = null;
            // A missing input or a failed cast returns early and leaves all outputs empty.
            if (!DA.GetData(0, ref room)) { return; }
            DA.SetData(0, room.Name);
            DA.SetData(1, room.Program);
            DA.SetData(2, room.Area);
            // Every coordinate needs at least X and Y, or GetCurve throws.
            DA.SetData(3, Helper.GetCurve(room.Coordinates));
        }

        public override GH_Exposure Exposure => GH_Exposure.quarternary;

        protected override System.Drawing.Bitmap Icon => Properties.Resources.RoomInspector;
    }
}

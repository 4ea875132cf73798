/*
 * Takes one door and splits it into its name, program and orientation, plus a curve that
 * Helper.GetCurve builds from its coordinates. Its wall is also output, rewrapped as WallGoo so
 * that wall components downstream can accept it.
 */
using System;
using Grasshopper.Kernel;

namespace CodeCheck.Model
{
    public class DoorInspector : GH_Component
    {
        public override Guid ComponentGuid => new Guid("D1616793-FC4B-43CC-8A06-53CB6328C8E7");
        public DoorInspector() : base("Door Inspector", "DI", "Get information on the given door", priroNexSettings.category, Helper.subCategory)
        {
            Message = new CodeCheckInfo().Version;
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Door", "D", "", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("Name", "N", "", GH_ParamAccess.item);
            pManager.AddTextParameter("Program", "P", "", GH_ParamAccess.item);
            pManager.AddTextParameter("Orientation", "O", "", GH_ParamAccess.item);
            pManager.AddCurveParameter("Curve", "C", "", GH_ParamAccess.item);
            pManager.AddGenericParameter("Wall", "W", "", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Door door = null;
            // The generic input is read straight into a Door, relying on DoorGoo's cast to Door.
            // If no door can be read, the solve ends with outputs unset.
            if (!DA.GetData(0, ref door))
                return;

            DA.SetData(0, door.Name);
            DA.SetData(1, door.Program);
            DA.SetData(2, door.Orientation);
            // The output indices here must follow the registration order in RegisterOutputParams:
            // name, program, orientation, curve, wall.
            DA.SetData(3, Helper.GetCurve(door.Coordinates));
            // The wall is wrapped in WallGoo so it travels as a Grasshopper value instead of a raw
            // object.
            DA.SetData(4, new WallGoo(door.Wall));
        }

        public override GH_Exposure Exposure => GH_Exposure.tertiary;
        protected override System.Drawing.Bitmap Icon => Properties.Resources.DoorInspector;
    }
}

/*
 * Splits one wall into its name, program, orientation and a polyline built from its coordinates on
 * the Z=0 plane.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using System;


namespace CodeCheck.Model
{
    public class WallInspector : GH_Component
    {
        public override Guid ComponentGuid { get; } = new Guid("E46CB7EC-6676-416A-9242-7BBCEEBD3A99");

        public WallInspector()
        : base("Wall Inspector", "WI", "Get information on the given wall", priroNexSettings.category, Helper.subCategory)
        {
            Message = new CodeCheckInfo().Version;
        }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            // A generic input, read into a Wall only when the item casts to Wall, such as a
            // WallGoo from ModelInspector.
            pManager.AddGenericParameter("Wall", "W", "", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("Name", "N", "", GH_ParamAccess.item);
            pManager.AddTextParameter("Program", "P", "", GH_ParamAccess.item);
            pManager.AddTextParameter("Orientation", "O", "", GH_ParamAccess.item);
            pManager.AddCurveParameter("Curve", "C", "", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Wall wall = null;
            // A missing input or a failed cast returns early and leaves all outputs empty.
            if (!DA.GetData(0, ref wall)) { return; }
            DA.SetData(0, wall.Name);
            DA.SetData(1, wall.Program);
            DA.SetData(2, wall.Orientation);
            // Every coordinate needs at least X and Y, or GetCurve throws.
            DA.SetData(3, Helper.GetCurve(wall.Coordinates));
        }

        public override GH_Exposure Exposure => GH_Exposure.quarternary;

        protected override System.Drawing.Bitmap Icon => Properties.Resources.WallInspector;
    }
}

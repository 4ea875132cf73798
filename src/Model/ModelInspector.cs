/*
 * Takes one model and splits it into its scalar properties and its wall, door and room lists. Each
 * element is wrapped in its Goo type so the Wall, Door and Room inspectors downstream can cast it
 * back.
 */
using Grasshopper.Kernel;
using System;
using System.Linq;

namespace CodeCheck.Model
{
    public class ModelInspector : GH_Component
    {
        public override Guid ComponentGuid { get; } = new Guid("04968B5D-047C-4DDC-BAB1-589BC4A38B70");

        public ModelInspector()
        : base("Model Inspector", "MI", "Get information on the given model", priroNexSettings.category, Helper.subCategory)
        {
            Message = new CodeCheckInfo().Version;
        }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            // A generic input accepts any data, but reading it into a Model succeeds only when the
            // item casts to Model, such as a ModelGoo.
            pManager.AddGenericParameter("Model", "M", "", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("Name", "N", "", GH_ParamAccess.item);
            pManager.AddNumberParameter("Area", "A", "", GH_ParamAccess.item);
            pManager.AddNumberParameter("Width", "w", "", GH_ParamAccess.item);
            pManager.AddNumberParameter("Depth", "d", "", GH_ParamAccess.item);
            pManager.AddGenericParameter("Walls", "W", "", GH_ParamAccess.list);
            pManager.AddGenericParameter("Doors", "D", "", GH_ParamAccess.list);
            pManager.AddGenericParameter("Rooms", "R", "", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Model model = null;
            // With no input or a failed cast, the solve ends and every output stays empty.
            if (!DA.GetData(0, ref model)) { return; }
            DA.SetData(0, model.Name);
            DA.SetData(1, model.Area);
            DA.SetData(2, model.Width);
            DA.SetData(3, model.Depth);
            // Assumes the three lists are not null; a null list throws here.
            DA.SetDataList(4, model.Walls.Select(wall => new WallGoo(wall)).ToList());
            DA.SetDataList(5, model.Doors.Select(door => new DoorGoo(door)).ToList());
            DA.SetDataList(6, model.Rooms.Select(room => new RoomGoo(room)).ToList());
        }

        /// <summary>
        /// Quarternary places it in the fourth toolbar group, next to the Model parameter.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.quarternary;

        protected override System.Drawing.Bitmap Icon => Properties.Resources.ModelInspector;
    }
}

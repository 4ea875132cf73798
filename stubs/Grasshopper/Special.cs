// Stand-in for the Grasshopper host (Grasshopper.dll is not served by any registry): the value list,
// only the members CodeCheck and the example host call.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel.Special
{
    public enum GH_ValueListMode { CheckList, DropDown, Sequence, Cycle }

    public class GH_ValueListAttributes { }

    public class GH_ValueListItem
    {
        public GH_ValueListItem(string name, string expression)
        {
            Name = name;
            Expression = expression;
        }

        public string Name { get; set; }
        public string Expression { get; set; }
        public bool Selected { get; set; }

        /// <summary>A quoted expression is text; any other is read as a number.</summary>
        public object Value
        {
            get
            {
                if (Expression.Length >= 2 && Expression.StartsWith("\"") && Expression.EndsWith("\""))
                    return Expression.Substring(1, Expression.Length - 2);
                return double.TryParse(Expression, NumberStyles.Float, CultureInfo.InvariantCulture, out double number) ? (object)number : Expression;
            }
        }
    }

    /// <summary>A parameter whose data is the value of its picked item; the first item until one is picked.</summary>
    public class GH_ValueList : GH_Param<IGH_Goo>
    {
        public GH_ValueList() : base("Value List", "List", "Provides a list of preset values to choose from", "Params", "Input", GH_ParamAccess.item) { }

        public List<GH_ValueListItem> ListItems { get; } = new List<GH_ValueListItem>();

        public GH_ValueListMode ListMode { get; set; }

        public GH_ValueListItem FirstSelectedItem => ListItems.FirstOrDefault(item => item.Selected) ?? ListItems.FirstOrDefault();

        public void SelectItem(int index)
        {
            for (int i = 0; i < ListItems.Count; i++)
                ListItems[i].Selected = i == index;
        }

        public override void ComputeData()
        {
            VolatileData.Clear();
            if (FirstSelectedItem != null)
                VolatileData.Add(FirstSelectedItem.Value, new GH_Path(0));
        }
    }
}

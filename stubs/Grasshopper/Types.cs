// Stand-in for the Grasshopper host (Grasshopper.dll is not served by any registry): the goo types that
// wrap values on the canvas, only the members CodeCheck calls.
using Rhino.Geometry;

namespace Grasshopper.Kernel.Types
{
    public interface IGH_Goo
    {
        bool IsValid { get; }

        string TypeName { get; }

        string TypeDescription { get; }

        IGH_Goo Duplicate();

        bool CastTo<Q>(ref Q target);
    }

    public abstract class GH_Goo<T> : IGH_Goo
    {
        protected GH_Goo() { }

        protected GH_Goo(T internal_data) { Value = internal_data; }

        public virtual T Value { get; set; }

        public abstract bool IsValid { get; }

        public abstract string TypeName { get; }

        public abstract string TypeDescription { get; }

        public abstract IGH_Goo Duplicate();

        public abstract override string ToString();

        /// <summary>By default a goo casts to the type of the value it holds.</summary>
        public virtual bool CastTo<Q>(ref Q target)
        {
            if (Value is Q value)
            {
                target = value;
                return true;
            }
            return false;
        }
    }

    public class GH_Point : GH_Goo<Point3d>
    {
        public override bool IsValid => Value.IsValid;
        public override string TypeName => "Point";
        public override string TypeDescription => "A 3D point";
        public override IGH_Goo Duplicate() => new GH_Point { Value = Value };
        public override string ToString() => $"{{{Value.X}, {Value.Y}, {Value.Z}}}";
    }

    public class GH_Curve : GH_Goo<Curve>
    {
        public override bool IsValid => Value != null && Value.IsValid;
        public override string TypeName => "Curve";
        public override string TypeDescription => "A curve";
        public override IGH_Goo Duplicate() => new GH_Curve { Value = Value };
        public override string ToString() => Value == null ? "Null Curve" : Value.GetType().Name;
    }
}

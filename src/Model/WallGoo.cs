/*
 * Wraps a Wall so it can pass along Grasshopper wires, and a null value counts as invalid.
 */
using Grasshopper.Kernel.Types;
using System;

namespace CodeCheck.Model
{
    public class WallGoo : GH_Goo<Wall>
    {
        public WallGoo() { }
        public WallGoo(Wall wall) : base(wall) { }
        public override bool IsValid => Value != null;

        public override string TypeName => "Wall";

        public override string TypeDescription => "Custom Wall Object";

        /// <summary>
        /// The copy is shallow: the new Wall shares the original's Coordinates list.
        /// </summary>
        public override IGH_Goo Duplicate()
        {
            if (Value == null)
            {
                return new WallGoo();
            }
            else
            {
                var wall = new Wall(Value.Name, Value.Program, Value.Orientation, Value.Coordinates);
                return new WallGoo(wall);
            }
        }

        /// <summary>
        /// Casts only to Wall and only when a value is present. WallInspector relies on this to
        /// read its input.
        /// </summary>
        public override bool CastTo<Q>(ref Q target)
        {
            if (typeof(Q) == typeof(Wall))
            {
                if (Value != null)
                {
                    target = (Q)(object)Value;
                    return true;
                }
            }

            return false;
        }

        public override string ToString()
        {
            if (Value == null)
            {
                return "Invalid Wall";
            }
            else
            {
                // Shows both name and program, e.g. "CodeCheck Wall W1 : Exterior".
                return $"CodeCheck Wall {Value.Name} : {Value.Program}";
            }
        }
    }
}

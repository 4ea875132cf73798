/*
 * Wraps a Model so it can pass along Grasshopper wires, and a null value counts as invalid.
 */
using Grasshopper.Kernel.Types;
using System;

namespace CodeCheck.Model
{
    public class ModelGoo : GH_Goo<Model>
    {
        public ModelGoo() { }
        public ModelGoo(Model model) : base(model) { }
        public override bool IsValid => Value != null;

        public override string TypeName => "Model";

        public override string TypeDescription => "Custom Model Object";

        /// <summary>
        /// The copy is shallow: the new Model shares the same Walls, Doors and Rooms lists, so a
        /// change to a list shows in both.
        /// </summary>
        public override IGH_Goo Duplicate()
        {
            if (Value == null)
            {
                return new ModelGoo();
            }
            else
            {
                var model = new Model(Value.Name, Value.Area, Value.Width, Value.Depth, Value.Walls, Value.Doors, Value.Rooms);
                return new ModelGoo(model);
            }
        }

        /// <summary>
        /// Casts only to Model itself and only when a value is present. Every other target type
        /// returns false.
        /// </summary>
        public override bool CastTo<Q>(ref Q target)
        {
            if (typeof(Q) == typeof(Model))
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
                return "Invalid Model";
            }
            else
            {
                return $"CodeCheck Model {Value.Name}";
            }
        }
    }
}

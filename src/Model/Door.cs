/*
 * Defines a door record that holds a name, program, orientation, coordinate lists and the Wall it
 * belongs to. It also defines DoorGoo, which wraps a Door so Grasshopper can carry it between
 * components, copy it, and cast it back to a Door for components such as DoorInspector.
 */
using System;
using System.Collections.Generic;

using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino;
using Rhino.Geometry;


namespace CodeCheck.Model
{
    public class Door
    {
        public string Name { get; set; }
        public string Program { get; set; }
        public string Orientation { get; set; }
        /// <summary>
        /// DoorInspector passes these nested coordinate lists to Helper.GetCurve to build the
        /// door's curve.
        /// </summary>
        public List<List<double>> Coordinates { get; set; }
        public Wall Wall { get; set; }

        public Door(string name, string program, string orientation, List<List<double>> coordinates, Wall wall)
        {
            Name = name;
            Program = program;
            Orientation = orientation;
            Coordinates = coordinates;
            Wall = wall;
        }
    }

    public class DoorGoo : GH_Goo<Door>
    {
        public DoorGoo() { }

        public DoorGoo(Door door) { Value = door; }
        public override bool IsValid => Value != null;
        public override string TypeName => "Door";
        public override string TypeDescription => "Custom Door Object";

        /// <summary>
        /// The copy is a new Door, but it receives the same Coordinates list instance, so changing
        /// those lists through one copy also shows in the other.
        /// </summary>
        public override IGH_Goo Duplicate()
        {
            if (Value == null) return new DoorGoo();
            return new DoorGoo(new Door(Value.Name, Value.Program, Value.Orientation, Value.Coordinates, Value.Wall));
        }

        /// <summary>
        /// Only a cast to Door succeeds, and only when a value is present. Every other target type
        /// returns false.
        /// </summary>
        public override bool CastTo<Q>(ref Q target)
        {
            if (typeof(Q) == typeof(Door) && Value != null)
            {
                target = (Q)(object)Value;
                return true;
            }
            return false;
        }

        public override string ToString()
        {
            if (Value == null) return "Invalid Door";
            return $"CodeCheck Door {Value.Name} : {Value.Program}";
        }
    }
}

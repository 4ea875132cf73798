/*
 * Wraps a Room so it can pass along Grasshopper wires, and a null value counts as invalid.
 */
using Grasshopper.Kernel.Types;
using System;

namespace CodeCheck.Model
{
    public class RoomGoo : GH_Goo<Room>
    {
        public RoomGoo() { }
        public RoomGoo(Room room) : base(room) { }

        public override bool IsValid => Value != null;
        
        public override string TypeName => "Room";

        public override string TypeDescription => "Custom Room Object";

        /// <summary>
        /// The copy is shallow: the new Room shares the original's Coordinates list.
        /// </summary>
        public override IGH_Goo Duplicate()
        {
            if (Value == null)
            {
                return new RoomGoo();
            }
            else
            {
                var room = new Room(Value.Name, Value.Program, Value.Area, Value.Coordinates);
                return new RoomGoo(room);
            }
        }

        /// <summary>
        /// Casts only to Room and only when a value is present. RoomInspector relies on this to
        /// read its input.
        /// </summary>
        public override bool CastTo<Q>(ref Q target)
        {
            if (typeof(Q) == typeof(Room))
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
                return "Invalid Room";
            }
            else
            {
                // Shows both name and program, e.g. "CodeCheck Room R1 : Kitchen".
                return $"CodeCheck Room {Value.Name} : {Value.Program}";
            }
        }
    }
}

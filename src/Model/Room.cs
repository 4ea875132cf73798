/*
 * Plain data holder for one room: its name, program label, area, and its outline as a list of [x,
 * y] pairs that Helper.GetCurve reads.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace CodeCheck.Model
{
    public class Room
    {
        public string Name { get; set; }
        public string Program { get; set; }
        public double Area { get; set; }
        public List<List<double>> Coordinates { get; set; }

        public Room(string name, string program, double area, List<List<double>> coordinates)
        {
            Name = name;
            Program = program;
            Area = area;
            Coordinates = coordinates;
        }
    }
}

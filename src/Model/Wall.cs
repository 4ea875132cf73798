/*
 * Plain data holder for one wall: name, program and orientation labels, and its path as [x, y]
 * pairs that Helper.GetCurve turns into a curve.
 */
using System.Collections.Generic;

namespace CodeCheck.Model
{
    public class Wall
    {
        public string Name { get; set; }
        public string Program { get; set; }
        public string Orientation { get; set; }
        public List<List<double>> Coordinates { get; set; }

        public Wall(string name, string program, string orientation, List<List<double>> coordinates)
        {
            Name = name;
            Program = program;
            Orientation = orientation;
            Coordinates = coordinates;
        }
    }
}

using System;
using System.Drawing;

namespace SalonPortal
{
    /// <summary>
    /// Staff member shown in the agenda, with an occupancy percentage and a traffic-light colour
    /// for it.
    /// </summary>
    public class Employee
    {
        private int _occupationPercentage = 0;

        public Guid Id { get; set; }

        public string FirstName { get; set; }

        public string Remark { get; set; }

        public int Sequence { get; set; }

        public string PictureUrl { get; set; }

        public string FunctionLevelCode { get; set; }

        public string Description
        {
            // The function code, when present, is put in front of the name, e.g. "(S) Anna".
            get { return !string.IsNullOrWhiteSpace(FunctionLevelCode) ? String.Format("({0}) {1}", FunctionLevelCode, FirstName) : FirstName; }
        }

        public object OccupationPercentage
        {
            // Reads back as text such as "75%", while the setter takes any boxed number, such as
            // the 64-bit integer that JSON gives; assigning the value read back will fail.
            get { return _occupationPercentage.ToString() + "%"; }
            set { _occupationPercentage = Convert.ToInt32(value); }
        }

        public Color OccupationPercentageColor
        {
            get
            {
                // Bands: 80 and above green, 60 to 79 yellow, 40 to 59 orange, and below 40 red.
                if (_occupationPercentage >= 80) return Color.FromArgb(0, 146, 69);
                else if (_occupationPercentage >= 60) return Color.FromArgb(255, 221, 20);
                else if (_occupationPercentage >= 40) return Color.FromArgb(253, 79, 0);
                else return Color.FromArgb(189, 30, 44);
            }
        }
    }
}

/*
 * Lists the station names of three lines, each in track order. SubwayGenerator.Load reads
 * Lines[line - 1], so only line numbers 1 to 3 exist, and any other number throws an
 * ArgumentOutOfRangeException there.
 */
using System.Collections.Generic;

/// <summary>
/// The stations of each line in track order, as StaticData.SetMissions names them. Lines[0] is
/// line 1.
/// </summary>
public class SubwayData
{
    public List<LineInfo> Lines = new List<LineInfo>
    {
        new LineInfo("Mundka", "Rajdhani Park", "Nangloi Railway station", "Nangloi", "Surajmal Stadium", "Udyog Nagar",
            "Peera Garhi", "Paschim Vihar West", "Paschim Vihar East", "Madipur", "Shivaji Park", "Punjabi Bagh East",
            "Ashok Park Main", "Satguru Ramsingh Marg", "Kirti Nagar"),
        new LineInfo("Versova", "D N Nagar", "Azad Nagar", "Andheri", "Western Highway", "Chakala JB Nagar",
            "Airport Road", "Marol Naka", "Saki Naka", "Asalpha", "Jagruti Nagar", "Ghatkopar"),
        new LineInfo("Rithala", "Rohini West", "Rohini East", "Pitam Pura", "Kohat Enclave", "Netaji Subhash Place",
            "Keshav Puram", "Kanhiya Nagar", "Inderlok", "Shastri Nagar", "Pratap Nagar", "Pul Bangash", "Tis Hazari",
            "Shastri Park", "Seelampur", "Welcome", "Shahdara", "Mansarovar Park", "Jhilmil"),
    };

    public class LineInfo
    {
        public List<string> stations;

        public LineInfo(params string[] stations)
        {
            // Copies the names into a list of its own; a call with no names gives a line with no
            // stations.
            this.stations = new List<string>(stations);
        }
    }
}

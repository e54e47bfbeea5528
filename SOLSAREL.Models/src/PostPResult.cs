using BELTETRA.OCDotNet;
using SOLSAREL.Units;
using System;
using System.Collections.Generic;


namespace SOLSAREL.Models
{
    public class PostPResult
    {

        /// <summary>
        /// keep track the first point index of  Paths for a Row
        /// </summary>
        public Dictionary<int, int> RowIndices { get; } = new Dictionary<int, int>();

        /// <summary>
        /// keep track the first point index of Points for a Row
        /// </summary>
        public Dictionary<int, int> PointsIndices { get; } = new Dictionary<int, int>();

        public PostPResult() { }
        public Exception Error { get; set; }
        public string GCode { get; private set; }
        public string[] CodeLines { get; private set; }
        public CamTraject CamTraject { get; private set; }

        /// <summary>
        /// CodeLines splits only on Environment.NewLine, so empty lines are kept as empty entries.
        /// </summary>
        public void SetResult(CamTraject camTraject, string gcode)
        {
            CamTraject = camTraject;
            GCode = gcode;
            CodeLines = GCode.Split(new[] {Environment.NewLine}, StringSplitOptions.None);
        }

        public bool HasPaths()
        {
            // This throws if SetResult has not been called yet.
            return CamTraject.PathResults.Count > 0;
        }
    }

}

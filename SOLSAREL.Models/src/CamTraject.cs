/*
 * Holds a model and a nesting together with lists of path points and path results; this class only
 * creates the two lists empty and never adds to them.
 */
using SOLSAREL.PlasmaTech;
using System.Collections.Generic;

namespace SOLSAREL.Models
{
    public class CamTraject
    {
        public CamNesting Nesting { get; }
        public CamModelBase Model { get; }

        public CamTraject(CamModelBase model, CamNesting nesting)
        {
            Nesting = nesting;
            Model = model;
        }

        public List<PathPoint> AllPoints { get; } = new List<PathPoint>();
        public List<PathResult> PathResults { get; } = new List<PathResult>();

    }
}

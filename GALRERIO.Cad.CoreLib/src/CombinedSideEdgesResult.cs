/*
 * Turns the loft points of side edges into a closed chain of straight edges, each carrying the
 * location, shell normal, direction and angle of its two endpoints. Make walks the points in order
 * and keeps a running start point. MakeEdge builds each edge, and ToCombined copies the point
 * data. The finished edges are then test-joined into one wire.
 */
using BELTETRA.OCDotNet;
using System;
using System.Collections.Generic;

namespace GALRERIO.Cad.CoreLib
{
    public class CombinedPoint
    {
        public OCgp_Pnt Location;
        public OCgp_Dir NormalToShell;
        public OCgp_Dir Direction;
        public double Angle;
    }
    public class CombinedEdge
    {
        public List<CombinedPoint> Points;

        public OCTopoDS_Edge Edge;
    }

    public class CombineLoftEdgesResult
    {
        public List<CombinedEdge> CombinedEdges;
    }

    public class CombineLoftEdges
    {
        /// <summary>
        /// Joins loft points into straight edges, skipping points within 0.08 of the last kept one,
        /// then closes the loop. Throws if the edges do not form a wire; an empty input fails at
        /// the closing step.
        /// </summary>
        public CombineLoftEdgesResult Make(LoftEdgesMakerResult sideEdges)
        {
            // Example with points at x = 0, 0.05 and 0.1: 0.05 lies within 0.08 of 0 and is
            // skipped, then 0.1 lies 0.1 away, so an edge from 0 to 0.1 is made and 0.1 becomes
            // the new start.
            var distance = 0.08;
            var result = new CombineLoftEdgesResult() { CombinedEdges = new List<CombinedEdge>() };
            LoftPoint start = null;
            LoftPoint first = null;
            LoftPoint last = null;

            // Points are read across all side edges in nested order, so the order of
            // sideEdges.Edges decides the order of the edges.
            foreach (var item in sideEdges.Edges)
            {
                foreach (var sideEdge in item.Edges)
                {
                    var p = sideEdge.LoftPoint;
                    if (first == null)
                    {
                        first = p;
                    }

                    last = p;
                    if (start != null)
                    {
                        // Points without a location are skipped while the last kept point stays as
                        // start.
                        if (start.Location != null && p.Location != null && start.Location.Distance(p.Location) > distance)
                        {
                            var edge = MakeEdge(start, p);
                            result.CombinedEdges.Add(edge);
                            start = p;
                        }
                    }
                    else
                    {
                        start = p;
                    }
                }
            }


            //make closed wire
            if (start.Location.Distance(first.Location) > 0.001)
            {
                // The closing edge runs from the last kept point back to the first point, and it
                // is left out when the two points are within 0.001.
                var edge = MakeEdge(start, first);
                result.CombinedEdges.Add(edge);
            }

            var makeWire = new OCBRepBuilderAPI_MakeWire();
            // Edges are added in list order, so each one must connect to the wire built so far for
            // IsDone to report success.
            foreach (var item in result.CombinedEdges)
            {
                makeWire.Add(item.Edge);
            }

            if (!makeWire.IsDone())
            {
                throw new Exception("Could not make wire");
            }
            else
            {
                // The built wire is not kept; only its success is checked.
                makeWire.Wire();
            }

            return result;
        }

        /// <summary>
        /// The edge runs from p1 to p2, and Points keeps them in that same order.
        /// </summary>
        private CombinedEdge MakeEdge(LoftPoint p1, LoftPoint p2)
        {
            var edge = new OCBRepBuilderAPI_MakeEdge(p1.Location, p2.Location).Edge();
            var result = new CombinedEdge();
            result.Points = new List<CombinedPoint>();
            result.Edge = edge;
            result.Points.Add(this.ToCombined(p1));
            result.Points.Add(this.ToCombined(p2));
            return result;
        }

        private CombinedPoint ToCombined(LoftPoint p)
        {
            return new CombinedPoint()
            {
                Angle = p.Angle,
                Direction = p.Direction,
                Location = p.Location,
                NormalToShell = p.NormalToShell,
            };
        }
    }
}

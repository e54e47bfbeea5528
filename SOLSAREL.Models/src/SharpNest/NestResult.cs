using System.Collections.Generic;
using System.Linq;

namespace SharpNest
{
    /// <summary>Where one part goes: rotated by rotation degrees about the origin, then moved by x, y.</summary>
    public class Position
    {
        public int id;
        public int index;
        public double x, y, rotation;
    }

    /// <summary>The parts placed on one sheet.</summary>
    public class BinPlacements
    {
        public List<Position> Placements;
    }

    /// <summary>One placement run: a list of positions per sheet used; lower TotalFitness is better.</summary>
    public class PlacePathResult
    {
        public List<List<Position>> Allplacements = new List<List<Position>>();
        public double TotalFitness;
        public Rectangle TotalRectBounds;

        public List<BinPlacements> BinPlacements => Allplacements.Select(p => new BinPlacements { Placements = p }).ToList();
    }

    public class NestResult
    {
        public double areaEffeciency;
        public PlacePathResult placements;
        public int numParts;
        public int numPlacedParts;
        public double placedArea;
        public double totalArea;
        public Rectangle binBounds;
    }

    public class NestProgress
    {
        public int TotalGenerations { get; set; }
        public double NestingsPerSecond { get; set; }
        public int NumberOfBestResults { get; set; }
        public double BestFitness { get; set; }
        public int NumberOfPlates { get; set; }
        public double AreaEffeciency { get; set; }
        public NestResult BestPlacement { get; set; }
    }
}

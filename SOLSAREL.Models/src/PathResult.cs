/*
 * Links a contour to the start and end point indices chosen on its path; Path always reads the
 * contour's current path.
 */
namespace SOLSAREL.Models
{
    public class PathResult
    {
        public int StartPointIndex { get; set; }
        public int EndPointIndex { get; set; }
        public CamPath Path => Contour.Path;
        public ContourItem Contour { get; }
        
        public PathResult(ContourItem contour)
        {
            Contour = contour;
        }
    }
}

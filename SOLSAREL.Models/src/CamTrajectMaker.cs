/*
 * Picks the traject builder by model type and, through TrajectHelpers, adds each contour's path
 * points to the traject's flat point list while recording each PathResult's index range.
 */
using SOLSAREL.AppFrameWork;

namespace SOLSAREL.Models
{
    public class CamTrajectMaker
    {
        /// <summary>
        /// The nesting is cast with as, so a nesting of the wrong kind reaches the maker as null;
        /// any other model type returns null.
        /// </summary>
        public static CamTraject Make(CamNesting nesting, CamModelBase model)
        {
            if (model is TubeCamModel tubeModel)
            {
                return TubeCamTrajectMaker.MakeTubeTraject(nesting as TubeCamNestTube, tubeModel);
            }
            if (model is PlateCamModel plateModel)
            {
                return PlateCamTrajectMaker.MakePlateTraject(nesting as PlateCamNesting, plateModel);
            }
            return null;            
        }
    }

    public static class TrajectHelpers
    {
        /// <summary>
        /// Start index 10 with paths of 4 and 3 points gives ranges 10–14 and 14–17 (end exclusive)
        /// and returns 17; contours without a path add nothing.
        /// </summary>
        public static int AddContours(int currrentPointIndex, CamTraject traject, System.Collections.Generic.List<ContourItem> contours)
        {
            if (contours.Count > 0)
            {
                foreach (var contour in contours)
                {
                    if (contour.HasPath)
                    {
                        var refTube = new PathResult(contour);
                        traject.PathResults.Add(refTube);
                        refTube.StartPointIndex = currrentPointIndex;
                        currrentPointIndex = AddPathPoints(currrentPointIndex, traject, refTube);
                        refTube.EndPointIndex = currrentPointIndex;
                    }
                }
            }
            return currrentPointIndex;
        }

        static int AddPathPoints(int currrentPointIndex, CamTraject traject, PathResult pathResult)
        {
            foreach (var pt in pathResult.Path.Points)
            {                
                traject.AllPoints.Add(pt);
                currrentPointIndex++;
            }
            return currrentPointIndex;
        }
    }
}

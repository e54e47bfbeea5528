/*
 * Intersects an infinite line with the faces of a shape. The constructor keeps the hit closest to
 * the line's location point, together with the face that hit lies on. The static methods return
 * every hit point or every line parameter instead. All three load the shape with tolerance 0.01
 * and search the whole line in both directions.
 */
using BELTETRA.OCDotNet;
using System.Collections.Generic;

namespace GALRERIO.Cad.CCUtils
{
    public class ShapeIntersector
    {
        /// <summary>
        /// Both NearPoint and NearFace are null when the line misses the shape or the search did
        /// not finish.
        /// </summary>
        public OCgp_Pnt NearPoint { get; private set; }
        public OCTopoDS_Face NearFace { get; private set; }

        public ShapeIntersector(OCTopoDS_Shape shape, OCgp_Lin line)
        {
            var intersector = new OCIntCurvesFace_ShapeIntersector();
            intersector.Load(shape, 0.01);

            var inf = OCPrecision.Infinite();
            // The range from minus to plus infinite lets hits behind the location point count as
            // well.
            intersector.Perform(line, -inf, inf);
            GetNear(intersector, line.Location());
        }

        public static List<OCgp_Pnt> Intersections(OCTopoDS_Shape shape, OCgp_Lin line)
        {
            var result = new List<OCgp_Pnt>();

            var intersector = new OCIntCurvesFace_ShapeIntersector();
            intersector.Load(shape, 0.01);

            var inf = OCPrecision.Infinite();
            intersector.Perform(line, -inf, inf);

            if (intersector.IsDone() == false)
            {
                return result;
            }

            var count = intersector.NbPnt();
            // Hit indices run from 1 to NbPnt, following OpenCascade's one-based numbering.
            for (var i = 1; i <= count; i++)
            {
                result.Add(intersector.Pnt(i));
            }

            return result;
        }

        public static List<double> IntersectionsParams(OCTopoDS_Shape shape, OCgp_Lin line)
        {
            var result = new List<double>();

            var intersector = new OCIntCurvesFace_ShapeIntersector();
            intersector.Load(shape, 0.01);

            var inf = OCPrecision.Infinite();
            intersector.Perform(line, -inf, inf);

            if (intersector.IsDone() == false)
            {
                return result;
            }

            var count = intersector.NbPnt();
            for (var i = 1; i <= count; i++)
            {
                // Parameter of each hit along the line, measured from its location; with the
                // line's unit direction this is the signed distance.
                result.Add(intersector.WParameter(i));
            }

            return result;
        }

        private void GetNear(OCIntCurvesFace_ShapeIntersector intersector, OCgp_Pnt near)
        {
            NearPoint = null;
            NearFace = null;
            if (intersector.IsDone() == false || intersector.NbPnt() == 0)
            {
                return;
            }

            // dist is compared only after the first hit has set NearPoint, so its starting value
            // of 0 never acts as a minimum. On ties the earlier hit wins, because the comparison
            // is strict.
            double dist = 0;
            var count = intersector.NbPnt();
            for (var i = 1; i <= count; i++)
            {
                var p = intersector.Pnt(i);
                var d = p.Distance(near);
                if (NearPoint == null || d < dist)
                {
                    NearFace = intersector.Face(i);
                    dist = d;
                    NearPoint = p;
                }
            }
        }
    }
}

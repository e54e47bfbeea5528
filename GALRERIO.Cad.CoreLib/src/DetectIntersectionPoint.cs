/*
 * Finds where a line through two points crosses the faces of a shape and keeps the crossing
 * nearest to the first point. Find builds a line at p2 and intersects it with the surface of every
 * face. It rejects hits that the face classifier puts outside the face's bounds and records the
 * closest surviving hit in an IntersectionResult. Hits must also lie closer to p1 than the
 * tolerance; with no such hit, IsDone stays false and LowerDistance stays at Double.MaxValue.
 */
using GALRERIO.Cad.CCUtils;
using BELTETRA.OCDotNet;
using System;

namespace GALRERIO.Cad.CoreLib
{
    public class IntersectionResult
    {
        public double U;
        public double V;
        public OCTopoDS_Face Face;
        public OCGeom_Surface Surface;
        public double LowerDistance;
        public OCgp_Pnt Intersection;
        public bool IsDone;
    }

    /// <summary>
    /// Detect a point which intersects a shell. We use 2 og_Point.
    /// The result is the intersection point which is most closest to P1
    /// </summary>
    public class FindIntersectionNearP1
    {
        public static IntersectionResult Find(OCTopoDS_Shape shell, OCgp_Pnt p1, OCgp_Pnt p2, double tolerance)
        {
            IntersectionResult r = new IntersectionResult()
            {
                LowerDistance = Double.MaxValue,
                IsDone = false,
            };

            // The line is unbounded, so hits on either side of p2 count.
            var curve = new OCGeom_Line(p2, OCUtils.GetDir(p1, p2));

            foreach (var face in OCIt.Faces(shell, OCTopAbs_ShapeEnum.TopAbs_SHAPE))
            {
                var surface = face.Surface();

                OCGeomAPI_IntCS interSection = new OCGeomAPI_IntCS(curve, surface);
                if (interSection.IsDone() && interSection.NbPoints() > 0)
                {

                    for (int i = 1; i <= interSection.NbPoints(); i++)
                    {
                        double w = 0.0;
                        double u = 0.0, v = 0;
                        interSection.Parameters(i, ref u, ref v, ref w);

                        OCgp_Pnt2d p2d = new OCgp_Pnt2d(u, v);
                        curve.Value(w);
                        var p = surface.Value(u, v);
                        var classifier = new OCBRepClass_FaceClassifier();
                        // The surface parameters are tested against the face's own boundary, since
                        // the underlying surface can extend past the trimmed face.
                        classifier.Perform(face, p2d, tolerance);

                        if (classifier.State() != OCTopAbs_State.TopAbs_OUT)
                        {
                            double distance = p.Distance(p1);
                            // The same tolerance serves both classification and the distance cap,
                            // so a hit 0.2 from p1 is taken with tolerance 0.5 but not with 0.1.
                            if (distance < r.LowerDistance && distance < tolerance)
                            {
                                r.Intersection = p;
                                r.LowerDistance = distance;
                                r.Face = face;
                                r.Surface = surface;
                                r.U = u;
                                r.V = v;
                                r.IsDone = true;
                            }
                        }
                    }

                }


            }
            return r;
        }
    }
}

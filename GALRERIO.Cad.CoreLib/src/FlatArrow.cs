/*
 * Builds a flat arrow face with rounded corners and its outline wire, and places scaled copies of
 * it in space. A reference arrow is made once by MakeArrow and cached in a static field. Each
 * instance scales that arrow so its measured length matches the requested one. It then moves the
 * arrow to p, with the arrow's X axis along dir and its Y axis along up.
 */
using System.Linq;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib.WindingMaking;

namespace GALRERIO.Cad.CoreLib
{
    /// <summary>
    /// Describe a 2D arrow with given direction, arrow direction and length.
    /// </summary>
    public class FlatArrow
    {
        static FlatArrow _base;

        FlatArrow()
        {

        }

        public FlatArrow(OCgp_Pnt p, OCgp_Dir dir, OCgp_Dir up, double l)
        {
            if (_base == null)
            {
                // The arguments 1, 8, 3 and 2 give the corner points (0,0), (0,0.5), (8,0.5),
                // (8,1.5), (10,0), (8,-1.5), (8,-0.5) and (0,-0.5) before filleting.
                _base = MakeArrow(1, 8, 3, 2, 0.5);
            }

            // The scale factor maps the cached arrow's measured length onto l; a requested length
            // twice the cached one gives a factor of 2.
            double size = l / _base.Length;
            OCgp_Trsf tScale, t;
            tScale = new OCgp_Trsf();
            tScale.SetScale(OCgp.Origin(), size);

            t = OCUtils.GetTransformation(OCgp.Origin(), p, OCgp.DX(), dir, OCgp.DY(), up);
            // Multiply puts the scaling first, so the arrow is scaled about the origin before it
            // is moved and turned.
            t.Multiply(tScale);
            Face = OCTopoDS.Face(OCUtils.TransformShape(_base.Face, t));
            Wire = OCTopoDS.Wire(OCUtils.TransformShape(_base.Wire, t));

            Length = l;
        }

        public double Length { get; private set; }

        public OCTopoDS_Wire Wire { get; private set; }

        public OCTopoDS_Face Face { get; private set; }

        public static FlatArrow MakeArrow(double arrowTailWidth, double arrowTailLength, double arrowPointWidth, double arrowPointLength, double cornerRadius)
        {
            FlatArrow ret = new FlatArrow();


            //Create 8 points 
            OCgp_Ax1 mirrorAxis = new OCgp_Ax1(OCgp.Origin(), new OCgp_Dir(1, 0, 0));
            OCgp_Pnt[] points3 = new OCgp_Pnt[8];
            OCTopoDS_Vertex[] points3Vertex = new OCTopoDS_Vertex[8];
            points3[0] = OCgp.Origin();
            points3[1] = OCUtils.MovePoint(points3[0], new OCgp_Dir(0, 1, 0), 0.5 * arrowTailWidth);
            points3[2] = OCUtils.MovePoint(points3[1], new OCgp_Dir(1, 0, 0), arrowTailLength);
            points3[3] = OCUtils.MovePoint(points3[2], new OCgp_Dir(0, 1, 0), 0.5 * (arrowPointWidth - arrowTailWidth));
            points3[4] = OCUtils.MovePoint(points3[0], new OCgp_Dir(1, 0, 0), arrowPointLength + arrowTailLength);
            // Points 5 to 7 mirror points 3, 2 and 1 about the X axis, so the arrow is symmetric
            // about its centre line.
            points3[5] = points3[3].Mirrored(mirrorAxis);
            points3[6] = points3[2].Mirrored(mirrorAxis);
            points3[7] = points3[1].Mirrored(mirrorAxis);

            for (int i = 0; i < 8; i++)
            {
                points3Vertex[i] = OCUtils.MakeVertex(points3[i]);
            }

            //Make lines from points
            OCTopoDS_Edge[] emid3 = new OCTopoDS_Edge[8];
            OCBRepBuilderAPI_MakeWire wmid3 = new OCBRepBuilderAPI_MakeWire();
            for (int i = 0; i < 8; i++)
            {

                int n1 = i;
                int n2 = i + 1;
                if (n2 == 8)
                {
                    n2 = 0;
                }
                emid3[i] = OCUtils.MakeEdge(points3Vertex[n1], points3Vertex[n2]);

                wmid3.Add(emid3[i]);
            }

            ret.Wire = wmid3.Wire();

            OCBRepBuilderAPI_MakeFace mf1 = new OCBRepBuilderAPI_MakeFace(ret.Wire, true);
            ret.Face = mf1.Face();

            if (!cornerRadius.IsZero())
            {
                OCBRepFilletAPI_MakeFillet2d mk = new OCBRepFilletAPI_MakeFillet2d(ret.Face);
                // Vertex 0 lies on the straight tail-end edge between vertices 7 and 1, so only
                // vertices 1 to 7 are corners to round.
                for (int i = 1; i < 8; i++)
                {
                    mk.AddFillet(points3Vertex[i], cornerRadius);
                }
                mk.Build();
                // If filleting fails, the face with sharp corners is kept.
                if (mk.IsDone())
                {
                    ret.Face = OCTopoDS.Face(mk.Shape());
                }
            }

            // The wire is taken again from the face so it matches any rounded corners, and the
            // length is the X extent of its segmented outline.
            ret.Wire = OCBRepTools.OuterWire(ret.Face);
            var segParams = new SegmentationParameters(0.5, true, 0.0, 1);
            var b = BoundsXYZExtensions.Bounds(WindingMaker.GetSegementatedWire(ret.Wire, segParams));
            ret.Length = b.X.Max - b.X.Min;
            return ret;
        }
    }
}

/*
 * Collects the crease edges of a shape and chains them into wires. A crease edge is shared by
 * exactly two faces that meet with only C0 continuity. Each edge is mapped to its adjacent faces.
 * Edges bordering a single face or more than two faces are skipped.
 */
using System.Collections.Generic;
using System.Linq;

using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.Utils;
using CGpp = BELTETRA.OCDotNet.OCgp_Pnt;
using Cgv = BELTETRA.OCDotNet.OCgp_Vec;
using CRv = BELTETRA.OCDotNet.OCgp_Ax3;
using CRa = BELTETRA.OCDotNet.OCgp_Ax1;
using Cl = BELTETRA.OCDotNet.OCgp_Lin;
using Cga2 = BELTETRA.OCDotNet.OCgp_Ax2d;
namespace SOLSAREL.Models
{
    public class SharpCornersOfShape
    {
        public static List<OCTopoDS_Wire> GetSharpCornerWires(OCTopoDS_Shape shape)
        {
            var IDataMap = new OCTopTools_IndexedDataMapOfShapeListOfShape();
            OCTopExp.MapShapesAndAncestors(shape, OCTopAbs_ShapeEnum.TopAbs_EDGE, OCTopAbs_ShapeEnum.TopAbs_FACE, IDataMap);
            var n = IDataMap.Extent();
            List<OCTopoDS_Edge> hardSharpEdges = new List<OCTopoDS_Edge>();
            List<OCTopoDS_Edge> hardAllEdges = new List<OCTopoDS_Edge>();
            for (int i = 1; i <= n; i++)
            {
                OCTopoDS_Edge edge = IDataMap.FindKey(i).AsEdge();
                hardAllEdges.Add(edge);
                // The faces listed for the edge decide whether it is examined; only edges with
                // exactly two faces are checked for continuity.
                List<OCTopoDS_Shape> shapes = IDataMap.FindFromKey(edge).Shapes().ToList();
                if (shapes.Count == 2)
                {
                    OCTopoDS_Face f1 = shapes[0].AsFace();
                    OCTopoDS_Face f2 = shapes[1].AsFace();
                    // C0 means the faces join only in position and not in tangent, which marks a
                    // sharp corner.
                    if (OCBRep_Tool.Continuity(edge, f1, f2) == OCGeomAbs_Shape.GeomAbs_C0)
                    {
                        hardSharpEdges.Add(edge);
                    }
                }
            }
            // The sharp edges are joined where they meet, so one chain of creases becomes one
            // wire.
            return hardSharpEdges.ConnectEdgesToWires();

        }
    }
}

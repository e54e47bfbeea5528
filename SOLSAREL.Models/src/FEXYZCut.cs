/*
 * Cuts a set of frames with a single tool compound built from the shapes of other frames, skipping
 * any tool frame that matches a frame being cut. Each frame is then cut by FEXYZCutWithOthers.Cut
 * with the false flag. The static Partition and Cut helpers run a volume partition or a boolean
 * cut with fuzzy value OCPrecision.Confusion() and return null when the operation yields no
 * result.
 */
namespace SOLSAREL.Models
{
    using BELTETRA.OCDotNet;
    using GALRERIO.Cad.CCUtils;
    using System.Collections.Generic;
    using System.Linq;

    public sealed class FEXYZCut
    {
        /// <summary>
        /// The constructor does all the work; the instance is discarded.
        /// </summary>
        public static void Cut(IEnumerable<FEFrame> frames, IEnumerable<FEFrame> others)
        {
            new FEXYZCut(frames, others);
        }

        private FEXYZCut(IEnumerable<FEFrame> toCut, IEnumerable<FEFrame> others)
        {
            var framesToCut = toCut.ToList();
            var tools = MakeToolShape(others.ToList(), framesToCut);

            foreach (var frame in framesToCut)
            {
                FEXYZCutWithOthers.Cut(frame, tools, false);
            }
        }

        /// <summary>
        /// Tool frames that match an entry of ignore are left out, so the compound may end up
        /// empty.
        /// </summary>
        public static OCTopoDS_Compound MakeToolShape(List<FEFrame> toolFrames, List<FEFrame> ignore)
        {
            var comp = OCCBuilder.MakeCompound();
            foreach (var toolFrame in toolFrames)
            {
                if (Contains(ignore, toolFrame))
                    continue;

                OCCBuilder.Add(comp, toolFrame.Shape);
            }

            return comp;
        }

        /// <summary>
        /// Matches by reference, by ID, or by equal XyzPoints ID, so frames sharing an XyzPoints ID
        /// with a frame being cut never act as its tools; XyzPoints must be non-null on both sides.
        /// </summary>
        private static bool Contains(List<FEFrame> ignore, FEFrame frame)
        {
            if (ignore.Contains(frame))
                return true;

            foreach (var ignored in ignore)
            {
                if (ignored.ID == frame.ID)
                    return true;

                if (ignored.XyzPoints.ID == frame.XyzPoints.ID)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Feeds shape and tools together to the volume maker; when it reports modifications,
        /// returns the first shape produced from the input shape after EnsureGoodShape, otherwise
        /// null.
        /// </summary>
        public static OCTopoDS_Shape Partition(OCTopoDS_Shape shape, OCTopoDS_Shape tools)
        {
            var list = new OCTopTools_ListOfShape();
            list.Append(shape);
            list.Append(tools);

            {
                var toolType = tools.ShapeType();
                var shapeType = shape.ShapeType();
            }
            var partitionMaker = new OCBOPAlgo_MakerVolume();

            partitionMaker.SetFuzzyValue(OCPrecision.Confusion());
            partitionMaker.SetArguments(list);
            partitionMaker.Perform();
            var hasmodofied = partitionMaker.HasModified();
            var hasgen = partitionMaker.HasGenerated();

            if (hasmodofied)
            {
                return OCUtils.EnsureGoodShape(partitionMaker.Modified(shape).First());
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Both inputs go through EnsureGoodShape first, and tools are turned into a list of solids
        /// by MakeToolList. Returns the cleaned result when the cut is done, otherwise null.
        /// </summary>
        public static OCTopoDS_Shape Cut(OCTopoDS_Shape shape, OCTopoDS_Shape tools)
        {
            shape = OCUtils.EnsureGoodShape(shape);
            tools = OCUtils.EnsureGoodShape(tools);

            var list = new OCTopTools_ListOfShape();
            list.Append(shape);

            {
                var toolType = tools.ShapeType();
                var shapeType = shape.ShapeType();
            }

            var toolList = MakeToolList(tools);

            var cutMaker = new OCBRepAlgoAPI_Cut();
            cutMaker.RefineEdges();
            cutMaker.SetFuzzyValue(OCPrecision.Confusion());
            cutMaker.SetArguments(list);
            cutMaker.SetTools(toolList);
            cutMaker.Build();

            if (cutMaker.IsDone())
                return OCUtils.EnsureGoodShape(cutMaker.Shape());
            else
                return null;
        }

        private static OCTopTools_ListOfShape MakeToolList(OCTopoDS_Shape tools)
        {
            var toolList = new OCTopTools_ListOfShape();

            // When tools hold no solid, every face found is put into one shell wrapped in one
            // solid; with no faces either, the returned list is empty.
            var solids = OCIt.Solids(tools).ToList();

            if (solids.Count == 0)
            {
                // Form a shell on our own

                var faces = OCIt.Faces(tools, OCTopAbs_ShapeEnum.TopAbs_SHAPE).ToList();

                if (faces.Count > 0)
                {
                    var shell = OCCBuilder.MakeShell();

                    foreach (var face in faces)
                    {
                        OCCBuilder.Add(shell, face);
                    }

                    var solid = OCCBuilder.MakeSolid();
                    OCCBuilder.Add(solid, shell);

                    solids.Add(solid);
                }
            }

            foreach (var item in solids)
                toolList.Append(item);

            return toolList;
        }

        private static bool IsOnCenterLine(FETubePart part, OCgp_Pnt pnt)
        {
            double e1 = 0, u = 0;
            var c = part.GetCenterLineEdge().Curve(out e1, out u);
            var proj = new OCGeomAPI_ProjectPointOnCurve(pnt, c, e1, u);
            proj.Perform(pnt);

            if (proj.NbPoints() > 0 && proj.NearestPoint().EqualPoint(pnt))
                return true;
            else
                return false;
        }
    }
}

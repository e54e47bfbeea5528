/*
 * Cuts a wire at the location that ExtremeOnWire.Perform finds for a given point and removes a gap
 * of the given length around that location. The constructor walks the wire's edges in order and
 * sorts them into the part before the location (left) and the part after it (right), using
 * SplitEdge to cut the edge that holds the location. A closed wire's two parts are joined
 * right-then-left and trimmed by half the gap at each end, giving one wire. An open wire has its
 * left part trimmed at the end and its right part at the start, giving up to two wires.
 * ShortenFromEnding reuses ShortenFromBeginning on a reversed wire, and BuildWire rebuilds each
 * edge list into a wire.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using System.Drawing;



namespace SOLSAREL.Models
{
    public class SplitWireWithGap
    {
        //表示分割成功后的线串, 第一条线串在outwire内侧，闭合的线串一定是第一条线串
        public IEnumerable<OCTopoDS_Wire> SplittedWires
        {
            get { return splittedWires; }
        }

        public int Count
        {
            get { return splittedWires.Count; }
        }

        /// <summary>
        /// Filled only by the constructor; stays empty when Perform returns null or every BuildWire
        /// call returns null.
        /// </summary>
        List<OCTopoDS_Wire> splittedWires = new List<OCTopoDS_Wire>();

        public SplitWireWithGap(OCTopoDS_Wire wire,OCgp_Pnt point ,double gap)
        {
            ExtremeOnWire jb = new ExtremeOnWire(wire, true);

            var pointOb = jb.Perform(point);

            // No location found on the wire: nothing is split and Count stays 0.
            if (pointOb == null) return;
            bool isClose = wire.Closed();

            List<OCTopoDS_Edge> edges = OCIt.EdgesOfWire(wire).ToList();


            #region 得到新的边

            //将在点出分割后的两条边分放到左右两个List里面
            //new edges
            List<OCTopoDS_Edge> leftEdges = new List<OCTopoDS_Edge>();
            List<OCTopoDS_Edge> rightEdges = new List<OCTopoDS_Edge>();

            //当前的列表
            var currentEdges = leftEdges;
            // Edges before the located edge go to leftEdges; from the located edge on,
            // currentEdges points at rightEdges, so every later edge lands there.
            foreach (var edge in edges)
            {
                //add into left or right
                if (edge.IsSame(pointOb.EdgeOnWire))
                {
                    //find the edge,split it
                    if (pointOb.IsOnEdgeFirstPoint)
                    {
                        // The point sits at this edge's first point, so no cut is needed and the
                        // whole edge starts the right part.
                        currentEdges = rightEdges;
                        currentEdges.Add(edge);
                    }
                    else
                    {
                        // Either half may be null when the parameter lies on an edge end; null
                        // halves are simply not added.
                        var result = SplitEdge(pointOb);

                        if (result.Item1 != null)
                        {
                            currentEdges.Add(result.Item1);
                        }

                        currentEdges = rightEdges;
                        if (result.Item2 != null)
                        {
                            currentEdges.Add(result.Item2);
                        }

                    }


                }
                else
                {
                    currentEdges.Add(edge);
                }
            }

            #endregion



            //将边裁剪
            if (isClose)
            {
                //如果是闭合的就将右边排列在前面，然后修剪和拼接

                List<OCTopoDS_Edge> tempEdges = new List<OCTopoDS_Edge>();
                // Right edges followed by left edges form one chain that starts and ends at the
                // split point. Trimming 0.5*gap from each end therefore opens a gap centred there;
                // for example, gap 2 removes length 1 on each side.
                tempEdges.AddRange(rightEdges);
                tempEdges.AddRange(leftEdges);

                tempEdges = ShortenFromBeginning(tempEdges, 0.5 * gap);
                //从后面去掉gap
                tempEdges = ShortenFromEnding(tempEdges, 0.5 * gap);

                var resultWire = BuildWire(tempEdges);

                if (resultWire != null)
                {
                    DebugShapes debug = new DebugShapes("Test split wire");
                    debug.AddShape("new wire", resultWire);
                    debug.AddShape("org wire", wire);
                    debug.AddPoint("point", point, 2, Color.Blue);

                    splittedWires.Add(resultWire);
                }

            }
            else
            {
                //不闭合的，就从左边和右边去掉gap

                //从右边去掉gap
                leftEdges = ShortenFromEnding(leftEdges, 0.5 * gap);

                // The left part ends at the split point, so its end is trimmed; the right part
                // starts there, so its start is trimmed below.
                var leftWire = BuildWire(leftEdges);
                if (leftWire != null)
                {
                    splittedWires.Add(leftWire);
                }

                rightEdges = ShortenFromBeginning(rightEdges, 0.5 * gap);

                var rightWire = BuildWire(rightEdges);
                if (rightWire != null)
                {
                    splittedWires.Add(rightWire);
                }

                DebugShapes debug = new DebugShapes("Test split wire");
                debug.AddShape("newLeftWire", leftWire);
                debug.AddShape("newRightWire", rightWire);
                debug.AddShape("org wire", wire);
                debug.AddPoint("point", point, 2, Color.Blue);
            }



        }


        /// <summary>
        /// Adds the edges to MakeWire in list order. If that fails, for example because the edges
        /// are not in connecting order, it joins them by endpoint proximity within 0.001. It then
        /// returns the first joined wire, or null if none can be formed.
        /// </summary>
        OCTopoDS_Wire BuildWire(IEnumerable<OCTopoDS_Edge> newEdges)
        {
            var wireMaker = new OCBRepBuilderAPI_MakeWire();
            foreach (var item in newEdges)
            {
                wireMaker.Add(item);
            }

            if (wireMaker.IsDone())
            {
                return wireMaker.Wire();
            }
            else
            {
                //如果没有构造成功，就构造几个尝试一下
                //有时没有用正确的顺序就导致失败
                //wire 并没有顺序，只与位置有关。如果相邻线串的端点相差在误差以内，则可以连接成为wire
                var wires = OCUtils.ConnectEdgesToWires(newEdges, 0.001, false);

                if (wires.Count > 0)
                {
                    return wires.First();
                }
                else
                {
                    return null;
                }

            }
        }

        /// <summary>
        /// Trims from the end by building a wire and reversing it so its end becomes its start,
        /// then reusing ShortenFromBeginning and rebuilding. If the first build fails, the edges
        /// come back untrimmed; if the rebuild fails, an empty list is returned.
        /// </summary>
        List<OCTopoDS_Edge> ShortenFromEnding(List<OCTopoDS_Edge> edges, double gap)
        {
            var wire = BuildWire(edges);
            if (wire == null) return edges;

            wire.Reverse();

            var tempEdges = ShortenFromBeginning(OCIt.EdgesOfWire(wire).ToList(), gap);

            wire = BuildWire(tempEdges);

            if (wire == null) return new List<OCTopoDS_Edge>();

            return OCIt.EdgesOfWire(wire).ToList();
        }

        /// <summary>
        /// 从开始处修剪gap长度的线串
        /// </summary>
        /// <param name="edges"></param>
        List<OCTopoDS_Edge> ShortenFromBeginning(List<OCTopoDS_Edge> edges, double gap)
        {
            // Walks edges with cumulative length [start, end] and drops them until the edge
            // containing length gap is found; that edge is replaced by its remaining piece.
            // Example: lengths 3 and 4 with gap 5 drop the first edge, then cut the second at 2/4
            // of its parameter range. gap 0 equals start and removes nothing. A gap beyond the
            // total length removes every edge.
            List<OCTopoDS_Edge> result = new List<OCTopoDS_Edge>(edges);
            double preLen = 0;
            foreach (var edge in edges.ToList())
            {
                double f = 0, l = 0;
                var curve = edge.Curve(out f, out l);
                // For a reversed edge, f is swapped to be the parameter where the edge begins
                // along the wire, so the cut is measured from the wire-order start.
                if (edge.Orientation() == OCTopAbs_Orientation.TopAbs_REVERSED)
                {
                    var t = f;
                    f = l;
                    l = t;
                }
                var elen = edge.Length();
                var start = preLen;
                var end = preLen + edge.Length();

                //处理开头
                if (gap.EqualValue(start) || gap > start)
                {
                    if (gap <= end)
                    {
                        // The cut falls exactly on this edge's start, so the edge is kept whole.
                        if (gap.EqualValue(start))
                        {
                            break;
                        }
                        result.Remove(edge);
                        if (gap.EqualValue(end)) break;
                        // Length is mapped to parameter linearly over [f, l].
                        var par = f + (gap - start) / elen * (l - f);
                        // Swapping keeps MakeEdge's parameters increasing, which happens when a
                        // reversed edge swapped f and l above.
                        if (l < par)
                        {
                            var t = par;
                            par = l;
                            l = t;
                        }
                        var newseg = new OCBRepBuilderAPI_MakeEdge(curve, par, l).Edge();
                        result.Insert(0, newseg);
                        break;
                    }
                }

                // Edge lies entirely inside the trimmed length.
                result.Remove(edge);
                preLen += elen;
            }
            return result;
        }

        /// <summary>
        /// 将边折为两条边返回
        /// </summary>
        /// <param name="pointOnWire"></param>
        /// <returns></returns>
        Tuple<OCTopoDS_Edge, OCTopoDS_Edge> SplitEdge(PointOnWire pointOnWire)
        {
            var edge = pointOnWire.EdgeOnWire;
            double startp = 0, endp = 0;
            var curve = edge.Curve(out startp, out endp);

            OCTopoDS_Edge e1 = null, e2 = null;

            var par = pointOnWire.ParamOnEdge;
            // An empty half is skipped when the parameter coincides with an end. This uses the
            // curve's own parameter range; halves of a reversed edge are reoriented below.
            if (!startp.EqualValue(par))
            {
                e1 = new OCBRepBuilderAPI_MakeEdge(curve, startp, par).Edge();
            }

            if (!endp.EqualValue(par))
            {
                e2 = new OCBRepBuilderAPI_MakeEdge(curve, par, endp).Edge();
            }
            // Swapping after reversal keeps e1 as the piece before the point in wire order, which
            // the constructor adds to the left part.
            if (edge.Orientation() == OCTopAbs_Orientation.TopAbs_REVERSED)
            {
                if (e1 != null) e1.Reverse();
                if (e2 != null) e2.Reverse();
                var t = e1;
                e1 = e2;
                e2 = t;
            }
            return new Tuple<OCTopoDS_Edge, OCTopoDS_Edge>(e1, e2);

        }

    }
}
